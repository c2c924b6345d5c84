/*
 * Fills the mid-game result canvas with the stage number, gold, hit rate and distance, taken from
 * a score and from the shot counters set on the canvas beforehand.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMidWayCanvas : MonoBehaviour {
    [HideInInspector]
    public int ShotTimes;  //玩家打出子弹次数
    [HideInInspector]
    public int HitTimes;   //玩家命中气球次数

    private bool isFirstTime = true;
    private Text Title;
    private Text TextGold; 
    private Text HitRat;
    private Text TextDistance;
    void Start () {
        Title = this.gameObject.transform.FindChild("Stage_Title").FindChild("Stage_num").gameObject.GetComponent<Text>();
        TextGold = this.gameObject.transform.FindChild("Group_Coin").FindChild("Coin_num").gameObject.GetComponent<Text>();
        HitRat = this.gameObject.transform.FindChild("Group_Hit").FindChild("Hit_num").gameObject.GetComponent<Text>();
        TextDistance = this.gameObject.transform.FindChild("Group_Distance").FindChild("Distance_num").gameObject.GetComponent<Text>();
    }
    void Update () {
	
	}
    public void ShowMidBorad( Score _score)
    {
        // The Text lookups are repeated on the first call because the canvas may be activated and
        // filled in the same frame, before Start has run.
        if (isFirstTime)
        {
            Title = this.gameObject.transform.FindChild("Stage_Title").FindChild("Stage_num").gameObject.GetComponent<Text>();
            TextGold = this.gameObject.transform.FindChild("Group_Coin").FindChild("Coin_num").gameObject.GetComponent<Text>();
            HitRat = this.gameObject.transform.FindChild("Group_Hit").FindChild("Hit_num").gameObject.GetComponent<Text>();
            TextDistance = this.gameObject.transform.FindChild("Group_Distance").FindChild("Distance_num").gameObject.GetComponent<Text>();
            isFirstTime = false;
        }
        // The displayed stage is the controller's level number minus two.
        int num = GameController.GetInstacne().GetNowLevelNum()-2;
        float gold = _score.Gold;
        float distance =_score.Distance;
        int HitRate = 0 ;
        if (ShotTimes != 0)
        {
            // Integer math yields a whole percentage. With 3 hits from 8 shots, 300 / 8 = 37,
            // times 100 is 3700, and dividing by 100 below gives 37, shown as "37.00%". With no
            // shots the rate stays 0.
            HitRate =  HitTimes * 100 / ShotTimes * 100;//玩家命中率
        }
        HitRate /= 100;
        Title.text = num.ToString();
        TextGold.text = gold.ToString("f2");
        HitRat.text = HitRate.ToString("f2") + "%";
        TextDistance.text = distance.ToString("f2") + " M";
    }
}
