/*
 * Runs an enemy archer as a state machine that is stepped once per frame. Update first follows the
 * game's pause state, then runs the handler for CurrentState. The two AIDamage colliders send hits
 * to TakeDamage. For ordinary bullets, helmet and shield charges can absorb a hit first. Otherwise
 * each bullet kind lowers HP and either moves the archer to UnderAttack or hands control to the
 * shock or freeze handler, which saves the earlier state in preState. Attack fires timed arrows
 * and, between shots, patrols between TargetA and TargetB, jumping at Jump/Fall triggers. Dead
 * pays out money and plays effects, and after a delay Reset deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArcherAiElite : MonoBehaviour
{
    /// <summary>
    /// Update does nothing for Inactive and Pause. Pause is entered only through Pause(), which
    /// keeps the interrupted state in stateBeforePause.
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
    }


    /// <summary>
    /// Per-spawn stats. LaterInit copies info from the game's list by ID, then scales HP by the
    /// spawn value and keeps that value in AICurValue to scale arrow damage.
    /// </summary>
    private class AIProperty
    {
        public float AICurValue;
        public float HP;
        public float AttackTime;
        public GameController.MonsterInfo info = new GameController.MonsterInfo();
    }

    /// <summary>
    /// Stays Inactive until LaterInit sets Idle, so a spawned archer does nothing for its first
    /// frames. Dead sets it back to Inactive.
    /// </summary>
    public AIState CurrentState = AIState.Inactive;
    private bool Elite;
    private GameController game;
    private GameObject player;
    private List<ParticleSystem> effects;
    private List<AudioSource> sounds;
    private GameObject model;
    public GameObject movep;

    private Vector3 midPoint;

    /// <summary>
    /// True until the first shot. While it is true, Attack keeps turning toward the player instead
    /// of patrolling between shots.
    /// </summary>
    bool IsFirst = true;
    bool IsAngry = false;
    /// <summary>
    /// The state to return to when a shock or freeze ends; Idle returns as Alert instead. It is
    /// saved only on entry, so repeated shocks or freezes keep the first one.
    /// </summary>
    AIState preState;

    AIProperty aiProperty = new AIProperty();
    /// <summary>
    /// Index 0 is the HandShot collider and index 1 is the BodyShot collider; both report hits to
    /// TakeDamage.
    /// </summary>
    AIDamage[] m_damages = new AIDamage[2];

    /// <summary>
    /// These flags give the charges that LaterInit grants: 2 for the body and 1 for the head.
    /// </summary>
    [SerializeField] private bool isBodyEquipment;
    [SerializeField] private bool isHeadEquipment;

    /// <summary>
    /// Remaining armour charges. At 0, hits to that zone go straight to damage.
    /// </summary>
    private int hitTimesHead = 0;
    private int hitTimesBody = 0;
    /// <summary>
    /// Read only by the V key hit in Update.
    /// </summary>
    [SerializeField] private int bulletIndex;

    /// <summary>
    /// Patrol endpoints. LaterInit reads them from the move object's A and B children, but only for
    /// elite spawns.
    /// </summary>
    public Vector3 TargetA;
    public Vector3 TargetB;

    AIState stateBeforePause;
    JumpComponent jump;
    /// <summary>
    /// True from entering a Jump/Fall trigger until 0.2 s after landing. While set, it blocks
    /// patrol steps, firing and new jumps.
    /// </summary>
    public bool isJump;
    /// <summary>
    /// Chooses the patrol target. It also gates the triggers: Jump triggers act only while heading
    /// to A, Fall triggers only while heading to B.
    /// </summary>
    public bool isMoveToA;

    void Start()
    {
        game = GameController.GetInstacne();
        player = game.GetCurrentPlayer().gameObject;
        model = transform.Find("Model").gameObject;
        jump = GetComponent<JumpComponent>();
        isMoveToA = true;

        // Requires children named Effects, AudioAi and Collider (with HandShot and BodyShot); a
        // missing one throws here.
        GroundAIRes();
    }

    void GroundAIRes()
    {
        effects = new List<ParticleSystem>();
        // List order follows child order. Every numeric effects[] and sounds[] index in this class
        // depends on it, so reordering children changes which effect or sound plays.
        for (int i = transform.Find("Effects").childCount, k = 0; k < i; k++)
        {
            effects.Add(transform.Find("Effects").GetChild(k).GetComponent<ParticleSystem>());
        }
        sounds = new List<AudioSource>();
        for (int i = transform.Find("AudioAi").childCount, k = 0; k < i; k++)
        {
            sounds.Add(transform.Find("AudioAi").GetChild(k).GetComponent<AudioSource>());
        }
        m_damages[0] = transform.Find("Collider").Find("HandShot").gameObject.GetComponent<AIDamage>();
        m_damages[1] = transform.Find("Collider").Find("BodyShot").gameObject.GetComponent<AIDamage>();
        // Both colliders feed the same handler; the zone argument tells the head apart from the
        // body.
        m_damages[0].TakeDmg += TakeDamage;
        m_damages[1].TakeDmg += TakeDamage;
    }

    public void SetMovementArea(Vector3 _midPoint) { StartCoroutine(SetMovementAreaNF(_midPoint)); }
    IEnumerator SetMovementAreaNF(Vector3 _midPoint)
    {
        // Yielding any plain value waits one frame before midPoint is stored.
        yield return 1;
        midPoint = _midPoint;
    }

    /// <summary>
    /// Returns the archer to its pooled state: full HP, armour layer off, shield and helmet shown,
    /// broken shield hidden, model shown and freeze undone, then deactivated.
    /// </summary>
    public void Reset()
    {
        IsFirst = true;
        isMoveToA = true;
        IsAngry = false;
        aiProperty.HP = 1000f;
        // Turns off animator layer 1, which the damage handlers raise to 1. CurrentState is
        // already Inactive from Dead, and the armour charges are refilled by the next LaterInit.
        GetComponent<Animator>().SetLayerWeight(1, 0);
        if (body[2])
            body[2].SetActive(true);
        if (body[3])
            body[3].SetActive(false);
        if (body[4])
            body[4].SetActive(true);
        // Together with speed 1, this clears any freeze still in progress.
        frozenTime = 0;
        GetComponent<Animator>().speed = 1;
        model.SetActive(true);
        // Material index 0 is the normal look; FrozenDamage swaps in index 1.
        body[0].GetComponent<SkinnedMeshRenderer>().material = weapon_equipment[0];
        body[1].GetComponent<SkinnedMeshRenderer>().material = Axeman[0];
        body[2].GetComponent<SkinnedMeshRenderer>().material = weapon_equipment[0];
        body[3].GetComponent<MeshRenderer>().material = weapon_equipment[0];
        if (body[4])
            body[4].GetComponent<MeshRenderer>().material = weapon_equipment[0];
        
        if (gameObject.activeSelf) gameObject.SetActive(false);
    }

    /// <summary>
    /// Drops a physics copy of the helmet under RecycleBin, pushes it along the arrow, and removes
    /// it after 2 s. After 0.5 s the archer plays provoke and becomes angry, followed by a second
    /// effect 1.66 s later.
    /// </summary>
    public IEnumerator HelmetDestory(Vector3 arrowForward)
    {
        GameObject tempobj = Instantiate(body[4]);
        tempobj.transform.parent = GameObject.FindGameObjectWithTag("RecycleBin").transform;
        tempobj.transform.localScale = Vector3.one;
        tempobj.transform.position = body[4].transform.position;
        tempobj.transform.position = body[4].transform.position;
        tempobj.AddComponent<Rigidbody>();
        tempobj.AddComponent<MeshCollider>();
        // Unity needs a convex MeshCollider on a non-kinematic Rigidbody for the copy to collide.
        tempobj.GetComponent<MeshCollider>().convex = true;
        tempobj.GetComponent<Rigidbody>().AddForce(arrowForward * 1.5f, ForceMode.Impulse);
        // The copy uses the AudioSource carried by the helmet object.
        tempobj.GetComponent<AudioSource>().Play();
        Destroy(tempobj, 2.0f);
        body[4].SetActive(false);
        yield return new WaitForSeconds(0.5f);

        GetComponent<Animator>().Play("provoke");
        StartCoroutine(PlayEffect(9, 2));
        IsAngry = true;
        yield return new WaitForSeconds(1.66f);
        StartCoroutine(PlayEffect(10, 2));
        yield return new WaitForSeconds(1.66f);
    }

    public void ShieldBlock()
    {
        sounds[6].Play();
        GetComponent<Animator>().Play("block");
        // Effect 11 is moved to the shield before it is shown, so it appears where the arrow
        // struck.
        effects[11].transform.position = body[2].transform.position;
        StartCoroutine(PlayEffect(11, 2));
    }

    public void ShieldDestroy(Vector3 arrowForward)
    {
        ShieldBlock();
        // body[3] is kept inactive (see Reset), so the copy starts inactive and is switched on
        // below.
        GameObject temp = Instantiate(body[3], body[2].transform.position, body[2].transform.rotation);
        temp.transform.parent = GameObject.FindGameObjectWithTag("RecycleBin").transform;
        temp.transform.localScale = new Vector3(1, 1, 1);
        temp.transform.position = body[2].transform.position;
        temp.transform.rotation = body[2].transform.rotation;
        temp.SetActive(true);
        Destroy(temp, 2.0f);
        body[2].SetActive(false);
    }

    public void Init(string name, float value, bool IsElite, GameObject move)
    {
        StartCoroutine(LaterInit(name, value,IsElite, move));
        Debug.Log("jingyinggongjianshou");
    }

    /// <summary>
    /// Places the archer 2 units above the spawn object, waits one frame, then fills armour charges
    /// and stats and sets Idle.
    /// </summary>
    IEnumerator LaterInit(string name, float value, bool IsElite, GameObject move)
    {
        transform.position = move.transform.position + new Vector3(0, 2, 0);
        yield return 2;
        if (isBodyEquipment)
            hitTimesBody = 2;
        if (isHeadEquipment)
            hitTimesHead = 1;
        Elite = IsElite;
        CurValue = value;
        CurrentState = AIState.Idle;

        // The last entry whose ID matches wins. With no match, the default MonsterInfo stays.
        foreach (GameController.MonsterInfo info in game.monsterInfoList)
        {
            if (info.ID == name)
                aiProperty.info = info;
        }

        aiProperty.AICurValue = value;
        // For example, info.HP 200 with value 1.5 gives 300 HP. CurValue holds the same value for
        // the money reward in Dead.
        aiProperty.HP = aiProperty.info.HP*value;
        aiProperty.AttackTime = aiProperty.info.AttackTime;
        if (Elite)
        {
            if (move != null)
            {
                TargetA = move.transform.FindChild("A").gameObject.transform.position;
                TargetB = move.transform.FindChild("B").gameObject.transform.position;
            }
        }
    }
    /// <summary>
    /// Returns true when a charge absorbs the hit. The head has one charge, so the first headshot
    /// breaks the helmet. The body starts at 2: the first hit drops it to 1 and blocks, the second
    /// drops it to 0 and breaks the shield, and the third goes through. SHIELD never blocks.
    /// </summary>
    bool EquipmentBlock(ShootType zone, Vector3 forward)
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
                break;
            case ShootType.SHIELD:
                break;
            default:
                break;
        }
        return false;

    }
    /// <summary>
    /// Returns true only when armour absorbed the hit. Damaging or ignored hits return false. Hits
    /// are ignored when HP is already 0 or below, or while paused.
    /// </summary>
    public bool TakeDamage(int damage, int bulletIndex , Vector3 forward, ShootType zone)
    {
        if (aiProperty.HP <= 0 || CurrentState == AIState.Pause)
            return false;
        // Only normal bullets (index 0) meet armour or get the headshot bonus; for example, 5
        // damage to an unarmoured head becomes 500.
        if (bulletIndex == 0)
        {
            if (EquipmentBlock(zone, forward))
            {
                if (CurrentState == AIState.Idle)
                {
                    StartCoroutine(PlayEffect(1, 2));
                }
                // A shock or freeze keeps its state, as in NormalDamage.
                if (CurrentState != AIState.FrozenHit && (CurrentState != AIState.ElectricShock || IselectricOver))
                    CurrentState = AIState.UnderAttack;
                GetComponent<Animator>().SetFloat("move", 0);
                GetComponent<Animator>().SetBool("attack", true);

                return true;
            }
            else if (zone == ShootType.HEAD)
            {
                StartCoroutine(PlayEffect(0, 2));
                damage *= 100;
            }
        }
        if(effects[7])
            StartCoroutine(PlayEffect(7, 2));
        // 0 is normal, 1 is boom, 2 is electric and 3 is frozen. Any other index plays effect 7
        // but deals no damage.
        switch (bulletIndex)
        {
            case 0:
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
            default:
                break;
        }
        return false;
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.V))
        {
            // Pressing V applies a 1-damage head hit using the serialized bulletIndex.
            TakeDamage(1, bulletIndex, Vector3.zero,ShootType.HEAD);
        }

        // The pause check runs before the dispatch below, so a paused archer runs no state logic
        // in that frame.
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
            {
                Resume();
            }
        }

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
            case AIState.Pause:
                break;
            default:
                break;
        }
    }

    public void Pause()
    {
        // Update calls this only while the archer is not paused, so stateBeforePause never records
        // Pause from there.
        GetComponent<Animator>().speed = 0;
        stateBeforePause = CurrentState;
        CurrentState = AIState.Pause;
    }

    public void Resume()
    {
        // A freeze still in its first 2 seconds keeps the animator stopped.
        GetComponent<Animator>().speed = stateBeforePause == AIState.FrozenHit && frozenTime < 2f ? 0 : 1;
        CurrentState = stateBeforePause;
    }

    /// <summary>
    /// Both timers are reset to 0 when their state is left.
    /// </summary>
    float underAttackTime = 0;
    float alertTime = 0;
    void Idle()
    {
        float distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);
        // Within FieldDistance the archer moves to Chase. Chase itself does not move it; it waits
        // for AttackDistance.
        if (distanceToPlayer <= aiProperty.info.FieldDistance)
        {
            sounds[2].Play();
            StartCoroutine(PlayEffect(1, 2));
            GetComponent<Animator>().SetFloat("move", 0);
            CurrentState = AIState.Chase;
        }
    }

    void GoToTheDestination()
    {
        GetComponent<Animator>().SetFloat("move", 1);
        if (isMoveToA)
        {
            MoveToA();
        }
        else
        {
            MoveToB();
        }
    }

    /// <summary>
    /// Arriving at A sets isMoveToA to false, so the patrol turns toward B; arriving at B sets it
    /// back to true.
    /// </summary>
    void MoveToA()
    {
        if (isJump) return;
        MoveTo(TargetA, false);
    }

    void MoveToB()
    {
        if (isJump) return;
        MoveTo(TargetB, true);
    }

    /// <summary>
    /// Levels the target to this height; within 0.2 units of it sets isMoveToA to next, else turns
    /// to it and steps toward it at PatrolSpeed.
    /// </summary>
    void MoveTo(Vector3 _targetPos, bool next)
    {
        _targetPos.y = transform.position.y;
        if (Vector3.Distance(transform.position, _targetPos) < 0.2f)
        {
            isMoveToA = next;
            return;
        }
        transform.LookAt(_targetPos);
        transform.position = Vector3.MoveTowards(transform.position, _targetPos, aiProperty.info.PatrolSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Coroutine because a first hit while Idle waits 0.75 seconds before the angry animation; the
    /// state becomes UnderAttack only after that wait, unless the archer died, was shocked or was
    /// frozen meanwhile.
    /// </summary>
    IEnumerator NormalDamage(int damage)
    {
        // HP drops before the state check, so hits taken during a shock or freeze still count.
        aiProperty.HP -= damage;
        // While the shock hides the model or the freeze holds, that handler restores the archer and
        // checks for death itself.
        if (CurrentState == AIState.FrozenHit || (CurrentState == AIState.ElectricShock && !IselectricOver))
        {
            yield break;
        }
        if (aiProperty.HP <= 0)
        {
            CurrentState = AIState.Dead;
            sounds[4].Play();
        }
        else
        {
            // Layer 1 carries the hit pose; Reset sets it back to 0.
            GetComponent<Animator>().SetLayerWeight(1, 1);
            GetComponent<Animator>().SetTrigger("underattack");
            sounds[4].Play();
            if (CurrentState == AIState.Idle)
            {
                if (aiProperty.HP > 0)
                {
                    StartCoroutine(PlayEffect(1, 2));
                    yield return new WaitForSeconds(0.75f);
                    // Rechecks after the wait, since a later hit may have killed, shocked or
                    // frozen the archer meanwhile.
                    if (aiProperty.HP <= 0 || CurrentState == AIState.FrozenHit || (CurrentState == AIState.ElectricShock && !IselectricOver))
                    {
                        yield break;
                    }

                    GetComponent<Animator>().Play("angry");
                    sounds[10].Play();
                }
            }
            CurrentState = AIState.UnderAttack;
            GetComponent<Animator>().SetFloat("move", 0);
            GetComponent<Animator>().SetBool("attack", true);
        }
    }

    /// <summary>
    /// Boom hits skip armour and the Idle delay, and go to UnderAttack in the same frame.
    /// </summary>
    void BoomDamage(int damage)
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
                StartCoroutine(PlayEffect(1, 2));
            }
            GetComponent<Animator>().SetLayerWeight(1, 1);
            GetComponent<Animator>().SetTrigger("boom");
            StartCoroutine(PlayDizzy());
            CurrentState = AIState.UnderAttack;
        }
    }


    /// <summary>
    /// Shows effect 8 from 0.3 s to 1.1 s and stops sound 9 at 1.7 s.
    /// </summary>
    IEnumerator PlayDizzy()
    {
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(PlayEffect(8, 0.8f));
        sounds[9].Play();

        yield return new WaitForSeconds(0.8f);

        yield return new WaitForSeconds(0.6f);
        sounds[9].Stop();
    }

    void UnderAttack()
    {
        // Lasts 1 s of unpaused frames (at 60 fps, about 60 frames), then moves to Alert.
        underAttackTime += Time.deltaTime;
        if (underAttackTime >= 1.0f)
        {
            underAttackTime = 0;
            CurrentState = AIState.Alert;
        }
    }
    void Alert()
    {
        alertTime += Time.deltaTime;
        var distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);
        // Resetting alertTime on entering Attack keeps the 5 s check below from also firing in the
        // same frame.
        if (distanceToPlayer <= aiProperty.info.AttackDistance)
        {
            alertTime = 0;
            GetComponent<Animator>().SetFloat("move", 0);
            GetComponent<Animator>().SetBool("attack", true);
            CurrentState = AIState.Attack;
        }
        if (alertTime >= 5.0f)
        {
            GetComponent<Animator>().SetFloat("move", 0);
            GetComponent<Animator>().SetBool("attack", false);
            alertTime = 0;
            CurrentState = AIState.Idle;
        }
    }

    void Chase()
    {
        var distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);
        if (distanceToPlayer <= aiProperty.info.AttackDistance)
        {
            GetComponent<Animator>().SetFloat("move", 0);
            GetComponent<Animator>().SetBool("attack", true);
            CurrentState = AIState.Attack;
        }
        if (distanceToPlayer > aiProperty.info.FieldDistance)
        {
            GetComponent<Animator>().SetFloat("move", 0);
        }
    }

    float patroltime = 0;
    float waittime = 0;
    /// <summary>
    /// Shots come every AttackTime seconds, except while jumping. With AttackTime 3, the archer
    /// fires and then stands for 1 s. After that it patrols until the next shot, provided it has
    /// fired at least once. Before its first shot it keeps turning toward the player.
    /// </summary>
    void Attack()
    {
        var distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);
        // The rest of this frame still runs after switching to Chase, so a shot due now is still
        // fired.
        if (distanceToPlayer > aiProperty.info.AttackDistance)
        {
            CurrentState = AIState.Chase;
            GetComponent<Animator>().SetBool("attack", false);
            GetComponent<Animator>().SetFloat("move", 2);
        }

        patroltime += Time.deltaTime;

        if (patroltime >= aiProperty.info.AttackTime && !isJump)
        {
            Vector3 direction = player.transform.position;
            direction.y = this.transform.position.y;
            // Skipped when the player is straight above or below, because a zero vector has no
            // direction to face.
            if (direction - transform.position != Vector3.zero)
            {
                Quaternion targetRotation = Quaternion.LookRotation(direction - transform.position);

                // One Slerp step per shot, so the archer turns only partly toward the player.
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, aiProperty.info.RoateSpeed * Time.deltaTime);
            }
            patroltime = 0;
            waittime = 0;
            IsFirst = false;
            StartCoroutine(Fire());
            GetComponent<Animator>().SetFloat("move", 0);
            GetComponent<Animator>().SetBool("attack", true);
        }
        else
        {
            waittime += Time.deltaTime;
            if (waittime >= 1.0f && !IsFirst)
            {
                GetComponent<Animator>().SetBool("attack", false);
                GetComponent<Animator>().SetFloat("move", 1);
                GoToTheDestination();
            }
            else if (IsFirst)
            {
                Vector3 direction = player.transform.position;
                direction.y = this.transform.position.y;
                if (direction - transform.position != Vector3.zero)
                {
                    Quaternion targetRotation = Quaternion.LookRotation(direction - transform.position);

                    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, aiProperty.info.RoateSpeed * Time.deltaTime);
                }

            }
        }
    }

    void PlayAttackAnim()
    {
        // attack_dir is 0 when the archer is at or below the player's height and 1 when it is
        // above.
        if (transform.position.y <= player.transform.position.y)
        {
            GetComponent<Animator>().SetFloat("attack_dir", 0);
        }
        else
        {
            GetComponent<Animator>().SetFloat("attack_dir", 1);
        }
    }

    [SerializeField] Object Bullet_Pre;
    [SerializeField] private Transform Weapon_Pos;
    IEnumerator Fire()
    {
        GetComponent<Animator>().SetTrigger("fire");
        PlayAttackAnim();
        sounds[12].Play();
        yield return new WaitForSeconds(0.5f);
        // An archer that dies during the 0.5 s draw fires no arrow.
        if (aiProperty.HP <= 0)
        {
            yield break;
        }

        GameObject temp = (GameObject)Instantiate(Bullet_Pre, Weapon_Pos.position, Quaternion.identity);
        temp.transform.parent = GameObject.FindGameObjectWithTag("RecycleBin").transform;

        // Range(1, 101) rolls 1 to 100, so Miss is the percent chance of aiming at 5.5 above the
        // player. For example, Miss 30 aims there on rolls 1 to 30. Otherwise the aim shifts 3
        // units along x to one side or the other.
        if (UnityEngine.Random.Range(1, 101) <= aiProperty.info.Miss)
        {
            // The integer Range(35, 45) gives a force factor from 35 to 44.
            temp.GetComponent<Rigidbody>().AddForce((player.transform.position - temp.transform.position + new Vector3(0, 5.5f, 0)) * UnityEngine.Random.Range(35, 45));
            temp.transform.LookAt(player.transform.position + new Vector3(0, 5.5f, 0));
        }
        else
        {
            var num = UnityEngine.Random.Range(1, 3);
            if (num == 1)
            {
                temp.GetComponent<Rigidbody>().AddForce((player.transform.position - temp.transform.position
                    + new Vector3(3, 5.5f, 0)) * UnityEngine.Random.Range(35, 45));
                temp.transform.LookAt(player.transform.position + new Vector3(3, 5.5f, 0));
            }
            else if (num == 2)
            {
                temp.GetComponent<Rigidbody>().AddForce((player.transform.position - temp.transform.position
                    + new Vector3(-3, 5.5f, 0)) * UnityEngine.Random.Range(35, 45));
                temp.transform.LookAt(player.transform.position + new Vector3(-3, 5.5f, 0));
            }
        }
        // Damage bounds scale with the spawn value; for example, Damage {10, 20} at value 2 gives
        // 20 to 40.
        temp.GetComponent<BulletFireball>().attack_min = aiProperty.info.Damage[0] * aiProperty.AICurValue;
        temp.GetComponent<BulletFireball>().attack_max = aiProperty.info.Damage[1] * aiProperty.AICurValue;

        Destroy(temp, 3.0f);
    }


    /// <summary>
    /// Index 0 holds the normal materials and index 1 the frozen ones.
    /// </summary>
    [SerializeField] Material[] Axeman;
    [SerializeField] Material[] weapon_equipment;
    /// <summary>
    /// Chooses fall_death and a 0.9 s despawn. PlayGoldEffect clears it after each death.
    /// </summary>
    public bool IsJianTa;
    float CurValue;
    /// <summary>
    /// Index 2 is the shield, 3 the broken shield and 4 the helmet. Indexes 0 and 1 are skinned
    /// meshes that only get material swaps.
    /// </summary>
    [SerializeField] GameObject[] body;
    void Dead()
    {
        // Setting Inactive first makes this run only once per death.
        CurrentState = AIState.Inactive;
        GetComponent<Animator>().SetLayerWeight(1, 1);
        if (!IsJianTa)
        {
            GetComponent<Animator>().Play("death");
            // The archer sinks 0.2 units per second for 3 s (about 0.6 units) before Reset at 3 s.
            StartCoroutine(FallDown(0.2f, 3));
            StartCoroutine(LaterInActive());
        }
        else
        {
            GetComponent<Animator>().Play("fall_death");
            StartCoroutine(LaterInActive(0.9f));
        }
        // The reward is truncated to an int; for example, Money 10 at value 1.5 gives 15.
        game.OnAIDie((int)(aiProperty.info.Money * CurValue));
        StartCoroutine(PlayEffect(6, 2));
        sounds[5].Play();
        StartCoroutine(PlayGoldEffect());
    }


    IEnumerator PlayGoldEffect()
    {
        yield return new WaitForSeconds(0.5f);
        IsJianTa = false;
        StartCoroutine(PlayEffect(4, 2));
        sounds[11].Play();
    }

    IEnumerator LaterInActive(float waittime)
    {
        yield return new WaitForSeconds(waittime);
        Reset();
    }

    IEnumerator LaterInActive()
    {
        yield return new WaitForSeconds(3);
        Reset();
    }
    IEnumerator FallDown(float speed, float _time)
    {
        float time = 0;
        while (true)
        {
            // Each step waits one frame, then moves the archer down by speed times the frame time
            // until _time has passed.
            yield return 1;
            time += Time.deltaTime;
            if (time >= _time)
            {
                break;
            }
            transform.position -= new Vector3(0, speed * Time.deltaTime, 0);
        }
    }

    public void PlayHeadShotEffect()
    {
        StartCoroutine(PlayEffect(0, 2));
    }

    void ElectricDamage(int damage)
    {
        // Each electric hit restarts the 2.2 s hidden phase and hides the model. IselectricOver
        // being false tells the damage handlers to defer to ElectricShock.
        IselectricOver = false;
        electricTime = 0;
        if (CurrentState != AIState.ElectricShock)
        {
            preState = CurrentState;
        }

        CurrentState = AIState.ElectricShock;
        aiProperty.HP -= damage;
        model.SetActive(false);

        // Effect 3 and its sound start only if the shock effect is not already playing.
        if (!effects[3].isPlaying)
        {
            sounds[8].Play();
            StartCoroutine(PlayEffect(3, 2));
        }
    }
    bool IselectricOver = true;
    float electricTime = 0;
    /// <summary>
    /// At 2.2 s the model returns, and the archer either dies or plays dizzy. At 3.2 s it returns
    /// to preState, with Idle becoming Alert.
    /// </summary>
    void ElectricShock()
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
                electricTime = 0;
            }
            else
            {
                sounds[9].Play();
                StartCoroutine(PlayEffect(8, 4));
                GetComponent<Animator>().Play("dizzy");
            }
        }
    }

    /// <summary>
    /// Each frozen hit restarts the 4 s freeze and swaps in the frozen materials. HP is lowered
    /// without a death check; FrozenHit checks it at 2 s.
    /// </summary>
    void FrozenDamage(int damage)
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
            body[4].GetComponent<MeshRenderer>().material = weapon_equipment[1];

        StartCoroutine(PlayFronzeSound());
        StartCoroutine(PlayEffect(2, 2));

        aiProperty.HP -= damage;

        GetComponent<Animator>().speed = 0;
    }

    IEnumerator PlayFronzeSound()
    {
        sounds[0].Play();
        yield return new WaitForSeconds(0.5f);
        sounds[1].Play();
    }
    float frozenTime = 0;
    /// <summary>
    /// At 2 s the animator resumes at 0.4 speed and a dead archer goes to Dead. At 4 s a living
    /// archer gets its normal materials back and returns to preState, with Idle becoming Alert.
    /// </summary>
    void FrozenHit()
    {
        frozenTime += Time.deltaTime;
        if (frozenTime >= 2f)
        {
            GetComponent<Animator>().speed = 0.4f;
            if (aiProperty.HP <= 0)
                CurrentState = AIState.Dead;
        }

        if (frozenTime >= 4f && aiProperty.HP > 0)
        {
            frozenTime = 0;

            GetComponent<Animator>().speed = 1;

            body[0].GetComponent<SkinnedMeshRenderer>().material = weapon_equipment[0];
            body[1].GetComponent<SkinnedMeshRenderer>().material = Axeman[0];
            body[2].GetComponent<SkinnedMeshRenderer>().material = weapon_equipment[0];
            body[3].GetComponent<MeshRenderer>().material = weapon_equipment[0];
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

    void OnTriggerStay(Collider other)
    {
        // Gravity stays off during the scripted jump to JumpInfo's target over its time. JumpEnd
        // turns gravity back on.
        if (other.name == "Jump" && isMoveToA && !isJump)
        {
            GetComponent<Animator>().Play("jump");
            GetComponent<Rigidbody>().useGravity = false;
            isJump = true;
            JumpInfo temp = other.GetComponent<JumpInfo>();
            jump.Jump(JumpEnd, temp.jumpTo.transform.position, temp.jumpTime);

        }
        if (other.name == "Fall" && !isMoveToA && !isJump)
        {
            GetComponent<Animator>().Play("jump");
            GetComponent<Rigidbody>().useGravity = false;
            isJump = true;
            JumpInfo temp = other.GetComponent<JumpInfo>();
            jump.Jump(JumpEnd, temp.jumpTo.transform.position, temp.jumpTime);
        }
    }

    IEnumerator WaitTime(float time)
    {
        yield return new WaitForSeconds(time);
        isJump = false;
    }

    void JumpEnd()
    {
        GetComponent<Rigidbody>().useGravity = true;
        // isJump stays set for 0.2 s after landing, so a trigger still overlapped on arrival does
        // not start another jump at once.
        StartCoroutine(WaitTime(0.2f));
    }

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
    /// Shows the effect child for time seconds, then hides it. If calls on one index overlap, the
    /// first to finish hides it.
    /// </summary>
    IEnumerator PlayEffect(int index, float time)
    {
        effects[index].transform.gameObject.SetActive(true);
        yield return new WaitForSeconds(time);
        effects[index].transform.gameObject.SetActive(false);
        StopCoroutine(PlayEffect(index, time));
    }
}
