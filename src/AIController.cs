/*
 * Drives one enemy through a per-frame state machine: Update dispatches on CurrentState to a
 * handler, and each handler may switch to another state. Start caches the game, the player and the
 * "Model" child. For Ground and Air types it also looks up child effects, sounds and hit colliders
 * by path, and Air goes on to call Init, whose coroutine fills aiProperty from the game's monster
 * list and scales the object. Damage enters through TakeDamage, from the hit colliders' TakeDmg
 * events or from direct calls, and is routed by bullet index to normal, blast, electric or frozen
 * handlers that lower HP and set the state. Shock and freeze save the prior state in preState and
 * return to it later. Death reports info.Money to game.OnAIDie, sinks the body and ends in Reset,
 * which sets HP, undoes the scale and deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIController : MonoBehaviour
{
    /// <summary>
    /// Inactive and Dead both leave the enemy still, but Dead's handler runs once and then switches
    /// to Inactive; UnderAttack, ElectricShock and FrozenHit are timed states entered from the
    /// damage handlers.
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
    }

    /// <summary>
    /// Start loads child resources only for Ground and Air, so GroundElite and AirElite depend on
    /// inspector and caller setup.
    /// </summary>
    public enum AIType
    {
        Ground,
        Air,
        GroundElite,
        AirElite,
    }
    /// <summary>
    /// False only between an electric hit and the 2.2 second point of ElectricShock, while the
    /// model is hidden; NormalDamage and BoomDamage read it to leave the state change to
    /// ElectricShock.
    /// </summary>
    private bool IselectricOver = true;
    public AIState CurrentState;
    public AIType _AIType;
    GameController game;
    GameObject player;
    GameObject model;
    List<ParticleSystem> airEffects;
    /// <summary>
    /// Set one frame after SetMovementArea; Air patrol targets vary around its z, and Air and
    /// AirElite move only while the player's z is within 45 units of it.
    /// </summary>
    Vector3 midPoint;
    /// <summary>
    /// Saved only on the first electric or frozen hit, so repeated hits don't overwrite it with
    /// ElectricShock or FrozenHit; both timed states return to it, with Idle turned into Alert.
    /// </summary>
    AIState preState;
    /// <summary>
    /// Point the enemy turns toward: a random patrol point from ThinkingAboutWhereToGo, or the
    /// player's position while in Chase.
    /// </summary>
    [SerializeField]
    Vector3 moveTarget;

    /// <summary>
    /// moveTime counts up to patrolTime; both start at 0, so the first Idle frame picks a target at
    /// once.
    /// </summary>
    float moveTime;
    float patrolTime;
    float underAttackTime;
    float alertTime;
    /// <summary>
    /// attackTime and totalTime are not cleared when Attack is left, so re-entering Attack
    /// continues the old countdown.
    /// </summary>
    float attackTime;
    float totalTime;
    [SerializeField]
    private Object Bullet_Pre;
    /// <summary>
    /// Set when a blast hit kills, so Dead plays effects[5] instead of effects[6]; PlayGoldEffect
    /// clears it for the next life.
    /// </summary>
    bool IsBoom;
    float electricTime;
    /// <summary>
    /// Indices are fixed by GroundAIRes; AirAIRes fills only effects[0], which is why some callers
    /// null-check entries.
    /// </summary>
    ParticleSystem[] effects = new ParticleSystem[12];
    /// <summary>
    /// AirAIRes replaces this array with the AudioSource components of the "Audio" child, so for
    /// Air types each index depends on component order on that object.
    /// </summary>
    AudioSource[] sounds = new AudioSource[10];
    /// <summary>
    /// body[0] and body[1] are used without checks and must be set; body[2], body[3] and body[4]
    /// are checked before most uses. Reset shows body[2] and hides body[3] and body[4].
    /// </summary>
    [SerializeField]
    private GameObject[] body;
    [SerializeField]
    private Material[] Axeman;
    [SerializeField]
    private Material[] weapon_equipment;
    [HideInInspector]
    private AIDamage[] m_damages = new AIDamage[2];
    float frozenTime;

    /// <summary>
    /// Per-spawn values; info is replaced by the matching monster list entry in LaterInit, and HP
    /// counts down as hits land.
    /// </summary>
    class AIProperty
    {
        public GameController.MonsterInfo info = new GameController.MonsterInfo();
        public AIType Type;
        /// <summary>
        /// Scale factor from Init; it multiplies HP, localScale and bullet damage, and Reset
        /// divides localScale by it.
        /// </summary>
        public float AICurValue;
        public float HP;
        public float AttackTime;
        public bool IsElite;
    }
    AIProperty aiProperty = new AIProperty();

    void Start()
    {
        game = GameController.GetInstacne();
        player = game.GetCurrentPlayer().gameObject;
        model = transform.Find("Model").gameObject;
        // GroundElite and AirElite load no child resources here.
        switch (_AIType)
        {
            case AIType.Ground:
                GroundAIRes();
                break;
            case AIType.Air:
                AirAIRes();
                break;
            case AIType.GroundElite:
                break;
            case AIType.AirElite:
                break;
        }
    }
    /// <summary>
    /// Every lookup follows a fixed child path, so a missing child makes Find return null and the
    /// chained call throws in Start. Unlike AirAIRes, this does not call Init, so until Init runs,
    /// CurrentState keeps its serialized value and aiProperty keeps its defaults.
    /// </summary>
    void GroundAIRes()
    {
        //get effects 
        effects[0] = transform.Find("Effects").transform.Find("V_Headshot").gameObject.GetComponent<ParticleSystem>();
        effects[1] = transform.Find("Effects").transform.Find("V_Exclamation").gameObject.GetComponent<ParticleSystem>();
        effects[2] = transform.Find("Effects").transform.Find("V_Ice_Hit").gameObject.GetComponent<ParticleSystem>();
        effects[3] = transform.Find("Effects").transform.Find("V_Lighting_Hit_02").gameObject.GetComponent<ParticleSystem>();
        effects[4] = transform.Find("Effects").transform.Find("V_Gold").gameObject.GetComponent<ParticleSystem>();
        effects[5] = transform.Find("Effects").transform.Find("V_Charactor_Die_02").gameObject.GetComponent<ParticleSystem>();
        effects[6] = transform.Find("Effects").transform.Find("V_Charactor_Die_01").gameObject.GetComponent<ParticleSystem>();
        effects[7] = transform.Find("Effects").transform.Find("V_Hit_Sample").gameObject.GetComponent<ParticleSystem>();
        effects[8] = transform.Find("Effects").transform.Find("V_Dizzy_01").gameObject.GetComponent<ParticleSystem>();
        effects[9] = transform.Find("Effects").transform.Find("V_Anger").gameObject.GetComponent<ParticleSystem>();
        effects[10] = transform.Find("Effects").transform.Find("V_Scold").gameObject.GetComponent<ParticleSystem>();
        effects[11] = transform.Find("Effects").transform.Find("V_Hit_Weapons").gameObject.GetComponent<ParticleSystem>();
        //get soounds
        sounds[0] = transform.Find("AudioAi").transform.Find("Frozen").gameObject.GetComponent<AudioSource>();
        sounds[1] = transform.Find("AudioAi").transform.Find("FronzenBroken").gameObject.GetComponent<AudioSource>();
        sounds[2] = transform.Find("AudioAi").transform.Find("Doubt").gameObject.GetComponent<AudioSource>();
        sounds[3] = transform.Find("AudioAi").transform.Find("Attack").gameObject.GetComponent<AudioSource>();
        sounds[4] = transform.Find("AudioAi").transform.Find("BeHit").gameObject.GetComponent<AudioSource>();
        sounds[5] = transform.Find("AudioAi").transform.Find("Death").gameObject.GetComponent<AudioSource>();
        sounds[6] = transform.Find("AudioAi").transform.Find("Shield").gameObject.GetComponent<AudioSource>();
        sounds[7] = transform.Find("AudioAi").transform.Find("Helmet").gameObject.GetComponent<AudioSource>();
        sounds[8] = transform.Find("AudioAi").transform.Find("Electric").gameObject.GetComponent<AudioSource>();
        sounds[9] = transform.Find("AudioAi").transform.Find("Dizzy").gameObject.GetComponent<AudioSource>();
        //get collider
        m_damages[0] = transform.Find("Collider").transform.Find("HandShot").gameObject.GetComponent<AIDamage>();
        m_damages[1] = transform.Find("Collider").transform.Find("BodyShot").gameObject.GetComponent<AIDamage>();
        // Both colliders forward only damage and bullet index to TakeDamage; the forward vector
        // and type are dropped, and false is always returned to the event.
        m_damages[0].TakeDmg += (damage, bulletIndex, forward, type) => { TakeDamage(damage, bulletIndex); return false; };
        m_damages[1].TakeDmg += (damage, bulletIndex, forward, type) => { TakeDamage(damage, bulletIndex); return false; };
    }

    /// <summary>
    /// Collects every child of "Effects" into airEffects but maps only V_Exclamation to a fixed
    /// slot, then starts Init with a fixed ID and a scale of 1.5.
    /// </summary>
    void AirAIRes()
    {
        airEffects = new List<ParticleSystem>();
        // get effects
        for (int i = 0, max = transform.Find("Effects").childCount; i < max; i++)
            airEffects.Add(transform.Find("Effects").GetChild(i).GetComponent<ParticleSystem>());
        effects[0] = transform.Find("Effects").transform.Find("V_Exclamation").gameObject.GetComponent<ParticleSystem>();

        // get sounds
        sounds = transform.Find("Audio").GetComponents<AudioSource>();
        Init("mos010", AIType.Air, 1.5f);
    }

    public void SetMovementArea(Vector3 _midPoint)
    {
        StartCoroutine(SetMovementAreaNF(_midPoint));
    }

    /// <summary>
    /// Yielding an int waits one frame before midPoint is stored.
    /// </summary>
    IEnumerator SetMovementAreaNF(Vector3 _midPoint)
    {
        yield return 1;
        midPoint = _midPoint;
    }

    public void Reset()
    {
        // A fixed 1000; LaterInit overwrites it from info on the next Init.
        aiProperty.HP = 1000;
        // Undoes Init's scale, so the next Init scales from the original size.
        transform.localScale /= aiProperty.AICurValue;
        if (_AIType == AIType.Ground || _AIType == AIType.GroundElite)
        {
            // Layer 1 is raised by the hit and death handlers; setting its weight to 0 returns the
            // next spawn to the base layer.
            GetComponent<Animator>().SetLayerWeight(1, 0);
            if (body[2]) body[2].SetActive(true);
            if (body[3]) body[3].SetActive(false);
            if (body[4]) body[4].SetActive(false);
            // A kill during FrozenHit leaves the frozen look and speed on.
            frozenTime = 0;
            GetComponent<Animator>().speed = 1f;
            body[0].GetComponent<MeshRenderer>().material = weapon_equipment[0];
            body[1].GetComponent<SkinnedMeshRenderer>().material = Axeman[0];
            if (body[2]) body[2].GetComponent<MeshRenderer>().material = weapon_equipment[0];
            if (body[3])
            {
                foreach (MeshRenderer s in body[3].GetComponentsInChildren<MeshRenderer>())
                    s.material = weapon_equipment[0];
            }
            if (body[4]) body[4].GetComponent<MeshRenderer>().material = weapon_equipment[0];
            // Deactivating the object stops its Update and any running coroutines, which ends a
            // death sequence.
            if(gameObject.activeSelf) gameObject.SetActive(false);
        }
        if (_AIType == AIType.Air || _AIType == AIType.AirElite) {
            if (gameObject.activeSelf) gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Throws a physics copy of body[4] along arrowForward, parented to the object tagged
    /// "RecycleBin" and destroyed after 2 seconds, then hides the original. After 0.5 seconds it
    /// plays "provoke" with the anger effect, then the scold effect, 1.66 seconds each.
    /// </summary>
    public IEnumerator HelmetDestory(Vector3 arrowForward)
    {
        GameObject tempobj = Instantiate(body[4]);
        tempobj.transform.parent = GameObject.FindGameObjectWithTag("RecycleBin").transform;
        tempobj.transform.localScale = body[4].transform.localScale * 100;
        tempobj.transform.position = body[4].transform.position;
        tempobj.transform.position = body[4].transform.position;
        tempobj.AddComponent<Rigidbody>();
        tempobj.AddComponent<MeshCollider>();
        tempobj.GetComponent<MeshCollider>().convex = true;
        tempobj.GetComponent<Rigidbody>().AddForce(arrowForward * 1.5f, ForceMode.Impulse);
        // The copy must carry an AudioSource, inherited from body[4].
        tempobj.GetComponent<AudioSource>().Play();
        Destroy(tempobj, 2);
        body[4].SetActive(false);
        yield return new WaitForSeconds(0.5f);
        GetComponent<Animator>().Play("provoke");
        effects[9].Play();    
        yield return new WaitForSeconds(1.66f);
        effects[9].Stop();
        effects[10].Play();
        yield return new WaitForSeconds(1.66f);
        effects[10].Stop();
    }

    /// <summary>
    /// Needs body[2] to be non-null, because the weapon-hit effect is moved to its position.
    /// </summary>
    public void ShieldBlock()
    {
        sounds[6].Play();
        GetComponent<Animator>().Play("block");
        effects[11].transform.position = body[2].transform.position;
        effects[11].Play();
    }

    /// <summary>
    /// Spawns a copy of body[3] at body[2]'s pose and activates it, because Reset keeps body[3]
    /// inactive; body[2] stays hidden until the next Reset.
    /// </summary>
    public void ShieldDestroy(Vector3 arrowForward)
    {
        ShieldBlock();
        GameObject tempobj = Instantiate(body[3],body[2].transform.position,body[2].transform.rotation);
        tempobj.transform.parent = GameObject.FindGameObjectWithTag("RecycleBin").transform;
        tempobj.transform.localScale =new Vector3(1,1,1);
        tempobj.transform.position = body[2].transform.position;
        tempobj.transform.rotation = body[2].transform.rotation;
        tempobj.SetActive(true);
        Destroy(tempobj, 2);
        body[2].SetActive(false);
    }

    public void Init(string name, AIType Type, float value)
    {
        StartCoroutine(LaterInit(name, Type, value));
    }

    /// <summary>
    /// Waits two frames so game.monsterInfoList and the start pose are ready. If several entries
    /// share the ID, the last one wins. If none match, info keeps its default values. The scale
    /// multiplies the current localScale, which Reset divides back. For example, value
    /// 1.5 with info.HP 200 gives HP 300.
    /// </summary>
    IEnumerator LaterInit(string name, AIType type, float value)
    {
        yield return 2;
        // Any state set before Init completes is replaced by Idle here.
        CurrentState = AIState.Idle;
        foreach (GameController.MonsterInfo info in game.monsterInfoList)
        {
            if (info.ID == name)
            {
                aiProperty.info = info;
            }
        }
        aiProperty.Type = type;
        aiProperty.AICurValue = value;
        aiProperty.HP = aiProperty.info.HP * value;
        aiProperty.AttackTime = aiProperty.info.AttackTime;
        // The scale compounds if Init runs again without a Reset in between.
        transform.localScale *= value;
    }

    /// <summary>
    /// take damage 
    /// </summary>
    /// <param name="damage"></param>
    /// <param name="bulletIndex">0,1,2,3</param>
    public void TakeDamage(int damage, int bulletIndex)
    {
        // Hits on a dead enemy are ignored. An index outside 0 to 3 plays the hit effect but
        // changes nothing else; for example, an index of 5 leaves HP as it was.
        if (aiProperty.HP <= 0) return;

        // A Unity null check, because Air types leave effects[7] unset.
        if(effects[7])effects[7].Play();

        switch (bulletIndex)
        {
            case 0:
                // Runs as a coroutine because the Ground idle reaction waits 0.75 seconds before
                // going angry.
                StartCoroutine(NormalDamage(damage));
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
    }
    void Update()
    {
        switch (CurrentState)
        {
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
            default:
                break;
        }
    }

    #region Idle
    /// <summary>
    /// Within info.FieldDistance the enemy plays its alert cue and switches to Chase, but it still
    /// patrols for the rest of this frame.
    /// </summary>
    void Idle()
    {
        float distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);
        if (distanceToPlayer <= aiProperty.info.FieldDistance)
        {
            if (_AIType == AIType.Ground || _AIType == AIType.GroundElite)
            {
                sounds[2].Play();
                effects[1].Play();
            }
            if (_AIType == AIType.Air || _AIType == AIType.AirElite)
            {
                effects[0].Play();
            }
            GetComponent<Animator>().SetFloat("move", 2);
            CurrentState = AIState.Chase;
        }
        ThinkingAboutWhereToGo();
        GoToTheDestination();
    }
    #endregion

    #region GoToTheDestination
    /// <summary>
    /// When the timer expires, it picks a new interval between 1 and info.ChangeTime seconds and a
    /// new target. It branches on aiProperty.Type from Init, not on _AIType.
    /// </summary>
    void ThinkingAboutWhereToGo()
    {
        moveTime += Time.deltaTime;
        if (moveTime >= patrolTime)
        {
            moveTime = 0;
            patrolTime = Random.Range(1f, aiProperty.info.ChangeTime);
            switch (aiProperty.Type)
            {
                case AIType.Ground:
                    moveTarget = transform.position + new Vector3(Random.Range(-5, 5), 0, Random.Range(0, -5));
                    break;
                case AIType.Air:
                    // x is a world position from -10 to 10, not an offset; only z is relative to
                    // midPoint.
                    moveTarget = new Vector3(Random.Range(-10.0f, 10.0f), transform.position.y, midPoint.z + Random.Range(-30.0f, 30.0f));
                    break;
                case AIType.GroundElite:
                    // The integer Random.Range excludes its maximum, so the +1 makes the offsets
                    // run from -10 to 10 inclusive around the parent.
                    moveTarget = transform.parent.position + new Vector3(Random.Range(-10, 10 + 1), 0, Random.Range(-10, 10 + 1));
                    break;
                case AIType.AirElite:
                    break;
            }
        }
    }

    /// <summary>
    /// Turns toward the target, flattened to the enemy's own height, using Slerp with a factor of
    /// info.RoateSpeed times deltaTime. The zero-vector check avoids LookRotation on a zero
    /// direction when standing on the target. Only Air and AirElite are moved by this method.
    /// </summary>
    void GoToTheDestination()
    {
        Vector3 tempTarget = moveTarget;
        tempTarget.y = transform.position.y;
        if ((tempTarget - transform.position) != Vector3.zero)
        {
            Quaternion targetRotation = Quaternion.LookRotation(tempTarget - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, aiProperty.info.RoateSpeed * Time.deltaTime);
        }
        switch (aiProperty.Type)
        {
            case AIType.Ground:
                // Nothing
                break;
            case AIType.Air:
                if (midPoint.z - 45 < player.transform.position.z && player.transform.position.z < midPoint.z + 45)
                {
                    // The direction is normalized before y is zeroed, so a target above or below
                    // makes the horizontal speed less than info.PatrolSpeed.
                    Vector3 distance = (Vector3.Normalize(moveTarget - transform.position));
                    distance = new Vector3(distance.x, 0, distance.z);
                    transform.position += distance * aiProperty.info.PatrolSpeed * Time.deltaTime;
                }
                break;
            case AIType.GroundElite:
                break;
            case AIType.AirElite:
                if (midPoint.z - 45 < player.transform.position.z && player.transform.position.z < midPoint.z + 45)
                {
                    Vector3 distance = (Vector3.Normalize(moveTarget - transform.position));
                    distance = new Vector3(distance.x, 0, distance.z);
                    transform.position += distance * aiProperty.info.PatrolSpeed * Time.deltaTime;
                }
                break;
        }
    }
    #endregion

    #region FromIdleState
    /// <summary>
    /// Ground types show a hit on animator layer 1 and, if they were Idle, show surprise and go
    /// angry after 0.75 seconds; Air types play "injured". Both then enter UnderAttack, which turns
    /// into Alert after one second.
    /// </summary>
    IEnumerator NormalDamage(int damage) // receive damage
    {
        aiProperty.HP -= damage;
        // While the shock hides the model or the freeze holds, that handler restores the enemy and
        // checks for death itself.
        if (CurrentState == AIState.FrozenHit || (CurrentState == AIState.ElectricShock && !IselectricOver))
        {
            yield break;
        }
        if (aiProperty.HP <= 0)
        {
            CurrentState = AIState.Dead;
            if (_AIType == AIType.Ground || _AIType == AIType.GroundElite)
            {
                sounds[4].Play();
            }
            if (_AIType == AIType.Air|| _AIType == AIType.AirElite)
            {
                // For Air types sounds come from the "Audio" component order, so index 3 is not
                // the Ground "Attack" source.
                sounds[3].Play();
            }      
        }
        else
        {
            if (_AIType == AIType.Ground || _AIType == AIType.GroundElite)
            {
                GetComponent<Animator>().SetLayerWeight(1, 1);
                GetComponent<Animator>().SetTrigger("underattack");
                sounds[4].Play();
                if (CurrentState == AIState.Idle)
                {
                    effects[1].Play();
                    yield return new WaitForSeconds(0.75f);
                    // A kill, shock or freeze during the wait stands.
                    if (aiProperty.HP <= 0 || CurrentState == AIState.FrozenHit || CurrentState == AIState.ElectricShock)
                    {
                        yield break;
                    }
                    GetComponent<Animator>().Play("angry");
                }
                CurrentState = AIState.UnderAttack;
                GetComponent<Animator>().SetFloat("move", 0);
                GetComponent<Animator>().SetBool("attack", true);
            }
            if (_AIType == AIType.Air || _AIType == AIType.AirElite)
            {
                sounds[2].Play();
                GetComponent<Animator>().Play("injured");
                if (CurrentState == AIState.Idle)
                {
                    effects[0].Play();
                }
                CurrentState = AIState.UnderAttack;
                GetComponent<Animator>().SetFloat("move", 0);
                GetComponent<Animator>().SetFloat("idle_type", 2);
            }
        }
    }
    /// <summary>
    /// A killing blast only sets Dead and IsBoom; the Dead handler then plays the blast death
    /// effect.
    /// </summary>
    private void BoomDamage(int damage)
    {
        aiProperty.HP -= damage;
        if (CurrentState == AIState.FrozenHit || (CurrentState == AIState.ElectricShock && !IselectricOver))
        {
            return;
        }
        if (aiProperty.HP <= 0)
        {
            CurrentState = AIState.Dead;
            IsBoom = true;
        }
        else
        {
            if (CurrentState == AIState.Idle)
            {
                effects[1].Play();
            }
            GetComponent<Animator>().SetLayerWeight(1, 1);
            GetComponent<Animator>().SetTrigger("boom");
            CurrentState = AIState.UnderAttack;
        }
    }
    #endregion 

    #region  FromUnderAttackState
    /// <summary>
    /// Holds for one second, then hands over to Alert.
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
    #endregion

    #region FromAlertState
    /// <summary>
    /// Attacks if the player comes within info.AttackDistance before 5 seconds pass, otherwise goes
    /// back to Idle. The timer is cleared on both exits, so the two checks cannot both fire in one
    /// frame.
    /// </summary>
    void Alert()
    {
        alertTime += Time.deltaTime;
        float distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);
        if (distanceToPlayer <= aiProperty.info.AttackDistance)
        {
            alertTime = 0;
            GetComponent<Animator>().SetFloat("move", 0);
            GetComponent<Animator>().SetBool("attack", true);
            CurrentState = AIState.Attack;
        }
        if (alertTime >= 5)
        {
            GetComponent<Animator>().SetFloat("move", 0);
            GetComponent<Animator>().SetBool("attack", false);
            alertTime = 0;
            CurrentState = AIState.Idle;
        }
    }
    #endregion

    #region FromChaseState
    /// <summary>
    /// Each frame it targets the player's current position. Beyond info.FieldDistance only the move
    /// animation stops; the state stays Chase.
    /// </summary>
    void Chase()
    {
        float distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);
        if (distanceToPlayer <= aiProperty.info.AttackDistance)
        {
            if (_AIType == AIType.Ground || _AIType == AIType.GroundElite)
            {
                GetComponent<Animator>().SetFloat("move", 0);
                GetComponent<Animator>().SetBool("attack", true);
            }
            CurrentState = AIState.Attack;
        }
        if (distanceToPlayer > aiProperty.info.FieldDistance)
        {
            GetComponent<Animator>().SetFloat("move", 0);
        }
        moveTarget = player.transform.position;
        GoToTheDestination();
    }
    #endregion

    #region  FromAttackState
    /// <summary>
    /// Keeps facing the player and fires on a random interval. The first delay is 1.5 to 2 seconds;
    /// later ones run from info.AttackTime/2 to info.AttackTime, so an AttackTime of 4 gives 2 to 4
    /// seconds.
    /// </summary>
    void Attack()
    {
        float distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);
        if (distanceToPlayer > aiProperty.info.AttackDistance)
        {
            CurrentState = AIState.Chase;
            if ( _AIType == AIType.Ground || _AIType == AIType.GroundElite)
            {
                GetComponent<Animator>().SetBool("attack", false);
                GetComponent<Animator>().SetFloat("move", 2);
            }
        }
        Vector3 tempTarget = player.transform.position;
        tempTarget.y = transform.position.y;
        if ((tempTarget - transform.position) != Vector3.zero)
        {
            Quaternion targetRotation = Quaternion.LookRotation(tempTarget - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, aiProperty.info.RoateSpeed * Time.deltaTime);
        }
        if (totalTime == 0)
        {
            totalTime = Random.Range(1.5f, 2f);
        }
        attackTime += Time.deltaTime;
        if (attackTime > totalTime)
        { 
            totalTime = Random.Range(aiProperty.info.AttackTime / 2, aiProperty.info.AttackTime);
            attackTime = 0;
            StartCoroutine(Fire());
        }
    }
    /// <summary>
    /// Ground types throw 0.4 seconds after the "fire" trigger; Air types wait 1 second. HP is
    /// checked after the wait, so an enemy killed meanwhile does not shoot.
    /// </summary>
    IEnumerator Fire()
    {
        GetComponent<Animator>().SetTrigger("fire");
        if (_AIType == AIType.Ground || _AIType == AIType.GroundElite)
        {
            yield return new WaitForSeconds(0.4f);
            sounds[3].Play();
        }
        if (_AIType == AIType.Air || _AIType == AIType.AirElite)
        {
            sounds[1].Play();
            yield return new WaitForSeconds(1.0f);
        }
        if (aiProperty.HP <= 0)
        {
            yield break;
        }
        GameObject temp = Instantiate(Bullet_Pre, transform.position + transform.forward + transform.up + transform.right * 0.3f, Quaternion.identity) as GameObject;
        temp.transform.parent = GameObject.FindGameObjectWithTag("RecycleBin").transform;
        if (_AIType == AIType.Ground || _AIType == AIType.GroundElite)
        {
            // Rolls 1 to 100. A roll at or below info.Miss aims at 5.5 units above the player;
            // otherwise the shot goes 3 units to the left or right with equal chance, since
            // Random.Range(1, 3) yields 1 or 2.
            if (Random.Range(1, 101) <= aiProperty.info.Miss)
            {
                // The force is the offset to the aim point times an integer from 35 to 44, so a
                // farther target gets a harder throw.
                temp.transform.FindChild("Bullet_Axe_1").GetComponent<Rigidbody>().AddForce((player.transform.position + new Vector3(0, 5.5f, 0) - temp.transform.position) * Random.Range(35,45));
                temp.transform.LookAt(player.transform.position + new Vector3(0, 5.5f, 0));
            }
            else
            {
                int randomMiss = Random.Range(1, 3);
                if (randomMiss == 1)
                {
                    temp.transform.FindChild("Bullet_Axe_1").GetComponent<Rigidbody>().AddForce((player.transform.position + new Vector3(3, 5.5f, 0) - temp.transform.position) * Random.Range(35, 45));
                    temp.transform.LookAt(player.transform.position + new Vector3(3, 5.5f, 0));
                }
                else if (randomMiss == 2)
                {
                    temp.transform.FindChild("Bullet_Axe_1").GetComponent<Rigidbody>().AddForce((player.transform.position + new Vector3(-3, 5.5f, 0) - temp.transform.position) * Random.Range(35, 45));
                    temp.transform.LookAt(player.transform.position + new Vector3(-3, 5.5f, 0));
                }
            }
            // Bullet damage scales with AICurValue; for example, Damage {10, 20} at 1.5 gives 15
            // to 30.
            temp.transform.FindChild("Bullet_Axe_1").GetComponent<Bullet>().attack_min = aiProperty.info.Damage[0] * aiProperty.AICurValue;
            temp.transform.FindChild("Bullet_Axe_1").GetComponent<Bullet>().attack_max = aiProperty.info.Damage[1] * aiProperty.AICurValue;
        }
        if (_AIType == AIType.Air || _AIType == AIType.AirElite)
        {
            if (Random.Range(1, 101) <= aiProperty.info.Miss)
            {
                temp.GetComponent<Rigidbody>().AddForce((player.transform.position + new Vector3(0, 5.5f, 0) - temp.transform.position) * Random.Range(35, 45));
                temp.transform.LookAt(player.transform.position + new Vector3(0, 5.5f, 0));
            }
            else
            {
                int randomMiss = Random.Range(1, 3);
                if (randomMiss == 1)
                {
                    temp.GetComponent<Rigidbody>().AddForce((player.transform.position + new Vector3(3, 5.5f, 0) - temp.transform.position) * Random.Range(35, 45));
                    temp.transform.LookAt(player.transform.position + new Vector3(3, 5.5f, 0));
                }
                else if (randomMiss == 2)
                {
                    temp.GetComponent<Rigidbody>().AddForce((player.transform.position + new Vector3(-3, 5.5f, 0) - temp.transform.position) * Random.Range(35, 45));
                    temp.transform.LookAt(player.transform.position + new Vector3(-3, 5.5f, 0));
                }
            }
            
            temp.GetComponent<BulletFireball>().attack_min = aiProperty.info.Damage[0] * aiProperty.AICurValue;
            temp.GetComponent<BulletFireball>().attack_max = aiProperty.info.Damage[1] * aiProperty.AICurValue;
        }
        // The projectile is destroyed after 3 seconds whether it hits or not.
        Destroy(temp, 3);        
    }
    #endregion
    /// <summary>
    /// Runs once, because it switches to Inactive at once. Ground types sink for 3 seconds, show
    /// gold after 0.5 seconds and Reset after 3 seconds. Air types pay too, then fall in AirAiDie.
    /// </summary>
    void Dead()
    {
        if (_AIType == AIType.Ground || _AIType == AIType.GroundElite)
        {
            CurrentState = AIState.Inactive;
            GetComponent<Animator>().SetLayerWeight(1, 1);
            GetComponent<Animator>().Play("death");
            game.OnAIDie(aiProperty.info.Money);
            if (IsBoom == false)
            {
                effects[6].Play();
            }
            else
            {
                effects[5].Play();
            }
            sounds[5].Play();
            // Sinks at 0.2 units per second for 3 seconds, about 0.6 units in all.
            StartCoroutine(FallDown(0.2f, 3));
            Invoke("PlayGoldEffect", 0.5f);
            // Invoke resolves both methods by name, so renaming either one breaks the call without
            // a compile error.
            Invoke("LaterInActive", 3f);
        }
        if (_AIType == AIType.Air || _AIType == AIType.AirElite)
        {
            CurrentState = AIState.Inactive;
            game.OnAIDie(aiProperty.info.Money);
            StartCoroutine(AirAiDie());
        }
    }
    /// <summary>
    /// Plays the air death animation and, after 0.267 seconds, falls at 10 units per second for 5
    /// seconds, about 50 units, then calls Reset.
    /// </summary>
    IEnumerator AirAiDie()
    {
        GetComponent<Animator>().Play("death_air");
        yield return new WaitForSeconds(0.267f);
        StartCoroutine(FallDown(10.0f, 5.0f));
        yield return new WaitForSeconds(5);
        Reset();
    }
    private void PlayGoldEffect()
    {
        IsBoom = false;
        effects[4].Play();
    }
    /// <summary>
    /// Each step waits one frame before moving; it stops once the elapsed time reaches _time.
    /// </summary>
    IEnumerator FallDown(float speed, float _time)
    {
        float time = 0;
        while (true)
        {
            yield return 1;
            time += Time.deltaTime;
            if (time >= _time)
            {
                break;
            }
            transform.position -= new Vector3(0, speed * Time.deltaTime, 0);
        }
    }

    #region 
    /// <summary>
    /// For Ground types effects[0] is V_Headshot; for Air types it is V_Exclamation.
    /// </summary>
    public void PlayHeadShotEffect()
    {
        effects[0].Play();
    }

    void LaterInActive()
    {
        Reset();
    }

    #endregion
    /// <summary>
    /// Each hit restarts the shock timer and hides the model. HP may drop to zero here without a
    /// state change; ElectricShock resolves death when the model returns.
    /// </summary>
    void ElectricDamage(int damage)//ElectricShock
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
        // Avoids restarting the sound and the lightning effect on repeated hits while it is still
        // playing.
        if (!effects[3].isPlaying)
        {
            sounds[8].Play();
            effects[3].Play();
        }                  
    }
    /// <summary>
    /// From 0 to 2.2 seconds the model is hidden; at 2.2 seconds it reappears dizzy, or the enemy
    /// dies if HP is gone; at 3.2 seconds the dizzy effect ends and the saved state resumes.
    /// </summary>
    void ElectricShock()
    {
        electricTime += Time.deltaTime;
        if (electricTime >= 3.2)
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
        else if (electricTime >= 2.2 && IselectricOver != true)
        {
            IselectricOver = true;
            effects[3].Stop();
            model.SetActive(true);
            sounds[8].Stop();
            if (aiProperty.HP <= 0)
            {
                CurrentState = AIState.Dead;
                electricTime = 0;
            }
            else
            {
                sounds[9].Play();
                effects[8].Play();
                GetComponent<Animator>().Play("dizzy");
            }
        }
    }

    /// <summary>
    /// Each hit restarts the freeze timer, swaps every body part to the frozen materials and stops
    /// the animator; FrozenHit handles the thaw and death.
    /// </summary>
    void FrozenDamage(int damage)//FrozenHit
    {
        if (CurrentState != AIState.FrozenHit)
        {
            preState = CurrentState;
        }
        frozenTime = 0;
        CurrentState = AIState.FrozenHit;
        body[0].GetComponent<MeshRenderer>().material = weapon_equipment[1];
        body[1].GetComponent<SkinnedMeshRenderer>().material = Axeman[1];
        if (body[2])
        body[2].GetComponent<MeshRenderer>().material = weapon_equipment[1];
        if (body[3])
        {
            foreach (MeshRenderer s in body[3].GetComponentsInChildren<MeshRenderer>())
                s.material = weapon_equipment[1];
        }
        if (body[4])
        body[4].GetComponent<MeshRenderer>().material = weapon_equipment[1];
        // Plays the freeze sound now and the breaking sound half a second later.
        StartCoroutine(PlayFronzeSound());
        effects[2].Play();
        aiProperty.HP -= damage;
        GetComponent<Animator>().speed = 0;
    }
    IEnumerator PlayFronzeSound()
    {
        sounds[0].Play();
        yield return new WaitForSeconds(0.5f);
        sounds[1].Play();
    }
    /// <summary>
    /// After 0.5 seconds the animation runs slowly and a killing hit resolves to Dead. frozenTime
    /// is cleared at 2.5 seconds and by each frozen hit.
    /// </summary>
    void FrozenHit()
    {
        frozenTime += Time.deltaTime;
        if (frozenTime >= 0.5f)
        {
            GetComponent<Animator>().speed = 0.4f;
            if (aiProperty.HP <= 0)
            {
                CurrentState = AIState.Dead;
            }
        }
        // A dead enemy never thaws here; it leaves through the Dead state set above, and Reset
        // restores its look.
        if (frozenTime >= 2.5f && aiProperty.HP > 0)
        {            
            frozenTime = 0;
            GetComponent<Animator>().speed = 1f;
            body[0].GetComponent<MeshRenderer>().material = weapon_equipment[0];
            body[1].GetComponent<SkinnedMeshRenderer>().material = Axeman[0];
            if (body[2])
                body[2].GetComponent<MeshRenderer>().material = weapon_equipment[0];
            if (body[3])
            {
                foreach (MeshRenderer s in body[3].GetComponentsInChildren<MeshRenderer>())
                    s.material = weapon_equipment[0];
            }
            if (body[4])
            body[4].GetComponent<MeshRenderer>().material = weapon_equipment[0];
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
    /// Can read zero or below after a killing hit, before Dead has run.
    /// </summary>
    public float GetHp()
    {
        return aiProperty.HP;
    }

    /// <summary>
    /// These use the Ground sound indices: "Shield", "Helmet" and "Attack".
    /// </summary>
    public void PlayShieldSounds() { sounds[6].Play(); }
    public void PlayHelmetSounds() { sounds[7].Play(); }
    public void PlayNormalSounds() { sounds[3].Play(); }
}
