/*
 * Shows a score's gold, time and distance as two-decimal text on the child Text objects TextGold,
 * TextTime and TextDistance. Start caches those components and SetBroad writes a score to them.
 * SetEnd looks them up again before writing, so it still works when called before Start has run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Timers;
using UnityEngine.SceneManagement;
using LitJson;


public class ShowBorad : MonoBehaviour {
    private Timer timer;
    private GameObject ShowPlane;
    private Text TextGold;
    private Text TextTime;
    private Text TextDistance;
    private float m_gold;
    private float m_CurrentGold;
    private float m_Distance;
    private float m_CurrentDistance;
    private float m_Time;
    private float LerpSpeed = 1.0f;
    private bool m_IsShow = false;

	void Start () {
        timer = new Timer();
        TextGold = this.gameObject.transform.FindChild("TextGold").gameObject.GetComponent<Text>();
        TextTime = this.gameObject.transform.FindChild("TextTime").gameObject.GetComponent<Text>();
        TextDistance = this.gameObject.transform.FindChild("TextDistance").gameObject.GetComponent<Text>();

    }

    void Update () {



    }

    /// <summary>
    /// The "f2" format gives two decimals, so 12.5 shows as "12.50"; time and distance use the same
    /// format.
    /// </summary>
    void ShowGold(float gold)
    {
        TextGold.text = gold.ToString("f2");
    }

    void ShowTime(float time)
    {
        TextTime.text = time.ToString("f2");
    }

    void ShowDistance(float distance)
    {
        TextDistance.text = distance.ToString("f2");
    }

    public void SetBroad(Score _score)
    {
        ShowGold(_score.Gold);
        ShowTime(_score.Time);
        ShowDistance(_score.Distance);
    }

    public void SetEnd(Score _score)
    {
        // The lookups are repeated because the board may be activated and filled in the same
        // frame, and Unity runs Start only later, so the cached fields would still be null.
        TextGold = this.gameObject.transform.FindChild("TextGold").gameObject.GetComponent<Text>();
        TextTime = this.gameObject.transform.FindChild("TextTime").gameObject.GetComponent<Text>();
        TextDistance = this.gameObject.transform.FindChild("TextDistance").gameObject.GetComponent<Text>();


        ShowGold(_score.Gold);
        ShowTime(_score.Time);
        ShowDistance(_score.Distance);
    }
}
