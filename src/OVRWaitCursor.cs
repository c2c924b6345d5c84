/*
 * Rotates this object every frame by rotateSpeeds degrees per second, scaled by smoothed frame
 * time so the spin rate stays steady.
 */
using UnityEngine;

public class OVRWaitCursor : MonoBehaviour {

    public Vector3 rotateSpeeds = new Vector3(0, 0, -60);
    
    // Update is called once per frame
    void Update()
    {
        this.transform.Rotate(rotateSpeeds * Time.smoothDeltaTime);
    }
}
