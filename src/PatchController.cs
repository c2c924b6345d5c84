/*
 * Drives one reusable level patch. It shows or hides its scenery through LevelShow and holds
 * per-kind spawn counters that DistributionMonster fills. On request it passes each nonzero
 * counter to the matching RefrashMonster under its RefrashPoint child, then zeroes that counter.
 * Start hides the patch and clears Active, Show sets Active again, and Reset hides the patch,
 * moves it far below the scene and calls ResetBulletList on each spawner. PatchesCache reads
 * Active to decide which patches are free.
 */
using UnityEngine;
using System.Collections;

public class PatchController : MonoBehaviour
{
    public PathManager path; //刷怪点集合


    /// <summary>
    /// True while the patch is shown. It starts true and is cleared by Hide in Start, so until
    /// Start has run, PatchesCache treats the patch as in use.
    /// </summary>
    [HideInInspector]
    public bool Active = true;

    private GameController.DifficultyInfo m_DifficultyInfo;

    private RefrashMonster GroundType;//地面怪物刷新
    private RefrashMonster AirType;//天空怪物刷新
    private RefrashMonster Tower;//塔刷新
    private RefrashMonster BulletType;//子弹刷新

    private RefrashMonster MonBoxType;//怪物箱子刷新

    private RefrashMonster HealType;//回血提供刷新

    private RefrashMonster FloatBombType;


    /// <summary>
    /// Pending counts written by DistributionMonster.ReByName; each one is set to zero once
    /// ReFrashMonster has passed it on.
    /// </summary>
    [HideInInspector]
    public int arc010Num;//刷新的怪物个数
    [HideInInspector]
    public int arc011Num;//刷新的怪物个数
    [HideInInspector]
    public int arc015Num;//刷新的怪物个数
    [HideInInspector]

    public int axe010Num;//刷新的怪物个数
    [HideInInspector]
    public int axe011Num;//刷新的怪物个数
    [HideInInspector]
    public int axe012Num;//刷新的怪物个数
    [HideInInspector]

    public int bart010Num;//刷新的塔个数
    [HideInInspector]
    public int bart011Num;//刷新的塔个数
    [HideInInspector]
    public int bart012Num;//刷新的塔个数

    [HideInInspector]
    public int bull01Num;//刷新的子弹个数
    [HideInInspector]
    public int bull02Num;//刷新的子弹个数
    [HideInInspector]
    public int bull03Num;//刷新的子弹个数
    [HideInInspector]
    public int bull04Num;//刷新的子弹个数
    [HideInInspector]
    public int bull05Num;//刷新的子弹个数
    [HideInInspector]
    public int bull06Num;//刷新的子弹个数
    [HideInInspector]
    public int bull07Num;//刷新的子弹个数
    [HideInInspector]
    public int bull08Num;//刷新的子弹个数
    [HideInInspector]
    public int bull09Num;//刷新的子弹个数
    [HideInInspector]
    public int bull10Num;//刷新的子弹个数
    [HideInInspector]
    public int bull11Num;//刷新的子弹个数
    [HideInInspector]
    public int mos010Num;//刷新的怪物个数
    [HideInInspector]
    public int ballarc010Num;//刷新的怪物个数

    [HideInInspector]
    public int monbox01Num;//刷新的怪物箱子
    [HideInInspector]
    public int heal01Num;//刷新的回血个数
    [HideInInspector]
    public int FloatBombNum;//漂浮地雷

    /// <summary>
    /// Copied to every controller by ReByName and passed unchanged with each spawn request.
    /// </summary>
    [HideInInspector]
    public int FacilityValue;//天气量

    GameObject MidCube;//灰模
    LevelShow Level;
    GameObject Path;//下一个平台提供路点

    [HideInInspector]
    public GameObject NextBornPoint;



    /// <summary>
    /// When false, Start looks up no spawners and Reset skips the spawner resets.
    /// </summary>
    [SerializeField]
    public bool CanReflashMonster;


    [SerializeField]
    GameObject[] Axemen;



