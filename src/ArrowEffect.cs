/*
 * Detects what an arrow strikes each frame and reacts according to the struck object's tag. It
 * spawns impact and bullet-type effects, plays sounds, applies damage, and then stops, rebounds or
 * destroys the arrow. SetArrow must run first: it stores the bullet type, finds the GameController
 * and the seven AudioSources under the ArrowAudio child, clears Arrow.isBase and switches the
 * visible model. Update does nothing while isBase is still true. For an impact, Update casts a ray
 * along the arrow's shaft, switches on the hit object's tag, and hands type-specific effects to
 * InstantiateOnPosition or ArrowHitAI. Once StopMove is set, hit handling ends for that arrow.
 */
using UnityEngine;

//控制箭的效果及特效
public class ArrowEffect : MonoBehaviour {
    /// <summary>
    /// Tip and tail markers for the arrow. Update casts its ray from end toward top, so it only
    /// finds colliders that lie between the two markers in the current frame.
    /// </summary>
    [SerializeField]
    GameObject top;
	[SerializeField]
    GameObject end;
    /// <summary>
    /// Impact effects chosen by surface tag for normal, lightning and auto-bow arrows. Ice arrows
    /// use the Ice* effects instead, and bomb arrows use Boom_Obj.
    /// </summary>
    [SerializeField]
	GameObject TerrainEffect;
	[SerializeField]
    GameObject BoleEffect;
	[SerializeField]
    GameObject LeafEffect;
	[SerializeField]
    GameObject StoneEffect;
	[SerializeField]
    GameObject BoomGroundEffect;
	[SerializeField]
    GameObject IceGroundEffect;
	[SerializeField]
	GameObject IceSampleEffect;
	[SerializeField]
    GameObject CrystalEffect;
	/// <summary>
	/// Bullet-type effects indexed by bulletId minus one, so entry 1 belongs to lightning (2) and
	/// entry 2 to ice (3). Entry 0 also serves as the explosion for bomb hits on AI and for barrel
	/// hits.
	/// </summary>
	[SerializeField]
    GameObject[] BulletsMode;
    [SerializeField]
	GameObject Boom_Obj;
	
	//Arrow.cs中切换的箭模型，主动调用
	GameObject ArrowBoomModle;//火焰箭模型
	GameObject NormarlModle;//普通箭
	GameObject ArrowLightingModle;//闪电箭
	GameObject ArrowIceModle;//冰冻箭

    /// <summary>
    /// Filled in SetArrow from the ArrowAudio children in order. RunAudio plays 0 for bomb and 5
    /// for ice. Update plays 2, 3, 4 and 6 for a normal arrow's terrain, bole, stone/chest and
    /// crystal hits.
    /// </summary>
    AudioSource[] AudioEffect = new AudioSource[7];//特效音乐treemodle

    RaycastHit hit;
    /// <summary>
    /// Parent for most spawned effects, looked up by the RecycleBin tag in Start.
    /// </summary>
    GameObject recyclebin;//特效回收废品箱

    /// <summary>
    /// Assigned only in SetArrow. The BoxWhithBullet and Chest branches read it without a null
    /// check, so SetArrow must have run before those hits.
    /// </summary>
    GameController GameCtrl;
    
	/// <summary>
	/// While true, Update skips all raycasting. Every impact branch except Leaf sets it.
	/// </summary>
	[HideInInspector]
    public bool StopMove;
    /// <summary>
    /// Bullet type from SetArrow: 0 normal, 1 bomb, 2 lightning, 3 ice, 4 auto bow. SetArrow turns
    /// 5 into 0 after enabling auto aim, so later code only sees 0 to 4.
    /// </summary>
    [HideInInspector]
    public int bulletId;
    Arrow m_arrow;
	GameObject trail;
	
	void Start()
    {
        recyclebin = GameObject.FindGameObjectWithTag("RecycleBin").gameObject;

        m_arrow = gameObject.GetComponent<Arrow>();
		
	}

