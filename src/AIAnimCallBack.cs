/*
 * Animation-event receivers: BeenHit zeroes layer 1's weight, and RandomIdleState, on the main
 * object only and only while its parent GroundAI is idle, writes one random idle_type to both this
 * Animator and Lod_2 so both detail levels show the same pose.
 */
using UnityEngine;

public class AIAnimCallBack : MonoBehaviour {
    [SerializeField]
    private bool IsMain;
    [SerializeField]
    private Animator Lod_2;
    void Start () {
    
    }
	
    // Update is called once per frame
    void Update ()
    {

	}
    void BeenHit()
    {
        GetComponent<Animator>().SetLayerWeight(1, 0);
    }
    void RandomIdleState()
    {
        if (IsMain)
        {
            GroundAI ai = transform.parent.GetComponent<GroundAI>();
            if (ai.CurrentState != GroundAI.AIState.Idle)
            {
                return;
            }
            // The integer overload of Range excludes its upper bound, so this yields 0, 1 or 2.
            int random_type = Random.Range(0, 3);
            GetComponent<Animator>().SetFloat("idle_type", random_type);
            Lod_2.SetFloat("idle_type", random_type);
        }
    }
}
