/*
 * Gives the attached camera a depth texture at Start when it has none.
 */
using UnityEngine;

/// <summary>
/// 啟用相機深度紋理(若相機尚未產生深度紋理，則設為Depth模式)
/// </summary>
[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Set();
    }

    void Set()
    {
        // A mode that is already set, such as DepthNormals, is left unchanged.
        if (this.GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
            this.GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
    }
}
