/*
 * Runs one play session. Awake finds the audio, player, patch randomizer and UI children and loads
 * the level, area, monster, airship, bullet and player tables from JSON resources. Start then
 * wires events between the player and the patch randomizer and applies the saved balloon and bow
 * choices. Update is a state machine over GameState: while Gaming it advances time and the
 * per-frame player and UI work until HP runs out, then spends one GameOver frame clearing bullets
 * and AI before returning to Idle. The class also adds earned gold to the score, the achievements
 * and the saved total, fades the skybox material between stages, and hands out level and
 * bullet-speed data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    private Score gameScore;

    private PlayerController Player;
    private PatchesRandomizer Patches;
    private UIController ui;
    private AchievementController Achievement;
    private GameObject AudioController;

    private PlayerInfo currentPlayerInfo;

    //关卡信息
    private int currentLevel = 1;
    /// <summary>
    /// Filled in LoadJson; GetNextLevelInfo walks it in list order.
    /// </summary>
    private List<LevelInfo> levelList = new List<LevelInfo>();
  
    /// <summary>
    /// Holds four lists, one per area table read in LoadJson: indices 0 and 1 both come from
    /// JSON/xiagu, index 2 from JSON/senlin and index 3 from JSON/dongxue.
    /// </summary>
    [HideInInspector]
    public System.Collections.Generic.List<DifficultyInfo>[] difficultyInfoList 
        = new List<DifficultyInfo>[] { new List<DifficultyInfo>(), new List<DifficultyInfo>(), new List<DifficultyInfo>(), new List<DifficultyInfo>() };
    [HideInInspector]
    public List<MonsterInfo> monsterInfoList = new List<MonsterInfo>();
    [HideInInspector]
    public List<AirshipInfo> airshipInfoList = new List<AirshipInfo>();
    [HideInInspector]
    public List<SpecialBullet> specialBulletList = new List<SpecialBullet>();
    [HideInInspector]
    public List<PlayerInfo> playerInfoList = new List<PlayerInfo>();

    //天空盒
    [SerializeField]
    private Material[] skyBox;

    //是否需要变
    private int nextStage = 0;
    private float waitTime;

    private static GameController _instance = null;
    /// <summary>
    /// Caches the GameController on the object tagged GameController, and returns null while no
    /// such object exists.
    /// </summary>
    public static GameController GetInstacne()
    {
        if (_instance == null && GameObject.FindGameObjectWithTag("GameController") != null)
        {
            _instance = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        }
        return _instance;
    }

    void Awake()
    {
        //初始化
        AudioController = transform.Find("AudioController").gameObject;
        Player = transform.Find("PlayerController").GetComponent<PlayerController>();
        Patches = transform.Find("PatchesRandomizer").GetComponent<PatchesRandomizer>();
        ui = transform.Find("UIController").GetComponent<UIController>();

        // Loading here in Awake fills playerInfoList before Start indexes it.
        LoadJson();
    }

    void Start()
    {
        //获取脚本
        Achievement = AchievementController.GetInstacne();

        //注册事件, 场景变化时角色变化
        Patches.OnPatchChange += Player.OnPatchChange;

        // Patch changes flow to the player, and the player's half-way and full-way progress flows
        // back to the patch randomizer.
        Player.OnHalfWay += Patches.OnHalfWay;
        Player.OnFullWay += Patches.OnFullWay;



        //BalloonID弓ID
        int balloonID = PlayerPrefs.GetInt("BalloonID");
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first run uses entry 0 for both.
        int bowID = PlayerPrefs.GetInt("BowID");

        currentPlayerInfo = playerInfoList[balloonID];

        // The balloon and the bow are both looked up in the same playerInfoList. Only the balloon
        // entry becomes currentPlayerInfo, whose ArrowSpeed GetBulletSpeed uses.
        Player.SetPlayerInfo(playerInfoList[balloonID], playerInfoList[bowID]);

        //调整角色位置, 与地板高度一样
        UnityEngine.VR.InputTracking.Recenter();
    }

    void LaterEquipBullet()
    {
        Player.EquipBullet(1);
    }

    public void ChangeSkyBox()
    {
        StartCoroutine(ChangeSKY());
    }

    IEnumerator ChangeSKY()
    { 
        // The fade lasts about one second: i grows by deltaTime and is clamped to 1, which also
        // ends the loop. The start values are read once, so each Lerp runs from them to the stage
        // target; at stage 2 with _change starting at 0, half a second in gives 0.5.
        float i = 0;
        float change = skyBox[0].GetFloat("_change");
        float dark = skyBox[0].GetFloat("_dark");
        while (i != 1)
        {
            i += Time.deltaTime;

            if (i >= 1)
                i = 1;

            float _change = skyBox[0].GetFloat("_change");
            float _dark = skyBox[0].GetFloat("_dark");

            // Only stages 2, 3 and 4 change the material; any other value leaves it unchanged
            // while the loop still runs for its second.
            switch (nextStage)
            { 
                case 2:
                    skyBox[0].SetFloat("_change", Mathf.Lerp(change, 1, i));
                    skyBox[0].SetFloat("_dark", Mathf.Lerp(dark, 0, i));
                    break;
                case 3:
                    skyBox[0].SetFloat("_change", Mathf.Lerp(change, 0, i));
                    skyBox[0].SetFloat("_dark", Mathf.Lerp(dark, 0, i));
                    break;
                case 4:
                    skyBox[0].SetFloat("_change", Mathf.Lerp(change, 0, i));
                    skyBox[0].SetFloat("_dark", Mathf.Lerp(dark, 1, i));
                    break;
            }

            // Yielding a non-null value resumes the coroutine on the next frame.
            yield return 1;
        }
    }

    public int GetNextStage() { return nextStage; }

    public void SetNextSkyBoxIndexByStage(int stage)
    {
        nextStage = stage;
    }


    //根据索引获得子弹的速度
    public int GetBulletSpeed(int index)
    {
        // Index 0 and indices 4 and up use the chosen balloon's arrow speed. Indices 1 to 3 map to
        // specialBulletList entries 0 to 2, so index 2 reads specialBulletList[1].
        if (index == 0 || index >= 4)
        {
            return currentPlayerInfo.ArrowSpeed;
        }
        return specialBulletList[index - 1].Speed;
    }

    public void GameReady()
    {
        CurrentGameState = GameState.Idle;
    }

    /// <summary>
    /// Switches to Gaming, which makes Update start counting time, then starts the patch randomizer
    /// and the UI.
    /// </summary>
    public void GameStart()
    {
        CurrentGameState = GameState.Gaming;
        Patches.GameStart();
        ui.GameStart();
    }

    /// <summary>
    /// Adds the moved distance both to this session's score and to the achievement totals.
    /// </summary>
    public void OnMove(float _distance)
    {
        gameScore.Distance += _distance;
        Achievement.AddDistance(_distance);
    }

    //jsonInfo数据
    public class LevelInfo
    {
        public int Level;
        public int Stage;
        public int FacilityValue;
    }

    /// <summary>
    /// LitJson fills these fields by name, so they must match the JSON keys; each string field is
    /// followed by an int array.
    /// </summary>
    public class DifficultyInfo
    {
        public string Name;
        public int FacilityValue;
        public float Value;


        public string ID1;
        public int[] num1;//每波生成怪物的数量

        public string ID2;
        public int[] num2;

        public string ID3;
        public int[] num3;

        public string ID4;
        public int[] num4;

        public string ID5;
        public int[] num5;

        public string ID6;
        public int[] num6;

        public string ID7;
        public int[] num7;

        public string Bullet1;
        public int[] num8;

        public string Bullet2;
        public int[] num9;
    }

    public class MonsterInfo
    {
        public string Name;
        public string ID;

        public int HP;
        public string Model;
        public int Scale;
        public int[] Damage;

        public int Money;

        public float AttackTime;
        public int Miss;
        public float AttackDistance;
        public float FieldDistance;
        public float ChangeTime;
        public float RoateSpeed;

        public float PatrolSpeed;
        public float ChaseSpeed;
    }

    public class AirshipInfo
    {
        public string Name;
        public string ID;
        public int HP;
        public int Move;
        public int Defence;
    }

    public class SpecialBullet
    {
        public string Name;
        public string ID;
        public int Speed;
        public float Gravity;
        public int[] Damage;
    }

    public class PlayerInfo
    {
        public string Name;
        public int ID;
        public int HP;
        public int Money;

        public int ArrowSpeed;
        public float Gravity;
        public int[] ArrowDamage;

        public int Move;
        public int Defence;
    }

    /// <summary>
    /// Update, GameStart, GameReady, Pause and Resume read and set this state.
    /// </summary>
    [HideInInspector]
    public GameState CurrentGameState;



    public enum GameState
    {
        Idle,
        Gaming,
        GameOver,
        Pause
    }

    //获得当前Player
    public PlayerController GetCurrentPlayer()
    {
        return Player;
    }

    public LevelInfo GetNextLevelInfo()
    {
        // Returns the first entry, in list order, whose Level is at least currentLevel, and raises
        // currentLevel on each call. With Levels 1, 3, 5 and currentLevel 2 it returns the Level 3
        // entry and moves to 3; once currentLevel passes the last Level it keeps returning the
        // final entry.
        foreach (LevelInfo level in levelList)
        {
            if (currentLevel <= level.Level)
            {
                currentLevel++;
                return level;
            }
        }
        currentLevel++;
        return levelList[levelList.Count - 1];
    }

    public int GetNowLevelNum()
    {
        return currentLevel;
    }

    public void OnScoreboardShowOver()
    {
        // The flag is saved before the load, so it is already in PlayerPrefs when LoadingScence
        // starts; OnRePlay stores 0 instead.
        PlayerPrefs.SetInt("LoadingStart", 1);
        SceneManager.LoadScene("LoadingScence");
    }

    public void OnRePlay()
    {
        PlayerPrefs.SetInt("LoadingStart", 0);
        SceneManager.LoadScene("LoadingScence");
    }

    void Update()
    {
        // Keys 1 and 2 step Time.timeScale.
        if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            Time.timeScale++;
        }
        // Key 2 lowers the scale only from 1 or more, so repeated presses stop at 0, which freezes
        // deltaTime-based updates.
        if (Input.GetKeyDown(KeyCode.Alpha2) && Time.timeScale >= 1)
        {
            Time.timeScale--;
            Debug.Log(Time.timeScale);
        }

        switch (CurrentGameState)
        {
            case GameState.Idle:
                break;
            case GameState.Gaming:
                // Each Gaming frame checks HP first. On the frame HP reaches 0, the game-over UI
                // is shown instead of advancing time, and the cleanup runs on the next frame.
                if (Player.HP > 0)
                {
                    gameScore.Time += Time.deltaTime;
                    Player.Gaming();

                    ui.Gaming(gameScore);
                }
                else
                {
                    ui.GameOver(gameScore);
                    CurrentGameState = GameState.GameOver;
                }
                break;
            // GameOver runs for one frame only. It unequips special bullets, has every spawn group
            // reset what it placed, returns all AI to the pool, and then drops to Idle.
            case GameState.GameOver:

                Player.EquipBullet(0);

                foreach (RefrashMonster group in FindObjectsOfType<RefrashMonster>())
                {
                    group.ResetBulletList();
                }
                AIPool.GetInstacne().PutBackAll();

                CurrentGameState = GameState.Idle;

                break;
            case GameState.Pause:

                break;
            default:
                break;
        }
    }

    public void Pause()
    {
        // Only a running game enters Pause, but the main camera's AudioListener is turned off in
        // every state.
        if (CurrentGameState == GameState.Gaming)
        {
            CurrentGameState = GameState.Pause;
        }

        Camera.main.gameObject.GetComponent<AudioListener>().enabled = false;
    }

    public void Resume()
    {
        // Resume sets Gaming from any state, including Idle or GameOver, and turns the listener
        // back on.
        CurrentGameState = GameState.Gaming;

        Camera.main.gameObject.GetComponent<AudioListener>().enabled = true; 
    }

    public void OnAIDie(int glod)
    {
        gameScore.Gold += glod;
        Achievement.AddGold(glod);

        // The saved Gold total is read, increased and written back on each kill, so it keeps
        // growing across sessions.
        int savedGold = PlayerPrefs.GetInt("Gold");
        savedGold += glod;

        
        PlayerPrefs.SetInt("Gold", savedGold);
    }

    void LoadJson()
    {
        // Each table is read from a TextAsset under Resources/JSON and parsed with LitJson into
        // the matching info class.
        TextAsset levelJson = Resources.Load("JSON/level") as TextAsset;
        levelList = JsonMapper.ToObject<List<LevelInfo>>(levelJson.text);
        TextAsset firstXiaguJson = Resources.Load("JSON/xiagu") as TextAsset;
        difficultyInfoList[0] = JsonMapper.ToObject<List<DifficultyInfo>>(firstXiaguJson.text);
        TextAsset secondXiaguJson = Resources.Load("JSON/xiagu") as TextAsset;
        difficultyInfoList[1] = JsonMapper.ToObject<List<DifficultyInfo>>(secondXiaguJson.text);
        TextAsset senlinJson = Resources.Load("JSON/senlin") as TextAsset;
        difficultyInfoList[2] = JsonMapper.ToObject<List<DifficultyInfo>>(senlinJson.text);
        TextAsset dongxueJson = Resources.Load("JSON/dongxue") as TextAsset;
        difficultyInfoList[3] = JsonMapper.ToObject<List<DifficultyInfo>>(dongxueJson.text);
        TextAsset monsterJson = Resources.Load("JSON/GuaiWu") as TextAsset;
        monsterInfoList = JsonMapper.ToObject<List<MonsterInfo>>(monsterJson.text);
        TextAsset airshipJson = Resources.Load("JSON/zaiju") as TextAsset;
        airshipInfoList = JsonMapper.ToObject<List<AirshipInfo>>(airshipJson.text);
        TextAsset specialBulletJson = Resources.Load("JSON/SpecialBullet") as TextAsset;
        specialBulletList = JsonMapper.ToObject<List<SpecialBullet>>(specialBulletJson.text);
        TextAsset playerJson = Resources.Load("JSON/Player") as TextAsset;
        playerInfoList = JsonMapper.ToObject<List<PlayerInfo>>(playerJson.text);
    }


}
