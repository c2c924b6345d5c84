/*
 * Opens a chest over two hits. The first plays its injured animation, and the second plays death,
 * shows gold and reports an AI death worth 100 to GameController.
 */
using UnityEngine;
public class ChestBox : MonoBehaviour 
{
    /**
     * 宝箱子弹盒
     */
    [SerializeField]
    private GameObject Gold_Effect;
    [SerializeField]
    private Animator open;
    private int HitTimes = 0;

	// Use this for initialization
	void Start () 
    {
        
	}
	
	// Update is called once per frame
	void Update () 
    {

	}

    public void OnHit()
    {
        // Hits during pause are ignored and do not count.
        if (GameController.GetInstacne().CurrentGameState == GameController.GameState.Pause)
        {
            return;
        }
        HitTimes ++;
        // Only the first two hits trigger anything. A third or later hit raises HitTimes past 2
        // and does nothing.
        if (HitTimes < 2)
        {
            open.SetTrigger("injured");
        }
        else if (HitTimes == 2)
        {
            open.SetTrigger("death");
            Gold_Effect.SetActive(true);
            GameController.GetInstacne().OnAIDie(100);
        }
    }
    /// <summary>
    /// Clears the hit count and hides the gold effect and the chest, so a later reactivation starts
    /// from zero hits.
    /// </summary>
    public void Reset()
    {
        HitTimes = 0;
        
        Gold_Effect.SetActive(false);
        gameObject.SetActive(false);
    }
}
