using UnityEngine;

/// <summary>
/// Swaps RenderSettings.skybox directly. An index outside the skyBox array throws.
/// </summary>
public class ChangeSkyBox : MonoBehaviour
{
    [SerializeField]
    private Material[] skyBox;
    // Use this for initialization
    void Start ()
    {
		
	}

    public void DoChangeSkyBox(int index)
    {
        RenderSettings.skybox = skyBox[index];
    }

    // Update is called once per frame
    void Update ()
    {
		
	}
}
