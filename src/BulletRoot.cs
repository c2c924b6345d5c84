/*
 * Keeps this object 1.2 units above a target transform each frame, once SetMoveTransform has
 * supplied one, and can switch its visible effect.
 */
using UnityEngine;

public class BulletRoot : MonoBehaviour
{
    private Transform MoveTransform;
    [SerializeField]
    private GameObject Effect_1;
    [SerializeField]
    private GameObject Effect_2;
    private bool BeginFollow = false;
	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
	    // No following happens until SetMoveTransform is called, because MoveTransform is unset
	    // before then.
	    if (BeginFollow)
	    {
	        Vector3 tempVec3 = MoveTransform.position;
	        tempVec3.y +=1.2f;
	        transform.position = tempVec3;
	    }
	}

    public void SetMoveTransform(Transform tar)
    {
        MoveTransform = tar;
        BeginFollow = true;
    }

    /// <summary>
    /// Turns Effect_2 off and Effect_1 on.
    /// </summary>
    public void BeeEffect ()
    {
        Effect_2.SetActive(false);
        Effect_1.SetActive(true);
    }

}
