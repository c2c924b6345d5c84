/*
 * Tracks progress toward a fixed list of achievements and saves it in PlayerPrefs. In Awake, the
 * definitions and their thresholds are read from a JSON resource, and the saved mileage totals are
 * restored. In Start, a parallel list of per-player progress is built, in the same order as the
 * definitions, loaded from or seeded into PlayerPrefs. Gameplay then reports events through
 * AddGold, AddHeadShoot and AddDistance. These methods find achievements by fixed list positions
 * and mark one active once its counter reaches the JSON threshold. Because both lists share
 * indexes, the JSON must hold at least nine entries, in the order those methods expect.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class AchievementController : MonoBehaviour 
{
    /// <summary>
    /// When set, Start plays the shine effect on each of the three balloons whose achievement is
    /// active but not yet claimed.
    /// </summary>
    [SerializeField]
    private bool isStart = false;
    public int Totle_mile;
    public int LastValue;
    /// <summary>
    /// Cached by GetInstacne on first lookup.
    /// </summary>
    private static AchievementController _instance;
    private List<GameObject> AchievementGroup;
    [SerializeField]
    private AchieveMentBalloon AchieveMentBalloon_Obj_0;
    [SerializeField]
    private AchieveMentBalloon AchieveMentBalloon_Obj_1;
    [SerializeField]
    private AchieveMentBalloon AchieveMentBalloon_Obj_2;
    public int index = 0;
    [HideInInspector]
    public List <AchievementInfo> AchievementInfoList = new List<AchievementInfo>();
    [HideInInspector]
    public List<AchievementInfoLocal> AchievementInfoLocalList = new List<AchievementInfoLocal>();
    /// <summary>
    /// Distance reported by AddDistance that has not yet added up to a full 3-unit step.
    /// </summary>
    private float pendingDistance;
   
    private bool adddis;
    public class AchievementInfo
    {
        public string Name;
        public int Gold;
        public int Mileage;
        public int Head;
        public int Money;
    }
    /// <summary>
    /// isActive=0--代表没有激活
    /// isActive=1--代表激活但没有成就获取
    /// isActive=2--代表激活并已经成就获取
    /// 可以使用IsGet标志来设定已经全部完成的
    /// </summary>
    public class AchievementInfoLocal
    {
        public string Name;
        public int Gold;
        public int Mileage;
        public int Head;
        public int Money;
        public int isActive;
        public int isGet;
    }

    /// <summary>
    /// Lazily finds the scene's AchievementController and caches it. It returns null while none
    /// exists in the scene.
    /// </summary>
    public static AchievementController GetInstacne()
    {
        if (_instance == null)
        {
            if (FindObjectOfType(typeof(AchievementController)) != null)
            {
                _instance = (AchievementController)FindObjectOfType(typeof(AchievementController));
            }
        }
        return _instance;
    }
	void Awake()
    {
        // Runs in Awake, so AchievementInfoList is filled before Start builds the local progress
        // list from it.
        LoadJson();
        // On first launch, the key is created with 0 so later reads find it. Otherwise the saved
        // total is restored.
        if (PlayerPrefs.HasKey("Totle_mile"))
        {
            Totle_mile = PlayerPrefs.GetInt("Totle_mile");
        }
        else
        {
            Totle_mile = 0;
            PlayerPrefs.SetInt("Totle_mile", Totle_mile);
        }
        if (PlayerPrefs.HasKey("LastValue"))
        {
            LastValue = PlayerPrefs.GetInt("LastValue");
        }
        else
        {
            LastValue = 0;
            PlayerPrefs.SetInt("LastValue", LastValue);
        }
    }

	void Start () 
    {
        AchievementGroup = new List<GameObject>();
        int max = transform.childCount;
	    for (int i = 0; i < max;i++)
	    {
	        AchievementGroup.Add(transform.GetChild(i).gameObject);
	    }
	    // Must run before the balloon check below, which indexes into AchievementInfoLocalList.
	    InitAchievementInfoLocalList();
        if (isStart)
	    {
            // Each balloon's own index field selects its entry in the progress list, so each index
            // must be below the list's count.
            foreach (AchieveMentBalloon balloon in new[] { AchieveMentBalloon_Obj_0, AchieveMentBalloon_Obj_1, AchieveMentBalloon_Obj_2 })
            {
                if (AchievementInfoLocalList[balloon.index].isActive == 1 && AchievementInfoLocalList[balloon.index].isGet == 0)
                {
                    balloon.EffectShine.Play();
                }
            }
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
    /// <summary>
    /// Writes every field of every progress entry back under the same keys that
    /// InitAchievementInfoLocalList reads. This is the only place isGet is saved.
    /// </summary>
    public void SetPlayerPrefs()
    {
        foreach (AchievementInfoLocal t in AchievementInfoLocalList)
        {
            PlayerPrefs.SetString(t.Name, t.Name);
            PlayerPrefs.SetInt(t.Name + "Gold", t.Gold);
            PlayerPrefs.SetInt(t.Name + "Head", t.Head);
            PlayerPrefs.SetInt(t.Name + "Mileage", t.Mileage);
            PlayerPrefs.SetInt(t.Name + "Money", t.Money);
            PlayerPrefs.SetInt(t.Name + "isActive", t.isActive);
            PlayerPrefs.SetInt(t.Name + "isGet", t.isGet);
        }
    }
    /// <summary>
    /// 成就读取方式:
    /// 金币：持续监控当前的金币数量,大于等于特定值后会发送通知
    /// 爆头：角色进行攻击时，如果检测到在有效范围内有敌人，通知系统,检测如果爆头数量超过一定数量则发送通知
    /// 里程数：3m为一个单位，每跑过一个单位会通知系统，如果里程数超过一定值则通知
    /// 金钱：游戏结束时，通知，发送通知
    /// </summary>
    private void InitAchievementInfoLocalList()
    {
        // Builds one progress entry per JSON definition, in the same order, so index i in both
        // lists refers to the same achievement.
        for (int i = 0; i < AchievementInfoList.Count;i++ )
        {
            AchievementInfoLocal tempInfo_Local = new AchievementInfoLocal();
            tempInfo_Local.Name = AchievementInfoList[i].Name;
            
            // The key holding the achievement's own name marks that its fields have been saved
            // before. Without it, all six counters are seeded as 0.
            if (!PlayerPrefs.HasKey(tempInfo_Local.Name))
            {
                
                PlayerPrefs.SetString(tempInfo_Local.Name, tempInfo_Local.Name);
                tempInfo_Local.Gold = 0;
                tempInfo_Local.Head = 0;
                tempInfo_Local.Mileage = 0;
                tempInfo_Local.Money = 0;
                tempInfo_Local.isActive = 0;
                tempInfo_Local.isGet = 0;
                PlayerPrefs.SetInt(tempInfo_Local.Name + "Gold", tempInfo_Local.Gold);
                PlayerPrefs.SetInt(tempInfo_Local.Name + "Head", tempInfo_Local.Head);
                PlayerPrefs.SetInt(tempInfo_Local.Name + "Mileage", tempInfo_Local.Mileage);
                PlayerPrefs.SetInt(tempInfo_Local.Name + "Money", tempInfo_Local.Money);
                PlayerPrefs.SetInt(tempInfo_Local.Name + "isActive", tempInfo_Local.isActive);
                PlayerPrefs.SetInt(tempInfo_Local.Name + "isGet", tempInfo_Local.isGet);
            }
            else
            {
                // Restores saved progress. Since Name is the key prefix, two definitions with the
                // same name would share one set of saved values.
                tempInfo_Local.Gold = PlayerPrefs.GetInt(tempInfo_Local.Name + "Gold");
                tempInfo_Local.Head = PlayerPrefs.GetInt(tempInfo_Local.Name + "Head");
                tempInfo_Local.Mileage = PlayerPrefs.GetInt(tempInfo_Local.Name + "Mileage");
                tempInfo_Local.Money = PlayerPrefs.GetInt(tempInfo_Local.Name + "Money");
                tempInfo_Local.isActive = PlayerPrefs.GetInt(tempInfo_Local.Name + "isActive");
                tempInfo_Local.isGet = PlayerPrefs.GetInt(tempInfo_Local.Name + "isGet");


            }
            AchievementInfoLocalList.Add(tempInfo_Local);


        }
    }
    /// <summary>
    /// 金币成就：成就1，成就4，成就7
    /// </summary>
    public void AddGold(int goldnum)
    {
        // Gold counts only while the achievement is inactive. For a threshold of 500 with 480
        // stored, AddGold(30) stores 510 and sets isActive to 1, and later gold is ignored.
        if (AchievementInfoLocalList[0].isActive == 0)
        {
            AchievementInfoLocalList[0].Gold += goldnum;
            PlayerPrefs.SetInt(AchievementInfoLocalList[0].Name + "Gold", AchievementInfoLocalList[0].Gold);
            if (AchievementInfoLocalList[0].Gold >= AchievementInfoList[0].Gold)
            {
                AchievementInfoLocalList[0].isActive = 1;
                PlayerPrefs.SetInt(AchievementInfoLocalList[0].Name + "isActive", AchievementInfoLocalList[0].isActive);

            }

        }
        // Entries 3 and 6 follow the same pattern as entry 0, each checked against its own JSON
        // threshold.
        if (AchievementInfoLocalList[3].isActive == 0)
        {
            AchievementInfoLocalList[3].Gold += goldnum;
            PlayerPrefs.SetInt(AchievementInfoLocalList[3].Name + "Gold", AchievementInfoLocalList[3].Gold);
            if (AchievementInfoLocalList[3].Gold >= AchievementInfoList[3].Gold)
            {
                AchievementInfoLocalList[3].isActive = 1;
                PlayerPrefs.SetInt(AchievementInfoLocalList[3].Name + "isActive", AchievementInfoLocalList[3].isActive);

            }
        }
        if (AchievementInfoLocalList[6].isActive == 0)
        {
            AchievementInfoLocalList[6].Gold += goldnum;
            PlayerPrefs.SetInt(AchievementInfoLocalList[6].Name + "Gold", AchievementInfoLocalList[6].Gold);
            if (AchievementInfoLocalList[6].Gold >= AchievementInfoList[6].Gold)
            {
                AchievementInfoLocalList[6].isActive = 1;
                PlayerPrefs.SetInt(AchievementInfoLocalList[6].Name + "isActive", AchievementInfoLocalList[6].isActive);

            }

        }
    }
    /// <summary>
    /// Each call counts one headshot toward entries 2, 5 and 8, stopping for each once its Head
    /// threshold is met.
    /// </summary>
    public void AddHeadShoot()
    {
        if (AchievementInfoLocalList[2].isActive == 0)
        {
            AchievementInfoLocalList[2].Head++;
            PlayerPrefs.SetInt(AchievementInfoLocalList[2].Name + "Head", AchievementInfoLocalList[2].Head);
            if (AchievementInfoLocalList[2].Head >= AchievementInfoList[2].Head)
            {
                AchievementInfoLocalList[2].isActive = 1;
                PlayerPrefs.SetInt(AchievementInfoLocalList[2].Name + "isActive", AchievementInfoLocalList[2].isActive);

            }

        }

        if (AchievementInfoLocalList[5].isActive == 0)
        {
            AchievementInfoLocalList[5].Head++;
            PlayerPrefs.SetInt(AchievementInfoLocalList[5].Name + "Head", AchievementInfoLocalList[5].Head);
            if (AchievementInfoLocalList[5].Head >= AchievementInfoList[5].Head)
            {
                AchievementInfoLocalList[5].isActive = 1;
                PlayerPrefs.SetInt(AchievementInfoLocalList[5].Name + "isActive", AchievementInfoLocalList[5].isActive);

            }

        }

        if (AchievementInfoLocalList[8].isActive == 0)
        {
            AchievementInfoLocalList[8].Head++;
            PlayerPrefs.SetInt(AchievementInfoLocalList[8].Name + "Head", AchievementInfoLocalList[8].Head);
            if (AchievementInfoLocalList[8].Head >= AchievementInfoList[8].Head)
            {
                AchievementInfoLocalList[8].isActive = 1;
                PlayerPrefs.SetInt(AchievementInfoLocalList[8].Name + "isActive", AchievementInfoLocalList[8].isActive);

            }

        }
    }
    /// <summary>
    /// Adds distance in 3-unit steps, at most one step per call. For example, a pending 2.5 plus
    /// 1.0 gives 3.5, which adds 3 to Totle_mile and leaves 0.5. A single call with 7 adds only 3
    /// and keeps 4 pending for the next call.
    /// </summary>
    public void AddDistance(float dis)
    {
        pendingDistance += dis;
        if (pendingDistance >= 3)
        {
            pendingDistance -= 3;
            adddis = true;
            Totle_mile += 3;
            PlayerPrefs.SetInt("Totle_mile", Totle_mile);
        }
        adddis = false;
    }
    /// <summary>
    /// Out-of-range indexes are ignored.
    /// </summary>
    public void ListMemberGet(int listNum)
    {
        if (listNum >= AchievementInfoLocalList.Count || listNum < 0)
        {
            return;
        }
        // Changes only the in-memory entry. The flag reaches PlayerPrefs only when SetPlayerPrefs
        // runs.
        AchievementInfoLocalList[listNum].isGet = 1;

    }
    private void LoadJson()
    {

        // Loads the text asset at Resources/JSON/success and maps it with LitJson into
        // AchievementInfo objects, matching fields by name.
        TextAsset json = Resources.Load("JSON/success") as TextAsset;
        AchievementInfoList = JsonMapper.ToObject<List<AchievementInfo>>(json.text);
    }

}
