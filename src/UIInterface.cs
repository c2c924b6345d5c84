/*
 * Runs the play-again or return-to-start action of a menu board when DoInterface is called. It
 * fades the audio out and makes the GameController call 2 s later through Invoke.
 */
using UnityEngine;
public class UIInterface : MonoBehaviour {
    enum BroadKind
    {
        PLAYAGAIN,
        RETURNTOSTAR
    }
    [SerializeField]
    private BroadKind Kind;
    private bool IsBeShoit;

	void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	
	}


    public void DoInterface()
    {
         // IsBeShoit is set but never cleared, so each board acts only once, and repeat calls
         // while the fire input is held are ignored.
         if (IsBeShoit)
         {
             return;
         }
         switch (Kind)
         {
             case BroadKind.PLAYAGAIN:
                 AudioController.GetInstacne().RunFadeOut();
                 Invoke("PlayAgain", 2.0f);
                 IsBeShoit = true;
                 break;
            case BroadKind.RETURNTOSTAR:
                 AudioController.GetInstacne().RunFadeOut();
                 Invoke("ReturnToStart", 2.0f);
                 IsBeShoit = true;
                 break;
             default:
                 break;
         }
    }

    void ReturnToStart()
    {
        GameController.GetInstacne().OnScoreboardShowOver();
    }

    void PlayAgain()
    {
        GameController.GetInstacne().OnRePlay();
    }
}
