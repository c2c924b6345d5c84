using UnityEngine;

/// <summary>
/// Blends RenderSettings.fogColor from its current value to colors[stage - 1] over changeTotalTime
/// seconds.
/// </summary>
public class FlogChange : MonoBehaviour {

    [SerializeField]
    Color[] colors = new Color[2];
    [SerializeField]
    float changeTotalTime;


    Color currentColor;
    int changeIndex;

    
    [SerializeField]
    bool isChange;

    float changeTime;
    

	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// stage is 1-based and must lie within colors. The blend starts from the fog colour of this
    /// moment, so a call made mid-blend continues smoothly from wherever the fog is.
    /// </summary>
    public void StartChange(int stage)
    {
        changeIndex = stage - 1;
        isChange = true;
        changeTime = 0;
        currentColor = RenderSettings.fogColor;
    }
	
	// Update is called once per frame
	void Update () {
        if (isChange)
        {
            changeTime += Time.deltaTime;
            // Fraction of the blend done so far. For example, 0.5 s into a 2 s change gives 0.25.
            // Color.Lerp clamps values above 1, so the last frame lands exactly on the target.
            float interpolation = changeTime / changeTotalTime;
            RenderSettings.fogColor = Color.Lerp(currentColor, colors[changeIndex], interpolation);


            // changeTime is reset when a blend completes, and by StartChange, so each blend begins
            // from zero elapsed time.
            if(interpolation >= 1)
            {
                isChange = false;
                changeTime = 0;
            }
        }
	}
}
