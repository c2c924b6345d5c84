/*
 * Moves an object along a ballistic arc that reaches a target point after a set time, then invokes
 * a callback.
 */
using UnityEngine;
using System;

public class JumpComponent : MonoBehaviour {

    Vector3 speed;

    public float g = -10;
    Vector3 Gravity;

    bool isJump=false;

    System.Action _callback;

    Vector3 jumpPos;
    float time;

    Vector3 lookAt;
	void Start () {
	
	}

    float dTime = 0;

    /// <summary>
    /// Ignored while a jump is running. The initial velocity is the displacement over time, with
    /// ½·g·t subtracted on y. Example: target at the same height, t 1, g -10 gives an upward speed
    /// of 5.
    /// </summary>
    public void Jump(System.Action callback,Vector3 _jumpPos,float _time)
    {
        if (isJump == true)
            return;

        jumpPos = _jumpPos;
        time = _time;

        _callback = callback;
        isJump = true;

        dTime = 0;

        Vector3 toTarget = _jumpPos - transform.position;
        lookAt = new Vector3(toTarget.x, 0f, toTarget.z);

        //vt = 1/2*g*t+v0
        speed = new Vector3((jumpPos.x - transform.position.x) / time, (jumpPos.y - transform.position.y) / time - 0.5f * g * time, (jumpPos.z - transform.position.z) / time);
        Gravity = Vector3.zero;
    }
	
	// Update is called once per frame
	void Update () {
        if(isJump==true)
        {
            // The callback fires on the first frame after the duration has passed; that frame
            // still applies movement.
            if (dTime > time)
            {
                _callback.Invoke();
                isJump = false;
            }
            transform.forward = Vector3.Lerp(transform.forward, lookAt, Time.deltaTime * 8);
            Gravity.y = g * (dTime += Time.deltaTime);
            transform.Translate(speed * Time.deltaTime, Space.World);
            transform.Translate(Gravity * Time.deltaTime, Space.World);
        }
    }
}
