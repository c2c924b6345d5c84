using UnityEngine;

/// <summary>
/// Sequence-frame effect on a renderer's material; SetTilingX sets the x tiling of the texture.
/// </summary>
public class SequenceFrameWithUVAnim : MonoBehaviour
{
    public void SetTilingX(float x)
    {
        Material mat = GetComponent<Renderer>().material;
        mat.mainTextureScale = new Vector2(x, mat.mainTextureScale.y);
    }
}
