/*
 * Makes a world-space board act as a button when an object on the Bullet layer enters its trigger,
 * with the serialized Kind choosing the action. Mode and menu boards fade the audio and run their
 * scene or game action after a delay through Invoke. Upgrade boards ask LogInController to spend
 * gold. Confirm and cancel boards close their parent panel and re-arm the board two levels up. The
 * IsBeShoit flag blocks repeat hits until CanBeShotAfter clears it.
 */
using UnityEngine;
public class UIBroads : MonoBehaviour {
    enum BroadKind
    {
        CLASSCIMODE,
        ENDLESSMODE,
        RETURNTOSTART,
        PLAYAGAIN,
        UPDATEBOW,
        UPDATEBALLON,
        DECIDE,
        CANNCEL
    }
    [SerializeField]
    private BroadKind Kind;
    /// <summary>
    /// Set once a hit is handled by every kind except ENDLESSMODE, DECIDE and CANNCEL; only
    /// CanBeshot clears it.
    /// </summary>
    private bool IsBeShoit;

    /// <summary>
    /// Checked before anything else; while it is false, every hit is ignored.
    /// </summary>
    [HideInInspector]
    public bool CanBeShot = true;

	void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        if (CanBeShot == false)
        {
            return;
        }
        if (other.gameObject.layer == LayerMask.NameToLayer("Bullet"))
        {
            if (IsBeShoit)
            {
                return;
            }
            // Projectiles named ArrowS are ignored even when they are on the Bullet layer.
            if (other.name == "ArrowS")
            {
                return;
            }
            switch (Kind)
            {
                case BroadKind.CLASSCIMODE:
                    AudioController.GetInstacne().RunFadeOut();
                    // Parenting the arrow to the board keeps it stuck in place during the 1.8 s
                    // before ClassMode loads the loading scene.
                    other.transform.parent = this.transform;
                    Invoke("ClassMode",1.8f);
                    IsBeShoit = true;
                    break;
                case BroadKind.ENDLESSMODE:
                    break;
                case BroadKind.RETURNTOSTART:
                    Debug.Log("times");
                    AudioController.GetInstacne().RunFadeOut();
                    this.gameObject.GetComponent<Animator>().SetTrigger("shot");
                    Invoke("ReturnToStart", 2.0f);
                    // Disables the sibling Restart board's collider so the other choice cannot
                    // also fire during the 2 s delay; PLAYAGAIN does the same with Back.
                    transform.parent.FindChild("Restart").gameObject.GetComponent<BoxCollider>().enabled = false;
                    IsBeShoit = true;
                    break;
                case BroadKind.PLAYAGAIN:
                    AudioController.GetInstacne().RunFadeOut();
                    this.gameObject.GetComponent<Animator>().SetTrigger("shot");
                    transform.parent.FindChild("Back").gameObject.GetComponent<BoxCollider>().enabled = false;
                    Invoke("PlayAgain", 2.0f);
                    IsBeShoit = true;
                    break;
                case BroadKind.UPDATEBALLON:
                    // The first child is shown and all boards are deactivated only when the call
                    // returns true. The board latches either way, and the projectile is destroyed
                    // after 0.6 s.
                    if (LogInController.GetInstacne().GetUpdateBow().GoldToBalloon())
                    {
                        this.gameObject.transform.GetChild(0).gameObject.SetActive(true);
                        LogInController.GetInstacne().UNActiveAllBroads();
                    }
                    IsBeShoit = true;
                    Destroy(other.gameObject,0.6f);
                    break;
                case BroadKind.UPDATEBOW:
                    if (LogInController.GetInstacne().GetUpdateBow().GoldToBow())
                    {
                        this.gameObject.transform.GetChild(0).gameObject.SetActive(true);
                        LogInController.GetInstacne().UNActiveAllBroads();
                    }
                    IsBeShoit = true;
                    Destroy(other.gameObject,0.6f);
                    break;
                case BroadKind.DECIDE:
                    LogInController.GetInstacne().GetUpdateBow().UpdateCall();
                    // Re-arms the board two levels up after 0.5 s and hides this board's parent
                    // panel. This kind does not latch itself, so it works again when the panel
                    // reopens.
                    this.gameObject.transform.parent.parent.gameObject.GetComponent<UIBroads>().CanBeShotAfter(0.5f);
                    this.gameObject.transform.parent.gameObject.SetActive(false);
                    Destroy(other.gameObject,0.6f);
                    break;
                case BroadKind.CANNCEL:
                    LogInController.GetInstacne().ActiveAllBroads();
                    this.gameObject.transform.parent.parent.gameObject.GetComponent<UIBroads>().CanBeShotAfter(0.5f);
                    this.gameObject.transform.parent.gameObject.SetActive(false);
                    Destroy(other.gameObject,0.6f);
                    break;
                default:
                    break;
            }
        }
    }

    void ClassMode ()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingScence");
        LogInController.GetInstacne().setUpdate();
    }

    void EndlessMode ()
    {

    }

    void ReturnToStart()
    {
        Debug.Log("last=="+PlayerPrefs.GetInt("Gold"));
        GameController.GetInstacne().OnScoreboardShowOver();
    }

    void PlayAgain()
    {
        GameController.GetInstacne().OnRePlay();
    }

    public void CanBeShotAfter(float waittime)
    {
        // The method names are passed as strings, so renaming CanBeshot, ClassMode, ReturnToStart
        // or PlayAgain breaks the delayed calls without any compile error.
        Invoke("CanBeshot", waittime);
    }
    void CanBeshot()
    {
        IsBeShoit = false;
    }
}
