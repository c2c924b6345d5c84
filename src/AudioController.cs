/*
 * Plays the scene's sounds for other scripts, which fetch the one instance through GetInstacne and
 * call its Run, Play and Stop methods on AudioSources assigned in the Inspector. Update drives the
 * timed parts: bird and wind ambience on fixed intervals, the loading-music fade, and the pulsing
 * volume of the low-HP music. Low-HP mode is entered through LowHPPlay and left through
 * StopHPPlay, which swap BGM and LowHPBGM and switch the UI hurt state on or off. The class also
 * triggers camera fades, the hit shake overlay, the venom particle and the wood-hit effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioController : MonoBehaviour
{
    [SerializeField]
    private AudioSource DrawBow;
    [SerializeField]
    private AudioSource BGM;

    [SerializeField]
    private AudioSource LoadingAudio;
    [HideInInspector]
    public bool LoadingFadeOut;

    [SerializeField]
    private AudioSource ShotArrow;
    [SerializeField]
    private AudioSource Shot;
    [SerializeField]
    private AudioSource ShotArrowLighting;
    [SerializeField]
    private AudioSource DrawBowLighting;
    [SerializeField]
    private AudioSource DrawBowIce;
    [SerializeField]
    private AudioSource BoomAudio;
    [SerializeField]
    private AudioSource ShotBox;
    [SerializeField]
    private AudioSource BirdAudio;
    [SerializeField]
    private AudioSource WindAudio;

    [SerializeField]
    private AudioSource NewsAudio;

    [SerializeField]
    private AudioSource HitFloorAudio;
    [SerializeField]
    private AudioSource HitWoodAudio;
    [SerializeField]
    private AudioSource HitStoneAudio;
    [SerializeField]
    private AudioSource IceHitAudio;

    [SerializeField]
    private Animator CamerFade;

    static AudioController _instance;

    [SerializeField]
    private AudioSource PlayerOnhitAudio;

    [SerializeField]
    private AudioSource LowHPBGM;
    [HideInInspector]
    public bool IsLowHP = false;
    [HideInInspector]
    public bool isStartLow = false;

    private float LowHPAudioVol = 1.0f;

    float birdwaitTime;
    float windwaitTime;

    [SerializeField]
    private AudioSource PlayerDownAudio;

    [SerializeField]
    private AudioSource GameOverAudio;

    [SerializeField]
    private AudioSource PlayerAirOutAudio;

    [SerializeField]
    private AudioSource HealAudio;

    [SerializeField]
    ShakeCamera m_shakeCamera;

    [SerializeField]
    private GameObject shakeImage;

    private bool Drawing = false;

    [SerializeField]
    GameObject hitWoodEffect;

    [SerializeField]
    ParticleSystem VenomOnScreen;

    [SerializeField]
    GameObject test, move;

    //拉弓上升
    [SerializeField]
    private AudioSource bowup;
    [SerializeField]
    private AudioSource ballup;

    /// <summary>
    /// Caches the first AudioController found in the scene on first use, and returns null while
    /// none exists.
    /// </summary>
    public static AudioController GetInstacne()
    {
        if (_instance == null && GameObject.FindObjectOfType(typeof(AudioController)) != null)
        {
            _instance = (AudioController)GameObject.FindObjectOfType(typeof(AudioController));
        }
        return _instance;
    }

    void Start()
    {
        
    }

	void Update ()
    {
        // Both timers use Time.deltaTime, so they speed up or slow down with Time.timeScale and
        // stop while it is 0.
        birdwaitTime += Time.deltaTime;
        windwaitTime += Time.deltaTime;

        if (birdwaitTime >= 21.0f)
        { 
            RunBird();
            // The timer is reset to zero rather than reduced by 21, so any time past the interval
            // is dropped.
            birdwaitTime = 0.0f;
        }

        if (windwaitTime >= 55.0f)
        {
            RunWind();
            windwaitTime = 0.0f;
        }

        // The fade works per frame, not per second: from volume 1.0 it needs (1.0 - 0.15) / 0.002
        // = 425 frames to reach the cutoff. The volume stays at that level after Stop.
        if (LoadingFadeOut)
        {
            if (LoadingAudio.volume <= 0.15)
            {
                LoadingAudio.Stop();
                LoadingFadeOut = false;
            }
            else
                LoadingAudio.volume -= 0.002f;
        }

        // PingPong(Time.time, 10) runs from 0 to 10 and back over 20 seconds, so the volume swings
        // between 0.5 and 1.0; at Time.time 5 or 15 it is 5 / 20 + 0.5 = 0.75.
        if (IsLowHP)
            LowHPBGM.volume = Mathf.PingPong(Time.time, 10f) / 20 + 0.5f;
    }

    public void RunDrawBow()
    {
        // Drawing stays true after the clip ends, so holding the draw does not replay it; only
        // StopDrawBow or RunShotArrow clear it.
        if (!DrawBow.isPlaying && !Drawing)
        { 
            DrawBow.Play();
            Drawing = true;
        }
    }

    public void StopDrawBow()
    { 
        DrawBow.Stop();
        Drawing = false;
    }

    public void RunShotArrow()
    {
        ShotArrow.Play();
        // Firing ends the draw, so the next RunDrawBow can play again without a StopDrawBow call
        // first.
        Drawing = false;
    }

    public void RunShot()
    {
        Shot.Play();
    }

    public void RunBoom()
    { 
        BoomAudio.Play();
    }

    public void RunHitBox()
    { 
        ShotBox.Play();
    }

    void RunBird()
    { 
        BirdAudio.Play();
    }

    void RunWind()
    {
        WindAudio.Play();
    }

    public void RunNewsAudio()
    { 
        NewsAudio.Play();
    }

    //落到草地或樱花地声音
    public void RunHitFloor()
    {
        HitFloorAudio.Play();
    }

    //落到木头上声音
    public void RunHitWood()
    { 
        HitWoodAudio.Play();
    }


    public void RunHitStoneAudio()
    { 
        HitStoneAudio.Play();
    }

    public void RunFadeIn()
    {
        // The trigger names must match trigger parameters of the CamerFade Animator.
        CamerFade.SetTrigger("fade_in");
    }

    public void RunFadeOut()
    {
        CamerFade.SetTrigger("fade_out");
    }

    /// <summary>
    /// Every hit re-enables the shake overlay and moves its close to 2 seconds after this hit, so
    /// it closes 2 seconds after the last of several quick hits.
    /// </summary>
    public void RunPlayerOnHit()
    {
        m_shakeCamera.StartShake();
        shakeImage.SetActive(true);
        CancelInvoke("LaterClose");
        Invoke("LaterClose", 2.0f);
        // The hit sound is not restarted while it is still playing, so rapid hits keep one clip
        // going while the shake and overlay restart on each hit.
        if (!PlayerOnhitAudio.isPlaying)
            PlayerOnhitAudio.Play();
    }

    /// <summary>
    /// Called only by name through Invoke, so renaming it breaks the delayed close.
    /// </summary>
    private void LaterClose()
    {
        if (shakeImage.activeSelf)
            shakeImage.SetActive(false);
    }


    public void RunBGM()
    { 
        if(!BGM.isPlaying)
            BGM.Play();
    }

    public void RunShotArrowLighting()
    { 
        ShotArrowLighting.Play();
    }

    public void RunDrawBowLighting()
    {
        if (!DrawBowLighting.isPlaying)
            DrawBowLighting.Play();
    }

    public void StopDrawBowLighting()
    {
        // Does nothing when no source is assigned or the source is already silent.
        if (DrawBowLighting != null)
        {
            if (DrawBowLighting.isPlaying)
                DrawBowLighting.Stop();
        }
    }

    public void RunDrawBowIce()
    {
        if (!DrawBowIce.isPlaying)
            DrawBowIce.Play();
    }

    public void StopDrawBowIce()
    {
        if (DrawBowIce != null)
        {
            if (DrawBowIce.isPlaying)
                DrawBowIce.Stop();
        }
    }

    public void RunIceHit()
    {
        IceHitAudio.Play();
    }

    public void StopLoadAudio()
    {
        if (LoadingAudio.isPlaying)
            LoadingAudio.Stop();
    }

    /// <summary>
    /// Enters low-HP mode when hp is at or below 0.25. isStartLow latches it, so repeated calls
    /// such as hp 0.2 and then 0.1 act only on the first, until StopHPPlay clears the latch.
    /// </summary>
    public void LowHPPlay(float hp)
    {
        if (hp > 0.25f || isStartLow)
            return;

        if (BGM.isPlaying)
            BGM.Stop();

        if (!LowHPBGM.isPlaying)
            LowHPBGM.Play();

        UIController.GetInstacne().HurtOn();
        // IsLowHP turns on the volume pulse in Update.
        IsLowHP = true;
        isStartLow = true;
    }

    /// <summary>
    /// Reverses LowHPPlay: it resumes BGM, stops the low-HP music, switches the UI hurt state off
    /// and clears both flags so low-HP mode can start again.
    /// </summary>
    public void StopHPPlay()
    {
        if (!BGM.isPlaying)
            BGM.Play();

        if(LowHPBGM.isPlaying)
            LowHPBGM.Stop();

        UIController.GetInstacne().HurtOff();
        IsLowHP = false;
        isStartLow = false;
    }

    public void NewHitWood(Vector3 pos)
    {
        // Spawns the effect at pos with no rotation and destroys the copy after 1.8 seconds,
        // whether or not it has finished.
        GameObject effect =  Instantiate(hitWoodEffect, pos, Quaternion.identity);
        Destroy(effect, 1.8f);
    }

    public void RunVenomOnScreen()
    {
        // Nothing happens when no particle system is assigned.
        if (VenomOnScreen != null)
        { 
            // Integer Range excludes its max value, so offsetX lies in -0.6..0.6 and offsetY in
            // -0.2..0.2 in steps of 0.1. The local z position is kept.
            float offsetX = UnityEngine.Random.Range(-6, 7);
            offsetX /= 10;
            float offsetY = UnityEngine.Random.Range(-2, 3);
            offsetY /= 10;
            VenomOnScreen.gameObject.transform.localPosition = new Vector3(offsetX, offsetY, VenomOnScreen.gameObject.transform.localPosition.z);
            VenomOnScreen.Play();
        }
    }

    public void RunPlayerDownAudio()
    {
        if (!PlayerDownAudio.isPlaying)
            PlayerDownAudio.Play();
    }

    public void RunGameOverAudio()
    {
        if (!GameOverAudio.isPlaying)
            GameOverAudio.Play();
    }

    /// <summary>
    /// Stops only the clip. IsLowHP and isStartLow stay set, so Update keeps setting its volume and
    /// LowHPPlay stays latched.
    /// </summary>
    public void StopLowHPAudio()
    {
        if (LowHPBGM.isPlaying)
            LowHPBGM.Stop();
    }

    public void RunPlayerAirOut()
    {
        PlayerAirOutAudio.Play();
    }

    public void StopPlayerAirOut()
    {
        if (PlayerAirOutAudio.isPlaying)
            PlayerAirOutAudio.Stop();
    }

    public void PlayBowUp()
    {
        if (!bowup.isPlaying)
        {
            bowup.Play();
        }
    }
    public void PlayBallUp()
    {
        if (!ballup.isPlaying)
        {
            ballup.Play();
        }
    }

    public void StopBallUp()
    {
        if (ballup.isPlaying)
        {
            ballup.Stop();
        }
    }

    public void RunHealAudio()
    {
        if (!HealAudio.isPlaying)
            HealAudio.Play();
    }

    public void StopHealAudio()
    {
        if (HealAudio.isPlaying)
            HealAudio.Stop();
    }

}
