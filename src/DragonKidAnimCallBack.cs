/*
 * Sets the idle_type animator parameter: 0 or 1 at random (integer Range excludes 2) while the
 * sibling DragonKidAi is Idle, and 2 in any other state.
 */
using UnityEngine;

public class DragonKidAnimCallBack : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    void RandomIdleState()
    {
        DragonKidAi ai = GetComponent<DragonKidAi>();
        if (ai.CurrentState != DragonKidAi.AIState.Idle)
        {
            GetComponent<Animator>().SetFloat("idle_type", 2);
        }
        else
        {
            int random = Random.Range(0, 2);
            GetComponent<Animator>().SetFloat("idle_type", random);
        }
    }
}
