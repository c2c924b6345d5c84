/*
 * Shakes the object around its starting local position when StartShake is called, moving it along
 * a shrinking circle for shakeTime seconds and then putting it back.
 */
using UnityEngine;
using System.Collections;

public class ShakeCamera : MonoBehaviour
{
    [SerializeField]
    private float shakeStrength = 0.2f;  //振动强度
    [SerializeField]
    private float rate = 14;    //起伏频率
    [SerializeField]
    private float shakeTime = 0.4f; //震动时间

    private bool cancelShake;   //振动取消

    private Vector3 orgPosition;   //初始位置

    void Start()
    {
        orgPosition = transform.localPosition; //存储初始位置
    }

    void Update()
    {
    }
    //振动协程
    IEnumerator ShakeThisCamera(float shakeStrength, float rate, float shakeTime)
    {
        float t = 0;    //初始时间
        // t runs from 0 to 1 over shakeTime, so 0.4 s gives a speed of 2.5. With rate 14 the
        // offset turns through 14 radians, while its radius falls linearly from shakeStrength to
        // 0.
        float speed = 1.0f / shakeTime;
        while (t < 1 && !cancelShake)   //t小于1 且 振动取消为false的时候执行   
        {
            t += Time.deltaTime * speed;    //时间增加
            transform.localPosition = orgPosition + new Vector3(Mathf.Sin(rate * t), Mathf.Cos(rate * t), 0) * Mathf.Lerp(shakeStrength, 0, t);

            yield return null;
        }
        cancelShake = false; //设置为false
        transform.localPosition = orgPosition;  //恢复摄影机原有位置
    }

    //开始振动
    public void StartShake()
    {
        StartCoroutine(ShakeThisCamera(shakeStrength, rate, shakeTime));
    }
}
