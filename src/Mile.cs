/*
 * Animates a thirteen-step mileage track and pays each milestone's gold reward once. Awake loads
 * the milestones from the "JSON/mile" resource and each one's saved state from PlayerPrefs. Start
 * takes the previous total from AchievementController as the starting value. Each frame AddMile
 * moves that value toward the new total, lights the points reached, fills the sliders and credits
 * "Gold" for milestones not yet paid.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class Mile : MonoBehaviour {
    [SerializeField]
    GameObject[] MilePoint;
    [SerializeField]
    GameObject[] PointSlider;
    [SerializeField]
    GameObject Gold_effect_5;
    [SerializeField]
    GameObject Gold_effect_N;

    [HideInInspector]
    public List<MileInfo> MileInfoList=new List<MileInfo>();
    [HideInInspector]
    public List<MileInfoLocal> MileInfoListLocal = new List<MileInfoLocal>();

    /// <summary>
    /// Upper bound of the previous slider, carried forward so each slider's range starts where the
    /// last one ended.
    /// </summary>
    int LastNum =0;

    [SerializeField]
    int curValue;

    void Awake()
    {
        LoadJson();
        InitMileInfoLocalList();
    }
	void Start () {
        curValue = AchievementController.GetInstacne().LastValue;
        InitMilePoint();
	}


    void Update () {
        AddMile();
	}
    void LoadJson()
    {
        TextAsset asset = Resources.Load("JSON/mile") as TextAsset;
        MileInfoList = LitJson.JsonMapper.ToObject<List<MileInfo>>(asset.text);

        // This needs at least 13 milestones in the JSON and 13 sliders. With mileages 100 and 250,
        // slider 0 spans 0 to 100 and slider 1 spans 100 to 250. Because a Slider clamps its
        // value, one shared total fills earlier sliders completely and leaves later ones empty.
        for (int i = 0; i < 13; i++)
        {
            PointSlider[i].GetComponent<Slider>().minValue = LastNum;
            PointSlider[i].GetComponent<Slider>().maxValue = MileInfoList[i].Mileage;
            LastNum = MileInfoList[i].Mileage;
            PointSlider[i].GetComponent<Slider>().value = AchievementController.GetInstacne().LastValue;
        }
    }

    void InitMileInfoLocalList()
    {
        for (int i = 0; i < MileInfoList.Count; i++)
        {
            MileInfoLocal info = new MileInfoLocal();
            info.Name = MileInfoList[i].Name;
            // The milestone name on its own marks that its three suffixed keys exist; the first
            // run writes all three as 0.
            if (!PlayerPrefs.HasKey(info.Name))
            {
                PlayerPrefs.SetString(info.Name, info.Name);
                info.Mileage = 0;
                info.Money = 0;
                info.isGet = 0;
                PlayerPrefs.SetInt(info.Name + "Mileage",info.Mileage);
                PlayerPrefs.SetInt(info.Name + "Money", info.Money);
                PlayerPrefs.SetInt(info.Name + "isGet", info.isGet);
            }
            else
            {
                info.Mileage = PlayerPrefs.GetInt(info.Name + "Mileage");
                info.Money = PlayerPrefs.GetInt(info.Name + "Money");
                info.isGet = PlayerPrefs.GetInt(info.Name + "isGet");
            }
            MileInfoListLocal.Add(info);
        }
    }


    void InitMilePoint()
    {
        for (int i = 0; i < 13; i++)
        {
            // Each milestone reached reveals the slider after it and each one not reached hides
            // it, so the visible track ends just past the last milestone reached.
            if (AchievementController.GetInstacne().LastValue >= MileInfoList[i].Mileage)
            {
                if (i < 12)
                {
                    PointSlider[i + 1].SetActive(true);
                }
            }
            else
            {
                if (i < 12)
                {
                    PointSlider[i + 1].SetActive(false);
                }
            }
        }
    }
    void AddMile()
    {
        if (curValue < AchievementController.GetInstacne().Totle_mile)
        {
            // Advances 5 per frame until the total is reached, never past it. A gain of 1000 takes
            // 200 frames.
            curValue = Mathf.Min(curValue + 5, AchievementController.GetInstacne().Totle_mile);
            for (int i = 0; i < 13; i++)
            {
                if(curValue >= MileInfoList[i].Mileage)
                {
                    MilePoint[i].SetActive(true);
                    if (i >= 1)
                    {
                        // Only the latest reached point keeps its Effect child; the one before it
                        // is switched off.
                        MilePoint[i-1].transform.FindChild("Effect").gameObject.SetActive(false);
                    }
                    if (i < 12)
                    {
                        
                        PointSlider[i+1].SetActive(true);
                    }
                    PointSlider[i].GetComponent<Slider>().value = curValue;
                    if (i<12)
                    {
                        PointSlider[i+1].GetComponent<Slider>().value = curValue;
                    }
                    // Points 3, 7 and 12 also set their Animator "death" flag, every time they are
                    // reached.
                    if (i == 3 || i == 7 || i == 12)
                    {
                        // isGet is saved as 1 right after the gold is added, so each milestone
                        // pays out at most once across sessions.
                        if (MileInfoListLocal[i].isGet == 0)
                        {
                            MilePoint[i].GetComponent<Animator>().SetBool("death", true);
                            MilePoint[i].transform.FindChild("V_Gold").gameObject.SetActive(true);
                            Debug.Log(PlayerPrefs.GetInt("Gold") + "    " + MileInfoList[i].Money);
                            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + MileInfoList[i].Money);
                            PlayerPrefs.SetInt(MileInfoListLocal[i].Name + "isGet", 1);
                            MileInfoListLocal[i].isGet = 1;
                        }
                        else
                        {
                            MilePoint[i].GetComponent<Animator>().SetBool("death", true);
                        }
                    }
                    else
                    {
                        if (MileInfoListLocal[i].isGet == 0)
                        {
                            MilePoint[i].transform.FindChild("V_Gold").gameObject.SetActive(true);
                            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + MileInfoList[i].Money);
                            PlayerPrefs.SetInt(MileInfoListLocal[i].Name + "isGet", 1);
                            MileInfoListLocal[i].isGet = 1;
                        }  
                    }
                }
                else
                {
                    if (i < 12)
                    {
                        // A milestone not yet reached hides the slider after it, which keeps the
                        // track from showing beyond curValue.
                        PointSlider[i+1].SetActive(false);
                    }
                }
            }
        }
        else
        {
            // Once the total is reached, every slider is synced to it.
            curValue = AchievementController.GetInstacne().Totle_mile;
            for (int i = 0; i < 13; i++)
            {
                PointSlider[i].GetComponent<Slider>().value = curValue;
            }
        }
    }



    /// <summary>
    /// Filled by LitJson from the resource, so its field names must match the JSON keys.
    /// </summary>
    public class MileInfo
    {
        public string Name;
        public int Mileage;
        public int Money;
    }
    public class MileInfoLocal
    {
        public string Name;
        public int Mileage;
        public int Money;
        public int isGet;
    }
}
