/*
 * Drives a flying enemy through a per-frame state machine: Update reads CurrentState and calls one
 * handler, and each handler hands control on by changing CurrentState. Init must be called first:
 * it sets Inactive, and LaterInit later fetches the player, copies stats by monster ID and
 * switches to Idle. Hits arrive through the AIDamage TakeDmg event and are routed by bullet index
 * to four damage routines. The electric and frozen routines store the interrupted state in
 * preState and restore it when they expire. Dead starts a fall-and-sink coroutine that ends in
 * Reset, which deactivates the object for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;



public class DragonKidAi : MonoBehaviour
{

    /// <summary>
    /// Handle of the running FallDown coroutine, kept so Reset can stop a fall that is still moving
    /// the object when it is recycled.
    /// </summary>
    private Coroutine FallDownCon;

    public enum AIType
    {
        Ground,
        Air,
        GroundElite,
        AirElite,
    }
    /// <summary>
    /// Per-instance stats. LaterInit copies info from the GameController list, and AICurValue
    /// scales both HP and fireball damage.
    /// </summary>
    class AIProperty
    {
        public AIType Type;
        public float AICurValue;

        public float HP;
        public float AttackTime;
        public bool IsElite;

        /// <summary>
        /// Starts as an empty MonsterInfo, so fields can be read before LaterInit runs; if no list
        /// entry matches the ID, it stays empty.
        /// </summary>
        public GameController.MonsterInfo info = new GameController.MonsterInfo();
    }
    public AIState CurrentState;
    public AIType _AIType;
    private AIProperty aiProperty = new AIProperty();
    private GameController game;
    private GameObject player;

    /// <summary>
    /// Filled in child order under the "Effects" and "Audio" transforms. Every numeric index below
    /// depends on that hierarchy order, so reordering children changes which effect or sound plays.
    /// </summary>
    private List<ParticleSystem> effects;
    private List<AudioSource> sounds;

    [SerializeField]
    private AIDamage bodyShoot;

    /// <summary>
    /// Centre of the patrol zone. Its z bounds new patrol targets (±30) and the player window that
    /// allows movement (±45); it is set one frame after SetMovementArea.
    /// </summary>
    Vector3 midPoint;
    /// <summary>
    /// Cruise height recorded in LaterInit after its waits; patrol movement eases back toward it.
    /// </summary>
    float posY = 0;

    public enum AIState {
        Inactive,
        Idle,
        Alert,
        Chase,
        Attack,
        Dead,
        UnderAttack,
        ElectricShock,
        FrozenHit,
        Hover,
        Pause,
    }

    /// <summary>
    /// State interrupted by an electric or frozen hit, restored when that effect wears off.
    /// </summary>
    AIState preState;
    /// <summary>
    /// False from an electric hit until the 2.2 s mark, so that stage of ElectricShock runs once
    /// per hit.
    /// </summary>
    bool IselectricOver = true;

    [SerializeField]
    int bulletIndex;

    float moveTime = 0;
    float patrolTime = 0;
    float underAttackTime = 0;
    float alertTime = 0;
    float attackTime = 0;
    /// <summary>
    /// Zero means no attack interval has been chosen yet; Attack picks the first one then.
    /// </summary>
    float totalTime  = 0;

    float roatatespeed = 0;

    [SerializeField]
    UnityEngine.Object Bullet_Pre;

    bool IsBoom = false;

    [SerializeField]
    private GameObject body_obj;

    float electricTime = 0;

    [SerializeField]
    private GameObject body;
    [SerializeField]
    private Material[] bodyMaterial;
    float frozenTime = 0;

    AIState stateBeforePause;
    /// <summary>
    /// Latches so the elite's close-range fire in Idle plays once; Reset does not clear it.
    /// </summary>
    bool showFire = false;
    [SerializeField]
    ParticleSystem V_Dragon_fire;
    /// <summary>
    /// Subscribes TakeDamage to the body's hit event and caches the player.
    /// GameController.GetInstacne is used immediately, so the controller must already exist.
    /// </summary>
    void Start()
    {
           bodyShoot.TakeDmg += TakeDamage;
        game = GameController.GetInstacne();
        player = game.GetCurrentPlayer().gameObject;

        AirAIRes();
    }

    /// <summary>
    /// Collects the particle systems and audio sources from the direct children of "Effects" and
    /// "Audio", in order.
    /// </summary>
    void AirAIRes() {
        effects = new List<ParticleSystem>();
        int childNumber = transform.Find("Effects").childCount;
        for (int i = 0; i < childNumber; i++)
        {
            effects.Add(transform.Find("Effects").GetChild(i).GetComponent<ParticleSystem>());
        }
        sounds = new List<AudioSource>();
        childNumber = transform.Find("Audio").childCount;
        for (int i = 0; i < childNumber; i++)
        {
            sounds.Add(transform.Find("Audio").GetChild(i).GetComponent<AudioSource>());
        }
    }


    public void SetMovementArea(Vector3 _midPoint)
    {
        StartCoroutine(SetMovementAreaNF(_midPoint));
    }

    /// <summary>
    /// Any non-instruction yield waits one frame, so midPoint takes the new value on the following
    /// frame.
    /// </summary>
    IEnumerator SetMovementAreaNF(Vector3 _midPoint) {
        yield return 1;
        midPoint = _midPoint;
    }

    /// <summary>
    /// Stops a pending fall, restores the animator speed and the default material (both changed by
    /// a frozen hit), and deactivates the object. HP goes to a fixed 1000; the next Init recomputes
    /// it from the monster entry.
    /// </summary>
    public void Reset()
    {
        if (FallDownCon != null)
        {
            StopCoroutine(FallDownCon);
            FallDownCon = null;
        }
        aiProperty.HP = 1000;
        frozenTime = 0;
        GetComponent<Animator>().speed = 1.0f;
        body.GetComponent<SkinnedMeshRenderer>().material = bodyMaterial[0];
        if (this.gameObject.activeSelf == true)
            this.gameObject.SetActive(false);
    }

    public IEnumerator HelmetDestory(Vector3 arrowForward)
    {
        yield return new WaitForSeconds(1.66f);
    }

    /// <summary>
    /// Plays block feedback and shows effect 11 for 2 seconds; HP and state are left unchanged.
    /// </summary>
    public void ShieldBlock()
    {
        sounds[6].Play();
        GetComponent<Animator>().Play("block");
        StartCoroutine(PlayEffect(11, 2));
    }
    public void ShieldDestroy(Vector3 arrowForward)
    {
    }

    /// <summary>
    /// Setting Inactive right away keeps Update from running any behaviour until LaterInit reaches
    /// Idle.
    /// </summary>
    public void Init(string name, float value) {
        StartCoroutine(LaterInit(name, value));
        CurrentState = AIState.Inactive;
    }

    /// <summary>
    /// Each "yield return 2" waits one frame; the value itself is ignored. If several entries share
    /// the ID, the last one wins. Example: info.HP 200 with value 1.5 gives HP 300.
    /// </summary>
    IEnumerator LaterInit(string name, float value) {
        yield return 2;
        game = GameController.GetInstacne();
        player = game.GetCurrentPlayer().gameObject;
        yield return 2;
        posY = transform.position.y;
        CurrentState = AIState.Idle;
        foreach (var item in game.monsterInfoList)
        {
            if (item.ID == name) {
                aiProperty.info = item;
            }
        }
        aiProperty.AICurValue = value;
        aiProperty.HP = aiProperty.info.HP * value;
        aiProperty.AttackTime = aiProperty.info.AttackTime;
    }
    /// <summary>
    /// Ignores hits once HP is zero or below, or while paused. The parameter bulletIndex hides the
    /// serialized field of the same name. Indices 0 to 3 select normal, explosive, electric and
    /// frozen damage; any other value does nothing. Every path returns false.
    /// </summary>
    public bool TakeDamage(int damage, int bulletIndex, Vector3 forward, ShootType zone)
    {
        if (aiProperty.HP <= 0 || CurrentState == AIState.Pause)
            return false;

        switch (bulletIndex)
        {
            case 0:
                NormalDamage(damage);
                break;
            case 1:
                StartCoroutine(BoomDamage(damage));
                break;
            case 2:
                ElectricDamage(damage);
                break;
            case 3:
                FrozenDamage(damage);               
                break;
            default:
                break;
        }
        return false;
    }
    /// <summary>
    /// The pause check runs before the switch, so a newly paused enemy does no state work that
    /// frame.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.V))
        {
            TakeDamage(1, bulletIndex, Vector3.zero, ShootType.HEAD);
        }
        if (game.CurrentGameState == GameController.GameState.Pause)
        {
            if (CurrentState != AIState.Pause)
            {
                Pause();
            }
        }
        else
        {
            if (CurrentState == AIState.Pause)
                Resume();
        }
        switch (CurrentState)
        {
            case AIState.Inactive:
                break;
            case AIState.Idle: Idle(); break;
            case AIState.Alert: Alert(); break;
            case AIState.Chase: Chase(); break;
            case AIState.Attack: Attack(); break;
            case AIState.Dead: Dead(); break;
            case AIState.ElectricShock: ElectricShock(); break;
            case AIState.FrozenHit: FrozenHit(); break;
            case AIState.UnderAttack: UnderAttack(); break;
            case AIState.Pause:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Freezes the animator and parks the current state so Resume can restore it.
    /// </summary>
    public void Pause() {
        GetComponent<Animator>().speed = 0;
        stateBeforePause = CurrentState;
        CurrentState = AIState.Pause;
    }

    public void Resume() {
        // A freeze still in its first 2 seconds keeps the animator stopped.
        GetComponent<Animator>().speed = stateBeforePause == AIState.FrozenHit && frozenTime < 2 ? 0 : 1;
        CurrentState = stateBeforePause;
    }
    /// <summary>
    /// Entering Chase does not end this frame's patrol step: the code below still runs.
    /// </summary>
    void Idle()
    {
        float distance = Vector3.Distance(transform.position, player.transform.position);

        if (distance <= aiProperty.info.FieldDistance)
        {
            GetComponent<Animator>().SetFloat("move", 2);
            CurrentState = AIState.Chase;
        }

        // Only the AirElite variant does this, and only within 35 units.
        if (_AIType == AIType.AirElite)
        {
            if (distance <= 35 && !showFire)
            {
                showFire = true;
                GetComponent<Animator>().SetTrigger("fire");
                V_Dragon_fire.Play();
                sounds[8].Play();
            }
        }
        ThinkingAboutWhereToGo();
        GoToTheDestination();
    }
    /// <summary>
    /// When the current patrol period expires, picks a new period of 1 to ChangeTime seconds. It
    /// also picks a new target: x from -10 to 10 in world space, z within ±30 of midPoint.z, at the
    /// current height.
    /// </summary>
    void ThinkingAboutWhereToGo()
    {
        moveTime += Time.deltaTime;
        if (moveTime >= patrolTime)
        {
            moveTime = 0;
            patrolTime = UnityEngine.Random.Range(1, aiProperty.info.ChangeTime);
            moveTarget = new Vector3(UnityEngine.Random.Range(-10.0f, 10.0f), this.transform.position.y, midPoint.z + UnityEngine.Random.Range(-30.0f, 30.0f));
        }
    }
    [SerializeField]
    Vector3 moveTarget;
    /// <summary>
    /// Turns toward the target on the horizontal plane, with a Slerp factor of RoateSpeed times
    /// deltaTime. It moves only while the player's z lies within ±45 of midPoint.z; otherwise it
    /// turns in place.
    /// </summary>
    void GoToTheDestination()
    {
        Vector3 dest = moveTarget;
        dest.y = this.transform.position.y;
        Vector3 dir = dest - this.transform.position;
        if (dir != Vector3.zero)
        {
            Quaternion tarRotation = Quaternion.LookRotation(dir);
            transform.rotation = Quaternion.Slerp(transform.rotation, tarRotation, aiProperty.info.RoateSpeed * Time.deltaTime);
        }
        if (midPoint.z - 45 < player.transform.position.z && player.transform.position.z < midPoint.z + 45)
        {
            // Normalising before y is zeroed means a height difference to moveTarget shortens the
            // horizontal step below PatrolSpeed.
            Vector3 moveDir = Vector3.Normalize(moveTarget - transform.position);
            moveDir.y = 0.0f;

            // Height eases toward posY. Example: y 12, posY 10, deltaTime 0.02 gives 11.96.
            float y = Mathf.Lerp(base.transform.position.y, posY, Time.deltaTime);
            Vector3 tryPos = transform.position;

            tryPos.y = y;


            tryPos += moveDir * aiProperty.info.PatrolSpeed * Time.deltaTime;
            transform.position = tryPos;
        }

    }

    /// <summary>
    /// Death is only flagged here; the Dead handler runs on the next Update. On a survivable hit,
    /// the enemy pauses in UnderAttack, which leads to Alert after one second.
    /// </summary>
    void NormalDamage(int damage) {
        aiProperty.HP -= damage;
        // While the shock or the freeze holds, that handler restores the enemy and checks for
        // death itself.
        if (CurrentState == AIState.FrozenHit || (CurrentState == AIState.ElectricShock && !IselectricOver))
        {
            return;
        }

        if (aiProperty.HP <= 0)
        {
            CurrentState = AIState.Dead;
            StartCoroutine(PlayEffect(6, 2));
            sounds[3].Play();
        }
        else
        {
            sounds[2].Play();
            StartCoroutine(PlayEffect(6, 2));
            GetComponent<Animator>().Play("injured");
            CurrentState = AIState.UnderAttack;
            GetComponent<Animator>().SetFloat("move", 0);
            GetComponent<Animator>().SetFloat("idle_type", 2);
        }
    }
    /// <summary>
    /// Runs as a coroutine so its timed follow-up can wait. Effect 0 shows only if the hit lands
    /// while Idle. The second stage starts 0.5 s later, and its sound stops 2.77 s after that;
    /// PlayEffect has already hidden effect 5 after 2 s.
    /// </summary>
    IEnumerator BoomDamage(int damage)
    {
        aiProperty.HP -= damage;
        if (CurrentState == AIState.FrozenHit || (CurrentState == AIState.ElectricShock && !IselectricOver))
        {
            yield break;
        }
        if (aiProperty.HP <= 0)
        {
            CurrentState = AIState.Dead;
            sounds[3].Play();
        }
        else
        {
            sounds[2].Play();
            GetComponent<Animator>().Play("injured");
            if (CurrentState == AIState.Idle)
            {
                StartCoroutine(PlayEffect(0, 2));
            }
            CurrentState = AIState.UnderAttack;
            GetComponent<Animator>().SetFloat("move", 0);
            GetComponent<Animator>().SetFloat("idle_type", 2);
            yield return new WaitForSeconds(0.5f);
            sounds[6].Play();
            StartCoroutine(PlayEffect(5, 2));

            yield return new WaitForSeconds(2.77f);
            effects[5].Stop();
            sounds[6].Stop();
        }
    }

    /// <summary>
    /// Holds still for one second after a hit, then goes to Alert.
    /// </summary>
    void UnderAttack()
    {
        underAttackTime += Time.deltaTime;
        if (underAttackTime >= 1.0f)
        {
            underAttackTime = 0;
            
            CurrentState = AIState.Alert;
        }
    }

    /// <summary>
    /// Alert does not move. It attacks if the player comes within AttackDistance, and it gives up
    /// and returns to Idle after 5 seconds.
    /// </summary>
    void Alert()
    {
        alertTime += Time.deltaTime;

        float distance = Vector3.Distance(transform.position, player.transform.position);
        if (distance <= aiProperty.info.AttackDistance)
        {
            alertTime = 0;
            GetComponent<Animator>().SetFloat("move", 0);
            CurrentState = AIState.Attack;
        }


        if (alertTime >= 5)
        {
            GetComponent<Animator>().SetFloat("move", 0);
            GetComponent<Animator>().SetFloat("idle_type", 0);
            alertTime = 0;
            CurrentState = AIState.Idle;
        }
    }

    /// <summary>
    /// Moves toward the player's position every frame, even on the frame it switches to Attack.
    /// Beyond FieldDistance it only sets the move parameter to 0 and keeps chasing.
    /// </summary>
    void Chase()
    {
        float distance = Vector3.Distance(transform.position, player.transform.position);
        if (distance <= aiProperty.info.AttackDistance)
        {
            CurrentState = AIState.Attack;
        }

        if (distance > aiProperty.info.FieldDistance)
        {
            GetComponent<Animator>().SetFloat("move",0);
        }

        moveTarget = player.transform.position; 
        GoToTheDestination();
    }

    /// <summary>
    /// Faces the player horizontally and fires on a timer; it falls back to Chase when out of
    /// range. The first interval is 1.5–2 s, and later ones are AttackTime/2 to AttackTime.
    /// Example: AttackTime 4 gives 2–4 s.
    /// </summary>
    void Attack()
    {
        float distance = Vector3.Distance(transform.position, player.transform.position);
        if (distance > aiProperty.info.AttackDistance)
        {
            CurrentState = AIState.Chase;
        }

        Vector3 dest = player.transform.position;
        dest.y = this.transform.position.y;
        Vector3 dir = dest - this.transform.position;
        if (dir != Vector3.zero)
        {
            Quaternion tarRotation = Quaternion.LookRotation(dir);
            transform.rotation = Quaternion.Slerp(transform.rotation, tarRotation, aiProperty.info.RoateSpeed * Time.deltaTime);
        }

        if (totalTime == 0)
        {
            totalTime = UnityEngine.Random.Range(1.5f, 2);
        }

        attackTime += Time.deltaTime;
        if (attackTime > totalTime)
        {//射击
            totalTime = UnityEngine.Random.Range(aiProperty.info.AttackTime / 2, aiProperty.info.AttackTime);
            attackTime = 0;
            StartCoroutine(Fire());

            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                roatatespeed = 20.0f;
            }
            else
            {
                roatatespeed = -20.0f;
            }

        }
    }

    /// <summary>
    /// True only when the first collider hit straight ahead is tagged Player.
    /// </summary>
    bool CanFire()
    {
        RaycastHit info;
        if (Physics.Raycast(transform.position, transform.forward, out info))
        {
            if (info.transform.gameObject.CompareTag("Player"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// Orbits around the player's vertical axis at the enemy's own height, turning rotatespeed
    /// degrees per second. The sign sets the move_dir animation parameter.
    /// </summary>
    void UpdateHover(float rotatespeed)
    {
        GetComponent<Animator>().SetFloat("move", 0);
        if (rotatespeed > 0)
            GetComponent<Animator>().SetFloat("move_dir", 1);
        if (rotatespeed < 0)
            GetComponent<Animator>().SetFloat("move_dir", -1);

        transform.RotateAround(
                new Vector3(player.transform.position.x,
                transform.position.y,
                player.transform.position.z), player.transform.up, Time.deltaTime * rotatespeed);
    }
    /// <summary>
    /// Integer Random.Range excludes its maximum, so the elite flame roll succeeds for 40 of 99
    /// values. That path spawns no fireball. Otherwise the fireball spawns one second after the
    /// fire trigger.
    /// </summary>
    IEnumerator Fire()
    {
        if (UnityEngine.Random.Range(0, 99) < 40 && _AIType == AIType.AirElite)
        {
           V_Dragon_fire.Play();
            GetComponent<Animator>().SetTrigger("fire");
            sounds[8].Play();
        }
        else
        {
            GetComponent<Animator>().SetTrigger("fire");
            sounds[1].Play();
            yield return new WaitForSeconds(1.0f);
            if (aiProperty.HP <= 0)
            {
                yield break;
            }
            // Spawns slightly ahead of, above and right of the body. It is parented under the
            // "RecycleBin" object and destroyed after 3 seconds.
            GameObject temp = Instantiate(Bullet_Pre, transform.position + transform.forward + transform.up + transform.right * 0.3f, Quaternion.identity) as GameObject;
            temp.transform.parent = GameObject.FindGameObjectWithTag("RecycleBin").transform;

            // A roll of 1–100 no greater than Miss aims 5.5 units above the player. Any other roll
            // aims 3 units to the left or right instead. The force equals the offset vector times
            // 35–44, so farther targets get a stronger push.
            if (UnityEngine.Random.Range(1, 101) <= aiProperty.info.Miss)
            {
                temp.GetComponent<Rigidbody>().AddForce((player.transform.position + new Vector3(0.0f, 5.5f, 0.0f) - temp.transform.position) *
                    UnityEngine.Random.Range(35, 45));
                temp.transform.LookAt(player.transform.position + new Vector3(0, 5.5f, 0));
            }
            else
            {
                int dir = UnityEngine.Random.Range(1, 3);
                if (dir == 1)
                {
                    temp.GetComponent<Rigidbody>().AddForce((player.transform.position + new Vector3(3.0f, 5.5f, 0.0f) - temp.transform.position) *
                        UnityEngine.Random.Range(35, 45));
                    temp.transform.LookAt(player.transform.position + new Vector3(3, 5.5f, 0));
                }
                else if (dir == 2)
                {
                    temp.GetComponent<Rigidbody>().AddForce((player.transform.position + new Vector3(-3.0f, 5.5f, 0.0f) - temp.transform.position) *
                        UnityEngine.Random.Range(35, 45));
                    temp.transform.LookAt(player.transform.position + new Vector3(-3, 5.5f, 0));
                }
            }
            // The damage range is scaled by the same multiplier as HP. Example: Damage {10, 20} at
            // 1.5 gives 15–30.
            temp.GetComponent<BulletFireball>().attack_min = aiProperty.info.Damage[0] * aiProperty.AICurValue;
            temp.GetComponent<BulletFireball>().attack_max = aiProperty.info.Damage[1] * aiProperty.AICurValue;
            Destroy(temp, 3.0f);
        }

    }

    /// <summary>
    /// Switching to Inactive first keeps Update from starting the death coroutine again on later
    /// frames.
    /// </summary>
    void Dead() {
        CurrentState = AIState.Inactive;
        game.OnAIDie((int)(aiProperty.info.Money * aiProperty.AICurValue));
        StartCoroutine(AirAiDie());
    }

    /// <summary>
    /// Lets the body fall under physics for 1.267 s, then freezes it and sinks the whole object at
    /// 0.5 units per second for 3.5 s (1.75 units). Reset runs about 6.27 s after death.
    /// </summary>
    IEnumerator AirAiDie() {
        body_obj.GetComponent<Rigidbody>().isKinematic = false;
        body_obj.GetComponent<Rigidbody>().useGravity = true;
        body_obj.GetComponent<SphereCollider>().isTrigger = false;
        GetComponent<Animator>().SetTrigger("death");
        yield return new WaitForSeconds(1.267f);

        body_obj.GetComponent<Rigidbody>().useGravity = false;
        body_obj.GetComponent<Rigidbody>().isKinematic = true;
        body_obj.GetComponent<SphereCollider>().isTrigger = true;
        StartCoroutine(PlayEffect(4, 2));
        FallDownCon = StartCoroutine(FallDown(0.5f, 3.5f));
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(PlayEffect(2, 2));
        sounds[7].Play();
        yield return new WaitForSeconds(4.5f);
        if (_AIType == AIType.AirElite)
            sounds[9].Play();
        body_obj.GetComponent<SphereCollider>().isTrigger = false;
        Reset();
    }

    void PlayGoldEffect()
    {
        IsBoom = false;
        StartCoroutine(PlayEffect(4, 2));
    }

    /// <summary>
    /// Each step waits one frame, then lowers the object by speed times deltaTime until _time
    /// seconds have passed.
    /// </summary>
    IEnumerator FallDown(float speed, float _time)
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

    public void PlayHeadShotEffect()
    {
        StartCoroutine(PlayEffect(0, 2));
    }

    void LaterInActive() {
        Reset();
    }

    /// <summary>
    /// HP drops at once, but death is only checked at the 2.2 s mark in ElectricShock. A new hit
    /// restarts the timer.
    /// </summary>
    void ElectricDamage(int damage)
    {
        IselectricOver = false;
        electricTime = 0;
             if (CurrentState != AIState.ElectricShock)
             {
                 preState = CurrentState;
             }
             CurrentState = AIState.ElectricShock;
             aiProperty.HP -= damage;
             if (!effects[3].isPlaying)
             {
                 sounds[8].Play();
                 StartCoroutine(PlayEffect(3, 2));
             }
    }

    /// <summary>
    /// Effect 3 plays until 2.2 s. At that point the enemy either dies or plays effect 8 and the
    /// dizzy animation. At 3.2 s it resumes preState, or Alert if it was idle.
    /// </summary>
    void ElectricShock()
    {
        electricTime += Time.deltaTime;
        if(electricTime>=3.2f)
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
        else if (electricTime >= 2.2f && IselectricOver == false)
        {
            IselectricOver = true;
            effects[3].Stop();
            sounds[8].Stop();

            if (aiProperty.HP <= 0)
            {
                CurrentState = AIState.Dead;
                electricTime = 0;
            }
            else
            {
                sounds[9].Play();
                StartCoroutine(PlayEffect(8, 3));
                GetComponent<Animator>().Play("dizzy");
            }
        }
    }

    /// <summary>
    /// Stops the animator and swaps in the frozen material. FrozenHit later checks for death and
    /// restores both.
    /// </summary>
    void FrozenDamage(int damage)
    {
        if (CurrentState != AIState.FrozenHit)
        {
            preState = CurrentState;
        }
        frozenTime = 0;
        CurrentState = AIState.FrozenHit;
        body.GetComponent<SkinnedMeshRenderer>().material = bodyMaterial[1];
        StartCoroutine(PlayFronzeSound());
        StartCoroutine(PlayEffect(1, 2));

        aiProperty.HP -= damage;

        GetComponent<Animator>().speed = 0;
    }

    IEnumerator PlayFronzeSound()
    {
        sounds[4].Play();
        yield return new WaitForSeconds(0.5f);
        sounds[5].Play();
    }

    /// <summary>
    /// After 2 s the animator resumes at 0.4 speed and a lethal freeze turns into death. At 4 s
    /// full speed, the normal material and the previous state return. If it dies frozen, Reset
    /// clears frozenTime and the material.
    /// </summary>
    void FrozenHit()
    {
        frozenTime += Time.deltaTime;
        if (frozenTime >= 2)
        {
            GetComponent<Animator>().speed = 0.4f;
            if (aiProperty.HP <= 0) {
                CurrentState = AIState.Dead;
            }
        }
        if (frozenTime >= 4 && aiProperty.HP > 0)
        {
            frozenTime = 0;
            GetComponent<Animator>().speed = 1.0f;
            body.GetComponent<SkinnedMeshRenderer>().material = bodyMaterial[0];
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

    public float GetHp()
    {
        return aiProperty.HP;
    }

    /// <summary>
    /// Shows the effect's child object for time seconds, then hides it again.
    /// </summary>
    IEnumerator PlayEffect(int index,float time)
    {
        effects[index].transform.gameObject.SetActive(true);
        yield return new WaitForSeconds(time);
        effects[index].transform.gameObject.SetActive(false);
        StopCoroutine(PlayEffect(index,time));
    }

    
}