	void Update()
    {
        if (StopMove)
        {
            return;
        }
        
        // An arrow whose isBase is still true never got past SetArrow's name check, so it has no
        // audio or GameCtrl and is ignored here.
        if (m_arrow.isBase)
            return;

        // The ray's length equals the shaft, so it only reports surfaces the arrow has just
        // reached. For example, with the tail at z=0 and the tip at z=0.8, only that 0.8-unit
        // segment is tested.
        Physics.Raycast(end.transform.position, (top.transform.position - end.transform.position).normalized, out hit, Vector3.Distance(end.transform.position, top.transform.position));

        if (hit.transform == null)
        {
            return;
        }
        // In most branches the effect is picked by bullet type. Ice gets an ice effect and bomb
        // gets Boom_Obj, which is not parented to the recycle bin. Every other type gets the tag's
        // own effect.
        switch (hit.transform.tag)
        {
            case "Terrain":
                
                if (bulletId == 3)
                {
                    GameObject effect = Instantiate(IceGroundEffect, hit.point, Quaternion.identity);
                    effect.transform.parent = recyclebin.transform;
                    Destroy(effect, 2);
                }
                else if (bulletId == 1)
                {
                    GameObject effect = Instantiate(Boom_Obj, hit.point, Quaternion.identity);
                    Destroy(effect, 1.8f);
                }
                else
                {
                    GameObject effect = Instantiate(TerrainEffect, hit.point, Quaternion.identity);
                    effect.transform.parent = recyclebin.transform;
                    Destroy(effect, 2);
                }

                // Normal arrows play the surface sound. Other types go through RunAudio, which
                // plays nothing for lightning and auto-bow arrows.
                if (bulletId == 0)
                {
                    AudioEffect[2].Play();
                }
                else
                {
                    RunAudio();
                }
                
                // Adds the lightning or ice effect at the impact point. Normal and bomb arrows get
                // nothing from this call.
                InstantiateOnPosition(hit.point, bulletId, null);
                StopMove = true;
                if (m_arrow != null)
                {
                    // Tells Arrow it is no longer in flight. The check is needed because m_arrow
                    // comes from a GetComponent lookup.
                    m_arrow.isShoot = false;
                }
                if(bulletId==2)
                    Destroy(gameObject, 1.0f);
                else
                    Destroy(gameObject, 1.0f);

                break;
            case "Bole":

                if (bulletId == 3)
                {
                    GameObject effect = Instantiate(IceSampleEffect, hit.point, Quaternion.identity);
                    effect.transform.parent = recyclebin.transform;
                    Destroy(effect, 2);
                }
                else if (bulletId == 1)
                {
                    GameObject effect = Instantiate(Boom_Obj, hit.point, Quaternion.identity);
                    Destroy(effect, 1.8f);
                }
                else
                {
                    GameObject effect = Instantiate(BoleEffect, hit.point, Quaternion.identity);
                    effect.transform.parent = recyclebin.transform;
                    Destroy(effect, 2);
                }
                if (bulletId == 0)
                {
                    AudioEffect[3].Play();
                }
                else
                {
                    RunAudio();
                }
                
                InstantiateOnPosition(hit.point, bulletId, null);
                StopMove = true;
                if (m_arrow != null)
                {
                    m_arrow.isShoot = false;
                }
                
                if (bulletId == 2)
                    Destroy(gameObject, 1);
                else
                    Destroy(gameObject, 0.5f);
                break;
            // Leaves don't stop the arrow because StopMove stays false. It flies on and spawns a
            // leaf effect on every frame its shaft still overlaps a Leaf collider.
            case "Leaf":
                GameObject leaf = Instantiate(LeafEffect, hit.point, Quaternion.identity);
                leaf.transform.parent = recyclebin.transform;
                Destroy(leaf, 2);
                break;
            case "Stone":
                if (bulletId == 3)
                {
                    GameObject effect = Instantiate(IceSampleEffect, hit.point, Quaternion.identity);
                    effect.transform.parent = recyclebin.transform;
                    Destroy(effect, 2);
                    // Destroy is deferred to the end of the frame, so the sound, bullet effect and
                    // StopMove lines below still run for this hit.
                    Destroy(gameObject);
                }
                else if (bulletId == 1)
                {
                    GameObject effect = Instantiate(Boom_Obj, hit.point, Quaternion.identity);
                    Destroy(effect, 1.8f);
                    Destroy(gameObject);
                }
                else
                {
                    GameObject effect = Instantiate(StoneEffect, hit.point, Quaternion.identity);
                    effect.transform.parent = recyclebin.transform;
                    Destroy(effect, 2);
                }

                if (bulletId == 0)
                {
                    AudioEffect[4].Play();
                }
                else
                {
                    RunAudio();
                }
                
                InstantiateOnPosition(hit.point, bulletId, null);
                StopMove = true;
                if (m_arrow != null)
                {
                    m_arrow.isShoot = false;

                    // A normal arrow bounces off through Arrow.Rebound instead of being scheduled
                    // for destruction. Lightning lingers 2.5 s and other types 3 s.
                    if (bulletId == 0)
                    {
                        m_arrow.Rebound(hit.point);
                    }
                    else if(bulletId==2)
                        Destroy(gameObject, 2.5f);
                    else
                        Destroy(gameObject, 3f);
                }

                break;
            case "Crystal":
                if (bulletId == 3)
                {
                    GameObject effect = Instantiate(IceSampleEffect, hit.point, Quaternion.identity);
                    effect.transform.parent = recyclebin.transform;
                    Destroy(effect, 2);
                }
                else if (bulletId == 1)
                {
                    GameObject effect = Instantiate(Boom_Obj, hit.point, Quaternion.identity);
                    Destroy(effect, 1.8f);
                    Destroy(gameObject);
                }
                else
                {
                    GameObject effect = Instantiate(CrystalEffect, hit.point, Quaternion.identity);
                    effect.transform.parent = recyclebin.transform;
                    Destroy(effect, 2);
                }

                if (bulletId == 0)
                {
                    AudioEffect[6].Play();
                }
                else
                {
                    RunAudio();
                }

                InstantiateOnPosition(hit.point, bulletId, null);
                StopMove = true;
                if (m_arrow != null)
                {
                    m_arrow.isShoot = false;

                    if (bulletId == 0)
                    {
                        m_arrow.Rebound(hit.point);
                    }
                    else if (bulletId == 2)
                        Destroy(gameObject, 2.5f);
                    else
                        Destroy(gameObject, 1.2f);
                    
                }

                break;

            case "BoxWhithBullet":
                // While paused, the hit is ignored without setting StopMove, so the same box is
                // tested again next frame.
                if (GameCtrl.CurrentGameState == GameController.GameState.Pause)
                {
                    return;
                }

                // The hit counts in the UI before the box state is checked, so hits on boxes that
                // were already hit count too.
                UIController.GetInstacne().AddHitTimes();

                if (bulletId == 3)
                {
                    
                    GameObject effect = Instantiate(IceSampleEffect, hit.point, Quaternion.identity);
                    effect.transform.parent = recyclebin.transform;
                    Destroy(effect, 2);
                }
                else
                {
                    GameObject effect = Instantiate(BoleEffect, hit.point, Quaternion.identity);
                    effect.transform.parent = recyclebin.transform;
                    Destroy(effect, 2);
                }
                
                // Only the first hit on a box gives the player the bullet type named by the box's
                // collider (see GetBoxBulletID) and removes the arrow at once. A box already hit
                // just holds the arrow for 3 s.
                if (hit.transform.gameObject.GetComponent<BulletBox>().isBeHit == false)
                {
                    GameController.GetInstacne().GetCurrentPlayer().EquipBullet(GetBoxBulletID(hit.collider.name));//选择道具 具体反射请看此函数
                    StopMove = true;
                    AudioController.GetInstacne().RunHitBox(); 

                    if (m_arrow != null)
                    {
                        m_arrow.isShoot = false;
                    }
                    Destroy(gameObject);
                    
                    hit.transform.gameObject.GetComponent<BulletBox>().RunHitEffect();
                }
                else
                {
                    StopMove = true;
                    if (m_arrow != null)
                    {
                        m_arrow.isShoot = false;
                    }
                    Destroy(gameObject, 3);
                }
                break;
            case "AI":
                // Unlike the box and chest branches, GameCtrl is null-checked here, so a missing
                // controller lets the hit through.
                if (GameCtrl && GameCtrl.CurrentGameState == GameController.GameState.Pause)
                    return;

                if (UIController.GetInstacne() != null)
                {
                    UIController.GetInstacne().AddHitTimes();
                }
                
                if (bulletId == 3)
                {
                    GameObject effect = Instantiate(IceSampleEffect, hit.point, Quaternion.identity);
                    effect.transform.parent = recyclebin.transform;
                    Destroy(effect, 2);
                }
                else if(bulletId==1)
                {
                    // Bomb arrows use BulletsMode[0] as their explosion and are removed at once.
                    // Normal, lightning and auto-bow arrows spawn no effect at this step.
                    GameObject effect = Instantiate(BulletsMode[0], hit.point, Quaternion.identity);
                    effect.transform.parent = recyclebin.transform;
                    Destroy(effect, 2);
                    Destroy(gameObject);
                }

                // Towers are recognised by their pooled clone names. Other AI are handled by
                // bullet type below.
                string aiType = hit.transform.name;

                RunAudio();

                // Level 1 and 2 towers get a bole effect and level 3 a stone effect. This branch
                // applies no damage to towers.
                if (aiType == "TowerBaseInPool_Level_1(Clone)" || aiType == "TowerBaseInPool_Level_2(Clone)")
                {
                    GameObject bole = Instantiate(BoleEffect, hit.point, Quaternion.identity);
                    bole.transform.parent = recyclebin.transform;
                    Destroy(bole, 2f);
                    // A standing tower stops the arrow itself (TowerAI); a wrecked one does not.
                    if (hit.transform.GetComponent<TowerAI>().HP <= 0)
                        ArrowHitAI(hit.transform);
                }
                else if (aiType == "TowerBaseInPool_Level_3(Clone)")
                {
                    GameObject stone = Instantiate(StoneEffect, hit.point, Quaternion.identity);
                    stone.transform.parent = recyclebin.transform;
                    Destroy(stone, 2f);
                    if (hit.transform.GetComponent<TowerAI>().HP <= 0)
                        ArrowHitAI(hit.transform);

                }
                else
                    if (bulletId == 0 || bulletId == 4)//普通、自动弓
                    {
                        // The BalloonShot collider gets hit.point as TakeDamage's third argument,
                        // while other bodies get the target's forward vector. A true result adds a
                        // stone spark. On a regular body, a true result also rebounds the arrow
                        // instead of ending it in ArrowHitAI.
                        if (hit.transform.name == "BalloonShot")
                        {
                            if (hit.transform.gameObject.GetComponent<AIDamage>().TakeDamage(GetComponent<Arrow>().Damage, bulletId, hit.point))
                            {
                                GameObject effect = Instantiate(StoneEffect, hit.point, Quaternion.identity);
                                effect.transform.parent = recyclebin.transform;
                                Destroy(effect, 2);
                            }
                            ArrowHitAI(hit.transform);
                        }
                        else
                        {

                            if (hit.transform.gameObject.GetComponent<AIDamage>().TakeDamage(GetComponent<Arrow>().Damage, bulletId, hit.transform.forward))
                            {
                                GameObject effect = Instantiate(StoneEffect, hit.point, Quaternion.identity);
                                effect.transform.parent = recyclebin.transform;
                                Destroy(effect, 2);

                                m_arrow.Rebound(hit.point);
                            }
                            else
                            {
                                ArrowHitAI(hit.transform);
                            }
                        }

                    }
                    else if (bulletId == 3)
                        {

                            // Ice damage comes from the GameController's specialBulletList entry
                            // 2, not from Arrow.Damage.
                            hit.transform.gameObject.GetComponent<AIDamage>().TakeDamage(GameController.GetInstacne().specialBulletList[2].Damage[0], bulletId, hit.transform.forward);
                            ArrowHitAI(hit.transform);

                        }
                        else
                        {
                            // Bomb and lightning deal no direct damage here. ArrowHitAI spawns
                            // their BulletsMode effect at the target.
                            ArrowHitAI(hit.transform);
                        }
                break;

            case "BarrelBoom":
                if (GameCtrl && GameCtrl.CurrentGameState == GameController.GameState.Pause)
                    return;

                if (UIController.GetInstacne() != null)
                {
                    UIController.GetInstacne().AddHitTimes();
                }
                
                // The explosion spawns at the barrel's own position rather than the hit point, and
                // it is not parented to the recycle bin.
                GameObject boom = Instantiate(BulletsMode[0], hit.transform.position, Quaternion.identity);
               
                hit.transform.gameObject.GetComponent<TowerBoomBucket>().RunAttackEffect();

                StopMove = true;
                if (m_arrow != null)
                {
                    m_arrow.isShoot = false;
                }
                Destroy(gameObject,0.5f);
                Destroy(boom, 1.8f);
                break;

            case "Chest":
                if(GameCtrl.CurrentGameState == GameController.GameState.Pause)
                {
                    return;
                }
                UIController.GetInstacne().AddHitTimes();
                // The chest reacts whatever the bullet type is. Only normal arrows add the stone
                // spark.
                hit.transform.gameObject.GetComponent<ChestBox>().OnHit();
                if (bulletId == 0)
                {
                    GameObject effect = Instantiate(StoneEffect, hit.point, Quaternion.identity);
                    effect.transform.parent = recyclebin.transform;
                    Destroy(effect, 2);
                }

                StopMove = true;
                if (bulletId == 0)
                {
                    AudioEffect[4].Play();
                }
                else
                {
                    RunAudio();
                }

                if (m_arrow != null)
                {
                    m_arrow.isShoot = false;
                    
                }

                Destroy(gameObject, 3.5f);
                break;
            default:
                
                break;
        }
    }

