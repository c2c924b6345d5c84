/*
 * Runs one balloon-riding archer enemy as a per-frame state machine that patrols, chases, shoots
 * and reacts to hits. Init sets the archer Inactive, and a coroutine a few frames later looks up
 * its stats by ID, scales its HP and sets it Idle. Update follows the game's pause state and then
 * calls the handler for CurrentState; the handlers move between states by assigning CurrentState.
 * Hits come from three AIDamage components into TakeDamage, which lets armor and the balloon
 * absorb hits, scales head and balloon-kill damage, and then routes to a handler for the bullet
 * type. Death pays a reward, plays effects and schedules Reset, which restores the spawn state and
 * deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BalloonArcherAi : MonoBehaviour
{
    #region Private Types
    /// <summary>
    /// Per-instance stats: the matched monster info, the scale value given to Init, current HP and
    /// the attack interval.
    /// </summary>
    private class AIProperty
    {
        public GameController.MonsterInfo info = new GameController.MonsterInfo();
        /// <summary>
        /// Scale value from Init; it multiplies the base HP in LaterInit and the bullet damage
        /// range in Fire.
        /// </summary>
        public float AICurValue;
        public float HP;
        public float AttackTime;
    }
    /// <summary>
    /// Update dispatches on these values; Inactive and Pause do nothing per frame, and Dead runs
    /// once because Dead() switches to Inactive.
    /// </summary>
    public enum AIState
    {
        Inactive,
        Idle,
        Alert,
        Chase,
        Attack,
        Dead,
        UnderAttack,
        ElectricShock,
        FrozenHit,
        Pause
    };
    #endregion
    
    public AIState CurrentState;

    /// <summary>
    /// Until LaterInit runs, info is a fresh default instance, so stats read before then come from
    /// that default.
    /// </summary>
    AIProperty aiProperty = new AIProperty();
    private GameController game;
    private GameObject player;
    /// <summary>
    /// Handlers address particle systems by fixed index from 0 to 13, so the child order under
    /// "Effects" must match these indices.
    /// </summary>
    private List<ParticleSystem> effects;
    /// <summary>
    /// Sounds are also addressed by fixed index, from 0 to 13, in the child order under "AudioAi".
    /// </summary>
    private List<AudioSource> sounds;
    private GameObject model;
    /// <summary>
    /// Centre of the band the player must be in for the archer to move; the stored z is used with a
    /// margin of 45 units.
    /// </summary>
    private Vector3 midPoint;
    /// <summary>
    /// Set once the helmet is knocked off; Attack then shortens each new firing interval to 70
    /// percent.
    /// </summary>
    private bool IsAngry;
    /// <summary>
    /// State to return to after a shock or freeze. It is only written when the archer enters that
    /// state, so a second shock or freeze during the first keeps the original state.
    /// </summary>
    private AIState preState;
    /// <summary>
    /// When set, LaterInit gives the archer two body hits that the shield absorbs.
    /// </summary>
    [SerializeField]
    private bool isBodyEquipment;
    /// <summary>
    /// When set, LaterInit gives the archer one head hit that the helmet absorbs.
    /// </summary>
    [SerializeField]
    private bool isHeadEquipment;
    /// <summary>
    /// True once the balloon is popped; Dead then drops the archer with gravity instead of bursting
    /// it in place.
    /// </summary>
    private bool Balloondead;



    /// <summary>
    /// Each of the three components raises TakeDmg into TakeDamage, so all three must be assigned
    /// before GroundAIRes runs.
    /// </summary>
    [SerializeField]
    AIDamage[] m_damages = new AIDamage[3];
    /// <summary>
    /// Number of head hits the helmet still absorbs: 1 with head equipment, else 0.
    /// </summary>
    private int hitTimesHead;
    /// <summary>
    /// Number of body hits the shield still absorbs. It starts at 2, so the first hit is blocked
    /// and the second breaks the shield.
    /// </summary>
    private int hitTimesBody;
    [SerializeField]
    private GameObject balloon_obj;
    /// <summary>
    /// Bullet type that Update sends when the V key is pressed; TakeDamage has its own parameter of
    /// the same name.
    /// </summary>
    [SerializeField]
    private int bulletIndex;
    /// <summary>
    /// The balloon takes two hits: the first only plays an effect, and the second pops it.
    /// </summary>
    private int balloon_hp =2;
    /// <summary>
    /// False from an electric hit until 2.2 seconds into the shock. While it is false the model is
    /// hidden and damage handlers leave death checks to ElectricShock.
    /// </summary>
    private bool IselectricOver = true;
    private AIState stateBeforePause;
    //Patrol
    [SerializeField]
    private Vector3 moveTarget;
    /// <summary>
    /// Both start at 0, so the first Idle frame picks a patrol target at once.
    /// </summary>
    private float moveTime;
    private float patrolTime;
    //UnderAttack
    private float underAttackTime;
    /// <summary>
    /// alertTime limits Alert to 5 seconds; attackTime and totalTime pace shots in Attack.
    /// </summary>
    private float alertTime;
    private float attackTime;
    private float totalTime;
    //Fire bullets
    [SerializeField]
    private Object Bullet_Pre;
    /// <summary>
    /// Muzzle position where Fire spawns each projectile.
    /// </summary>
    [SerializeField]
    private Transform Weapon_Pos;

    /// <summary>
    /// for destroy effect setup
    /// </summary>
    [SerializeField]
    private GameObject ball_for_archer_obj;
    /// <summary>
    /// Outer model that Dead hides for an in-place burst and Reset shows again; it is separate from
    /// the "Model" child used by shocks and ground contact.
    /// </summary>
    [SerializeField]
    private GameObject model_obj;
    /// <summary>
    /// Same scale value as AICurValue, used here only to scale the money reward in Dead.
    /// </summary>
    private float CurValue;

    //Electric
    private float electricTime;

    //for body and head box shot (destroy to change color)
    [SerializeField]
    private GameObject[] body; //head and body and shield and helm
    [SerializeField]
    private Material[] Axeman; //head and body's material
    [SerializeField]
    private Material[] weapon_equipment;

    //Frozen

    private float frozenTime;
    // Use this for initialization
    void Start()
    {
        // LaterInit fetches these again a frame later, so either order of Start and Init leaves
        // game and player set.
        game = GameController.GetInstacne();
        player = game.GetCurrentPlayer().gameObject;


        // Shocks and ground contact after death hide this child.
        model = transform.Find("Model").gameObject;

        GroundAIRes();



    }

    /// <summary>
    /// Builds the index-addressed effect and sound lists from child objects and subscribes
    /// TakeDamage. Start calls it once; another call would subscribe the handler twice.
    /// </summary>
    void GroundAIRes()
    {

        effects = new List<ParticleSystem>();
        int count = transform.Find("Effects").childCount;
        for (int i = 0; i < count; i++)
        {
            // A child without a ParticleSystem adds a null entry, which keeps the later indices in
            // place.
            effects.Add(transform.Find("Effects").GetChild(i).GetComponent<ParticleSystem>());

          
        }


        sounds = new List<AudioSource>();
        count = transform.Find("AudioAi").childCount;
        for (int i = 0; i < count; i++)
        {
            sounds.Add(transform.Find("AudioAi").GetChild(i).GetComponent<AudioSource>());

        }
        // Head, body and balloon all report through the same handler, and the zone argument tells
        // them apart.
        m_damages[0].TakeDmg += TakeDamage;
        m_damages[1].TakeDmg += TakeDamage;
        m_damages[2].TakeDmg += TakeDamage;
    }
    
    public void SetMovementArea(Vector3 _midPoint)
    {
        // The midpoint is stored one frame later, because yield return 1 resumes on the next frame
        // like yield return null.
        StartCoroutine(SetMovementAreaNF(_midPoint));
    }

    private IEnumerator SetMovementAreaNF(Vector3 _midPoint)
    {
        yield return 1;
        midPoint = _midPoint;
    }

    //the behavior of death
    public void Reset()
    {
       

        // Puts the archer back in its spawn state and deactivates it. HP here is 1000 until Init's
        // LaterInit replaces it, and the armor counts and CurrentState are left for Init to set.
        effects[13].Stop();
        model_obj.SetActive(true);
        balloon_hp = 2;
        // Gravity and physics are turned back off, because the popped-balloon death path turns
        // them on so the archer falls.
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<CapsuleCollider>().isTrigger = false;
        IsAngry = false;
        aiProperty.HP  = 1000;
       Balloondead= false;

        balloon_obj.SetActive(true);
        // Layer 1 is the hit-reaction layer that NormalDamage, BoomDamage and Dead raise to full
        // weight.
        GetComponent<Animator>().SetLayerWeight(1, 0);
        //temp to default
        if (body[2])
        {
            body[2].SetActive(true);
        }
        if (body[3])
        {
            body[3].SetActive(true);
        }
        if (body[4])
        {
            body[4].SetActive(true);
        }
        // Undoes a freeze that was still running: the timer is cleared and the animation plays
        // again.
        frozenTime = 0; GetComponent<Animator>().speed = 1;
        body[0].GetComponent<SkinnedMeshRenderer>().material = weapon_equipment[0];
        body[1].GetComponent<SkinnedMeshRenderer>().material = Axeman[0];
        body[2].GetComponent<SkinnedMeshRenderer>().material = weapon_equipment[0];
        body[3].GetComponent<MeshRenderer>().material = weapon_equipment[0];
        if (body[4])
        {
            body[4].GetComponent<MeshRenderer>().material = weapon_equipment[0];
        }
        // Coroutines stop when the object is deactivated below, so a running PlayEffect would
        // never hide its effect; every effect is hidden here instead.
        foreach (var Temp in effects)
        {
            Temp.gameObject.SetActive(false);
        }
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Knocks the helmet off and then plays a provoke sequence. A physics copy of the helmet flies
    /// along the arrow direction and the real one is hidden; after 0.5 seconds the archer provokes
    /// and turns angry, and effects 9 and 10 then each run about 1.66 seconds.
    /// </summary>
    public IEnumerator HelmetDestory(Vector3 arrowForward)
    {
        //Instantiate the helmet and add some force
        GameObject tempobj = Instantiate(body[4]);
        // Copies are put under the object tagged RecycleBin, which must exist or this call fails.
        tempobj.transform.parent = GameObject.FindGameObjectWithTag("RecycleBin").transform;
        tempobj.transform.localScale = Vector3.one;
        tempobj.transform.position = body[4].transform.position;
        tempobj.transform.position = body[4].transform.position;
        tempobj.AddComponent<Rigidbody>();
        tempobj.AddComponent<MeshCollider>();
        // Unity needs a convex MeshCollider on a non-kinematic Rigidbody, so the copy can fall and
        // collide.
        tempobj.GetComponent<MeshCollider>().convex = true;
        tempobj.GetComponent<Rigidbody>().AddForce(arrowForward * 1.5f, ForceMode.Impulse);
        // The helmet object needs its own AudioSource, because the copy plays it.
        tempobj.GetComponent<AudioSource>().Play();
        // The flying copy is removed after 2 seconds.
        Destroy(tempobj, 2.0f);
        body[4].SetActive(false);

        yield return new WaitForSeconds(0.5f);

        GetComponent<Animator>().Play("provoke");
        StartCoroutine(PlayEffect(9, 2));
        // The anger takes effect from the next firing interval that Attack rolls.
        IsAngry = true;

        yield return new WaitForSeconds(1.66f);
        effects[9].Stop();
        StartCoroutine(PlayEffect(10, 2));
        yield return new WaitForSeconds(1.66f);
        effects[10].Stop();




    }

    /// <summary>
    /// Blocked body hit: plays the block sound and animation and plays effect 11 at the shield's
    /// position.
    /// </summary>
    public void ShieldBlock()
    {
        sounds[6].Play();
        GetComponent<Animator>().Play("block");
        effects[11].transform.position = body[2].transform.position;
        StartCoroutine(PlayEffect(11, 2));

    }

    /// <summary>
    /// Breaking hit: runs the block first, puts a copy of the template at the worn shield's pose
    /// for 2 seconds, then hides the worn shield.
    /// </summary>
    public void ShieldDestroy(Vector3 arrowForward)
    {
        ShieldBlock();//first be blocked & play effect
        GameObject temptobj = Instantiate(body[3], body[2].transform.position, body[2].transform.rotation);
        temptobj.transform.parent = GameObject.FindGameObjectWithTag("RecycleBin").transform;
        temptobj.transform.localScale = new Vector3(1, 1, 1);
        temptobj.transform.position = body[2].transform.position;
        temptobj.transform.rotation = body[2].transform.rotation;
        
        // The copy is activated explicitly, since the template it is cloned from may be inactive.
        temptobj.SetActive(true);
        Destroy(temptobj, 2.0f);

        body[2].SetActive(false);
    }
    
    public void Init(string name, float value)
    {
        // The coroutine runs a few frames later, and Inactive keeps Update from running any
        // handler before the stats exist.
        StartCoroutine(LaterInit(name, value));
        CurrentState = AIState.Inactive;
        GetComponent<Rigidbody>().useGravity = false;
    }

    private IEnumerator LaterInit(string name, float value)
    {
        // Each yield return 2 waits one frame, so the archer becomes Idle two frames after Init.
        yield return 2;
        game = GameController.GetInstacne();
        player = game.GetCurrentPlayer().gameObject;
        yield return 2;
        // Armor counts are restored here and not in Reset, so each Init re-arms a reused archer.
        if (isBodyEquipment)
        {
            hitTimesBody = 2;
        }
        if (isHeadEquipment)
        {
            hitTimesHead = 1;
        }
        CurValue = value;
        CurrentState = AIState.Idle;
        // The search goes through the whole list, so if two entries share the ID the last one
        // wins; if none match, the default info is kept.
        foreach (var info in game.monsterInfoList)
        {
            if (info.ID == name)
            {
                aiProperty.info = info;
            }
        }
        aiProperty.AICurValue = value;
        // Example: base HP 100 and a value of 1.5 give 150 HP.
        aiProperty.HP = aiProperty.info.HP * value;
        aiProperty.AttackTime = aiProperty.info.AttackTime;
    }

    /// <summary>
    /// Returns true when armor absorbs the hit, and then TakeDamage deals no HP damage. The balloon
    /// zone and any other zone always return false.
    /// </summary>
    private bool EquipmentBlock(ShootType zone, Vector3 forward)
    {
        switch (zone)
        {
            case ShootType.HEAD:
                if (hitTimesHead > 0)
                {
                    hitTimesHead--;
                    StartCoroutine(HelmetDestory(forward));
                    return true;
                }
                else
                    return false;
            case ShootType.BODY:
                if (hitTimesBody > 0)
                {

                    hitTimesBody--;
                    // After the decrement, 1 means the first of two shield hits, which only
                    // blocks, and 0 means the second, which breaks the shield.
                    if (hitTimesBody == 0)
                    {
                        ShieldDestroy(forward);
                    }
                    else if (hitTimesBody == 1)
                    {
                        ShieldBlock();

                    }
                    return true;

                }
                // A body hit with no shield left falls through to return false.
                break;
        }
        return false;
    }

    /// <summary>
    /// Returns true only when armor blocks the hit or the balloon survives it; a hit that deals
    /// damage returns false. Zone handling (armor, balloon, head) applies only to bulletIndex 0,
    /// and other bullet types go straight to their handler.
    /// </summary>
    public bool TakeDamage(int damage, int bulletIndex, Vector3 forwardOrHitPoint, ShootType zone) //要給Player定義攻擊屬性"index"判斷造成傷害的類型
    {
        // A dead or paused archer ignores hits.
        if (aiProperty.HP <= 0) return false;
        if (CurrentState == AIState.Pause) return false;
        if (bulletIndex == 0)
        {
            if (EquipmentBlock(zone, forwardOrHitPoint))
            {
                if (CurrentState == AIState.Idle)
                {
                    //player is too close to the patrol monster
                    StartCoroutine(PlayEffect(1, 2));
                }
                // A shock or freeze keeps its state, as in NormalDamage.
                if (CurrentState != AIState.FrozenHit && (CurrentState != AIState.ElectricShock || IselectricOver))
                {
                    CurrentState = AIState.UnderAttack;
                }
                GetComponent<Animator>().SetFloat("move", 0.0f);

                GetComponent<Animator>().SetBool("attack", true);
                // A blocked hit returns true and deals no HP damage, but it still puts the archer
                // into UnderAttack unless it is shocked or frozen.
                return true;
            }
            // The head multiplier applies only when no helmet blocked the hit, because a block has
            // already returned above.
            if (zone == ShootType.HEAD || zone==ShootType.Balloon)
            {
                if (zone == ShootType.Balloon)
                {
                    // Example: the first balloon hit takes it from 2 to 1 and returns true with no
                    // damage. The second takes it to 0, so damage 5 becomes 500, the balloon
                    // hides, and Dead will use the falling path.
                    balloon_hp--;
                    //balloon check
                    if (balloon_hp <= 0 )
                    {
                      

                        damage *= 100;
                       
                        effects[12].transform.position = balloon_obj.transform.position;
                        balloon_obj.SetActive(false);
                   
                        StartCoroutine(PlayEffect(12, 2));
                        Balloondead = true;

                    }
                    else
                    {
                        
                        // Here the vector is treated as a hit position, while the armor code
                        // treats it as a direction.
                        effects[13].transform.position = forwardOrHitPoint;
                        StartCoroutine(PlayEffect(13, 2));
                        return true;
                    }

                }
                else if (zone == ShootType.HEAD)
                {
                    HeadShotCombo.GetInstacne().UpdateComboTime();
                    // A head shot multiplies damage by 100 and refreshes the head-shot combo
                    // timer.
                    damage *= 100;
                    StartCoroutine(PlayEffect(0, 2));
                }
            }
          
        }

        // Any bullet type that gets this far plays effect 7, provided that slot holds a particle
        // system.
        if (effects[7])
        {
            StartCoroutine(PlayEffect(7, 2));
        }

        // A bullet index outside 0 to 3 plays the hit effect but deals no damage.
        switch (bulletIndex)
        {
            case 0:
                NormalDamage(damage);
                break;
            case 1:
                BoomDamage(damage);
                break;
            case 2:
                ElectricDamage(damage);
                break;
            case 3:
                FrozenDamage(damage);
                break;
        }

        return false;
    }

    // Update is called once per frame
    void Update()
    {
        // Pressing V sends a head hit of damage 1 with the serialized bullet type.
        if (Input.GetKeyDown(KeyCode.V))
        {
            TakeDamage(1, bulletIndex, Vector3.zero, ShootType.HEAD);//test
        }

        //被暫停
        if (game.CurrentGameState == GameController.GameState.Pause)
        {
            // Pause is entered only once, so stateBeforePause is not overwritten with Pause on
            // later frames.
            if (CurrentState != AIState.Pause)
            {
                Pause();
            }
        }
        else
        {
            if (CurrentState == AIState.Pause)
            {
                Resume();
            }
        }

        //follow state change was moving.
        switch (CurrentState)
        {
            // Each handler runs once per frame and may switch CurrentState for the next frame.
            case AIState.Inactive:
                break;
            case AIState.Idle:
                Idle();
                break;
            case AIState.Alert:
                Alert();
                break;
            case AIState.Chase:
                Chase();
                break;
            case AIState.Attack:
                Attack();
                break;
            case AIState.Dead:
                Dead();
                break;
            case AIState.ElectricShock:
                ElectricShock();
                break;
            case AIState.FrozenHit:
                FrozenHit();
                break;
            case AIState.UnderAttack:
                UnderAttack();
                break;
            case AIState.Pause:
                break;
        }

    }

    /// <summary>
    /// The animator stops and the current state is stored; because Update runs no handler while
    /// paused, state timers also stop.
    /// </summary>
    public void Pause()
    {
        GetComponent<Animator>().speed = 0.0f;
        stateBeforePause = CurrentState;
        CurrentState = AIState.Pause;
    }

    public void Resume()
    {
        // A freeze still in its first 2 seconds keeps the animator stopped.
        GetComponent<Animator>().speed = stateBeforePause == AIState.FrozenHit && frozenTime < 2.0f ? 0.0f : 1.0f;
        // Timers such as frozenTime and electricTime did not advance during the pause, so the
        // effect goes on from where it stopped.
        CurrentState = stateBeforePause;
    }
    /// <summary>
    /// Switches to Chase when the player comes within FieldDistance, but still patrols for this
    /// frame.
    /// </summary>
    private void Idle()
    {
        float Distance = Vector3.Distance(transform.position, player.transform.position);
        if (Distance <= aiProperty.info.FieldDistance)
        {
            GetComponent<Animator>().SetFloat("move", 2.0f);

            CurrentState = AIState.Chase; //Have sensed the plNayer.
        }

        ThinkingAboutWhereToGo();
        GoToTheDestination();
    }

    /// <summary>
    /// Picks a new patrol target once the random interval has passed. The integer Range is
    /// exclusive at its top end, so the offsets run from -10 to 10 on x and z around the parent's
    /// position.
    /// </summary>
    private void ThinkingAboutWhereToGo()
    {
        moveTime += Time.deltaTime;
        if (moveTime >= patrolTime)
        {
            moveTime = 0;
            patrolTime = UnityEngine.Random.Range(1, aiProperty.info.ChangeTime);
            moveTarget = transform.parent.position + new Vector3(UnityEngine.Random.Range(-10, 10 + 1),
               0, UnityEngine.Random.Range(-10, 10 + 1));
        }
    }

    /// <summary>
    /// Turns toward moveTarget on the horizontal plane and steps toward it at PatrolSpeed. Chase
    /// reuses it with the player's position as the target.
    /// </summary>
    private void GoToTheDestination()//Go to random point near the initial point.
    {
        Vector3 direcTion = moveTarget;
        direcTion.y = transform.position.y;
        // This check avoids calling LookRotation with a zero vector when the archer is already at
        // the target.
        if (direcTion - transform.position != Vector3.zero)
        {
            Quaternion tempQua = Quaternion.LookRotation(direcTion - transform.position);
            // RoateSpeed times deltaTime is the Slerp fraction per frame, so turning eases in
            // rather than running at a fixed angular speed.
            transform.rotation = Quaternion.Slerp(transform.rotation, tempQua, aiProperty.info.RoateSpeed * Time.deltaTime);
        }

        //To prevent jitter"X" coordinates seems to be invariable. 
        if ((midPoint.z - 45) < player.transform.position.z  && player.transform.position.z < (midPoint.z + 45))
        {
            // Movement happens only while the player's z is within 45 of midPoint.z. Example: with
            // midPoint.z at 100, the player must be between 55 and 145. The direction is
            // normalized before y is zeroed, so a height difference slows the step.
            Vector3 directon = Vector3.Normalize(moveTarget - transform.position);
            directon.y = 0;
            transform.position += directon * aiProperty.info.PatrolSpeed * Time.deltaTime;
        }
    }

    /// <summary>
    /// Subtracts HP and then either kills the archer or plays a hit reaction and enters
    /// UnderAttack. Shocks and freezes are handled first below.
    /// </summary>
    private void NormalDamage(int damage) //takeDamage 的 Normal類型
    {
        aiProperty.HP -= damage;
        // While the shock hides the model or the freeze holds, that handler restores the archer and
        // checks for death itself.
        if (CurrentState == AIState.FrozenHit || (CurrentState == AIState.ElectricShock && !IselectricOver))
        {
            // A shock with the model hidden, or any freeze, keeps its own state and timers.
            return;
        }
        if (aiProperty.HP <= 0)
        {
            CurrentState = AIState.Dead;
            sounds[4].Play();
        }
        else
        {

            // Full weight on layer 1 lets the hit reaction play over the base animation.
            GetComponent<Animator>().SetLayerWeight(1, 1);
            GetComponent<Animator>().SetTrigger("underattack");
            sounds[4].Play();
            CurrentState = AIState.UnderAttack;
            GetComponent<Animator>().SetFloat("move", 0.0f);

            // The attack flag is set here, and UnderAttack moves to Alert after one second, which
            // then decides whether to attack.
            GetComponent<Animator>().SetBool("attack", true);
        }



    }

    /// <summary>
    /// Same flow as NormalDamage but without the hit sound. It plays the boom reaction and a dizzy
    /// sequence, and plays effect 1 if the archer was still patrolling.
    /// </summary>
    private void BoomDamage(int damage)
    {
        aiProperty.HP -= damage;
        // As in NormalDamage, the shock or freeze handler takes over.
        if (CurrentState == AIState.FrozenHit || (CurrentState == AIState.ElectricShock && !IselectricOver))
        {
            return;
        }

        if (aiProperty.HP <= 0)
        {
            CurrentState = AIState.Dead;
        }
        else
        {
            if (CurrentState == AIState.Idle)
            {
                //player is too close to the patrol monster
                StartCoroutine(PlayEffect(1, 2));
            }
            GetComponent<Animator>().SetLayerWeight(1, 1);
            GetComponent<Animator>().SetTrigger("boom");
            StartCoroutine(PlayDizzy());
            CurrentState = AIState.UnderAttack;
        }
    }
    /// <summary>
    /// Timeline: at 0.3 seconds effect 8 and sound 9 start, at 1.1 seconds the effect stops, and at
    /// 1.7 seconds the sound stops.
    /// </summary>
    private IEnumerator PlayDizzy()
    {
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(PlayEffect(8, 2));
        sounds[9].Play();
        yield return new WaitForSeconds(0.8f);
        effects[8].Stop();
        yield return new WaitForSeconds(0.6f);
        sounds[9].Stop();
    }

    /// <summary>
    /// The hit reaction holds for one second and then the archer goes on alert.
    /// </summary>
    private void UnderAttack()
    {
        underAttackTime += Time.deltaTime;
        if (underAttackTime >= 1.0f)
        {
            underAttackTime = 0;
            CurrentState = AIState.Alert;
        }
    }

    /// <summary>
    /// Attacks once the player is within AttackDistance; otherwise it gives up after 5 seconds and
    /// goes back to patrol. When the attack branch fires, it clears alertTime, so the timeout
    /// cannot also fire that frame.
    /// </summary>
    private void Alert()
    {
        alertTime += Time.deltaTime;
        float Distance = Vector3.Distance(transform.position, player.transform.position);
        if (Distance <= aiProperty.info.AttackDistance)
        {
            alertTime = 0;
            GetComponent<Animator>().SetFloat("move", 0.0f);
            GetComponent<Animator>().SetBool("attack", true);
            CurrentState = AIState.Attack;
        }

        if (alertTime >= 5)
        {
            GetComponent<Animator>().SetFloat("move", 0.0f);
            GetComponent<Animator>().SetBool("attack", false);
            alertTime = 0;
            CurrentState = AIState.Idle;
        }
    }

    private void Chase()
    {
        //Move to player
        float Distance = Vector3.Distance(transform.position, player.transform.position);
        // Within attack range the archer stops and attacks, but still steps toward the player for
        // this frame below.
        if (Distance <= aiProperty.info.AttackDistance)
        {
            GetComponent<Animator>().SetFloat("move", 0.0f);
            GetComponent<Animator>().SetFloat("idle_type", 3.0f);
            GetComponent<Animator>().SetBool("attack", true);
            CurrentState = AIState.Attack;

        }
        // Beyond FieldDistance only the move animation is cleared; the state stays Chase and the
        // archer keeps steering toward the player.
        if (Distance > aiProperty.info.FieldDistance)
        {
            GetComponent<Animator>().SetFloat("move", 0.0f);
        }
        // Movement still depends on the player's z band checked in GoToTheDestination.
        moveTarget = player.transform.position;
        GoToTheDestination();
    }

    /// <summary>
    /// Goes back to Chase when the player leaves AttackDistance, keeps facing the player, and fires
    /// whenever the accumulated time passes the rolled interval.
    /// </summary>
    private void Attack()
    {
        float Distance = Vector3.Distance(transform.position, player.transform.position);
        if (Distance > aiProperty.info.AttackDistance)
        {
            CurrentState = AIState.Chase;
            GetComponent<Animator>().SetBool("attack", false);
            GetComponent<Animator>().SetFloat("move", 2.0f);
           
        }

        //rote
        Vector3 direcTion = player.transform.position;
        // Keeping the archer's own height makes it turn only around the vertical axis.
        direcTion.y = transform.position.y;
        if (direcTion - transform.position != Vector3.zero)
        {
            Quaternion tempQua = Quaternion.LookRotation(direcTion - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, tempQua, aiProperty.info.RoateSpeed * Time.deltaTime);
        }

        //attack
        if (totalTime == 0)
        {
            // The first shot after entering Attack comes 1.5 to 2 seconds in. Later intervals are
            // rolled below.
            totalTime = UnityEngine.Random.Range(1.5f, 2f);
        }
        
            attackTime += Time.deltaTime;
            if (attackTime > totalTime)
            {
            // Example: with an AttackTime of 4, the next interval is 2 to 4 seconds, or 1.4 to 2.8
            // seconds when angry.
            totalTime = UnityEngine.Random.Range(aiProperty.info.AttackTime / 2, aiProperty.info.AttackTime);
            if (IsAngry)
            {
                totalTime *= 0.7f;
            }
            
            attackTime = 0;
             
            StartCoroutine(Fire());
        }

    }

    /// <summary>
    /// Plays the fire animation and sound, then spawns the projectile 0.8 seconds later unless the
    /// archer has died in the meantime.
    /// </summary>
    private IEnumerator Fire()
    {
        GetComponent<Animator>().SetTrigger("fire");
        sounds[12].Play();

        yield return new WaitForSeconds(0.8f);
        if (aiProperty.HP <= 0)
        {
            yield break;
        }
        GameObject temp = Instantiate(Bullet_Pre, Weapon_Pos.position, Quaternion.identity) as GameObject;
        temp.transform.parent = GameObject.FindGameObjectWithTag("RecycleBin").transform;
        // A roll from 1 to 100 at or below info.Miss aims at a point 5.5 above the player.
        // Otherwise the shot aims 3 units to the left or right of that point. Example: a Miss of
        // 30 aims straight about 30 percent of the time.
        if (UnityEngine.Random.Range(1, 101) <= aiProperty.info.Miss)
        {
            // The force scales with the distance to the aim point, times a whole number from 35 to
            // 44, so farther targets get a stronger push.
            temp.GetComponent<Rigidbody>().AddForce((player.transform.position + new Vector3(0, 5.5f, 0) - temp.transform.position) * UnityEngine.Random.Range(35, 45));
            temp.transform.LookAt(player.transform.position + new Vector3(0, 5.5f, 0));
        }
        else
        {
            int side = UnityEngine.Random.Range(1, 3);
            if (side == 1)
            {
                temp.GetComponent<Rigidbody>().AddForce((player.transform.position + new Vector3(3, 5.5f, 0) - temp.transform.position) * UnityEngine.Random.Range(35, 45));
                temp.transform.LookAt(player.transform.position + new Vector3(3, 5.5f, 0));
            }
            else if (side == 2)
            {
                temp.GetComponent<Rigidbody>().AddForce((player.transform.position + new Vector3(-3, 5.5f, 0) - temp.transform.position) * UnityEngine.Random.Range(35, 45));
                temp.transform.LookAt(player.transform.position + new Vector3(-3, 5.5f, 0));
            }
        }

        // The prefab must carry BulletFireball; its damage range is the info's two Damage values
        // times the scale value.
        temp.GetComponent<BulletFireball>().attack_min = aiProperty.info.Damage[0] * aiProperty.AICurValue;
        temp.GetComponent<BulletFireball>().attack_max = aiProperty.info.Damage[1] * aiProperty.AICurValue;

        // Projectiles that hit nothing are removed after 3 seconds.
        Destroy(temp, 3);

    }


    /// <summary>
    /// Runs once, since it switches to Inactive first. It pays Money times CurValue to the game
    /// controller and starts the gold effect, then either bursts the archer in place or lets it
    /// fall.
    /// </summary>
    private void Dead()
    {
        CurrentState = AIState.Inactive;
        GetComponent<Animator>().SetLayerWeight(1, 1);
        game.OnAIDie((int)(aiProperty.info.Money * CurValue));
        StartCoroutine(PlayGoldEffect());
        GetComponent<Animator>().Play("death_air");
        // With the balloon intact, the balloon and model are replaced by a spawned object for 4
        // seconds and Reset follows after 1 second.
        if (!Balloondead)
        {
            sounds[5].Play();
            balloon_obj.SetActive(false);
                GameObject temp = Instantiate(ball_for_archer_obj, balloon_obj.transform.position,Quaternion.identity);
            temp.transform.parent = GameObject.FindWithTag("RecycleBin").transform;
            Destroy(temp, 4.0f);
            StartCoroutine(PlayEffect(6, 2));
            model_obj.SetActive(false);
            StartCoroutine(LaterInActive(1.0f));
        }
        else
        {
            sounds[13].Play();
            // With the balloon popped, physics drops the archer; the collision handlers hide it on
            // impact, and Reset follows after 2.3 seconds.
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().useGravity = true;

            StartCoroutine(LaterInActive(2.3f));
            
        }
    }
    /// <summary>
    /// Gold effect 4 and sound 11 start half a second after death.
    /// </summary>
    private IEnumerator PlayGoldEffect()
    {
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(PlayEffect(4, 2));
        sounds[11].Play();
    }
    /// <summary>
    /// Calls Reset after the given delay; Reset deactivates the object.
    /// </summary>
    private IEnumerator LaterInActive(float waittime)
    {
        yield return new WaitForSeconds(waittime);
        Reset();
    }

    /// <summary>
    /// Same as the version above, with a fixed 3-second delay.
    /// </summary>
    private IEnumerator LaterInActive()
    {
        yield return new WaitForSeconds(3.0f);

        Reset();
    }

    /// <summary>
    /// Lowers the archer by speed units per second each frame until _time seconds have passed.
    /// </summary>
    private IEnumerator FallDown(float speed, float _time)
    {
        float time = 0;
        while (true)
        {
            yield return 1;
            time += Time.deltaTime;
            if (time >= _time)
                break;
            transform.position -= new Vector3(0, speed * Time.deltaTime, 0);
        }
        StopCoroutine(FallDown(speed, _time));
    }

    /// <summary>
    /// Plays head-shot effect 0 for 2 seconds.
    /// </summary>
    public void PlayHeadShotEffect()
    {
        StartCoroutine(PlayEffect(0, 2));
    }

    /// <summary>
    /// Hides the model and starts or restarts a 3.2-second shock. HP is taken now, but death is
    /// checked only at 2.2 seconds in ElectricShock. A repeat shock keeps the first preState and
    /// does not replay the effect if it is still running.
    /// </summary>
    private void ElectricDamage(int damage)//takeDamage 的 electric類型
    {
        IselectricOver = false;
        electricTime = 0;
        if (CurrentState != AIState.ElectricShock)
        {
            preState = CurrentState;
        }
        CurrentState = AIState.ElectricShock;
        aiProperty.HP -= damage;
        model.SetActive(false);
        if (!effects[3].isPlaying)
        {
            sounds[8].Play();
            StartCoroutine(PlayEffect(3, 2));
        }
    }

    /// <summary>
    /// Shock timeline: until 2.2 seconds the model is hidden. At 2.2 seconds the model comes back
    /// and the archer either dies or turns dizzy. At 3.2 seconds the dizzy effect ends and the
    /// archer returns to preState, with Idle becoming Alert.
    /// </summary>
    private void ElectricShock()
    {
        electricTime += Time.deltaTime;
        if (electricTime >= 3.2f)
        {
            effects[8].Stop();
            sounds[9].Stop();
            electricTime = 0;
            if (preState == AIState.Idle)
            {
                CurrentState = AIState.Alert;
            }
            else
            {
                CurrentState = preState;
            }
        }
        else if (electricTime >= 2.2f && !IselectricOver)
        {
            IselectricOver = true;
            effects[3].Stop();
            model.SetActive(true);
            sounds[8].Stop();
            if (aiProperty.HP <= 0)
            {
                CurrentState = AIState.Dead;
                // Clearing the timer here matters little once the state is Dead, because this
                // handler no longer runs.
                electricTime = 0;
            }

            else
            {
                sounds[9].Play();
                StartCoroutine(PlayEffect(8, 2));
                GetComponent<Animator>().Play("dizzy");
            }
        }
    }

    /// <summary>
    /// Swaps every equipment slot to the frozen materials, stops the animator and restarts the
    /// freeze timer. HP is taken now, but death is checked later in FrozenHit.
    /// </summary>
    private void FrozenDamage(int damage)
    {
        if (CurrentState != AIState.FrozenHit)
        {
            preState = CurrentState;
        }
        frozenTime = 0;
        CurrentState = AIState.FrozenHit;

        body[0].GetComponent<SkinnedMeshRenderer>().material = weapon_equipment[1];
        body[1].GetComponent<SkinnedMeshRenderer>().material = Axeman[1];
        body[2].GetComponent<SkinnedMeshRenderer>().material = weapon_equipment[1];
        body[3].GetComponent<MeshRenderer>().material = weapon_equipment[1];
        if (body[4])
        {
            body[4].GetComponent<MeshRenderer>().material = weapon_equipment[1];
        }

        StartCoroutine(PlayFronzeSound());
        StartCoroutine(PlayEffect(2, 2));
        aiProperty.HP -= damage;
        GetComponent<Animator>().speed = 0.0f;


    }

    /// <summary>
    /// Two frozen sounds play half a second apart.
    /// </summary>
    private IEnumerator PlayFronzeSound()
    {
        sounds[0].Play();
        yield return new WaitForSeconds(0.5f);
        sounds[1].Play();
    }

    /// <summary>
    /// Freeze timeline: from 2 seconds the animation thaws to 0.4 speed. At 4 seconds a living
    /// archer gets its normal materials and full speed back and returns to preState, with Idle
    /// becoming Alert.
    /// </summary>
    private void FrozenHit()
    {
        frozenTime += Time.deltaTime;
        if (frozenTime >= 2.0f)
        {
            GetComponent<Animator>().speed = 0.4f;
            // A frozen archer with no HP dies from the 2-second mark on, not when hit.
            if (aiProperty.HP <= 0)
            {
                CurrentState = AIState.Dead;
            }
        }

        if (frozenTime >= 4 && aiProperty.HP > 0)
        {
            frozenTime = 0;
            GetComponent<Animator>().speed = 1;

            body[0].GetComponent<SkinnedMeshRenderer>().material = weapon_equipment[0];
            body[1].GetComponent<SkinnedMeshRenderer>().material = Axeman[0];
            body[2].GetComponent<SkinnedMeshRenderer>().material = weapon_equipment[0];
            body[3].GetComponent<MeshRenderer>().material = weapon_equipment[0];
            if (body[4])
            {
                body[4].GetComponent<MeshRenderer>().material = weapon_equipment[0];
            }

            if (preState == AIState.Idle)
            {
                CurrentState = AIState.Alert;
            }
            else
            {
                CurrentState = preState;
            }

        }

    }

    /// <summary>
    /// Current HP, which is 0 or below once the archer is dead.
    /// </summary>
    public float GetHp()
    {
        return aiProperty.HP;
    }

    public void PlayShieldSounds()
    {
        sounds[6].Play();
    }

    public void PlayHelmetSounds()
    {
        sounds[7].Play();
    }

    public void PlayNormalSounds()
    {
        sounds[3].Play();
    }
    /// <summary>
    /// A dead archer touching the Parabola or Terrain layer plays effect 6, stops its physics,
    /// turns its collider into a trigger and hides the model.
    /// </summary>
    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Parabola") || collision.gameObject.layer == LayerMask.NameToLayer("Terrain"))
        {
            if (aiProperty.HP <= 0)
            {
                StartCoroutine(PlayEffect(6, 2));
                GetComponent<Rigidbody>().useGravity = false;
                GetComponent<Rigidbody>().isKinematic = true ;
                GetComponent<CapsuleCollider>().isTrigger = true;
                model.SetActive(false);
            }
        }
    }
    //for Flit
    public void OnTriggerEnter(Collider other)
    {
        // After the first contact the collider is a trigger, so any later contact arrives here and
        // is handled the same way.
        if (other.gameObject.layer == LayerMask.NameToLayer("Parabola") || other.gameObject.layer == LayerMask.NameToLayer("Terrain"))
        {
            if (aiProperty.HP <= 0)
            {
                StartCoroutine(PlayEffect(6, 2));
                GetComponent<Rigidbody>().useGravity = false;
                GetComponent<Rigidbody>().isKinematic = true;
                GetComponent<CapsuleCollider>().isTrigger = true;
                model.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Activates the effect at the given index for the given number of seconds and then deactivates
    /// it. Two overlapping calls on one index end at the first call's deadline.
    /// </summary>
    private IEnumerator PlayEffect(int index, float time)
    {

        effects[index].transform.gameObject.SetActive(true);
        yield return new WaitForSeconds(time);
        effects[index].transform.gameObject.SetActive(false);

        StopCoroutine(PlayEffect(index, time));
    }
}
