/*
 * Drives a bow that follows an anchor object and switches between arrow modes chosen by index.
 * Start reads the saved bow level from PlayerPrefs and, outside the scene named StartScene, finds
 * the bow, boom and ice models under this object. While the string is drawn, SetBowValue passes
 * the draw amount to the active animator and the ice material. Shoot resets them and hides the
 * arrows, and ShootEnd starts a 0.2 second wait in Update, after which ShowWeapon puts the current
 * arrow back. The arrow models depend on bowID: level 0 uses arrow[0], level 1 uses ArrowLeve2,
 * and level 2 uses ArrowLeve2 plus ArrowLeve3_1 and ArrowLeve3_2; on each of them child 0 and
 * child 1 are toggled as two effect stages.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Weapon : MonoBehaviour {

    [SerializeField]
    private GameObject weaponPos;

    /// <summary>
    /// One model per arrow index 0–3, filled only outside StartScene; slots 2 and 3 hold the same
    /// ice model, so indices 2 and 3 show the same weapon.
    /// </summary>
    private GameObject[] WeaponGameObjs = new GameObject[4];

    private Animator anim;

    private Animator animBoom;

    [SerializeField]
    private GameObject[] arrow;

    [SerializeField]
    private GameObject[] weaponEffect;

    [SerializeField]
    private GameObject[] BulletEffect;

    [SerializeField]
    private GameObject ArrowLeve2;

    [SerializeField]
    private GameObject ArrowLeve3_1;
    [SerializeField]
    private GameObject ArrowLeve3_2;

    private GameObject Bow_Main;
    private GameObject Bow_Boom;

    /// <summary>
    /// Bow level, read from PlayerPrefs in Start or set by SetAnimator; it decides which arrow
    /// models every toggle below touches.
    /// </summary>
    private int bowID = 0;

    [SerializeField]
    private GameObject[] iceShader;

    /// <summary>
    /// Local x of iceShader[1] captured in Start; every Shoot moves the shader back to it.
    /// </summary>
    private float baseIceX = 0f;

    /// <summary>
    /// Counts SetBowValue calls made on index 3 and is reset to 0 by Shoot.
    /// </summary>
    private float iceRampSteps = 0;

    /// <summary>
    /// Cleared in Start when the active scene is not StartScene; while it stays true, animBoom and
    /// the weapon slots are never assigned, so the code that uses them is skipped.
    /// </summary>
    private bool isStratScence = true;

    /// <summary>
    /// True from the moment the charged index 5 effect is scheduled until the next Shoot, so the
    /// 0.7 second Invoke is queued only once per draw.
    /// </summary>
    private bool isInvoke = false;

    /// <summary>
    /// Set false by Shoot only when iceShader[1] is null; while it is false, ChangeWeapon stores
    /// the index without showing anything until the ShootEnd delay sets it back to true.
    /// </summary>
    private bool isArrowVisible = true;

	// Use this for initialization
	void Start () {

        // PlayerPrefs.GetInt returns 0 when the key is missing, so a save without BowID starts at
        // level 0.
        this.bowID = PlayerPrefs.GetInt("BowID");
        if (SceneManager.GetActiveScene().name != "StartScene")
        {
            isStratScence = false;
        }

        if (isStratScence == false)
        {
            // Any level above 0 uses the level 2 bow model.
            if (PlayerPrefs.GetInt("BowID") > 0)
            {
                WeaponGameObjs[0] = transform.Find("Bow_main_level_2").gameObject;
            }
            else
            {
                WeaponGameObjs[0] = transform.Find("Bow_main").gameObject;
            }
            if (bowID == 2)
            {
                ArrowLeve3_1.SetActive(true);
                ArrowLeve3_2.SetActive(true);
            }

            WeaponGameObjs[1] = transform.Find("Weapon_boom").gameObject;
            WeaponGameObjs[2] = transform.Find("Weapon_ice").gameObject;
            WeaponGameObjs[3] = transform.Find("Weapon_ice").gameObject;


            // iceShader needs at least two entries here, and index 1 must be set.
            baseIceX = iceShader[1].gameObject.transform.localPosition.x;
            animBoom = WeaponGameObjs[1].GetComponent<Animator>();

            WeaponGameObjs[0].SetActive(true);
        }
        

        // anim is chosen in every scene, because SetBowValue and Shoot drive the main bow animator
        // even in StartScene.
        if(PlayerPrefs.GetInt("BowID") > 0)
        {
            anim = transform.Find("Bow_main_level_2").gameObject.GetComponent<Animator>();
        }else
        {
            anim = transform.Find("Bow_main").gameObject.GetComponent<Animator>();
        }

    }

    /// <summary>
    /// Set by ShootEnd and cleared by Update once the delay has passed.
    /// </summary>
    private bool shootEnd = false;

    /// <summary>
    /// Selected arrow mode: 0, 4 and 5 drive the main bow animator, 1 the boom animator, 2 and 3
    /// the ice weapon, 3 also the ice shader, and 5 the charged arrow effect.
    /// </summary>
    private int currentArrowIndex = 0;

    /// <summary>
    /// Called repeatedly during a draw with the draw amount as value; index 5 compares that value
    /// against 0.9.
    /// </summary>
    public void SetBowValue(float value)
    {
        //拉弓-赋值需要的参数
        if (currentArrowIndex == 3)
        {
            if (iceShader[0] != null)
            {
                // Writes to sharedMaterial, so every renderer that uses this material changes as
                // well.
                iceShader[0].GetComponent<Renderer>().sharedMaterial.SetFloat("_Ice_power", value);
            }
            if (iceShader[1] != null)
            {
                iceRampSteps = iceRampSteps + 1;
                // Grows by 1/70 per call whatever the value is; after 7 calls it is 0.45 + 7/70 =
                // 0.55.
                iceShader[1].GetComponent<Renderer>().sharedMaterial.SetFloat("_node_3093", 0.45f + iceRampSteps / 70);
                // Offset of 0.15 plus the draw amount: with value 0.5 the shader sits at baseIceX
                // + 0.65.
                float tempX = baseIceX + 0.15f;
                tempX = tempX + value;
                Vector3 TargetPos = new Vector3(tempX, iceShader[1].gameObject.transform.localPosition.y, iceShader[1].gameObject.transform.localPosition.z);

                iceShader[1].gameObject.transform.localPosition = TargetPos;

                if (BulletEffect[1].activeSelf)
                {
                    // The bullet effect stays hidden during the draw; Shoot shows it again.
                    BulletEffect[1].SetActive(false);
                }
            }
        }
       
        if(currentArrowIndex == 0 || currentArrowIndex == 4 || currentArrowIndex == 5)
        {
            anim.SetFloat("Open_intensity", value);
        }

        // animBoom is assigned only outside StartScene.
        if (!isStratScence)
        {
            if (currentArrowIndex == 1)
            {
                animBoom.SetFloat("Open_intensity", value);
            }
        }

        // Once index 5 is drawn past 0.9, child 1 of the current level's arrows is shown, and 0.7
        // s later LaterChangeEffect hides child 0; isInvoke stops later frames of the same draw
        // from scheduling it again.
        if(currentArrowIndex == 5 && value > 0.9f && isInvoke == false)
        {
            if( bowID == 0)
            {
                arrow[0].transform.GetChild(1).gameObject.SetActive(true);
            }else if(bowID == 1)
            {
                ArrowLeve2.transform.GetChild(1).gameObject.SetActive(true);
            }else
            {
                ArrowLeve2.transform.GetChild(1).gameObject.SetActive(true);
                ArrowLeve3_1.transform.GetChild(1).gameObject.SetActive(true);
                ArrowLeve3_2.transform.GetChild(1).gameObject.SetActive(true);
            }
            Invoke("LaterChangeEffect", 0.7f);
            isInvoke = true;
        }
    }


    /// <summary>
    /// Resets the ice material and position, hides all arrow models and fires the shoot animation
    /// on whichever animator the current index uses.
    /// </summary>
    public void Shoot()
    {
        if (iceShader[0] != null)
        {
            iceShader[0].GetComponent<Renderer>().sharedMaterial.SetFloat("_Ice_power", 0f);
        }
        if (iceShader[1] != null)
        {
            iceShader[1].GetComponent<Renderer>().sharedMaterial.SetFloat("_node_3093", 0f);
            Vector3 TargetPos = new Vector3(baseIceX, iceShader[1].gameObject.transform.localPosition.y, iceShader[1].gameObject.transform.localPosition.z);
            iceShader[1].gameObject.transform.localPosition = TargetPos;

            // Restarts the _node_3093 ramp for the next draw.
            iceRampSteps = 0;

            if (BulletEffect[1].activeSelf == false)
            {
                BulletEffect[1].SetActive(true);
            }
        }
        else
        {
            // Without iceShader[1], the arrows stay hidden even if ChangeWeapon is called, until
            // the ShootEnd delay in Update shows them.
            isArrowVisible = false;
        }

        // Every arrow model is hidden whatever the level; ShowWeapon later shows the right ones
        // again.
        foreach (GameObject item in arrow)
        {
            item.SetActive(false);
        }
        ArrowLeve2.SetActive(false);

        if(bowID == 2)
        {
            ArrowLeve3_1.SetActive(false);
            ArrowLeve3_2.SetActive(false);
        }

        if (currentArrowIndex == 0 || currentArrowIndex == 4 || currentArrowIndex == 5)
        {
            anim.SetBool("Shoot", true);
            anim.SetFloat("Open_intensity", 0f);
        }


        if (isStratScence == false )
        {
            if (currentArrowIndex == 1)
            {
                animBoom.SetFloat("Open_intensity", 0f);
                animBoom.SetBool("Shoot", true);
            }  
        }

        // Charged shot: child 0 is shown, child 1 is hidden, a pending LaterChangeEffect is
        // cancelled, and isInvoke is cleared so the next draw can charge again.
        if (currentArrowIndex == 5)
        {
            if( bowID == 0)
            {
                arrow[0].transform.GetChild(0).gameObject.SetActive(true);
                arrow[0].transform.GetChild(1).gameObject.SetActive(false);
            }else if(bowID == 1)
            {
                ArrowLeve2.transform.GetChild(0).gameObject.SetActive(true);
                ArrowLeve2.transform.GetChild(1).gameObject.SetActive(false);
            }else
            {
                ArrowLeve2.transform.GetChild(0).gameObject.SetActive(true);
                ArrowLeve2.transform.GetChild(1).gameObject.SetActive(false);
                ArrowLeve3_1.transform.GetChild(0).gameObject.SetActive(true);
                ArrowLeve3_1.transform.GetChild(1).gameObject.SetActive(false);
                ArrowLeve3_2.transform.GetChild(0).gameObject.SetActive(true);
                ArrowLeve3_2.transform.GetChild(1).gameObject.SetActive(false);
            }
            
            CancelInvoke("LaterChangeEffect");
            isInvoke = false;
        }
    }

    /// <summary>
    /// Starts the 0.2 s countdown handled in Update.
    /// </summary>
    public void ShootEnd()
    {
        shootEnd = true;
    }

    public void ChangeWeapon(int index)
    {
        currentArrowIndex = index;
        if (isArrowVisible)
        {
            ShowWeapon();
        }
    }

    
    /// <summary>
    /// When weaponEffect is empty, only the arrows are shown, and the weapon models and effect
    /// children are left as they are.
    /// </summary>
    private void ShowWeapon()
    {        
        if (weaponEffect.Length == 0)
        {
            arrow[0].SetActive(true);
            ArrowLeve2.SetActive(true);

            if (bowID == 2)
            {
                ArrowLeve3_1.SetActive(true);
                ArrowLeve3_2.SetActive(true);
            }

            return;
        }

        if (isStratScence == false)
        {
            foreach (GameObject item in WeaponGameObjs)
            {
                item.SetActive(false);
            }

            // Indices 4 and 5 are variants on the main bow, so slot 0 is shown for them; indices
            // 0–3 show their own slot.
            if (currentArrowIndex >= 4)
            {
                WeaponGameObjs[0].SetActive(true);
            }
            else
            {
                WeaponGameObjs[currentArrowIndex].SetActive(true);
            }
        }
        

        arrow[0].SetActive(true);
        ArrowLeve2.SetActive(true);
        if (bowID == 2)
        {
            ArrowLeve3_1.SetActive(true);
            ArrowLeve3_2.SetActive(true);
        }

        // Index 5 starts with child 0 shown; every other index has both children hidden.
        if (currentArrowIndex == 5)
        {
            if(bowID == 0)
            {
                arrow[0].transform.GetChild(0).gameObject.SetActive(true);
                arrow[0].transform.GetChild(1).gameObject.SetActive(false);
            }else if(bowID == 1)
            {
                ArrowLeve2.transform.GetChild(0).gameObject.SetActive(true);
                ArrowLeve2.transform.GetChild(1).gameObject.SetActive(false);
            }else
            {
                ArrowLeve2.transform.GetChild(0).gameObject.SetActive(true);
                ArrowLeve2.transform.GetChild(1).gameObject.SetActive(false);
                ArrowLeve3_1.transform.GetChild(0).gameObject.SetActive(true);
                ArrowLeve3_1.transform.GetChild(1).gameObject.SetActive(false);
                ArrowLeve3_2.transform.GetChild(0).gameObject.SetActive(true);
                ArrowLeve3_2.transform.GetChild(1).gameObject.SetActive(false);
            }
        }else
        {
            if( bowID == 0)
            {
                arrow[0].transform.GetChild(0).gameObject.SetActive(false);
                arrow[0].transform.GetChild(1).gameObject.SetActive(false);
            }else if(bowID == 1)
            {
                ArrowLeve2.transform.GetChild(0).gameObject.SetActive(false);
                ArrowLeve2.transform.GetChild(1).gameObject.SetActive(false);
            }else
            {
                ArrowLeve2.transform.GetChild(0).gameObject.SetActive(false);
                ArrowLeve2.transform.GetChild(1).gameObject.SetActive(false);
                ArrowLeve3_1.transform.GetChild(0).gameObject.SetActive(false);
                ArrowLeve3_1.transform.GetChild(1).gameObject.SetActive(false);
                ArrowLeve3_2.transform.GetChild(0).gameObject.SetActive(false);
                ArrowLeve3_2.transform.GetChild(1).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Index 2 shows effect pair 0 and hides pair 1. Index 3 shows weaponEffect[1] and hides pair
    /// 0, leaving BulletEffect[1] to SetBowValue and Shoot. Other indices change nothing.
    /// </summary>
    public void ShowArrowBulletEffect()
    {
        if (weaponEffect.Length == 0) return;
        if (currentArrowIndex == 2)
        {
            weaponEffect[0].SetActive(true);
            BulletEffect[0].SetActive(true);
            weaponEffect[1].SetActive(false);
            BulletEffect[1].SetActive(false);
        }

        if(currentArrowIndex == 3)
        {
            weaponEffect[1].SetActive(true);
            weaponEffect[0].SetActive(false);
            BulletEffect[0].SetActive(false);
        }
        
    }

    /// <summary>
    /// Hides both weapon effects, BulletEffect[0] and both children of the current level's arrows;
    /// BulletEffect[1] is left as it is.
    /// </summary>
    public void OffArrowBulletEffect()
    {
        if (weaponEffect.Length == 0) return;
        weaponEffect[0].SetActive(false);
        weaponEffect[1].SetActive(false);
        BulletEffect[0].SetActive(false);

        if (bowID == 0)
        {
            arrow[0].transform.GetChild(0).gameObject.SetActive(false);
            arrow[0].transform.GetChild(1).gameObject.SetActive(false);
        }
        else if (bowID == 1)
        {
            ArrowLeve2.transform.GetChild(0).gameObject.SetActive(false);
            ArrowLeve2.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            ArrowLeve2.transform.GetChild(0).gameObject.SetActive(false);
            ArrowLeve2.transform.GetChild(1).gameObject.SetActive(false);
            ArrowLeve3_1.transform.GetChild(0).gameObject.SetActive(false);
            ArrowLeve3_1.transform.GetChild(1).gameObject.SetActive(false);
            ArrowLeve3_2.transform.GetChild(0).gameObject.SetActive(false);
            ArrowLeve3_2.transform.GetChild(1).gameObject.SetActive(false);
        }
            
    }

    /// <summary>
    /// Switches the bow animator and level at runtime; any id other than 0 uses the level 2 bow.
    /// Only id 2 turns on the two extra arrows, and this method never turns them off.
    /// </summary>
    public void SetAnimator(int id)
    {
        //武器初始化
        if (id == 0)
        {
            anim = transform.Find("Bow_main").gameObject.GetComponent<Animator>();
        }
        else
        {
            anim = transform.Find("Bow_main_level_2").gameObject.GetComponent<Animator>();
        }

        this.bowID = id;

        if (id == 2)
        {
            ArrowLeve3_1.SetActive(true);
            ArrowLeve3_2.SetActive(true);
        }
    }

    private float delayTime = 0f;

    // Update is called once per frame
    void Update () {

        // Accumulates frame time; at 60 fps about 12 frames pass before the arrow comes back.
        if (shootEnd)
        {
            delayTime += Time.deltaTime;
            if (delayTime >= 0.2f)
            {
                delayTime = 0;
                shootEnd = false;
                isArrowVisible = true;
                ShowWeapon();
            }
            
        }

        // Pitch is copied from weaponPos at once. The whole rotation then eases toward weaponPos
        // by Time.deltaTime * 6 per frame, which is about 10 percent of the remaining gap at 60
        // fps, so yaw and roll lag behind.
        transform.position = weaponPos.transform.position;
        transform.rotation = Quaternion.Euler(weaponPos.transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z);
        transform.rotation = Quaternion.Lerp(transform.rotation, weaponPos.transform.rotation, Time.deltaTime * 6);
    }

    /// <summary>
    /// Runs through Invoke 0.7 s after the charge threshold; it hides child 0 so that only child 1
    /// stays shown.
    /// </summary>
    void LaterChangeEffect()
    {
        if(bowID == 0)
        {
            arrow[0].transform.GetChild(0).gameObject.SetActive(false);
        }else if(bowID == 1)
        {
            ArrowLeve2.transform.GetChild(0).gameObject.SetActive(false);
        }else
        {
            ArrowLeve2.transform.GetChild(0).gameObject.SetActive(false);
            ArrowLeve3_1.transform.GetChild(0).gameObject.SetActive(false);
            ArrowLeve3_2.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

}
