/*
 * Makes an object drift around its starting position. Every 0.5 to 1.5 seconds it picks a new
 * target offset of up to 1 unit on x and y, then eases toward it.
 */
using UnityEngine;

public class RandomMove : MonoBehaviour 
{
    Vector3 zeroPoint;
    Vector3 dir;
    float looptime;
    // Use this for initialization
    void Start()
    {
        zeroPoint = transform.position;
        dir = Vector3.zero;
        looptime = Random.Range(0.5f, 1.5f);
    }

    // Update is called once per frame
    void Update()
    {
        looptime -= Time.deltaTime;
        if (looptime <= 0)
        {
            looptime = Random.Range(0.5f, 1.5f);
            dir = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), 0);
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, zeroPoint + dir, Time.deltaTime * 0.5f);
        }
    }
}
