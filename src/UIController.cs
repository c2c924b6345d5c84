/*
 * Runs the in-game display: loading screens, the live score board, bow and arrow visibility, hurt
 * and heal effects, and the game-over sequence. It is a singleton reached through GetInstacne.
 * Calls such as Gaming and GameOver pass a Score in, and a small state machine in Update drives
 * the rest. Start hides the bow and schedules the loading screens to close. GameIdle moves to New,
 * so the next frame starts the game. GameOver moves to UIGameOver, whose timed steps end in
 * UIGameStop, where the end board is placed in front of the camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class UIController : MonoBehaviour {

    /// <summary>
    /// New lasts one frame before becoming UIGaming, and UIGameOver runs the timed sequence before
    /// switching to UIGameStop. Update does nothing for Idle, UIGaming and UIOverBroad.
    /// </summary>
    enum UIState{
        Idle,
        New,
        UIGaming,
        UIGameStop,
        UIGameOver,
        UIOverBroad
    }

    [SerializeField]
    private ShowBorad m_Borad;
    [SerializeField]
    private GameObject BoradBox;
    [SerializeField]
    private GameObject ClassBox;
    [SerializeField]
    private GameObject[] LoadingObj;
    [SerializeField]
    private GameObject GameOverBroad;
    [SerializeField]
    private GameObject GamePausBroad;
    [SerializeField]
    private ShowBorad OverShowBroad;
    [SerializeField]
    private ShowBorad PauseShowBroad;
    [SerializeField]
    private GameObject temperature_skin;
    private GameObject temperature;
    [SerializeField]
    private GameObject hurt20;
    [SerializeField]
    private GameObject m_Camera;
    [SerializeField]
    private GameObject ovrCamera;
    [SerializeField]
    private GameObject m_CameraParent;
    [SerializeField]
    private GameObject[] HurtPlane;
    [SerializeField]
    private Animator fadeAnima;
    [SerializeField]
    private GameObject[] flyParents;
    private GameObject flyParent;
    [SerializeField]
    private SkinnedMeshRenderer[] BowRender;
    [SerializeField]
    private MeshRenderer[] ArrowRender;
    [SerializeField]
    private UIMidWayCanvas ContentCanvas;
    [SerializeField]
    private GameObject AimBall;
    [HideInInspector]
    public int ShotTimes;  //玩家打出子弹次数
    [HideInInspector]
    public int HitTimes;   //玩家命中气球次数
    [SerializeField]
    private GameObject BlackPlane;
    [SerializeField]
    private GameObject HurtPlaneRoot;
    [SerializeField]
    private GameObject HurtPlaneUI;
    [SerializeField]
    private ParticleSystem HealEffect;
    [HideInInspector]
    public int FlyParentNum;

    private static UIController _instance;
    private bool IsEnd;
    private bool IsLoad;
    private GameController game;
    private UIState currentState;
    private GameController gameCon;  //GameController
    private Vector3 pos = new Vector3(-0.05f, -0.36f, -2.13f);

    /// <summary>
    /// Holds the latest score passed to Gaming or GameOver; the end board and the mid-game board
    /// read it later.
    /// </summary>
    private Score m_score = new Score();
    private UIState perState;
    /// <summary>
    /// Seconds counted while in UIGameOver. It is never reset, so the 1.8 s and 4.5 s marks are
    /// measured from entering that state.
    /// </summary>
    private float time;
    /// <summary>
    /// Becomes true at the 1.8 s mark; until then the fall audio and balloon fall are requested
    /// every frame.
    /// </summary>
    private bool IsOut;
    public static UIController GetInstacne()
    {
        // Searches the scene only while nothing is cached, and returns null if no UIController
        // exists.
        if (_instance == null && FindObjectOfType(typeof(UIController)) != null)
        {
            _instance = (UIController)FindObjectOfType(typeof(UIController)); 
        }
        return _instance;
    }
   
    void Awake()
    {
        // A missing key reads as 0. A value outside 0 to 2 is replaced by a random index, and the
        // int form of Random.Range excludes 3, so the result is 0, 1 or 2.
        int n = PlayerPrefs.GetInt("Loading");
        if (n < 0 || n > 2)
        {
            n = Random.Range(0, 3);
        }
        // Only the loading object at index n stays active; for example, n = 1 leaves LoadingObj[1]
        // on and turns the rest off.
        for (int i = 0; i < LoadingObj.Length; i++)
        {
            if (i != n)
            {
                LoadingObj[i].SetActive(false);
            }
        }
    }
	// Use this for initialization
	void Start () 
    {
        game = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        gameCon = game;
        int num = BowRender.Length;
        for (int i = 0; i < num; i++)
        {
            BowRender[i].enabled = false;
        }
         num = ArrowRender.Length;
        for (int i = 0; i < num; i++)
        {
            ArrowRender[i].enabled = false;
        }
        // Drawing stays locked until LaterCloseLoading calls DrawBowAndArrow at 3.8 s.
        game.GetCurrentPlayer().IsLockDraw = true;

        // Loading audio fades out at 0.5 s and the loading screen closes at 3.8 s; GameIdle adds
        // the music fade-in at 3.5 s.
        Invoke("LaterCloseLoading",3.8f);
        Invoke("LaterLoadingFadeOut",.5f);

        GameIdle();
        // temperature must be found before the next call, which writes to its material.
        temperature = temperature_skin.transform.FindChild("temperature_1").gameObject;
        GetInstacne().SetTemperature_skin(1f);

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Q))
        {
            ShowMidBroad();
        }
        switch (currentState)
        {
            case UIState.Idle:
                break;
            
            case UIState.New:
                // Changing the state first makes this case run only once per GameIdle call.
                currentState = UIState.UIGaming;
                Destroy(ClassBox,2.0f);
                Invoke("RunGame", 0.2f);
                break;
            
            case UIState.UIGaming:
                break;
            case UIState.UIOverBroad:
                break;
            case UIState.UIGameStop:
                // Checking the board's active flag makes this block run on the first frame of the
                // state only.
                if (!GameOverBroad.activeSelf)
                {
                    NoDrawBowAndArrow();
                    GameOverBroad.SetActive(true);
                    OverShowBroad.SetEnd(m_score);
                    // The board is detached from its parent and scaled to 3.5 so it stands free in
                    // world space.
                    GameOverBroad.transform.SetParent(null);
                    GameOverBroad.transform.localScale = new Vector3(3.5f,3.5f,3.5f);
                    BlackPlane.SetActive(false);
                    Vector3 pos = Camera.main.transform.position;
                    Vector3 forward = Camera.main.transform.forward;
                    // Zeroing y keeps the board level with the camera. A forward of (0.6, -0.8, 0)
                    // becomes (1, 0, 0) after normalizing, so the board sits 5 units straight
                    // ahead instead of below eye level.
                    forward.y = 0;
                    forward = forward.normalized;
                    GameOverBroad.transform.position = pos + forward * 5f;
                    GameOverBroad.transform.LookAt(Camera.main.transform.position);
                    Invoke("LaterRunGameOverAudio", 1f);
                }
                break;
            case UIState.UIGameOver://playagain or restart
                if (!IsOut)
                {
                    AudioController.GetInstacne().RunPlayerDownAudio();
                    AudioController.GetInstacne().StopLowHPAudio();
                    AudioController.GetInstacne().StopPlayerAirOut();
                    GameController.GetInstacne().GetCurrentPlayer().RunBalloonFall();
                }
                time += Time.deltaTime;
                // At 1.8 s the effects switch off once, and the black plane follows 1.5 s later,
                // at about 3.3 s.
                if (time >= 1.8f && !IsOut)
                {
                    IsOut = true;
                    hurt20.SetActive(false);
                    AudioController.GetInstacne().RunFadeOut();
                    int num = BowRender.Length;
                    for (int i = 0; i < num; i++)
                    {
                        BowRender[i].enabled = false;
                    }
                    num = ArrowRender.Length;
                    for (int i = 0; i < num; i++)
                    {
                        ArrowRender[i].enabled = false;
                    }
                    Invoke("LaterActiveBlack",1.5f);
                }
                // At 4.5 s ovrCamera is reparented to m_Camera at its local origin, that object
                // moves to (200, 200, 200), and UIGameStop takes over to show the end board.
                if (time >= 4.5f)
                {
                    
                    AudioController.GetInstacne().RunFadeIn();
                    ovrCamera.transform.parent = m_Camera.transform;
                    ovrCamera.transform.localPosition = Vector3.zero;
                    m_Camera.transform.position = new Vector3(200, 200, 200);
                    currentState = UIState.UIGameStop;
                }
                break;
        }
    }

    public void GameIdle()
    {
        currentState = UIState.New;
        // Music fades in 3.5 s later, and the New state lets the next Update start the game.
        Invoke("LaterFadeIn",3.5f);
    }

    public void GameStart()
    {
        currentState = UIState.UIGaming;
    }

    public void Gaming(Score _score)
    {
        m_score = _score;
        m_Borad.SetBroad(_score);
    }

    public void GameOver(Score _score)
    {
        m_Borad.SetBroad(_score);
        m_score = _score;
        IsEnd = true;
        // The live board still receives the final score before it is hidden.
        BoradBox.SetActive(false);
        currentState = UIState.UIGameOver;
    }

    void LoadStart()
    {
        game.OnScoreboardShowOver();
    }

    void RunGame()
    {
        game.GameStart();
    }

    void PlayNewsInvoke()
    {
        AudioController.GetInstacne().RunNewsAudio();
    }

    void LaterFadeIn()
    {
        AudioController.GetInstacne().RunFadeIn();
        AudioController.GetInstacne().StopLoadAudio();
        AudioController.GetInstacne().RunBGM();
    }

    void LaterFadeOut()
    {
        AudioController.GetInstacne().RunFadeOut();
    }

    void LaterCloseLoading()
    {
        int i,num;
        num = LoadingObj.Length;
        for (i = 0; i < num; i++)
        {
            if (LoadingObj[i].activeSelf)
            {
                LoadingObj[i].SetActive(false);
            }
        }
        DrawBowAndArrow();
    }

    void LaterLoadingFadeOut()
    {
        AudioController.GetInstacne().LoadingFadeOut = true;
    }

    public void SetTemperature_skin(float hp)
    {
        // The value is written to the shared material, so every renderer using that material
        // changes, not only this one.
        temperature.GetComponent<Renderer>().sharedMaterial.SetFloat("_op", hp);
    }

    public void SetTemperature_skinPosition(Vector3 pos)
    {
        temperature_skin.transform.localPosition = pos;
    }

    public void HurtOn()
    {
        if (hurt20&& !hurt20.activeSelf)
        {
            hurt20.SetActive(true);
        }
    }

    public void HurtOff()
    {
        if (hurt20 && hurt20.activeSelf)
        {
            hurt20.SetActive(false);
        }
    }
    /// <summary>
    /// The player argument is replaced by the main camera. The angle runs 0 to 180 between view
    /// direction and hit direction on the ground plane, to the right; a hit from the left is
    /// turned the other way, e.g. 90 becomes 270. The indicator is removed after 2 s.
    /// </summary>
    public void HurtPosition(Transform player, Vector3 attackBulletPos)
    {
        player = Camera.main.transform;
        Vector3 forward = Vector3.ProjectOnPlane(player.forward, Vector3.up);
        Vector3 toEnemy = attackBulletPos - player.transform.position;
        Vector3 toEnemyXZ = Vector3.ProjectOnPlane(toEnemy, Vector3.up);
        float angle = Vector3.Angle(forward, toEnemyXZ);

        // The sign of the cross product's y gives the side. Forward (0, 0, 1) and a hit direction
        // (-1, 0, 0) give y = -1, so the hit is on the left and the angle is mirrored.
        if (Vector3.Cross(forward, toEnemyXZ).y < 0.0f)
        {
            angle = 360.0f - angle;
        }

        // The clone starts at the template's world position, is placed under HurtPlaneRoot, and is
        // turned about z so the indicator points toward the hit.
        GameObject obj = Instantiate(HurtPlaneUI, HurtPlaneUI.transform.position, Quaternion.identity);
        obj.transform.parent= HurtPlaneRoot.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.Euler(0,0,angle);
        obj.SetActive(true);

        Destroy(obj,2.0f);
    }

    void LaterRunGameOverAudio()
    {
        AudioController.GetInstacne().RunGameOverAudio();
    }

    public void RunLowHPHurt()
    {
        fadeAnima.SetBool("hurt_20", true);
    }

    public void StopRunLowHPHurt()
    {
        fadeAnima.SetBool("hurt_20", false);
    }
    /// <summary>
    ///玩家命中气球次数
    /// </summary>
    public void AddHitTimes()
    {
        HitTimes ++;
    }
    /// <summary>
    /// 玩家射击次数
    /// </summary>
    public void AddShotTimes(int count)
    {
        ShotTimes += count;
    }
    //播放当前关卡玩家的得分
    public void ShowMidBroad() {
        StartCoroutine(ShowMiddleBroad());
    }

    IEnumerator ShowMiddleBroad() { 
        ContentCanvas.gameObject.SetActive(true);
        // The counters are copied before ShowMidBorad, which computes the hit rate from them.
        ContentCanvas.HitTimes = HitTimes;
        ContentCanvas.ShotTimes = ShotTimes;
        ContentCanvas.ShowMidBorad(m_score);
        // Pressing Q again within these 3 s starts another coroutine, and the earlier one still
        // hides the canvas when its own wait ends.
        yield return new WaitForSeconds(3);
        ContentCanvas.gameObject.SetActive(false);
    }

    void LaterActiveBlack()
    {
        BlackPlane.SetActive(true);
    }

    public void RunHealEffect()
    {
        HealEffect.gameObject.SetActive(true);
        HealEffect.Play();
        Invoke("StopHealEffect",2.0f);
    }

    void StopHealEffect()
    {
        HealEffect.Stop();
        HealEffect.gameObject.SetActive(false);
    }

    public void DrawBowAndArrow ()
    {
        int num = BowRender.Length;
        for (int i = 0; i < num; i++)
        {
            BowRender[i].enabled = true;
        }
        num = ArrowRender.Length;
        for (int i = 0; i < num; i++)
        {
            ArrowRender[i].enabled = true;
        }
        // Unlocking drawing and hiding the aim ball go together with showing the bow;
        // NoDrawBowAndArrow reverses all three.
        game.GetCurrentPlayer().IsLockDraw = false;

        AimBall.SetActive(false);
    }

    public void NoDrawBowAndArrow()
    {
        int num = BowRender.Length;
        for (int i = 0; i < num; i++)
        {
            BowRender[i].enabled = false;
        }
        num = ArrowRender.Length;
        for (int i = 0; i < num; i++)
        {
            ArrowRender[i].enabled = false;
        }
        game.GetCurrentPlayer().IsLockDraw = true;

        AimBall.SetActive(true);
    }
}
