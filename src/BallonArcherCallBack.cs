/*
 * Same two Animator handlers for the balloon archer: BeenHit clears layer 1, and RandomIdleState
 * picks idle_type 0–2 only while BalloonArcherAi is Idle.
 */
using UnityEngine;

public class BallonArcherCallBack : MonoBehaviour {

    void BeenHit()
    {
        GetComponent<Animator>().SetLayerWeight(1,0);
    }

    void RandomIdleState()
    {
        var ai = GetComponent<BalloonArcherAi>();
        if (ai.CurrentState != BalloonArcherAi.AIState.Idle)
        {
            return;
        }
        var random = UnityEngine.Random.Range(0, 3);
        GetComponent<Animator>().SetFloat("idle_type", random);

    }

}