    /// <summary>
    /// Spawns the type's BulletsMode entry at position, parented to pat or else to the recycle bin,
    /// and removes it after 5 s. Normal and bomb return early. The index is bulletId - 1, so
    /// lightning (2) uses entry 1 and ice (3) entry 2, provided bulletId is below the array length.
    /// </summary>
    public void InstantiateOnPosition(Vector3 position, int bulletId, Transform pat)
    {

        if (bulletId == 0 || bulletId == 1)
        {
            return;
        }

        if (BulletsMode.Length > 0 && bulletId < BulletsMode.Length)
        {
            GameObject bulletEffect = Instantiate(BulletsMode[bulletId - 1], position, Quaternion.identity);

            if (pat != null)
            { bulletEffect.transform.parent = pat; }
            else
            {
                bulletEffect.transform.parent = recyclebin.transform;
            }

            if(bulletId == 1)
                Destroy(bulletEffect, 1.8f);
            else
                Destroy(bulletEffect, 5);
        }

    }
    /// <summary>
    /// Ends an arrow on an AI target: it stops, and it is removed after 0.2 s. Non-normal types
    /// also play RunAudio and spawn BulletsMode[bulletId - 1] at the target's position, kept 0.5 s
    /// for bomb and 5 s otherwise. Reparenting the arrow to pat makes it follow the target for
    /// those remaining 0.2 s.
    /// </summary>
    public void ArrowHitAI(Transform pat)
    {
        StopMove = true;
        if (m_arrow != null)
        {
            m_arrow.isShoot = false;
        }
        Destroy(gameObject, 0.2f);

        if (bulletId == 0)
        {
            return;
        }

        if (BulletsMode.Length > 0 && bulletId < BulletsMode.Length)
        {
            RunAudio();
            GameObject bulletEffect = Instantiate(BulletsMode[bulletId - 1], pat.position, Quaternion.identity);
            if (bulletId == 1)
            {
                Destroy(bulletEffect, 0.5f);
            }
            else if (bulletId == 2)
            {
                Destroy(bulletEffect, 5f);
            }
            else 
            {
                Destroy(bulletEffect, 5f);
            }
            transform.parent = pat;

        }
    }

