/*
 * Holds a target object and a duration for a jump.
 */
using UnityEngine;

public class JumpInfo : MonoBehaviour {
    public GameObject jumpTo;
    public float jumpTime;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
