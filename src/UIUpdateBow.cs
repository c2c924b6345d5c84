/*
 * Runs the upgrade panel. Level data is read from a JSON resource into a list whose index is a
 * level, and the saved gold, bow level and balloon level come from PlayerPrefs. A caller first
 * calls GoldToBow or GoldToBalloon, which checks the level cap and the price against the gold and
 * records the target in UpdateTar. It then calls UpdateCall, which deducts and saves the gold at
 * once and raises a flag. On the next frame Update picks up that flag and starts coroutines that
 * run the countdown, the hanging animation and the model swap, save the new level and refresh the
 * price texts. Update also drives the glow fades frame by frame and re-reads the gold every half
 * second to recolour the prices.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 视线触碰升级按钮后信息变化，拥有金币够或不够变色效果
/// 按下按钮顿时更换显示升级后更改
/// 点击确定金币减少相应数值，伴有超载状态效果和氦气瓶更换效果
/// </summary>
public class UIUpdateBow : MonoBehaviour
{
    //存储数据类
    public class BowAndVehicleInfo
    {
        public string Name;//  箭或载具名字
        public int ID;//  箭或载具ID
        public int HP;//载具HP
        /// <summary>
        /// The Money of entry i is the price of reaching level i; the code always reads the entry
        /// one above the current level.
        /// </summary>
        public int Money;//需要花费金币
        public int ArrowSpeed;//箭速度
        /// <summary>
        /// Read as a two-value range: indexes 0 and 1 are printed as low-high, so every entry needs
        /// at least two values.
        /// </summary>
        public int[] ArrowDamage;//箭伤害数组
        public int Move;// 移动速度
        public int Defence;// 防御力
    }
    
    Button button;

    Text TextHp;
    Text TextArrowSpeed;
    Text TextArrowDamage;
    Text TextMove;
    Text TextDefence;

    [SerializeField] Text TextGold;
    [SerializeField] Text TextBowGold; //显示当前箭id对应箭价格
    [SerializeField] Text TextBalloonCostGold; // 显示当前氦气瓶需要花费金币
    [SerializeField] Text TextBowCostGold;   // 显示当前箭需要花费金币
    [SerializeField] Text PlayerGold; // 玩家当前金币
    [SerializeField] Text CountNum;  // 倒计时数字
    [SerializeField] GameObject BowsOnHands; // 升级后的箭弓外形根
    [SerializeField] GameObject VehicleMode; // 升级后的载具外形根
    [SerializeField] GameObject UpdateBalloonEffect; // 超载时氦气瓶发光
    [SerializeField] GameObject UpdateBowEffect;   // 超载时的箭弓发光
    [SerializeField] GameObject GroupHanging;   //  升级时悬挂差值
    [SerializeField] GameObject[] BalloonUISprits;  // 倒计时旁依次显示升级后序号
    [SerializeField] GameObject[] BowUISprits;  // 倒计时旁依次显示箭升级序号

    Text CostGold; // each gold need .
    /// <summary>
    /// Filled by LoadJson in Awake with one entry per level. Bow and balloon share this list, so
    /// both upgrade paths read their prices from it.
    /// </summary>
    private List<BowAndVehicleInfo> BowAndVehicleList = new List<BowAndVehicleInfo>();

    // 视线触碰升级按钮后信息变色辅助数据
    bool isClick;
    /// <summary>
    /// Replaced in Start by PlayerGold's colour and used as the affordable colour for price texts.
    /// </summary>
    Color colorBase = new Color();

    /// <summary>
    /// Used only by the OnButtonClick path; it starts at 0 and is not loaded from or saved to
    /// PlayerPrefs.
    /// </summary>
    int CurrentID; //  当前载具id为数列索引
    /// <summary>
    /// Refreshed from PlayerPrefs every 0.5 s in Update and at the start of each upgrade, so
    /// GoldToBow and GoldToBalloon may see a value up to half a second old.
    /// </summary>
    int CurrentGold; //  当前金币
    int CurrentBowID; //  当前箭id
    int CurrentBalloonID; //  当前氦气瓶id
    bool isMax;   //  氦气升级是否已满级启用
    bool isBowMax; // 箭升级是否已满级启用
    bool isBalloonMax;

    /// <summary>
    /// Set by UpdateBalloon and UpdateBow and consumed by Update on the next frame, which then
    /// starts the coroutines.
    /// </summary>
    bool isUpdateBegain;  //  氦气瓶升级开始
    bool isUpdateBowBegain;// 箭头升级开始时间
    /// <summary>
    /// 0 means nothing pending, 1 the bow, 2 the balloon; set by GoldToBow or GoldToBalloon and
    /// cleared by UpdateCall.
    /// </summary>
    [HideInInspector]
    public int UpdateTar; // 升级确定是箭还是氦气瓶

    //  氦气瓶超载超视觉效果辅助数据
    bool isStartFade;
    bool isStartUp;
    bool isStartLow;
    /// <summary>
    /// Balloon glow value written to the material's _f_fade. It runs from 6 to about 0 and back to
    /// 6 in steps of 0.12 per frame, so at 60 fps each half takes about 50 frames (about 0.83 s).
    /// </summary>
    float fadeValue = 6f;

    // 箭弓超载超视觉效果辅助数据
    bool isBowStartFade;
    bool isBowStartUp;
    bool isBowStartLow;
    /// <summary>
    /// Same cycle for the bow in steps of 0.2, about 30 frames per half; the rising half starts
    /// only when BowUpdateOver sets isBowStartLow.
    /// </summary>
    float BowfadeValue = 6f;

    float RestTime;
    float SpendTime;
    /// <summary>
    /// Set to 1 or 2 in Update when a balloon or bow upgrade starts, and back to 0 when its
    /// coroutine swaps the model; it tracks both kinds despite its name.
    /// </summary>
    [HideInInspector]
     public int isUpdateingBalloon;  //  正在升级中计数表示  0没有升级 1氦气升级 2箭弓升级
    [HideInInspector]
    public int isUpdateingBow; //  正在升级中
    
    /// <summary>
    /// Accumulator for the half-second gold refresh in Update, separate from waitTime below.
    /// </summary>
    float waittime;  

    /// <summary>
    /// Object whose shared material the balloon glow animates; UpdateOver points it at the new
    /// model.
    /// </summary>
    GameObject temp;
    GameObject Bowtemp;

    /// <summary>
    /// Delay before the bow glow starts, passed to BowUpdateOver.
    /// </summary>
    float waitTime = 1.5f;
    #region  MonoBehaviour functions

    /// <summary>
    /// The level list loads first because Start and the price checks index it. Missing keys are
    /// created as 0, so a first run starts at level 0 with no gold.
    /// </summary>
    private void Awake()
    {
        LoadJson();      
        if (!PlayerPrefs.HasKey("Gold"))
        {
            PlayerPrefs.SetInt("Gold", 0);
        }

        if (!PlayerPrefs.HasKey("BowID"))
        {
            PlayerPrefs.SetInt("BowID", 0);
        }
        if (!PlayerPrefs.HasKey("BalloonID"))
        {
            PlayerPrefs.SetInt("BalloonID", 0);
        }
        CurrentBowID = PlayerPrefs.GetInt("BowID");
        CurrentBalloonID = PlayerPrefs.GetInt("BalloonID");
        CurrentGold = PlayerPrefs.GetInt("Gold");
    }

    private void Start()
    {
        colorBase = PlayerGold.color;

        // Exactly one vehicle model stays active, the child whose index equals the saved balloon
        // level, so VehicleMode needs one child per level.
        for (int i = 0; i < VehicleMode.transform.childCount; i++)
        {
            VehicleMode.transform.GetChild(i).gameObject.SetActive(false);
        }
        VehicleMode.transform.GetChild(CurrentBalloonID).gameObject.SetActive(true);

        for (int i = 0; i < BowsOnHands.transform.childCount; i++)
        {
            BowsOnHands.transform.GetChild(i).gameObject.SetActive(false);
        }

        // Only two bow models are used: child 0 for level 0 and child 1 for every higher level.
        if (CurrentBowID > 0)
        {
            BowsOnHands.transform.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            BowsOnHands.transform.GetChild(0).gameObject.SetActive(true);
        }

        //  ui 升级倒计时对应序号显示

        foreach (var item in BalloonUISprits)
        {
            item.SetActive(false);
        }
        // 超过2为铂金无上限氦气瓶显示效果
        if (CurrentBalloonID <= 2)
        {
            // Below the balloon cap of 3 the next level's price is shown and coloured; e.g. at
            // level 1 with 200 gold and a level-2 price of 300, 300 shows in dark red.
            BalloonUISprits[CurrentBalloonID].SetActive(true);
            TextGold.text = BowAndVehicleList[CurrentBalloonID + 1].Money.ToString();
            TextBalloonCostGold.text = (BowAndVehicleList[CurrentBalloonID + 1].Money).ToString();
            ChangeTextColor(BowAndVehicleList[CurrentBalloonID + 1].Money, TextBalloonCostGold); // 设置金币变色如果不够用
        }
        else if (CurrentBalloonID == 3)
        {
            // At level 3 there is no next entry to read, so only MAX is shown.
            TextBalloonCostGold.text = "MAX";                // 置顶满级
        }

        foreach (var item in BowUISprits)
        {
            item.SetActive(false);
        }

        // The bow caps at level 2, one below the balloon, which agrees with GoldToBow's Count - 2
        // check when the list holds four entries.
        if (CurrentBowID < 2)
        {
            BowUISprits[CurrentBowID].SetActive(true);
            TextBowGold.text = BowAndVehicleList[CurrentBowID + 1].Money.ToString();
            TextBowCostGold.text = BowAndVehicleList[CurrentBowID + 1].Money.ToString();
            ChangeTextColor(BowAndVehicleList[CurrentBowID + 1].Money, TextBowCostGold);
        }
        else if (CurrentBowID == 2)
        {
            TextBowCostGold.text = "MAX";
        }

        PlayerGold.text = CurrentGold.ToString();
        // From level 2 up, the glowing renderer is the model's first child; below that it is the
        // model itself. UpdateOver repeats this choice after each upgrade.
        if (CurrentBalloonID >= 2)
        {
            // test to get stand child obj.
            temp = VehicleMode.transform.transform.GetChild(CurrentBalloonID).GetChild(0).gameObject;
        }
        else
        {
            temp = VehicleMode.transform.transform.GetChild(CurrentBalloonID).gameObject;
        }
        // First child of the bow model shown above (model 1 for every level above 0), the
        // renderer the bow glow animates.
        Bowtemp = BowsOnHands.transform.transform.GetChild(CurrentBowID > 0 ? 1 : 0).GetChild(0).gameObject;
    }

    private void Update()
    {
        //后续代码是服务与等待动画之后的纯动画添加效果
        if (isUpdateBegain)
        {
            // The 11 s wait lines up with the 11 s CountDown started beside it, so the glow and
            // the model swap follow the end of the countdown.
            StartCoroutine(UpdateOver(11));
            StartCoroutine(CountDown()); // ui 倒计时重载序号显示
            isUpdateBegain = false;
            isUpdateingBalloon = 1;  // 给计数确定为氦气升级
        }
        else if (isUpdateBowBegain)
        {
            // Bow upgrades have no countdown, only the 1.5 s delay. Because of the else-if, a
            // pending bow flag waits one frame if a balloon flag is set in the same frame.
            StartCoroutine(BowUpdateOver(waitTime));  // 加载延迟时间
            isUpdateBowBegain = false;
            isUpdateingBalloon = 2; // 给计数确定为箭升级
        }

        // The glow runs in two halves counted in frames, not time. The Up half lowers the value
        // toward 0 and the Low half raises it back; then everything is reset and the boards are
        // reactivated.
        if (isStartFade)
        {
            if (isStartUp)
            {
                if (fadeValue > 0.01f)
                {
                    fadeValue = fadeValue - 0.12f;
                    // sharedMaterial changes the material used by every renderer that shares it,
                    // which is why the end of the cycle resets _f_fade to 6 and _open_up to 0.
                    temp.GetComponent<Renderer>().sharedMaterial.SetFloat("_f_fade", fadeValue);
                }
                else
                {
                    isStartUp = false;
                    isStartLow = true;
                }
            }

            if (isStartLow)
            {
                if (fadeValue < 5.94f)
                {
                    fadeValue = fadeValue + 0.12f;
                    temp.GetComponent<Renderer>().sharedMaterial.SetFloat("_f_fade", fadeValue);
                }
                else
                {
                    isStartLow = false;
                    isStartFade = false;
                    fadeValue = 6f;

                    UpdateBalloonEffect.SetActive(false);
                    LogInController.GetInstacne().ActiveAllBroads();
                    temp.GetComponent<Renderer>().sharedMaterial.SetFloat("_f_fade", fadeValue);
                    temp.GetComponent<Renderer>().sharedMaterial.SetFloat("_open_up", 0);
                }
            }
        }

        // 箭弓升级视觉效果
        if (isBowStartFade)
        {
            // Unlike the balloon, finishing the Up half only stops it. The Low half waits for
            // BowUpdateOver to set isBowStartLow after the model swap, and starts from whatever
            // BowfadeValue reached.
            if (isBowStartUp)
            {
                if (BowfadeValue > 0.01f)
                {
                    BowfadeValue = BowfadeValue - 0.2f;
                    Bowtemp.GetComponent<Renderer>().sharedMaterial.SetFloat("_f_fade", BowfadeValue);
                }
                else
                {
                    isBowStartUp = false;
                }
            }

            if (isBowStartLow)
            {
                if (BowfadeValue < 5.94f)
                {
                    BowfadeValue = BowfadeValue + 0.2f;
                    Bowtemp.GetComponent<Renderer>().sharedMaterial.SetFloat("_f_fade", BowfadeValue);
                    // Called on every frame while the value rises, not once.
                    AudioController.GetInstacne().PlayBowUp();  // 播放朝下靠近声音
                }
                else
                {
                    isBowStartLow = false;
                    isBowStartFade = false;
                    BowfadeValue = 6f;

                    UpdateBowEffect.SetActive(false);
                    LogInController.GetInstacne().ActiveAllBroads();
                    Bowtemp.GetComponent<Renderer>().sharedMaterial.SetFloat("_f_fade", BowfadeValue);
                    Bowtemp.GetComponent<Renderer>().sharedMaterial.SetFloat("_open_up", 0);
                }
            }
        }


        // Every 0.5 s the saved gold is re-read, so gold added through PlayerPrefs shows up and
        // the price colours follow it without a direct call.
        waittime += Time.deltaTime;
        if (waittime >= 0.5f)
        {
            // 每0.5秒动态检测怒增加金币是否够用改变字体颜色
            CurrentGold = PlayerPrefs.GetInt("Gold");
            PlayerGold.text = CurrentGold.ToString();
            if (CurrentBalloonID < 3)
            {
                ChangeTextColor(BowAndVehicleList[CurrentBalloonID + 1].Money, TextBalloonCostGold);
            }
            else
            {
                // At the cap the price text holds MAX and is set to the dark red on each tick,
                // replacing the Color.red set by the coroutines.
                TextBalloonCostGold.color = new Color(0.55f, 0f, 0.04f, 1f);
            }
            if (CurrentBowID < 2)
            {
                ChangeTextColor(BowAndVehicleList[CurrentBowID + 1].Money, TextBowCostGold);
            }
            else
            {
                TextBowCostGold.color = new Color(0.55f, 0f, 0.04f, 1f);
            }
            waittime = 0;
        }
    }

    private void OnButtonEnter(GameObject go)
    {
    }

    private void OnButtonExit(GameObject go)
    {
        // Re-arms OnButtonClick, which upgrades at most once per enter and exit.
        isClick = false;
    }


    private void OnButtonClick(GameObject go)
    {
        if (!isClick)
        {
            // Stops at the last list entry, the highest level.
            if (CurrentID == BowAndVehicleList.Count - 1)
                return;

            // Gold left after buying the next level; e.g. 500 gold and a price of 200 give 300. A
            // negative result means it cannot be afforded, and nothing changes.
            int CellGold = CurrentGold - BowAndVehicleList[CurrentID + 1].Money;

            if (CellGold < 0)
            {
                return;
            }

            CurrentID++;
            CurrentGold = CellGold;
            // Shows the new model and hides the previous one, so VehicleMode children must line up
            // with list indexes.
            VehicleMode.transform.GetChild(CurrentID).gameObject.SetActive(true);
            VehicleMode.transform.GetChild(CurrentID - 1).gameObject.SetActive(false);
            if (CurrentID == BowAndVehicleList.Count - 1)
            {
                SetTextsMax();
            }
            else
            {
                SetTextsWhithNext();
            }
            isClick = true;
        }

    }

    void LoadJson()
    {
        // Expects a JSON array at Resources/JSON/Player whose objects use the BowAndVehicleInfo
        // field names, which LitJson maps by name.
        TextAsset jsontext = Resources.Load("JSON/Player") as TextAsset;
        BowAndVehicleList = JsonMapper.ToObject<List<BowAndVehicleInfo>>(jsontext.text);
    }
    #endregion

    #region 辅助方法


    /// <summary>
    /// 增加金币调用一次
    /// </summary>
    public void TextColotChange()
    {
        // Only turns prices back to the normal colour once they become affordable; it never turns
        // them red, which is left to ChangeTextColor.
        CurrentGold = PlayerPrefs.GetInt("Gold");
        if (CurrentBowID < 2)
        {
            if (BowAndVehicleList[CurrentBowID + 1].Money <= CurrentGold)
            {
                TextBowCostGold.color = colorBase;
            }
        }
        if (CurrentBalloonID <= 2)
        {
            if (BowAndVehicleList[CurrentBalloonID + 1].Money <= CurrentGold)
            {
                TextBalloonCostGold.color = colorBase;
            }
        }
    }

    private void ChangeTextColor(int money, Text text)
    {
        // Reads the CurrentGold field, so callers refresh it first. A price equal to the gold
        // counts as affordable; e.g. 200 with 200 gold keeps colorBase.
        if (money > CurrentGold)
        {
            text.color = new Color(0.55f, 0f, 0.04f, 1f);
        }
        else
        {
            text.color = colorBase;
        }

    }

    /// <summary>
    /// 升级一次赋予升级数值
    /// </summary>
    void SetTextsWhithNext()
    {
        Debug.Log(TextHp.name);
        // Each line shows the current level's value and the next one, e.g. Hp(100)-->(150). Entry
        // CurrentID + 1 must exist; OnButtonClick calls SetTextsMax at the last entry instead.
        TextHp.text = "Hp(" + BowAndVehicleList[CurrentID].HP + ")-->(" + BowAndVehicleList[CurrentID + 1].HP + ")";
        TextArrowSpeed.text = "ASpd(" + BowAndVehicleList[CurrentID].ArrowSpeed + ")-->(" + BowAndVehicleList[CurrentID + 1].ArrowSpeed + ")";
        TextArrowDamage.text = "ATK(" + BowAndVehicleList[CurrentID].ArrowDamage[0] + "-" + BowAndVehicleList[CurrentID].ArrowDamage[1] + ")-->(" + BowAndVehicleList[CurrentID + 1].ArrowDamage[0] + "-" + BowAndVehicleList[CurrentID + 1].ArrowDamage[1] + ")";
        TextMove.text = "MSpd(" + BowAndVehicleList[CurrentID].Move + ")-->(" + BowAndVehicleList[CurrentID + 1].Move + ")";
        TextDefence.text = "Def(" + BowAndVehicleList[CurrentID].Defence + ")-->(" + BowAndVehicleList[CurrentID + 1].Defence + ")";
        // Shows the gold now and after buying the next level, e.g. Gold(500)-->(300) for a price
        // of 200.
        TextGold.text = "Gold(" + CurrentGold + ")-->(" + (CurrentGold - BowAndVehicleList[CurrentID + 1].Money) + ")";

    }

    /// <summary>
    /// 满级后赋予最高数值
    /// </summary>
    void SetTextsMax()
    {
        // At the last level there is no next entry, so only the current values are shown.
        TextHp.text = "MaxHp(" + BowAndVehicleList[CurrentID].HP + ")";
        TextArrowSpeed.text = "MaxASpd(" + BowAndVehicleList[CurrentID].ArrowSpeed + ")";
        TextArrowDamage.text = "MaxATK(" + BowAndVehicleList[CurrentID].ArrowDamage[0] + "-" + BowAndVehicleList[CurrentID].ArrowDamage[1] + ")";
        TextMove.text = "MaxMoveSpd(" + BowAndVehicleList[CurrentID].Move + ")";
        TextDefence.text = "MaxDef(" + BowAndVehicleList[CurrentID].Defence + ")";
        TextGold.text = "Gold(" + CurrentGold + ")";
    }

    /// <summary>
    /// 箭升级
    /// </summary>
    void UpdateBow()
    {
        // The flag is read by Update on the next frame. The price is deducted and saved here,
        // while the new BowID is saved only about 3.1 s later in BowUpdateOver.
        isUpdateBowBegain = true;
        CurrentGold = PlayerPrefs.GetInt("Gold");
        // Reads the gold afresh from PlayerPrefs rather than the cached field. There is no
        // affordability check here, so GoldToBow must have passed first.
        int cellGold = CurrentGold - BowAndVehicleList[CurrentBowID + 1].Money;
        PlayerPrefs.SetInt("Gold", cellGold);
        CurrentGold = cellGold;
        PlayerGold.text = CurrentGold.ToString();
        CurrentBowID++;
    }

    /// <summary>
    /// 氦气瓶升级
    /// </summary>
    void UpdateBalloon()
    {

        // Same flow as UpdateBow; the new BalloonID is saved about 12.1 s later, after the
        // countdown and the first glow stage in UpdateOver.
        isUpdateBegain = true;

        CurrentGold = PlayerPrefs.GetInt("Gold");
        int cellGold = CurrentGold - BowAndVehicleList[CurrentBalloonID + 1].Money;

        CurrentGold = cellGold;
        PlayerPrefs.SetInt("Gold", cellGold);
        // Stored as pending until UpdateOver saves the level, so a quit meanwhile keeps it.
        PlayerPrefs.SetInt("Updateing", 1);

        PlayerGold.text = CurrentGold.ToString();
        CurrentBalloonID++;
    }


    /// <summary>
    /// 升级箭弓检验是否满金币与是否满级
    /// </summary>
    public bool GoldToBow()
    {
        // The bow cap is one level below the last list entry; the balloon cap is the last entry
        // itself.
        if (CurrentBowID == BowAndVehicleList.Count - 2)
        {
            return false;
        }

        // Checked against the cached gold, which Update refreshes every 0.5 s.
        int cellGold = CurrentGold - BowAndVehicleList[CurrentBowID + 1].Money;
        if (cellGold < 0)
        {
            return false;
        }
        else
        {
            UpdateTar = 1;  // 箭弓升级计数为1（升级计数后面所有升级都是1/2）
            return true;
        }
    }

    /// <summary>
    /// 升级氦气瓶检验是否满金币与是否满级
    /// </summary>
    public bool GoldToBalloon()
    {
        if (CurrentBalloonID == BowAndVehicleList.Count - 1)
        {
            return false;
        }

        int cellGold = CurrentGold - BowAndVehicleList[CurrentBalloonID + 1].Money;
        if (cellGold < 0)
        {
            return false;
        }
        else
        {
            UpdateTar = 2;  // 氦气瓶升级计数为2
            return true;
        }
    }
    // 升级确定
    public void UpdateCall()
    {
        // Acts only on the target left by a successful GoldToBow or GoldToBalloon and then clears
        // it, so a second call without a new check does nothing.
        if (UpdateTar == 1)
        {
            UpdateBow();
            UpdateTar = 0;
        }
        else if (UpdateTar == 2)
        {
            UpdateBalloon();
            UpdateTar = 0;
        }
    }

    /// <summary>
    /// 升级后y轴悬挂效果
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    IEnumerator UpdateOver(float time)
    {
        // Hanging stage 0 and its sound run during the 11 s wait.
        GroupHanging.transform.GetChild(0).gameObject.SetActive(true);
        AudioController.GetInstacne().PlayBallUp();
        yield return new WaitForSeconds(time);

        UpdateBalloonEffect.SetActive(true);

        // The glow starts on the old model's material. temp is pointed at the new model after 1.1
        // s, so at 60 fps the rising half runs on the new model's material.
        temp.GetComponent<Renderer>().sharedMaterial.SetFloat("_open_up", 1);
        temp.GetComponent<Renderer>().sharedMaterial.SetFloat("_f_fade", 6f);
        isStartFade = true;
        isStartUp = true;

        yield return new WaitForSeconds(1.1f);
        GroupHanging.transform.GetChild(0).gameObject.SetActive(false);
        GroupHanging.transform.GetChild(1).gameObject.SetActive(true);
        AudioController.GetInstacne().StopBallUp();
        // The level is saved here, after UpdateBalloon already saved the gold.
        PlayerPrefs.SetInt("BalloonID", CurrentBalloonID);
        PlayerPrefs.SetInt("Updateing", 0);
        // 玩家升级之后更换外观并为之添加相应悬挂与光效
        if (CurrentBalloonID >= 2)
        {
            // test to get stand child obj.
            temp = VehicleMode.transform.transform.GetChild(CurrentBalloonID).GetChild(0).gameObject;
        }
        else
        {
            temp = VehicleMode.transform.transform.GetChild(CurrentBalloonID).gameObject;
        }
        VehicleMode.transform.GetChild(CurrentBalloonID).gameObject.SetActive(true);
        // The previous model is CurrentBalloonID - 1, a valid index because the level was just
        // raised from at least 0.
        VehicleMode.transform.GetChild(CurrentBalloonID - 1).gameObject.SetActive(false);
        isUpdateingBalloon = 0;

        //显示ui 
        foreach (var item in BalloonUISprits)
        {
            item.SetActive(false);
        }
        if (CurrentBalloonID <= 2)
        {
            BalloonUISprits[CurrentBalloonID].SetActive(true);
            TextGold.text = BowAndVehicleList[CurrentBalloonID + 1].Money.ToString();
            TextBalloonCostGold.text = BowAndVehicleList[CurrentBalloonID + 1].Money.ToString();
            ChangeTextColor(BowAndVehicleList[CurrentBalloonID + 1].Money, TextBalloonCostGold); // 设置金币变色如果不够用
        }
        else if (CurrentBalloonID == 3)
        {
            TextBalloonCostGold.text = "MAX";
            // Color.red lasts until Update's next half-second tick sets the dark red.
            TextBalloonCostGold.color = Color.red;
        }
        if (CurrentBowID < 2)
        {
            // The bow price is recoloured as well, because the gold just dropped.
            ChangeTextColor(BowAndVehicleList[CurrentBowID + 1].Money, TextBowCostGold);
        }

        // Hanging stage 1 stays for 2.8 s, then both stages are hidden.
        yield return new WaitForSeconds(2.8f);
        GroupHanging.transform.GetChild(1).gameObject.SetActive(false);  // 悬挂完毕稳定设置
    }



    /// <summary>
    /// 箭弓外观更换
    /// </summary>
    IEnumerator BowUpdateOver(float time)
    {
        // Waits the 1.5 s passed in from waitTime.
        yield return new WaitForSeconds(time);
        UpdateBowEffect.SetActive(true);
        Bowtemp.GetComponent<Renderer>().sharedMaterial.SetFloat("_open_up", 1);
        Bowtemp.GetComponent<Renderer>().sharedMaterial.SetFloat("_f_fade", 6f);
        // 靠近视觉效果开始
        isBowStartFade = true;
        isBowStartUp = true;

        yield return new WaitForSeconds(1.6f);
        // BowID is saved only here, about 3.1 s after the gold.
        PlayerPrefs.SetInt("BowID", CurrentBowID);
        // The old bow material is reset before Bowtemp moves to the first child of model 1.
        Bowtemp.GetComponent<Renderer>().sharedMaterial.SetFloat("_f_fade", 6f);
        Bowtemp.GetComponent<Renderer>().sharedMaterial.SetFloat("_open_up", 0);
        if (CurrentBowID != 0)
        {
            Bowtemp = BowsOnHands.transform.GetChild(1).GetChild(0).gameObject;
        }

        isUpdateingBalloon = 0;


        // Model 1 serves every level above 0, so the upgrade from 1 to 2 keeps the same model, and
        // the new level is passed on through SetAnimator.
        BowsOnHands.transform.GetChild(1).gameObject.SetActive(true);
        BowsOnHands.transform.GetChild(0).gameObject.SetActive(false);
        

        //下面代码箭头隐藏更换光效
        Bowtemp.GetComponent<Renderer>().sharedMaterial.SetFloat("_open_up", 1);
        // The new model starts fully faded at 0, and the rising half in Update brings it back up
        // to 6.
        Bowtemp.GetComponent<Renderer>().sharedMaterial.SetFloat("_f_fade", 0f);
        //靠近视觉效果第二次开始
        isBowStartLow = true;
        BowsOnHands.GetComponent<Weapon>().SetAnimator(CurrentBowID);


        foreach (var item in BowUISprits)
        {
            item.SetActive(false);
        }
        if (CurrentBowID < 2)
        {
            // Shows the next bow price and level sprite, as Start does.
            BowUISprits[CurrentBowID].SetActive(true);
            TextBowGold.text = BowAndVehicleList[CurrentBowID + 1].Money.ToString();
            TextBowCostGold.text = BowAndVehicleList[CurrentBowID + 1].Money.ToString();
            ChangeTextColor(BowAndVehicleList[CurrentBowID + 1].Money, TextBowCostGold);
        }
        else if (CurrentBowID == 2)
        {
            TextBowCostGold.text = "MAX";
            TextBowCostGold.color = Color.red;
        }
        if (CurrentBalloonID < 3)
        {
            ChangeTextColor(BowAndVehicleList[CurrentBalloonID + 1].Money, TextBalloonCostGold);
        }
    }

    /// <summary>
    /// 升级倒计时ui 效果   11秒
    /// </summary>
    /// <returns></returns>
    IEnumerator CountDown()
    {
        // Shows the countdown panel two levels above the text; the first number has no S suffix.
        CountNum.transform.parent.parent.gameObject.SetActive(true);
        CountNum.text = 10.ToString();
        LogInController.GetInstacne().ChangeActiveLogo();
        yield return new WaitForSeconds(1f);
        CountNum.text = 9.ToString() + "S";
        yield return new WaitForSeconds(1f);
        CountNum.text = 8.ToString() + "S";
        yield return new WaitForSeconds(1f);
        CountNum.text = 7.ToString() + "S";
        yield return new WaitForSeconds(1f);
        CountNum.text = 6.ToString() + "S";
        yield return new WaitForSeconds(1f);
        CountNum.text = 5.ToString() + "S";
        yield return new WaitForSeconds(1f);
        CountNum.text = 4.ToString() + "S";
        yield return new WaitForSeconds(1f);
        CountNum.text = 3.ToString() + "S";
        yield return new WaitForSeconds(1f);
        CountNum.text = 2.ToString() + "S";
        yield return new WaitForSeconds(1f);
        CountNum.text = 1.ToString() + "S";
        yield return new WaitForSeconds(1f);
        // Eleven 1 s waits make 11 s in total, the same time UpdateOver waits before its glow.
        // ChangeActiveLogo is called once at the start and once at the end.
        CountNum.text = 0.ToString() + "S";
        yield return new WaitForSeconds(1f);
        CountNum.transform.parent.parent.gameObject.SetActive(false);
        LogInController.GetInstacne().ChangeActiveLogo();
    }
    #endregion
}
