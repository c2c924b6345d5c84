/*
 * Switches a flag between heading for child A and child B of Move, and flips it once the object
 * comes within 0.2 units of the current target. Trigger zones named Jump (while heading for A) and
 * Fall (while heading for B) start a JumpComponent jump toward the zone's JumpInfo target, with
 * JumpEnd passed as the callback. Gravity stays off from the start of the jump until that callback
 * runs.
 */
using UnityEngine;

public class TestMove : MonoBehaviour {
    [SerializeField]
    private GameObject Move;
    private GameObject TargetA;
    private GameObject TargetB;
    private JumpComponent jump;

    private bool isJump;
    private bool isMoveToA;

    [SerializeField]
    private Animator anim;

	// Use this for initialization
	void Start () {
		if( Move != null)
        {
            TargetA = Move.transform.FindChild("A").gameObject;
        }
        TargetB = Move.transform.FindChild("B").gameObject;

        jump = GetComponent<JumpComponent>();

        isMoveToA = true;
    }

    private void OnTriggerEnter(Collider other)
    {
    
        // isJump blocks a second trigger while a jump is running; JumpEnd clears it.
        if( other.name == "Jump" && isMoveToA == true && isJump == false)
        {
            anim.Play("jump");
            // Gravity stays off from here until JumpEnd switches it back on.
            GetComponent<Rigidbody>().useGravity = false;
            isJump = true;
            JumpInfo info = other.GetComponent<JumpInfo>();
            jump.Jump(JumpEnd, info.jumpTo.transform.position,info.jumpTime);
        }
        if (other.name == "Fall" && isMoveToA == false && isJump == false)
        {
            anim.Play("jump");
            GetComponent<Rigidbody>().useGravity = false;
            isJump = true;
            JumpInfo info = other.GetComponent<JumpInfo>();
            jump.Jump(JumpEnd, info.jumpTo.transform.position, info.jumpTime);
        }

    }

    void JumpEnd()
    {
        isJump = false;
        GetComponent<Rigidbody>().useGravity = true;
    }

    void MoveToA()
    {
        // Arrival is not checked while a jump is running.
        if (isJump) return;
        Vector3 _targetPos = TargetA.transform.position;
        _targetPos.y = transform.position.y;

        // Distance is measured to the target levelled to this object's height; within 0.2 units
        // the direction flips to B.
        if ( Vector3.Distance(transform.position, _targetPos) < 0.2f)
        {
            isMoveToA = false;
            return;
        }
    }

    void MoveToB()
    {
        if (isJump) return;
        Vector3 _targetPos = TargetB.transform.position;
        _targetPos.y = transform.position.y;
 

        // Within 0.2 units of B, the direction flips back to A, so the Jump zone becomes active
        // again.
        if (Vector3.Distance(transform.position, _targetPos) < 0.2f)
        {
            isMoveToA = true;
            return;
        }
            
    }


    // Update is called once per frame
    void Update () {
        // Each frame checks arrival only at the current target.
        if(isMoveToA)
        {
            MoveToA();
        }else
        {
            MoveToB();
        }
    }
}
