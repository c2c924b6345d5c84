/*
 * Saves the object's starting local rotation in Start; Update does nothing, so the object keeps
 * any rotation other code gives it.
 */
using UnityEngine;

public class KeyboardLook : MonoBehaviour {
    private float speed = 50;

    private Vector3 m_TargetAngles;
    private Vector3 m_FollowAngles;
    private Vector3 m_FollowVelocity;
    private Quaternion m_OriginalRotation;

  
    bool a;
    bool b;
    bool c;
    bool d;

    private float inputH;
    private float inputV;

    // Use this for initialization
    void Start()
    {
        m_OriginalRotation = transform.localRotation;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