    /// <summary>
    /// Children named MidCube, Path and NextBornPoint must exist directly under this transform;
    /// otherwise reading gameObject from a null result throws.
    /// </summary>
    void Awake()
    {
        MidCube = transform.Find("MidCube").gameObject;
        // LevelShow is expected on the same GameObject, and Show and Hide use it without a check.
        Level = GetComponent<LevelShow>();
        Path = transform.Find("Path").gameObject;

        NextBornPoint = transform.Find("NextBornPoint").gameObject;
    }

    /// <summary>
    /// Spawners are looked up here, after Awake has found the fixed children; each one is a
    /// RefrashMonster on a named child of RefrashPoint.
    /// </summary>
    void Start()
    {
        GameObject refPoints;
        if (CanReflashMonster)
        {
            refPoints = transform.FindChild("RefrashPoint").gameObject;
            GroundType = refPoints.transform.FindChild("PownPointsGround").GetComponent<RefrashMonster>();
            Tower = refPoints.transform.FindChild("PownPointsTower").GetComponent<RefrashMonster>();
            BulletType = refPoints.transform.FindChild("PownPointsBullet").GetComponent<RefrashMonster>();
            MonBoxType = refPoints.transform.FindChild("PownPointsChestBox").GetComponent<RefrashMonster>();
            HealType = refPoints.transform.FindChild("PownPointsHeal").GetComponent<RefrashMonster>();

            AirType = refPoints.transform.FindChild("PownPointsSky").GetComponent<RefrashMonster>();

            FloatBombType = refPoints.transform.FindChild("PownPointsFloatBomb").GetComponent<RefrashMonster>();
        }
        // Every patch begins hidden and inactive, ready for PatchesCache.GetPatch.
        Hide();
    }

    void Hide()
    {
        Level.Hide();
        Active = false;
    }

    /// <summary>
    /// Passing isDelay as true spreads the activation over frames through LevelShow.
    /// </summary>
    public void Show(bool isDelay)
    {
        Level.Show(isDelay);
        Active = true;
    }

    /// <summary>
    /// Defers ReFrashMonster by one yield. The counters must hold their values by the time it
    /// resumes, and any filled afterwards stay until the next call.
    /// </summary>
    public void SetDifficulty()
    {
        StartCoroutine(ActiveAI());
    }

    IEnumerator ActiveAI()
    {
        yield return 20;
        this.ReFrashMonster();
    }

    /// <summary>
    /// Returns the patch to its free state: hidden, Active false and parked at y = -1000, with
    /// ResetBulletList called on each spawner. The counters are not cleared here.
    /// </summary>
    public void Reset()
    {
        Hide();
        transform.position = new Vector3(0, -1000, 0);
        if (CanReflashMonster)
        {
            MonBoxType.ResetBulletList();
            BulletType.ResetBulletList();
            GroundType.ResetBulletList();
            Tower.ResetBulletList();
            AirType.ResetBulletList();

            HealType.ResetBulletList();
            FloatBombType.ResetBulletList();
        }
    }


