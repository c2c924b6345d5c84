/*
 * Moves the player along the current path and runs the input state machine that turns presses into
 * aiming and shooting on PlayerCharacter, and tracks HP. SetPlayerInfo has to come before damage
 * or shooting, since both read the stored player info. Gaming does nothing until OnPatchChange
 * supplies a path. Hits and heals update the UI and audio, and hits also pass the HP percentage on
 * to choose the balloon stage.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class PlayerController : MonoBehaviour {
    /// <summary>
    /// Update moves Idle to Aiming to Shoot to Reload and back to Idle; Shoot and Reload each last
    /// one frame.
    /// </summary>
    enum PlayerState { Idle, Judge, ChangeWeapon, Aiming, Shoot, Reload }

    private PlayerState CurrentPlayerState;

    private PlayerCharacter playerCharacter;

    private GameController.PlayerInfo playerInfo;

    [HideInInspector]
    public float HP;

    public float MaxHP; // 先暫時用來檢測最大HP是多少

    private float Defence;
    private float CurrentPoint;
    private float Speed;
    private Vector3 moveTarget;
    private PathManager CurrentPath;
    private float touchTime;

    //=============================
    public System.Action OnHalfWay;
    public System.Action OnFullWay;

    /// <summary>
    /// While true, Idle ignores presses; it starts true, so drawing only begins once something
    /// clears it.
    /// </summary>
    public bool IsLockDraw = true;
    private void Awake() {

        playerCharacter = transform.Find("PlayerCharacter").GetComponent<PlayerCharacter>();
    }

    public void EquipBullet(int typeId) {
        playerCharacter.EquipBullet(typeId);
    }

    public Vector3 GetPlayerPos() {
        return transform.position;
    }

    /// <summary>
    /// Movement, HP and defence come from the first info; arrow damage and speed are copied in from
    /// the bow info.
    /// </summary>
    public void SetPlayerInfo(GameController.PlayerInfo _playerInfo, GameController.PlayerInfo _BowInfo) {
        playerInfo = _playerInfo;
        playerInfo.ArrowDamage = _BowInfo.ArrowDamage;
        playerInfo.ArrowSpeed = _BowInfo.ArrowSpeed;
        Speed = _playerInfo.Move;
        MaxHP = HP = _playerInfo.HP;
        Defence = _playerInfo.Defence;
        playerCharacter.SetArrowMaxPower(_playerInfo.ArrowSpeed);
    }

    //==============================
    public void EnemyAttack(float _damage, Vector3 hitpos) {
        if (GameController.GetInstacne().CurrentGameState == GameController.GameState.Pause) {
            return;
        }

        // Defence removes a tenth of its value from each hit. Example: 20 damage with defence 50
        // gives 15. Clamped at 0 so a high defence cannot heal, and HP stops at 0.
        float Damage = _damage - playerInfo.Defence / 10;

        if (Damage < 0) {
            Damage = 0;
        }

        HP -= Damage;

        if (HP <= 0) {
            HP = 0;
        }

        //================
        // Player 受傷時的音效
        AudioController.GetInstacne().RunPlayerOnHit();
        UIController.GetInstacne().SetTemperature_skin(HP / MaxHP);

        // Player 受傷時的動態效果
        UIController.GetInstacne().HurtPosition(transform, hitpos);
        // Example: HP 60 of MaxHP 100 gives 60, which falls in the 50 to 75 band.
        playerCharacter.ChangeBalloonByHp(HP / MaxHP * 100, hitpos);

        // 低於10%血量音效
        AudioController.GetInstacne().LowHPPlay(HP / MaxHP);
    }

    public void ChangeHp(float hp) {
        // Amounts up to 400 are capped at MaxHP; larger ones can raise HP past it. Example: at 90
        // of 100, ChangeHp(20) gives 100, but ChangeHp(500) gives 590.
        if (hp <= 400) {
            HP += hp;
            if (HP >= MaxHP) {
                HP = MaxHP;
            }
        }
        else {
            HP += hp;
        }

        if (HP / MaxHP > 0.25f) // 如果已經回復超過 備戰狀態就不再播放
        {
            AudioController.GetInstacne().StopHPPlay();
        }

        UIController.GetInstacne().SetTemperature_skin(HP / MaxHP);
        UIController.GetInstacne().RunHealEffect(); // 回復 UI 動態效果
        AudioController.GetInstacne().RunHealAudio();
        // 回復音效
    }

    //======
    public void Gaming() {
        // CurrentPoint is a fractional index into PointsGame, advanced Speed points per second.
        // Example: 3.25 aims a quarter of the way from point 3 to point 4.
        if (CurrentPath == null)
            return;

        // GameController_Gaming
        if (GameController.GetInstacne()) {
            GameController.GetInstacne().OnMove(Time.deltaTime * Speed / 10);
        }

        CurrentPoint += Time.deltaTime * Speed;

        // Stops short of the final segment: at Count - 2 the index resets to 0 and OnFullWay
        // fires.
        if (CurrentPoint < CurrentPath.PointsGame.Count - 2) {
            int curNum = Mathf.FloorToInt(CurrentPoint);
            float t = CurrentPoint - curNum;

            Vector3 target = CurrentPath.transform.TransformPoint(
                Vector3.Lerp(CurrentPath.PointsGame[curNum], CurrentPath.PointsGame[curNum + 1], t));

            // The target is raised 1000 units above the path, and position and facing ease toward
            // it by a factor of deltaTime times 8.
            moveTarget = target + new Vector3(0, 1000, 0);

            transform.position = Vector3.Lerp(transform.position, moveTarget, Time.deltaTime * 8.0f);
            transform.forward = Vector3.Lerp(transform.forward, 
                CurrentPath.PointsGame[curNum] - CurrentPath.PointsGame[curNum + 1], Time.deltaTime * 8.0f);
        }
        else {
            CurrentPoint = 0;
            // OnFullWay is invoked without a null check, so it needs a listener by the time the
            // path ends.
            OnFullWay();
        }
    }

    public void OnPatchChange(PathManager Path) {
        CurrentPath = Path;
    }

    private float timeSinceDraw;

    void Update() {
        if (Input.GetKeyDown(KeyCode.O)) {
            EnemyAttack(20, Vector3.zero);
        }
        if (Input.GetKeyDown(KeyCode.I)) {
            ChangeHp(500);
        }

        timeSinceDraw += Time.deltaTime;
        switch (CurrentPlayerState) {
            case PlayerState.Idle:
                 if (!IsLockDraw) { // 這是最上面宣告的Bool
                    if (Input.GetMouseButtonDown(0) || Input.GetAxis("Fire1") > 0) {
                        // timeSinceDraw is reset only here, so a new draw can start only 0.1 s after
                        // the last one began.
                        if (timeSinceDraw > 0.1f) {
                            timeSinceDraw = 0;
                            CurrentPlayerState = PlayerState.Aiming;

                        }
                    }
                 }
                
                break;
            case PlayerState.Judge:
                // A release after less than 0.3 s in Judge counts as a tap.
                if (Input.GetMouseButtonUp(0) || Input.GetAxis("Fire1") <= 0) {
                    CurrentPlayerState = PlayerState.Idle;
                    if (touchTime < 0.3f) {
                        touchTime = 0;
                        playerCharacter.ChangeWeapon();
                    }
                }
                else {
                    touchTime += Time.deltaTime;
                    // A horizontal drag in Judge switches to Aiming and clears touchTime.
                    if (playerCharacter.JudgeAiming()) {
                        touchTime = 0;
                        CurrentPlayerState = PlayerState.Aiming;
                    }
                }
                break;
            case PlayerState.ChangeWeapon:
                if (Input.GetMouseButtonUp(0) || Input.GetAxis("Fire1") <= 0) {
                    if (playerCharacter.IsPowerEnough) {
                        playerCharacter.ChangeWeapon();
                    }
                    playerCharacter.StopChanging();
                    CurrentPlayerState = PlayerState.Idle;
                }
                else {
                    playerCharacter.Changing();
                }
                break;
            case PlayerState.Aiming:
                // Release fires on the next frame only if the draw built up power; otherwise the
                // aim is cancelled.
                if (Input.GetMouseButtonUp(0) || Input.GetAxis("Fire1") <= 0) {
                    if (playerCharacter.IsPowerEnough) {
                        CurrentPlayerState = PlayerState.Shoot;
                    }
                    else {
                        CurrentPlayerState = PlayerState.Idle;
                        playerCharacter.StopAiming();
                    }
                }
                else {
                    playerCharacter.Aiming();
                }
                break;
            case PlayerState.Shoot:
                // ArrowDamage needs two entries; adding 1 makes its upper bound a possible roll.
                playerCharacter.Shoot(UnityEngine.Random.Range(playerInfo.ArrowDamage[0],
                    playerInfo.ArrowDamage[1] + 1)); 

                // Resets the draw right after firing so the next press starts from zero.
                playerCharacter.StopAiming();
                CurrentPlayerState = PlayerState.Reload;
                break;
            case PlayerState.Reload:
                CurrentPlayerState = PlayerState.Idle;
                break;
            default:
                break;
        }
    }

    public void HideBowAndArrow() {
        playerCharacter.HideBowAndArrow();
    }

    public void ActiveBowAndArrow() {
        playerCharacter.ActiveBowAndArrow();
    }

    public void RunBalloonFall() {
        playerCharacter.RunBalloonFall();
    }
}
