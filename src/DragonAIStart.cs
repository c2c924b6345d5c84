/*
 * Drives a flying dragon enemy as a state machine. Update runs one handler per frame, chosen by
 * CurrentState. Damage arriving through the body part's TakeDmg event moves it into hurt, shocked,
 * frozen or dead states. Effects and sounds are gathered from the Effects and Audio children in
 * child order, and the handlers play them by index, so that order must match the numbers used
 * here. Setup finishes a frame after Start through a coroutine that sets HP and switches to Idle.
 * In Attack it circles the player and spawns projectiles carrying a damage range; on death it
 * sinks, plays effects and deactivates itself through Reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DragonAIStart : MonoBehaviour {
    /// <summary>
    /// Read by Update each frame. It is public, so other components can set it; the damage handlers
    /// and the timed states also change it.
    /// </summary>
    public AIState CurrentState;
    public AIType _AIType;

    //game
    private GameController game;
    //Player;
    private GameObject player;

    //effects_audio
    private List<ParticleSystem> effects;
    /// <summary>
    /// Filled in Start. The indices used here go up to 9 for sounds and 11 for effects, so the
    /// Audio and Effects children must reach at least those counts.
    /// </summary>
    private List<AudioSource> sounds;

    //部件
    [SerializeField]
    private AIDamage bodyShoot;       //身体

    //移动范围中心点( Given by Spawngruppe )
    private Vector3 midPoint;

    //AI
    private AIProperty aiProperty = new AIProperty();

    //保存action执行前人物的状态
    private AIState preState;

    //每种AI状态下的计时器
    [SerializeField]
    private int bulletIndex;
    /// <summary>
    /// Damage kind passed to TakeDamage when V is pressed in Update.
    /// </summary>
    [SerializeField]
    private Vector3 moveTarget;
    /// <summary>
    /// Time since the last patrol target was drawn, compared against patrolTime in
    /// ThinkingAboutWhereToGo.
    /// </summary>
    private float moveTime;
    private float patrolTime;
    private float underAttackTime;     //受伤害的时间
    private float alertTime;           //警戒的时间
    private float attackTime;          //戒备的时间
    /// <summary>
    /// Gap before the next shot. Zero means it has not been chosen yet; that holds only until
    /// Attack first runs, since nothing here sets it back to zero.
    /// </summary>
    private float totalTime;           //一次攻击到下次攻击间隔的时间
    /// <summary>
    /// Orbit rate in degrees per second, set to +20 or -20 at each shot. It starts at 0, so the
    /// dragon doesn't circle until after its first shot.
    /// </summary>
    private float roatatespeed;        //来回飞行时旋转的速度

    [SerializeField]
    private Object Bullet_Pre;                 //子弹预制体
    private bool IsBoom = false;               //判断有没有中爆炸的伤害
    [SerializeField]
    private GameObject body_obj;    //Skin mesh
    private float electricTime;     //电击的时间
    [SerializeField]
    private GameObject body;
    [SerializeField]
    private Material[] bodyMaterial;  //0 default 1 frozen  

    private float frozenTime;       //冻伤的时间
    /// <summary>
    /// False from a shock hit until 2.2 s into the shock. While it is false, normal and explosive
    /// hits only subtract HP.
    /// </summary>
    private bool IselectricOver = true;        //电击是否结束

    /// <summary>
    /// 开始的时候需要的东西
    /// </summary>
    void Start () {
        //绑定处理函数
        this.bodyShoot.TakeDmg += this.TakeDamage;

        AirAIRes();
    }

    /// <summary>
    /// 加载特效和音效
    /// </summary>
    private void AirAIRes()
    {
        this.effects = new List<ParticleSystem>();
        // Children are taken in hierarchy order, so child i becomes index i in the lists used by
        // every handler below.
        int count = this.transform.Find("Effects").childCount;
        for (int i = 0; i < count; i++)
        {
           this.effects.Add(this.transform.Find("Effects").GetChild(i).GetComponent<ParticleSystem>());
        }

        this.sounds = new List<AudioSource>();
        count = this.transform.Find("Audio").childCount;
        for (int i = 0; i < count; i++)
        {
            this.sounds.Add(this.transform.Find("Audio").GetChild(i).GetComponent<AudioSource>());
        }

        // The arguments are passed, but Init ignores them and starts InitFaker.
        this.Init("mos010", 1.5f);
    }

    /// <summary>
    /// 设置AI根据地图大小移动
    /// </summary>
    /// <param name="_midPoint"></param>
    public void SetMovementArea(Vector3 _midPoint)
    {
        // The area centre is stored one frame later through the coroutine. Until then, midPoint
        // keeps its previous value, which is the zero vector on a fresh object.
        StartCoroutine(SetMovementAreaNF(_midPoint));
    }

    private IEnumerator SetMovementAreaNF(Vector3 _midPoint)
    {
        // Yielding a plain value waits one frame in Unity.
        yield return 1;
        this.midPoint = _midPoint;
    }

    public void Reset()
    {
        // Restores HP to a fixed 1000 instead of the value set during initialisation, clears a
        // freeze that a kill cut short, then hides the object.
        aiProperty.HP = 1000;
        this.frozenTime = 0f;
        this.GetComponent<Animator>().speed = 1f;
        this.body.GetComponent<SkinnedMeshRenderer>().material = this.bodyMaterial[0];
        // Deactivating the object also stops coroutines running on this component, such as a
        // pending Fire.
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    /********************************************************************************/

    public IEnumerator HelmetDestory(Vector3 arrowForward)
    {
        // Only waits 1.66 seconds, so callers that yield on it get a delay and nothing else.
        yield return new WaitForSeconds(1.66f);
    }

    public void ShieldBlock()
    {
        this.sounds[6].Play();
        this.GetComponent<Animator>().Play("block");
        this.effects[11].Play();
    }

    public void ShieldDestroy(Vector3 arrowForward)
    {
    }

    /********************************************************************************/

    /// <summary>
    /// 获取怪物数据
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    public void Init(string name,float value)
    {
        this.StartCoroutine(this.InitFaker());
    }

    private IEnumerator LaterInit(string name, float value)
    {
        //Initialization
        yield return 2;
        this.CurrentState = AIState.Idle;

        // If several entries share the ID, the last match wins. With no match, info keeps its
        // default new MonsterInfo.
        foreach (var item in this.game.monsterInfoList)
        {
            if (item.ID == name)
            {
                this.aiProperty.info = item;
            }
        }

        this.aiProperty.AICurValue = value;
        // Example: info HP 200 with value 1.5 gives 300 HP, and the model is scaled by 1.5 on
        // every axis.
        this.aiProperty.HP = this.aiProperty.info.HP * value;
        this.aiProperty.AttackTime = this.aiProperty.info.AttackTime;

        this.transform.localScale *= value;
    }

    private IEnumerator InitFaker()
    {
        //Initialization
        yield return 2;
        this.CurrentState = AIState.Idle;

        this.aiProperty.AICurValue = 1;
        // Sets fixed values without reading monster data: HP 9999, and AICurValue 1 so bullet
        // damage equals Damage as listed. It leaves info untouched.
        this.aiProperty.HP = 9999;
        this.aiProperty.AttackTime = 999;
        this.transform.localScale *= 1f;
    }

    /// <summary>
    /// take  attack
    /// </summary>
    /// <param name="damage"></param>
    public bool TakeDamage(int damage,int bulletIndex, Vector3 forward,ShootType zone)
    {
        // 0 normal, 1 explosive, 2 electric, 3 freezing; other values are ignored. The result is
        // always false whatever happened. Hits once dead are ignored, so death runs only once.
        if (this.aiProperty.HP <= 0)
        {
            return false;
        }
        // StartCoroutine runs a handler up to its first yield at once. So NormalDamage and
        // BoomDamage subtract HP before TakeDamage returns, just as the two plain calls do.
        switch (bulletIndex)
        {
            case 0:
                StartCoroutine(NormalDamage(damage));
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
    /// update AI status
    /// </summary>
    void Update() {
        // Pressing V applies 1 damage of the kind chosen by the serialized bulletIndex field.
        if(Input.GetKeyDown(KeyCode.V))
        {
            TakeDamage(1, bulletIndex,Vector3.zero,ShootType.HEAD);
        }
        //动作处理
        switch(CurrentState)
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
                this.Attack();
                break;

            // Dead switches the state to Inactive at once, so its body runs on a single frame.
            case AIState.Dead:
                this.Dead();
                break;
            case AIState.ElectricShock:
                ElectricShock();
                break;
            case AIState.FrozenHit:
                FrozenHit();
                break;
            case AIState.UnderAttack:
                this.UnderAttack();
                break;
            // There is no case for Hover, so that state, like Inactive, does nothing here.
            default:
                break;
        }
    }

    /**********************************AI相关动作***********************************/

    private void Idle()
    {
        // inactive
    }

    /// <summary>
    /// Possibly steer somewhere
    /// </summary>
    private void ThinkingAboutWhereToGo()
    {
        // Example: with ChangeTime 5, a new target is drawn every 1 to 5 seconds. Its x is drawn
        // from -10 to 10 in world terms, not around midPoint, while its z lies within 30 of
        // midPoint.z.
        this.moveTime += Time.deltaTime;

        if (this.moveTime >= this.patrolTime)
        {
            this.moveTime = 0f;
            this.patrolTime = UnityEngine.Random.Range(1f, this.aiProperty.info.ChangeTime);
            //距离中心点1个Field厚度的区域
            this.moveTarget = new Vector3(UnityEngine.Random.Range(-10f, 10f), this.transform.position.y, this.midPoint.z+ UnityEngine.Random.Range(-30f, 30f));
        }
    }

    /// <summary>
    /// Go to the bloody destination..
    /// </summary>
    private void GoToTheDestination()
    {
        Vector3 target = this.moveTarget;
        target.y = transform.position.y;

        // Skips the turn when the target is exactly here, since LookRotation of a zero vector has
        // no direction.
        if (target - transform.position != Vector3.zero)
        {
            Quaternion look = Quaternion.LookRotation(target - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, look, this.aiProperty.info.RoateSpeed * Time.deltaTime);
        }
        //怪物在移动只能处于1个场地区域厚度内
        if ((this.midPoint.z - 45f) < this.player.transform.position.z && 
            this.player.transform.position.z < (this.midPoint.z + 45f))
        {
            // The vector is normalised before y is zeroed, so a target above or below slows the
            // step. Example: an offset 3 up and 4 ahead normalises to (0, 0.6, 0.8), giving 0.8
            // times PatrolSpeed.
            var direction = Vector3.Normalize(this.moveTarget - this.transform.position);
            direction.y = 0;        //不竖直方向移动
            transform.position += direction * this.aiProperty.info.PatrolSpeed * Time.deltaTime;
        }
    }

    /***********************************受击AI的动作********************************/
    /// <summary>
    /// 正常伤害
    /// </summary>
    private IEnumerator NormalDamage(int damage)
    {
        this.aiProperty.HP -= damage;
        // While the shock or the freeze holds, that handler restores the dragon and checks for
        // death itself.
        if (CurrentState == AIState.FrozenHit || (CurrentState == AIState.ElectricShock && !this.IselectricOver))
        {
            yield break;
        }
        // On death the state goes straight to Dead, and no injured animation plays.
        if (this.aiProperty.HP <= 0)         //打死的时候
        {
            CurrentState = AIState.Dead;
            this.effects[6].Play();
            this.sounds[3].Play();
        }
        else
        {
            this.sounds[2].Play();
            this.effects[6].Play();
            this.GetComponent<Animator>().Play("injured");
            //如果AI是Idle状态，则需要播放一个尘土飞扬的效果
            if (this.CurrentState == AIState.Idle)
            {
                this.effects[0].Play();
            }
            // Idle is tested before this assignment, so the dust plays only when the hit lands on
            // a resting dragon.
            CurrentState = AIState.UnderAttack;
            this.GetComponent<Animator>().SetFloat("move", 0f);
            this.GetComponent<Animator>().SetFloat("idle_type", 2f);
        }
        yield return 1;
    }

    /// <summary>
    /// 爆炸的伤害
    /// </summary>
    private IEnumerator BoomDamage(int damage)
    {
        // Same flow as NormalDamage without effects[6], plus a delayed burn: 0.5 s after a
        // non-lethal hit, sounds[6] and effects[5] start and run for 2.77 s.
        this.aiProperty.HP -= damage;
        if (CurrentState == AIState.FrozenHit || (CurrentState == AIState.ElectricShock && !this.IselectricOver))
        {
            yield break;
        }

        if (this.aiProperty.HP <= 0)         //打死的时候
        {
            CurrentState = AIState.Dead;
            this.sounds[3].Play();
        }
        else
        {
            this.sounds[2].Play();
            this.GetComponent<Animator>().Play("injured");
            //如果AI是Idle状态，则需要播放一个尘土飞扬的效果
            if (this.CurrentState == AIState.Idle)
            {
                this.effects[0].Play();
            }
            CurrentState = AIState.UnderAttack;
            this.GetComponent<Animator>().SetFloat("move", 0f);
            this.GetComponent<Animator>().SetFloat("idle_type", 2f);

            yield return new WaitForSeconds(0.5f);

            this.sounds[6].Play();
            this.effects[5].Play();

            yield return new WaitForSeconds(2.77f);
            this.effects[5].Stop();
            this.sounds[6].Stop();
        }
    }

    private void UnderAttack()
    {
        // Example: one second after entering UnderAttack the state becomes Alert, and five more
        // seconds of Alert lead back to Idle.
        this.underAttackTime += Time.deltaTime;
        if (this.underAttackTime >= 1f)
        {
            this.underAttackTime = 0f;
            CurrentState = AIState.Alert;
        }
    }

    /// <summary>
    /// 怪物警戒5秒,5秒后进入Idle空闲状态
    /// </summary>
    private void Alert() {
        // alertTime grows only on frames spent in Alert and is cleared only when Alert finishes.
        this.alertTime += Time.deltaTime;

        if (this.alertTime >= 5.0f)
        {
            this.GetComponent<Animator>().SetFloat("move", 0f);
            this.GetComponent<Animator>().SetFloat("idle_type", 0f);
            this.alertTime = 0f;
            CurrentState = AIState.Idle;
        }
    }

    /// <summary>
    /// 追击玩家
    /// </summary>
    private void Chase() {
        float distance = Vector3.Distance(this.transform.position, this.player.transform.position);

        // Switches to Attack but still moves toward the player on this frame; Attack takes over on
        // the next one.
        if (distance <= this.aiProperty.info.AttackDistance) 
        {
            CurrentState = AIState.Attack;
        }

        //距离玩家太远
        if (distance > this.aiProperty.info.FieldDistance) 
        {
            // Sets the move parameter to zero, yet the movement below still runs, since
            // GoToTheDestination does not check this value.
            this.GetComponent<Animator>().SetFloat("move", 0f);
        }

        this.moveTarget = this.player.transform.position;

        //向玩家移动
        GoToTheDestination();
    }

    /// <summary>
    /// 魔龙起飞进行攻击
    /// </summary>
    private void Attack() {
        float distance = Vector3.Distance(this.transform.position, this.player.transform.position);

        // As in Chase, the switch takes effect next frame, and this frame still turns and times
        // shots.
        if (distance > this.aiProperty.info.AttackDistance) 
        {
            CurrentState = AIState.Chase;
        }

        Vector3 target = this.player.transform.position; 
        target.y = transform.position.y;

        //改变怪物的朝向
        if (target - transform.position != Vector3.zero)
        {
            Quaternion look = Quaternion.LookRotation(target - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, look, this.aiProperty.info.RoateSpeed * Time.deltaTime);
        }

        // Seeds the first gap at 1.5 to 2 seconds.
        if (this.totalTime == 0f)
        {
            this.totalTime = Random.Range(1.5f, 2f);
        }
        this.attackTime += Time.deltaTime;

        if (this.attackTime > this.totalTime)
        {
            // Later gaps come from info.AttackTime. Example: AttackTime 4 gives a shot every 2 to
            // 4 seconds.
            this.totalTime = Random.Range(this.aiProperty.info.AttackTime / 2f, this.aiProperty.info.AttackTime);
            this.attackTime = 0f;
            // Fire runs as a coroutine, so the projectile appears one second later while the
            // hovering goes on.
            StartCoroutine(Fire());

            //改变8字飞行时的方向
            if (Random.Range(0, 2) == 0)
            {
                // The int overload Random.Range(0, 2) gives 0 or 1, so each orbit direction is
                // equally likely.
                roatatespeed = 20;
            }
            else
            {
                roatatespeed = -20;
            }
        }
        else
        {
            // Hovering runs only on frames without a shot.
            UpdateHover(roatatespeed);
        }
    }

    //在魔龙飞行过程中，改变飞行速率
    private void UpdateHover(float rotatespeed)
    {
        this.GetComponent<Animator>().SetFloat("move", 0f);

        if (rotatespeed > 0)
        {
            this.GetComponent<Animator>().SetFloat("move_dir", 1f);
        }

        if (rotatespeed < 0)
        {
            this.GetComponent<Animator>().SetFloat("move_dir", -1f);
        }

        // Orbits the point above or below the player at the dragon's own height, turning about the
        // player's up axis; RotateAround also turns the dragon itself. At 20 degrees per second a
        // full circle takes 18 seconds.
        this.transform.RotateAround(new Vector3(this.player.transform.position.x, this.transform.position.y, this.player.transform.position.z), this.player.transform.up, Time.deltaTime * rotatespeed);
    }

    /// <summary>
    /// 射击
    /// </summary>
    /// <returns></returns>
    private IEnumerator Fire()
    {
        // Sequence: fire trigger and sound now, projectile one second later.
        this.GetComponent<Animator>().SetTrigger("fire");
        this.sounds[1].Play();
        //fire after 1s
        yield return new WaitForSeconds(1.0f);

        //instantiate the bullet (让怪物生成子弹，Bullet_Pre为子弹预制体)
        GameObject temp = GameObject.Instantiate(this.Bullet_Pre, this.transform.position + this.transform.forward + this.transform.up + this.transform.right * 0.3f, Quaternion.identity) as GameObject;
        // The projectile is placed under the object tagged RecycleBin, which is looked up on every
        // shot.
        temp.transform.parent = GameObject.FindGameObjectWithTag("RecycleBin").transform;

        //判断是否射击到player       Miss属性的范围(0-100)
        if (Random.Range(1, 101) <= this.aiProperty.info.Miss)   //射击处于非命中区域
        {
            // The int range 1 to 101 gives 1 to 100, so Miss acts as a percentage. With Miss 30,
            // rolls 1 to 30 take this branch and aim 5.5 units above the player's position; the
            // other branch aims 3 units to either side at that height. The force is the offset
            // times 35 to 44 (the int maximum is excluded), so a more distant target gets a larger
            // push.
            temp.GetComponent<Rigidbody> ().AddForce ((this.player.transform.position + new Vector3(0f,5.5f,0f) - temp.transform.position) * UnityEngine.Random.Range(35, 45));
            temp.transform.LookAt(this.player.transform.position + new Vector3(0f,5.5f,0f));
        }
        else       //射击的时候命中player
        {
            // Gives 1 or 2, picking the +x or -x offset equally.
            int rand = Random.Range(1, 3);
            if (rand == 1)
            {
                temp.GetComponent<Rigidbody>().AddForce((this.player.transform.position + new Vector3(3f, 5.5f, 0f) - temp.transform.position) * UnityEngine.Random.Range(35, 45));
                temp.transform.LookAt(this.player.transform.position + new Vector3(3f, 5.5f, 0f));
            }
            else if (rand == 2)
            {
                temp.GetComponent<Rigidbody>().AddForce((this.player.transform.position + new Vector3(-3f, 5.5f, 0f) - temp.transform.position) * UnityEngine.Random.Range(35, 45));
                temp.transform.LookAt(this.player.transform.position + new Vector3(-3f, 5.5f, 0f));
            }
        }

        //让子弹添加上攻击力 
        temp.GetComponent<BulletFireball>().attack_min = this.aiProperty.info.Damage[0] * this.aiProperty.AICurValue;
        // Example: Damage of 10 and 20 with AICurValue 1.5 gives a range of 15 to 30 per hit.
        temp.GetComponent<BulletFireball>().attack_max = this.aiProperty.info.Damage[1] * this.aiProperty.AICurValue;

        // Removed after 3 seconds if it hasn't hit; a hit on the player schedules its own removal
        // after 1 second.
        Destroy(temp, 3);
    }


    /// <summary>
    /// 怪物的死亡动作
    /// </summary>
    private void Dead()
    {
        this.CurrentState = AIState.Inactive;
        StartCoroutine(AirAiDie());
    }

    /// <summary>
    /// Timeline: gravity pulls for 1.267 s. Then gravity turns off, the collider becomes a trigger
    /// and FallDown sinks the body 3.2 units over 4 s. The second effect and sound play 0.5 s into
    /// the sink. Reset comes about 5.77 s after the start.
    /// </summary>
    private IEnumerator AirAiDie()
    {
        //下落然后等待一段时间，物体回收
        body_obj.GetComponent<Rigidbody>().useGravity = true;
        this.GetComponent<Animator>().SetTrigger("death");
        yield return new WaitForSeconds(1.267f);

        // 开始检测isTrigger（即开始下降，直到降落到地面）
        this.body_obj.GetComponent<Rigidbody>().useGravity = false;
        this.body_obj.GetComponent<SphereCollider>().isTrigger = true;
        this.effects[4].Play();
        // FallDown runs alongside the rest of this coroutine and ends about 0.5 s before Reset.
        StartCoroutine(FallDown(0.8f,4f));
        yield return new WaitForSeconds(0.5f);
        this.effects[2].Play();
        this.sounds[7].Play();

        yield return new WaitForSeconds(4f);
        // The collider is restored before Reset deactivates the object.
        this.body_obj.GetComponent<SphereCollider>().isTrigger = false;
        this.Reset();
    }

    private void PlayGoldEffect()
    {
        this.IsBoom = false;
        this.effects[4].Play();
    }

    /// <summary>
    /// 魔龙向地面掉落
    /// </summary>
    /// <param name="speed"></param>
    /// <param name="_time"></param>
    /// <returns></returns>
    private IEnumerator FallDown(float speed,float _time)
    {
        // Each loop waits a frame, then adds deltaTime. The frame that reaches _time breaks before
        // moving, so the drop is a little under speed times _time, about 3.2 units for 0.8 and 4.
        float time = 0f;
        while (true)
        {
            yield return 1;
            time += Time.deltaTime;
            if (time >= _time)
            {
                break;
            }

            this.transform.position -= new Vector3(0f, speed * Time.deltaTime, 0f);
        }
    }

    public void PlayHeadShotEffect()
    {
        this.effects[0].Play();
    }

    //立即使当前怪物不活动
    private void LaterInActive()
    {
        Reset();
    }

    /// <summary>
    /// 被雷击,怪物眩晕，持续2s
    /// </summary>
    private void ElectricDamage(int damage)
    {
        // There is no death check here; ElectricShock checks HP 2.2 s later, so a killing shock
        // still plays the stun first.
        this.IselectricOver = false;

        this.electricTime = 0f;
        // A second shock during a shock keeps the state saved by the first.
        if (CurrentState != AIState.ElectricShock)
        {
            this.preState = this.CurrentState;
        }
        CurrentState = AIState.ElectricShock;

        this.aiProperty.HP -= damage;

        //播放击晕的视觉效果和声音
        if (this.effects[3].isPlaying == false)
        {
            // Skips restarting the stun visuals while they are still playing, so repeated shocks
            // don't stack them.
            this.sounds[8].Play();
            this.effects[3].Play();
        }
    }

    private void ElectricShock()
    {
        // Timeline: stun effects run from 0 to 2.2 s. At 2.2 s comes the death check or the dizzy
        // effects. At 3.2 s the dizzy ends and the saved state returns.
        this.electricTime += Time.deltaTime;

        if (this.electricTime >= 3.2f)          //3.2秒恢复状态
        {
            effects[8].Stop();
            sounds[9].Stop();
            this.electricTime = 0f;
            // A dragon shocked while Idle comes back in Alert instead of Idle.
            if (this.preState == AIState.Idle)
                CurrentState = AIState.Alert;
            else CurrentState = this.preState;
        }
        else if (this.electricTime >= 2.2f && this.IselectricOver == false)
        {
            this.IselectricOver = true;
            this.effects[3].Stop();
            this.sounds[8].Stop();

            
            if (this.aiProperty.HP <= 0)    //怪物处于死亡
            {
                CurrentState = AIState.Dead;
                // Once the state leaves ElectricShock, the 3.2 s branch is never reached for a
                // dead dragon.
                this.electricTime = 0f;
            }
            else
            {
                this.sounds[9].Play();
                this.effects[8].Play();
                this.GetComponent<Animator>().Play("dizzy");
            }
        }
    }

    //冰冻伤害
    private void FrozenDamage(int damage)
    {
        if (CurrentState != AIState.FrozenHit)
        {
            this.preState = this.CurrentState;
        }
        // Stores the state first so FrozenHit can restore it after 2.5 seconds; a second freeze
        // restarts the timer.
        this.frozenTime = 0f;
        CurrentState = AIState.FrozenHit;
        this.body.GetComponent<SkinnedMeshRenderer>().material = this.bodyMaterial[1];
        StartCoroutine(PlayFronzeSound());
        this.effects[1].Play();

        // HP drops without a death check; FrozenHit moves to Dead from 0.5 s on.
        this.aiProperty.HP -= damage;
        //改变怪物的动画的速度
        this.GetComponent<Animator>().speed = 0f;
    }

    /// <summary>
    /// Plays two sounds 0.5 s apart.
    /// </summary>
    private IEnumerator PlayFronzeSound()
    {
        this.sounds[4].Play();
        yield return new WaitForSeconds(0.5f);
        this.sounds[5].Play();
    }

    /// <summary>
    /// 怪物被冰冻
    /// </summary>
    private void FrozenHit()
    {
        // The animation is held still for the first 0.5 s, then plays at 0.4 speed until the
        // freeze ends at 2.5 s.
        this.frozenTime += Time.deltaTime;

        if (this.frozenTime >= 0.5)
        {
            this.GetComponent<Animator>().speed = 0.4f;
            //如果此时怪物处于死亡
            if (this.aiProperty.HP <= 0)
            {
                // Reset clears frozenTime and the frozen material once the death is over.
                CurrentState = AIState.Dead;
            }
        }

        // The HP test keeps this branch from overwriting a Dead state set just above on the same
        // frame.
        if (this.frozenTime >= 2.5 && this.aiProperty.HP > 0)
        {
            this.frozenTime = 0f;
            this.GetComponent<Animator>().speed = 1f;
            this.body.GetComponent<SkinnedMeshRenderer>().material = this.bodyMaterial[0];
            if (this.preState == AIState.Idle)
                CurrentState = AIState.Alert;
            else CurrentState = this.preState;
        }
    }

    /// <summary>
    /// AI角色的状态
    /// </summary>
    public enum AIState
    {
        /// <summary>
        /// Dead switches to this state at once, and Update does nothing here.
        /// </summary>
        Inactive,
        Idle,                    //空闲
        Alert,                   //警戒
        Chase,                   //追击
        Attack,                  //攻击
        Dead,                    //死亡
        UnderAttack ,            //受击
        ElectricShock,           //被电击
        FrozenHit,               //被冰冻
        /// <summary>
        /// Update has no case for this state; the circling in Attack runs through UpdateHover
        /// instead.
        /// </summary>
        Hover                    //垂直8字飞行
    }

    /// <summary>
    /// AI动物的类别
    /// </summary>
    public enum AIType
    {
        Ground,      
        Air,            
        GroundElite,      
        AirElite        
    }

    /// <summary>
    /// AI属性类(自己的存放模式)
    /// </summary>
    private class AIProperty
    {
        public AIType Type;
        /// <summary>
        /// Starts as an empty instance, so its fields can be read before any lookup fills it.
        /// </summary>
        public GameController.MonsterInfo info = new GameController.MonsterInfo();   //存放JSON的数据格式

        /*不同类型怪物的增益效果*/
        public float AICurValue;        //当前AI的值
        public float HP;                //体力值
        public float AttackTime;        //攻击时间
        public bool IsElite;            //是否是精英
    }
}
