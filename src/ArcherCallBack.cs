/*
 * Two handlers for the archer's Animator: BeenHit clears layer 1, and RandomIdleState picks
 * idle_type 0–2 only while ArcherAi is Idle.
 */
using UnityEngine;

public class ArcherCallBack : MonoBehaviour {

    void BeenHit()
    {
        GetComponent<Animator>().SetLayerWeight(1, 0);
    }

    void RandomIdleState()
    {
        var ai = GetComponent<ArcherAi>();
        if (ai.CurrentState != ArcherAi.AIState.Idle)
        {
            return;
        }
        var random = UnityEngine.Random.Range(0, 3);
        GetComponent<Animator>().SetFloat("idle_type", random);
    }
}