    public void HitWoodEffect()//木头受击动画
    {

    }

    /// <summary>
    /// Call right after spawning, before the arrow's first hit. It always stores bulletId, but only
    /// objects not named "Arrow" go on to set up GameCtrl, audio and models.
    /// </summary>
    public void SetArrow(int bullettype)
    {
        bulletId = bullettype;
        if(gameObject.name=="Arrow")
        {
            return;
        }
        GameCtrl = GameController.GetInstacne();
        // ArrowAudio needs at least seven children carrying AudioSources, in the order that
        // RunAudio and Update index them.
        GameObject AudioEffectBox = transform.FindChild("ArrowAudio").gameObject;
        AudioEffect[0] = AudioEffectBox.transform.GetChild(0).gameObject.GetComponent<AudioSource>();
        AudioEffect[1] = AudioEffectBox.transform.GetChild(1).gameObject.GetComponent<AudioSource>();
        AudioEffect[2] = AudioEffectBox.transform.GetChild(2).gameObject.GetComponent<AudioSource>();
        AudioEffect[3] = AudioEffectBox.transform.GetChild(3).gameObject.GetComponent<AudioSource>();
        AudioEffect[4] = AudioEffectBox.transform.GetChild(4).gameObject.GetComponent<AudioSource>();
        AudioEffect[5] = AudioEffectBox.transform.GetChild(5).gameObject.GetComponent<AudioSource>();
        AudioEffect[6] = AudioEffectBox.transform.GetChild(6).gameObject.GetComponent<AudioSource>();
        // Clearing isBase is what enables Update's hit handling.
        gameObject.GetComponent<Arrow>().isBase = false;//不是基类箭了
        NormarlModle = transform.FindChild("Modle").gameObject;
        
        switch (bulletId)
        {
            case 0://普通
                break;
            // Bomb shows its Ammo_Boom model and hides the trail, while the normal model stays
            // visible. A 6 s destroy is scheduled here in addition to the 5 s one below.
            case 1://炸弹箭
                ArrowBoomModle = transform.FindChild("Ammo_Boom").gameObject;
                trail = transform.FindChild("V_Arrow_Trail").gameObject;
                trail.SetActive(false);
                if (!ArrowBoomModle.activeSelf)
                {
                    ArrowBoomModle.SetActive(true);
                }
                
                Destroy(gameObject, 6);
                break;
            // Lightning and ice swap the normal model for their own and hide the trail.
            case 2://闪电箭
                ArrowLightingModle = transform.FindChild("Ammo_Lighting").gameObject;
                trail = transform.FindChild("V_Arrow_Trail").gameObject;
                trail.SetActive(false);
                if (!ArrowLightingModle.activeSelf)
                {
                    ArrowLightingModle.SetActive(true);
                }
                NormarlModle.SetActive(false);
                break;
            case 3://冰冻箭
                ArrowIceModle = transform.FindChild("Ammo_Ice").gameObject;
                trail = transform.FindChild("V_Arrow_Trail").gameObject;
                trail.SetActive(false);
                if (!ArrowIceModle.activeSelf)
                {
                    ArrowIceModle.SetActive(true);
                }
                NormarlModle.SetActive(false);
                break;
			case 4://自动弓
                break;
            // Auto-aims through Arrow and shows the fast model. Because bulletId becomes 0, the
            // arrow behaves as a normal one from here on.
            case 5://自动弓
                gameObject.GetComponent<Arrow>().LaterAimToTar();
                transform.FindChild("Autoarrow_fast").gameObject.SetActive(true);
                bulletId = 0;
                break;
            
        }
        // Every arrow that gets this far is scheduled for removal after 5 s, so an arrow that
        // never hits anything is still removed.
        Destroy(gameObject, 5f);
    }

    /// <summary>
    /// Maps a bullet box's collider name to a bulletId, with null or unknown names giving 0. For
    /// example, "bull06(Clone)" yields 1 and "bull05(Clone)" yields 5.
    /// </summary>
    int GetBoxBulletID(string name)
    {
        if (name == null)
        {
            return 0;
        }
        int id = 0;
        switch (name)
        {
            case "bull03(Clone)":
            case "bull08(Clone)":
            case "bull11(Clone)":
                id = 3;
                break;
            case "bull02(Clone)":
                id = 2;
                break;
            case "bull01(Clone)":
            case "bull06(Clone)":
            case "bull09(Clone)":
                id = 1;
                break;
            case "bull04(Clone)":
                id = 4;
                break;
            case "bull05(Clone)":
                id = 5;
                break;
        }
        return id;
    }
    /// <summary>
    /// Only bomb (AudioEffect[0]) and ice (AudioEffect[5]) have a shared impact sound. Other ids
    /// play nothing.
    /// </summary>
    void RunAudio()
    {
        switch (bulletId)
        {
            case 1:
                AudioEffect[0].Play();
                break;
            case 3:
                AudioEffect[5].Play();
                break;
        }
    }
}