    /// <summary>
    /// Sends each nonzero counter to its spawner in a fixed order. Ground kinds go through Refrash,
    /// towers through RefrashTower and bullets through ReBullet. Air kinds go through RefrashAir
    /// with the MidCube position, then chest, heal and fbomb go through ReBullet on their own
    /// spawners. Each counter is zeroed right after its call, so a second call without new counts
    /// sends nothing.
    /// </summary>
    public void ReFrashMonster()
    {
        // Counters at or below zero are skipped and left as they are.
        if (this.arc010Num > 0)
        {
            GroundType.Refrash("arc010", this.arc010Num, this.FacilityValue);
            this.arc010Num = 0;
        }


        if (this.arc011Num > 0)
        {
            GroundType.Refrash("arc011", this.arc011Num, this.FacilityValue);
            this.arc011Num = 0;
        }


        if (this.arc015Num > 0)
        {
            GroundType.Refrash("arc015", this.arc015Num, this.FacilityValue);
            this.arc015Num = 0;
        }


        if (this.axe010Num > 0)
        {
            GroundType.Refrash("axe010", this.axe010Num, this.FacilityValue);
            this.axe010Num = 0;
        }


        if (this.axe011Num > 0)
        {
            GroundType.Refrash("axe011", this.axe011Num, this.FacilityValue);
            this.axe011Num = 0;
        }


        if (this.axe012Num > 0)
        {
            GroundType.Refrash("axe012", this.axe012Num, this.FacilityValue);
            this.axe012Num = 0;
        }

        if (this.bart010Num > 0)
        {
            Tower.RefrashTower("bart010", this.bart010Num, this.FacilityValue);
            this.bart010Num = 0;
        }


        if (this.bart011Num > 0)
        {
            Tower.RefrashTower("bart011", this.bart011Num, this.FacilityValue);
            this.bart011Num = 0;
        }

        if (this.bart012Num > 0)
        {
            Tower.RefrashTower("bart012", this.bart012Num, this.FacilityValue);
            this.bart012Num = 0;
        }

        if (this.bull01Num > 0)
        {
            BulletType.ReBullet("bull01", this.bull01Num, this.FacilityValue);
            this.bull01Num = 0;
        }


        if (this.bull02Num > 0)
        {
            BulletType.ReBullet("bull02", this.bull02Num, this.FacilityValue);
            this.bull02Num = 0;
        }


        if (this.bull03Num > 0)
        {
            BulletType.ReBullet("bull03", this.bull03Num, this.FacilityValue);
            this.bull03Num = 0;
        }


        if (this.bull04Num > 0)
        {
            BulletType.ReBullet("bull04", this.bull04Num, this.FacilityValue);
            this.bull04Num = 0;
        }


        if (this.bull05Num > 0)
        {
            BulletType.ReBullet("bull05", this.bull05Num, this.FacilityValue);
            this.bull05Num = 0;
        }


        if (this.bull06Num > 0)
        {
            BulletType.ReBullet("bull06", this.bull06Num, this.FacilityValue);
            this.bull06Num = 0;
        }


        if (this.bull07Num > 0)
        {
            BulletType.ReBullet("bull07", this.bull07Num, this.FacilityValue);
            this.bull07Num = 0;
        }


        if (this.bull08Num > 0)
        {
            BulletType.ReBullet("bull08", this.bull08Num, this.FacilityValue);
            this.bull08Num = 0;
        }


        if (this.bull09Num > 0)
        {
            BulletType.ReBullet("bull09", this.bull09Num, this.FacilityValue);
            this.bull09Num = 0;
        }


        if (this.bull10Num > 0)
        {
            BulletType.ReBullet("bull10", this.bull10Num, this.FacilityValue);
            this.bull10Num = 0;
        }


        if (this.bull11Num > 0)
        {
            BulletType.ReBullet("bull11", this.bull11Num, this.FacilityValue);
            this.bull11Num = 0;
        }


        // Air kinds also receive the MidCube world position, read at the time of the call.
        if (this.mos010Num > 0)
        {
            AirType.RefrashAir("mos010", this.mos010Num, this.FacilityValue, MidCube.transform.position);
            this.mos010Num = 0;
        }


        if (this.ballarc010Num > 0)
        {
            AirType.RefrashAir("ballarc010", this.ballarc010Num, this.FacilityValue, MidCube.transform.position);
            this.ballarc010Num = 0;
        }


        if (this.monbox01Num > 0)
        {
            MonBoxType.ReBullet("monbox01", this.monbox01Num, this.FacilityValue);
            this.monbox01Num = 0;
        }

        if (this.heal01Num > 0)
        {
            HealType.ReBullet("heal01", this.heal01Num, this.FacilityValue);
            this.heal01Num = 0;
        }

        // fbomb is the name sent for the FloatBombNum counter.
        if (FloatBombNum > 0)
        {
            FloatBombType.ReBullet("fbomb",FloatBombNum, FacilityValue);
            FloatBombNum = 0;
        }
    }
}
