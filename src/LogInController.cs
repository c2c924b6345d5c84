/*
 * Drives the login scene: it applies a pending bow or balloon upgrade saved in PlayerPrefs, sets
 * up the player with fixed arrow stats, fades in audio and removes the black cover after 0.7 s. It
 * also quits the game after Escape is held, lets other code toggle whether every target board can
 * be shot, and exposes the scene's instance through GetInstacne.
 */
using UnityEngine;

public class LogInController : MonoBehaviour {
    enum LogInState
    {
        Splash,
        Judge,
        ChangeWeapon,
        Aiming,
        Shoot,
        Reload,
    }
    GameController.PlayerInfo _info = new GameController.PlayerInfo();
    PlayerController m_PlayerController;

    [SerializeField]
    private UIUpdateBow m_UpdateBow;

    [SerializeField]
    UIBroads[] AllBroads;

    [SerializeField]
    GameObject blackPlane;

    [SerializeField]
    private GameObject LogoObj;
    [HideInInspector]
    public int Updateing;

    float waitTime=0;

    void Awake()
    {
        m_PlayerController = transform.Find("PlayerController").GetComponent<PlayerController>();
        // setUpdate stores the upgrade kind in "Updateing", and reading it here applies it. A
        // value of 1 adds one to "BalloonID" and 2 adds one to "BowID", then the flag is set back
        // to 0 so the next load does not repeat it.
        if (!PlayerPrefs.HasKey("Updateing"))
        {
            PlayerPrefs.SetInt("Updateing", 0);
        }
        Updateing = PlayerPrefs.GetInt("Updateing");
        if (Updateing == 1)
        {
            int BalloonID = PlayerPrefs.GetInt("BalloonID");
            BalloonID++;
            PlayerPrefs.SetInt("BalloonID", BalloonID);
            PlayerPrefs.SetInt("Updateing", 0);
        }
        else if (Updateing == 2)
        {
            
            int BowID = PlayerPrefs.GetInt("BowID");
            BowID++;
            PlayerPrefs.SetInt("BowID", BowID);
            PlayerPrefs.SetInt("Updateing", 0);
        }
    }
    void Start()
    {
        _info.ArrowSpeed = 50;
        _info.ArrowDamage = new int[2] {5,10};
        m_PlayerController.SetPlayerInfo(_info, _info);
        Invoke("LaterCloseBlack", 0.7f);

        AudioController.GetInstacne().RunFadeIn();
        
        m_PlayerController.IsLockDraw = false;
        // A value of 0 makes the loading scene load "Game" next instead of "StartScene".
        PlayerPrefs.SetInt("LoadingStart", 0);
    }
    private static LogInController _instance;

    public static LogInController GetInstacne()
    {
        if (_instance == null)
        {
            // The result is cached, so the scene search only runs until an instance has been
            // found.
            if (FindObjectOfType(typeof(LogInController)) != null)

                _instance = (LogInController)FindObjectOfType(typeof(LogInController));

        }
        return _instance;
    }
    void Update()
    {
        // Escape must be held for 2.5 seconds in a row; any frame without it resets the timer.
        if (Input.GetKey(KeyCode.Escape))
        {
            waitTime += Time.deltaTime;
            if (waitTime >= 2.5f)
            {
                // 退出游戏
                Application.Quit();
                waitTime = 0; 
                return;
            }
            
        }
        else
        {
            waitTime = 0;
        }
    }
    public UIUpdateBow GetUpdateBow()
    {
        if (m_UpdateBow != null)
        {
            return m_UpdateBow;
        }

        return null;
    }

    public void ActiveAllBroads()
    {
        foreach (var temp in AllBroads)
        {
            temp.CanBeShot = true;
        }
    }

    public void UNActiveAllBroads()
    {
        foreach (var temp in AllBroads)
        {
            temp.CanBeShot = false;
        }
    }

    void LaterCloseBlack()
    {
        blackPlane.SetActive(false);
    }

    public void setUpdate()
    {
        PlayerPrefs.SetInt("Updateing", gameObject.GetComponent<UIUpdateBow>().isUpdateingBalloon);
    }

    public void ChangeActiveLogo()
    {
        if (!LogoObj.activeSelf)
        {
            LogoObj.SetActive(true);
        }
        else
        {
            LogoObj.SetActive(false);
        }
    }
    public void TextChange()
    {
        m_UpdateBow.TextColotChange();
    }
}
