/*
 * Drives the player's bow rig and balloon visuals: it keeps a short list of equipped bullet types,
 * turns draw time into a launch speed shown along a preview arc, clones arrows along that arc when
 * shooting, and swaps balloon deflation stages as health falls. Start must run first, since it
 * finds the Weapon, Parabola and Arrow children and seeds the list with the default type 0. The
 * parabola object is shared state: Aiming and Shoot both move and rotate it, and Shoot reads its
 * current path and Speed for each new arrow. Special ammo is counted per equip, and running out
 * falls back to type 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerCharacter : MonoBehaviour {
    /// <summary>
    /// One equipped bullet type and its remaining shots; Num is only counted down for types other
    /// than 0.
    /// </summary>
    class Bullet {
        public int ID;
        public int Num;
    }

    /// <summary>
    /// Holds at most two entries: index 0 is the type-0 entry added in Start, and index 1 is the
    /// latest type from EquipBullet, which replaces any earlier second entry.
    /// </summary>
    private List<Bullet> bullets = new List<Bullet>();

    /// <summary>
    /// Index into bullets of the type that Aiming and Shoot use.
    /// </summary>
    private int currentBulletIndex;

    /// <summary>
    /// Preview arc; its Parabola component's path and Speed are what Shoot hands to each new arrow.
    /// </summary>
    private GameObject parabola;

    [SerializeField]
    private GameObject playerCam;
    /// <summary>
    /// Template arrow that Shoot clones; its Path is overwritten just before each clone so the copy
    /// starts on the current arc.
    /// </summary>
    private GameObject arrow;
    [SerializeField]
    private GameObject recycleBin;
    [SerializeField]
    private GameObject ParabolaPos;
    [SerializeField]
    private GameObject BalloonLeakRoot;
    private Weapon weapon;
    [SerializeField]
    private GameObject[] AllParabolaPos;

    private GameObject BallonsLevel;
    /// <summary>
    /// Deflation stages in order: full, 75, 50, 25 and fallen. Filled in Start only outside
    /// StartScene.
    /// </summary>
    private GameObject[] Ballons = new GameObject[5];
    private int BalloonID;
    /// <summary>
    /// While true, the next Aiming call snaps the arc's rotation instead of easing it.
    /// </summary>
    private bool AimingFirstTime = true;
    private int PlayerBowLevel;

    [HideInInspector]
    public float MaxPower;
    [HideInInspector]
    public bool IsPowerEnough;
    private bool isJudgeAimingBegin;
    private float preMouseX;
    /// <summary>
    /// Accumulated draw amount, shared by Aiming (time-based growth) and JudgeAiming (mouse deltas)
    /// and reset by StopAiming.
    /// </summary>
    private float mouseMoveX;
    /// <summary>
    /// Draw amount at which power is full; at Aiming's rate of 500 per second it is reached after
    /// 0.6 s.
    /// </summary>
    private float MaxDis = 300f;
    /// <summary>
    /// Threshold the draw or drag must pass; at 0, any positive amount counts.
    /// </summary>
    private int JudgeLength {
        get {
            return 0;
        }
    }

    private bool isJudgeChangeWeaponBegin;
    private float preMouseY;
    private float mouseMoveY;



    [SerializeField]
    private Text text;

    // Use this for initialization
    void Start () {
        // Children are looked up by exact name; if one is missing, Find returns null and the
        // following GetComponent or gameObject access throws.
        weapon = transform.Find("Weapon").GetComponent<Weapon>();
        parabola = transform.Find("Parabola").gameObject;
        if (playerCam == null) {
            playerCam = transform.Find("Camera").gameObject;
        }

        arrow = transform.Find("Arrow").gameObject;

        // Seeds the list with type 0 at index 0, the entry Shoot falls back to when special ammo
        // runs out.
        Bullet bullet = new Bullet();
        bullet.ID = 0;
        bullets.Add(bullet);
        currentBulletIndex = 0;

        PlayerBowLevel = PlayerPrefs.GetInt("BowID");

        // In StartScene no balloon is set up and Ballons stays empty, so ChangeBalloonByHp and
        // RunBalloonFall rely on this branch having run.
        if (SceneManager.GetActiveScene().name != "StartScene") {
            BalloonID = PlayerPrefs.GetInt("BalloonID");
            switch (PlayerPrefs.GetInt("BalloonID")) {
                case 0:                 
                    BallonsLevel = transform.Find("Balloon_Level_01").gameObject;

                    break;
                case 1:                   
                    BallonsLevel = transform.Find("Balloon_Level_02").gameObject;                  
                    break; 
                case 2:

                    BallonsLevel = transform.Find("Balloon_Level_03").gameObject;

                    break;
                case 3:

                    BallonsLevel = transform.Find("Balloon_Level_04").gameObject;
                    // For ID 3, temperature_pos is moved up to the balloon level's parent, so the
                    // local position handed to the UI is measured in that parent's space.
                    GameObject temp = BallonsLevel.transform.FindChild("temperature_pos").gameObject;
                    temp.transform.parent = BallonsLevel.transform.parent;

                    UIController.GetInstacne().SetTemperature_skinPosition(temp.transform.localPosition);
                    break; 
                default:
                    break;
            }


            // The balloon the switch picked is activated and supplies the deflation stages;
            // Balloon_Level_01 stands in for an ID the switch does not know.
            if (BallonsLevel == null) {
                BallonsLevel = transform.Find("Balloon_Level_01").gameObject;
            }
            BallonsLevel.SetActive(true);
            Ballons[0] = BallonsLevel.transform.FindChild("Balloon_base").gameObject;
            Ballons[1] = BallonsLevel.transform.FindChild("drop_75").gameObject;
            Ballons[2] = BallonsLevel.transform.FindChild("drop_50").gameObject;
            Ballons[3] = BallonsLevel.transform.FindChild("drop_25").gameObject;
            Ballons[4] = BallonsLevel.transform.FindChild("Balloon_fall").gameObject;
            UIController.GetInstacne().FlyParentNum = PlayerPrefs.GetInt("BalloonID");
        }
       
    }

    /// <summary>
    /// Sets the arc's gravity for the chosen type, then max power from GameController's speed for
    /// it, and tells the weapon. Types 0, 4 and 5 take gravity from playerInfoList[0]; types 1 to 3
    /// take it from specialBulletList[id - 1]. Types 3 and 4 draw the line in local space, all
    /// others in world space. An unknown ID leaves gravity unchanged but still updates power and
    /// weapon.
    /// </summary>
    void ChangeBullet(int bulletID) {
        // Reset to world space first so that only cases 3 and 4 end up local.
        parabola.GetComponent<LineRenderer>().useWorldSpace = true;
        switch (bulletID) {
            case 0:
                parabola.GetComponent<Parabola>().SetGravity(GameController.GetInstacne().playerInfoList[0].Gravity);

                break;
            case 1:
                parabola.GetComponent<Parabola>().SetGravity(GameController.GetInstacne().specialBulletList[0].Gravity);

                break;
            case 2:
                parabola.GetComponent<Parabola>().SetGravity(GameController.GetInstacne().specialBulletList[1].Gravity);

                break;
            case 3:

                parabola.GetComponent<Parabola>().SetGravity(GameController.GetInstacne().specialBulletList[2].Gravity);
                parabola.GetComponent<LineRenderer>().useWorldSpace = false;

                break;
            case 4:
                parabola.GetComponent<Parabola>().SetGravity(GameController.GetInstacne().playerInfoList[0].Gravity);


                parabola.GetComponent<LineRenderer>().useWorldSpace = false;
                break;
            case 5:
                parabola.GetComponent<Parabola>().SetGravity(GameController.GetInstacne().playerInfoList[0].Gravity);

                break;
            default:
                break;
        }

        SetArrowMaxPower(GameController.GetInstacne().GetBulletSpeed(bulletID));
        weapon.ChangeWeapon(bulletID);
    }

    /// <summary>
    /// Gives the chosen type a fresh stack of 8 shots, selects it, and applies its gravity, power
    /// and launch point. Example: with types [0, 2], EquipBullet(3) leaves [0, 3] with index 1.
    /// Equipping type 0 adds a second type-0 entry, which Shoot never counts down.
    /// </summary>
    public void EquipBullet(int typeId)
    {
        if (bullets.Count == 2) {
            bullets.RemoveAt(1);
        }

        Bullet bullet = new Bullet();
        bullet.ID = typeId;
        bullet.Num = 8;
        bullets.Add(bullet);
        currentBulletIndex = bullets.Count - 1;
        ChangeBullet(typeId);
        SetParabolaLocalPos(typeId);
    }

    public void Shoot(int damage) {
        // While the game is paused through timeScale 0, no arrow is spawned and no ammo is used.
        if (Time.timeScale == 0) {
            return;
        }

        weapon.Shoot();

        // The path goes into the template before Instantiate so the clone starts with this arc.
        parabola.GetComponent<Parabola>().SetPath(out arrow.GetComponent<Arrow>().Path);

        GameObject newArrow = Instantiate(arrow);
        newArrow.transform.parent = recycleBin.transform;

        Arrow newonArrow = newArrow.GetComponent<Arrow>();
        newonArrow.SetBeginPos();
        int typeId = bullets[currentBulletIndex].ID;
        // Types 1 to 3 roll their own damage and ignore the damage argument; types 0, 4 and 5 use
        // it.
        if (typeId != 0 && typeId != 4 && typeId != 5) {
            // Rolled from Damage[0] to Damage[1]; the int Random.Range excludes its maximum,
            // hence the + 1.
            newonArrow.Damage = Random.Range(GameController.GetInstacne().specialBulletList[typeId - 1].Damage[0], GameController.GetInstacne().specialBulletList[typeId - 1].Damage[1] + 1);

            UIController.GetInstacne().AddShotTimes(1);

        }
        else {
            newonArrow.Damage = damage;
            if (AIPool.GetInstacne() && typeId == 5) {
                // 瞄準模式
                AIPool.GetInstacne().SetAimAi();
            }
            // 連射模式
            if (PlayerPrefs.GetInt("BowID") == 2) {
                // Each side arrow re-runs Play with the arc turned 4 degrees of yaw to one side of
                // the camera, then copies that path into the template before cloning.
                parabola.transform.position = ParabolaPos.transform.position;
                // 計算出弧線的正確角度
                Vector3 dir = playerCam.transform.eulerAngles;
                dir.x = 0;
                dir.z = 0;
                dir.y += 4;
                parabola.transform.rotation = Quaternion.Euler(dir);
                parabola.GetComponent<Parabola>().Play(-playerCam.transform.eulerAngles.x, false);
                parabola.GetComponent<Parabola>().SetPath(out arrow.GetComponent<Arrow>().Path);
                GameObject twinkleNewArrowNext = Instantiate(arrow);
                twinkleNewArrowNext.name = "ArrowS";

                twinkleNewArrowNext.transform.parent = recycleBin.transform;

                Arrow twinkleonArrowNext = twinkleNewArrowNext.GetComponent<Arrow>();
                twinkleonArrowNext.SetBeginPos();
                // Divided by 20 like the main arrow, so side arrows fly at the same speed.
                twinkleonArrowNext.Shoot(parabola.GetComponent<Parabola>().Speed / 20);
                twinkleonArrowNext.Damage = damage;
                twinkleNewArrowNext.GetComponent<ArrowEffect>().SetArrow(typeId);

                parabola.transform.position = ParabolaPos.transform.position;
                // 計算出弧線的正確角度
                dir = playerCam.transform.eulerAngles;
                dir = playerCam.transform.eulerAngles;
                dir.x = 0;
                dir.z = 0;
                dir.y -= 4;
                parabola.transform.rotation = Quaternion.Euler(dir);
                parabola.GetComponent<Parabola>().Play(-playerCam.transform.eulerAngles.x, false);
                parabola.GetComponent<Parabola>().SetPath(out arrow.GetComponent<Arrow>().Path);
                GameObject twinkleNewArrowNextBack = Instantiate(arrow);
                twinkleNewArrowNextBack.name = "ArrowS";

                twinkleNewArrowNextBack.transform.parent = recycleBin.transform;

                Arrow twinkleonArrowNextBack = twinkleNewArrowNextBack.GetComponent<Arrow>();
                twinkleonArrowNextBack.SetBeginPos();
                twinkleonArrowNextBack.Shoot(parabola.GetComponent<Parabola>().Speed / 20);
                twinkleonArrowNextBack.Damage = damage;
                twinkleNewArrowNextBack.GetComponent<ArrowEffect>().SetArrow(typeId);

                // 遊戲模式
                if (UIController.GetInstacne() != null && GameController.GetInstacne().CurrentGameState != GameController.GameState.Pause) {

                    // Counts three shots: the main arrow and both side arrows.
                    UIController.GetInstacne().AddShotTimes(3);
                }
            }
            else {
                // 遊戲模式
                if (UIController.GetInstacne() != null && GameController.GetInstacne().CurrentGameState != GameController.GameState.Pause) {

                    UIController.GetInstacne().AddShotTimes(1);
                }
            }
        }
        // 主螢幕一定會有的 Run
        newonArrow.Shoot(parabola.GetComponent<Parabola>().Speed / 20);

        // Ammo only drains for special types. Example: a fresh stack of 8 reaches 0 on the eighth
        // shot, its entry is removed, and type 0 at index 0 is selected again.
        if (typeId != 0) {
            bullets[currentBulletIndex].Num--;
            if (bullets[currentBulletIndex].Num <= 0) {
                bullets.Remove(bullets[currentBulletIndex]);
                currentBulletIndex = 0;

                ChangeBullet(0);
            }
        }
        if (typeId == 2) {
            AudioController.GetInstacne().RunShotArrowLighting();
        }
        else {
            AudioController.GetInstacne().RunShotArrow();
        }

        AudioController.GetInstacne().RunShot();
        AudioController.GetInstacne().StopDrawBowLighting();
        AudioController.GetInstacne().StopDrawBowIce();
        weapon.OffArrowBulletEffect();
        // The effect is applied to the main arrow only after it has been launched.
        newArrow.GetComponent<ArrowEffect>().SetArrow(typeId);
    }

    /// <summary>
    /// Resets draw state so the next Aiming starts from zero and snaps the arc, and clears the AI
    /// aim target.
    /// </summary>
    public void StopAiming() {
        AimingFirstTime = true;
        parabola.GetComponent<Parabola>().Stop();
        IsPowerEnough = false;
        isJudgeAimingBegin = false;
        preMouseX = 0;
        mouseMoveX = 0;
        if (AIPool.GetInstacne()) {
            AIPool.GetInstacne().Aimobj = null;
        }
    }

    public void SetArrowMaxPower(float value) {
        MaxPower = value;
    }

    /// <summary>
    /// Draw grows with time, not mouse movement, and is clamped to 0 to MaxDis. Example: after 0.3
    /// s mouseMoveX is 150, fraction 0.5, so Speed is half of MaxPower; Shoot later divides that
    /// Speed by 20.
    /// </summary>
    public void Aiming() {
        mouseMoveX += Time.deltaTime * 500;
        preMouseX = Input.mousePosition.x;

        mouseMoveX = Mathf.Clamp(mouseMoveX, 0, MaxDis);
        // With JudgeLength at 0, the else branch runs only while no draw has built up, such as
        // when timeScale is 0 and deltaTime adds nothing.
        if (mouseMoveX > JudgeLength) {
            parabola.transform.position = ParabolaPos.transform.position;
            // 計算出弧線的正確角度
            Vector3 dir = playerCam.transform.eulerAngles;
            dir.x = 0;
            dir.z = 0;
            int typeId = bullets[currentBulletIndex].ID;

            AudioController.GetInstacne().RunDrawBow();

            bool IceLevel = false;

            if (typeId == 2) {
                AudioController.GetInstacne().RunDrawBowLighting();
            }

            if (typeId == 3) {
                IceLevel = true;
                AudioController.GetInstacne().RunDrawBowIce();
            }

            // The first frame of a draw snaps the arc to the camera's yaw; later frames ease
            // toward it by a factor of deltaTime times 6.
            if (AimingFirstTime) {
                AimingFirstTime = false;
                parabola.transform.rotation = Quaternion.Euler(dir);
            }
            else {
                parabola.transform.rotation = Quaternion.Lerp(parabola.transform.rotation, Quaternion.Euler(dir), Time.deltaTime * 6);
            }

           


            parabola.GetComponent<Parabola>().Speed = (mouseMoveX / MaxDis) * MaxPower;
            parabola.GetComponent<Parabola>().Play(-playerCam.transform.eulerAngles.x, IceLevel);
            IsPowerEnough = true;

            // Bow bend follows the same 0 to 1 draw fraction as the speed.
            weapon.SetBowValue((mouseMoveX / MaxDis));

            weapon.ShowArrowBulletEffect();

        }
        else {
            weapon.SetBowValue(0);

            AimingFirstTime = true;
            IsPowerEnough = false;
            parabola.GetComponent<Parabola>().Stop();

            AudioController.GetInstacne().StopDrawBow();
            AudioController.GetInstacne().StopDrawBowLighting();
            AudioController.GetInstacne().StopDrawBowIce();
            weapon.OffArrowBulletEffect();
        }
    }

    /// <summary>
    /// The first call records the starting x; later calls add horizontal mouse deltas to the same
    /// mouseMoveX that Aiming uses. Returns true once its absolute value passes JudgeLength.
    /// </summary>
    public bool JudgeAiming() {
        if (!isJudgeAimingBegin) {
            isJudgeAimingBegin = true;
            preMouseX = Input.mousePosition.x;
        }

        mouseMoveX += Input.mousePosition.x - preMouseX;
        preMouseX = Input.mousePosition.x;

        if (Mathf.Abs(mouseMoveX) > JudgeLength) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Vertical counterpart of JudgeAiming, with its own start flag and total.
    /// </summary>
    public bool JudgeChangeWeapon() {
        if (!isJudgeChangeWeaponBegin) {
            isJudgeChangeWeaponBegin = true;
            preMouseY = Input.mousePosition.y;
        }
        mouseMoveY += Input.mousePosition.y - preMouseY;
        preMouseY = Input.mousePosition.y;

        if (Mathf.Abs(mouseMoveY) > JudgeLength) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears the vertical drag and the start flag so the next JudgeChangeWeapon records a new
    /// start.
    /// </summary>
    public void StopChanging() {
        IsPowerEnough = false;
        isJudgeChangeWeaponBegin = false;
        preMouseY = 0;
        mouseMoveY = 0;
    }

    /// <summary>
    /// Adds vertical deltas without recording a start, so it measures from whatever preMouseY
    /// holds.
    /// </summary>
    public void Changing() {
        mouseMoveY += Input.mousePosition.y - preMouseY;
        preMouseY = Input.mousePosition.y;

        if (Mathf.Abs(mouseMoveY) > JudgeLength) {
            IsPowerEnough = true;
        }
        else {
            IsPowerEnough = false;
        }
    }

    public void ChangeWeapon() {

    }

    /// <summary>
    /// Trigger names are matched exactly. MidCube and EndCube report progress, and the other two
    /// change sky and fog.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (other.name == "MidCube") {
            GameController.GetInstacne().GetCurrentPlayer().OnHalfWay();
        }
        if (other.name == "EndCube") {
            UIController.GetInstacne().ShowMidBroad();
        }
        if (other.name == "ChangeSkyBox") {
            GameController.GetInstacne().ChangeSkyBox();

        }
        if (other.name == "ChangeFog") {
            other.GetComponent<FlogChange>().StartChange(GameController.GetInstacne().GetNextStage());
        }
    }

    /// <summary>
    /// H, J, K and L equip types 0 to 3; F5 equips 5 and F4 equips 4.
    /// </summary>
    void Update() {
        if (Input.GetKeyDown(KeyCode.H)) {
            EquipBullet(0);
        }
        if (Input.GetKeyDown(KeyCode.J)) {
            EquipBullet(1);
        }
        if (Input.GetKeyDown(KeyCode.K)) {
            EquipBullet(2);
        }
        if (Input.GetKeyDown(KeyCode.L)) {
            EquipBullet(3);
        }
        if (Input.GetKeyDown(KeyCode.F5)) {
            EquipBullet(5);
        }
        if (Input.GetKeyDown(KeyCode.F4)) {
            EquipBullet(4);
        }
    }

    /// <summary>
    /// hp is a percentage (PlayerController passes HP / MaxHP * 100). Each band shows its stage
    /// from whichever earlier stage is still active, so a big hit can skip stages; a band already
    /// reached does nothing. Example: from full, hp 40 hides the base, shows drop_50 and turns on
    /// leak 1. Above 75 nothing changes. Each new stage's extra children are hidden 3.5 s later.
    /// </summary>
    public void ChangeBalloonByHp(float hp, Vector3 hitPos) {
        if (hp <= 75 && hp > 50) {
            if (Ballons[0].activeSelf) {
                Ballons[0].SetActive(false);

                Ballons[1].SetActive(true);
                StartCoroutine(LaterInActive(Ballons[1]));

                BalloonLeakRoot.transform.GetChild(0).gameObject.SetActive(true);

                AudioController.GetInstacne().NewHitWood(hitPos);
            }
        }
        else if (hp <= 50 && hp > 25) {
            if (Ballons[1].activeSelf) {
                Ballons[1].SetActive(false);

                Ballons[2].SetActive(true);
                StartCoroutine(LaterInActive(Ballons[2]));
                BalloonLeakRoot.transform.GetChild(1).gameObject.SetActive(true);

                AudioController.GetInstacne().NewHitWood(hitPos);
            }
            else if (Ballons[0].activeSelf) {
                Ballons[0].SetActive(false);

                Ballons[2].SetActive(true);
                StartCoroutine(LaterInActive(Ballons[2]));

                BalloonLeakRoot.transform.GetChild(1).gameObject.SetActive(true);

                AudioController.GetInstacne().NewHitWood(hitPos);
            }
        }
        else if (hp <= 25 && hp > 0) {
            if (Ballons[2].activeSelf) {
                Ballons[2].SetActive(false);

                Ballons[3].SetActive(true);
                StartCoroutine(LaterInActive(Ballons[3]));

                AudioController.GetInstacne().NewHitWood(hitPos);

                BalloonLeakRoot.transform.GetChild(2).gameObject.SetActive(true);

                // Only the 25 band starts the UI's low-HP effect, and the fall stage stops it.
                UIController.GetInstacne().RunLowHPHurt();
            }
            else if (Ballons[0].activeSelf) {
                Ballons[0].SetActive(false);
                Ballons[3].SetActive(true);

                StartCoroutine(LaterInActive(Ballons[3]));

                AudioController.GetInstacne().NewHitWood(hitPos);

                BalloonLeakRoot.transform.GetChild(2).gameObject.SetActive(true);

                UIController.GetInstacne().RunLowHPHurt();
            }
            else if (Ballons[1].activeSelf) {
                Ballons[1].SetActive(false);

                Ballons[3].SetActive(true);
                StartCoroutine(LaterInActive(Ballons[3]));

                AudioController.GetInstacne().NewHitWood(hitPos);

                BalloonLeakRoot.transform.GetChild(2).gameObject.SetActive(true);

                UIController.GetInstacne().RunLowHPHurt();
            }

        }
        else if (hp <= 0) {
            // From the 25 stage the balloon simply swaps to the fall stage; from any other state
            // all four earlier stages are hidden, and the air-out sound is also stopped.
            if (Ballons[3].activeSelf) {
                Ballons[3].SetActive(false);

                Ballons[4].SetActive(true);

                AudioController.GetInstacne().NewHitWood(hitPos);
                BallonsLevel.transform.FindChild("Balloon_top").gameObject.SetActive(false);
                BallonsLevel.transform.FindChild("qiqiu1").gameObject.SetActive(false);

                UIController.GetInstacne().StopRunLowHPHurt();
                BalloonLeakRoot.SetActive(false);

                // For BalloonID 2 and 3, the Left and Right objects beside the fall stage are
                // hidden too.
                if (BalloonID == 2 || BalloonID == 3) {
                    Ballons[4].transform.parent.FindChild("Left").gameObject.SetActive(false);
                    Ballons[4].transform.parent.FindChild("Right").gameObject.SetActive(false);
                }
            }
            else {
                // j - 1 stops the loop before index 4, hiding stages 0 to 3 and leaving the fall
                // stage to be shown.
                for (int i = 0, j = Ballons.Length; i < j - 1; i++) {
                    Ballons[i].SetActive(false);
                }

                Ballons[4].SetActive(true);



                AudioController.GetInstacne().NewHitWood(hitPos);
                BallonsLevel.transform.FindChild("Balloon_top").gameObject.SetActive(false);
                BallonsLevel.transform.FindChild("qiqiu1").gameObject.SetActive(false);
                UIController.GetInstacne().StopRunLowHPHurt();
                AudioController.GetInstacne().StopPlayerAirOut();
                BalloonLeakRoot.SetActive(false);

                if (BalloonID == 2 || BalloonID == 3) {
                    Ballons[4].transform.parent.FindChild("Left").gameObject.SetActive(false);
                    Ballons[4].transform.parent.FindChild("Right").gameObject.SetActive(false);
                }
            }

        }
    }

    public void HideBowAndArrow() {
        transform.Find("Weapon").gameObject.SetActive(false);
        arrow.SetActive(false);
    }

    public void ActiveBowAndArrow() {
        transform.Find("Weapon").gameObject.SetActive(true);
        arrow.SetActive(true);
    }

    /// <summary>
    /// IDs 4 and above share slot 0, so AllParabolaPos needs entries 0 to 3. Example:
    /// EquipBullet(5) uses AllParabolaPos[0].
    /// </summary>
    public void SetParabolaLocalPos(int id) {
        if (id >= 4) {
            id = 0;
        }
        ParabolaPos = AllParabolaPos[id];
    }

    /// <summary>
    /// After 3.5 s, if the stage is still shown, every child but the first is hidden; example: with
    /// 3 children, children 1 and 2 go. A stage already replaced is left as it is.
    /// </summary>
    IEnumerator LaterInActive(GameObject tar) {

        yield return new WaitForSeconds(3.5f);
        if (tar.activeSelf) {
            int num = tar.transform.childCount;
            for (int i = 0; i < num - 1; i++) {
                tar.transform.GetChild(i + 1).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Forces the fallen balloon whatever the HP; unlike ChangeBalloonByHp it leaves the leak root
    /// and the Left and Right objects as they are.
    /// </summary>
    public void RunBalloonFall() {
        Ballons[0].SetActive(false);

        Ballons[1].SetActive(false);

        Ballons[2].SetActive(false);

        Ballons[3].SetActive(false);

        BallonsLevel.transform.FindChild("Balloon_top").gameObject.SetActive(false);
        BallonsLevel.transform.FindChild("qiqiu1").gameObject.SetActive(false);

        UIController.GetInstacne().StopRunLowHPHurt();

        Ballons[4].SetActive(true);
    }
}
