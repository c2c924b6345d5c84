/*
 * Runs one ground enemy as a state machine. Update advances it once per frame by switching on
 * CurrentState to run detection, chasing, attacking, stagger, electric shock, freeze and death
 * handling. Init configures the enemy a few frames later from the GameController.MonsterInfo whose
 * ID matches the given name. Reset restores its looks and deactivates it for reuse. Damage arrives
 * through the TakeDmg events of two AIDamage colliders, which call TakeDamage; there helmet and
 * shield can absorb ordinary shots before the hit is routed by bullet type. Effects and sounds are
 * picked by child index, so the child order under "Effects" and "AudioAi" must match the indices
 * used here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GroundAI : MonoBehaviour
{
    /// <summary>
    /// Update runs no handler for Inactive or Pause. Pause is entered only through Pause() and left
    /// only through Resume().
    /// </summary>
    public enum AIState
    {
        Inactive, Idle, Alert, Chase, Attack, Dead, UnderAttack,
        ElectricShock,
        FrozenHit,
        Pause
    };
	/// <summary>
	/// Starts as Inactive so that nothing runs until LaterInit sets Idle.
	/// </summary>
	public AIState CurrentState = AIState.Inactive;

    private bool Elite = false;

    /// <summary>
    /// Holds the matched monster config, the value multiplier and the live HP. GetHp reports this
    /// HP, and every damage path lowers it.
    /// </summary>
    private class AIProperty
    {
        public GameController.MonsterInfo info = new GameController.MonsterInfo();
        public float AICurValue;
        public float HP;
        public float AttackTime;
    }
    private AIProperty aiProperty = new AIProperty();

    private GameController game;
	private GameObject player;
    private List<ParticleSystem> effects;
    private List<AudioSource> sounds;
    private GameObject model;

    private Vector3 midPoint;
    private bool IsAngry = false;

    /// <summary>
    /// The state to return to after an electric shock or a freeze. It is saved only when entering
    /// those states from a different state, so repeated hits keep the original state.
    /// </summary>
    private AIState preState;

    //装备
	[SerializeField]
	private bool isBodyEquipment;
    [SerializeField]
    private bool isHeadEquipment;
    /// <summary>
    /// Remaining hits the armour can absorb. LaterInit sets them to 1 for the head and 2 for the
    /// body when the equipment flags are on, and EquipmentBlock counts them down.
    /// </summary>
    private int hitTimesHead;
    private int hitTimesBody;

    //接受子弹类型
	[SerializeField]
	private int bulletIndex;

	/// <summary>
	/// Saved by Pause and restored by Resume.
	/// </summary>
	private AIState stateBeforePause;

    //巡逻
	[SerializeField]
	private Vector3 moveTarget;
	/// <summary>
	/// Seconds since the last patrol target was picked; compared against patrolTime.
	/// </summary>
	private float moveTime = 0.0f;
	private float patrolTime = 0.0f;
    /// <summary>
    /// Counts toward the one-second stagger in UnderAttack.
    /// </summary>
    private float underAttackTime = 0.0f;
    /// <summary>
    /// Counts toward the five-second give-up in Alert.
    /// </summary>
    private float alertTime = 0.0f;

    //攻击
	private float attackTime = 0.0f;
    /// <summary>
    /// The delay before the next throw; zero means no throw has been scheduled yet.
    /// </summary>
    private float totalTime = 0.0f;
	[SerializeField]
	private Object Bullet_Pre;
	[SerializeField]
	private Transform Weapon_Pos;

    /// <summary>
    /// Makes Dead play "fall_death" instead of "death". PlayGoldEffect clears it half a second
    /// after death.
    /// </summary>
    public bool IsJianTa = false;

    /// <summary>
    /// The multiplier passed to Init; Dead scales the gold reward by it.
    /// </summary>
    private float CurValue;

    //电击
    private float electricTime;

    //冰冻
    private float frozenTime = 0.0f;

	/// <summary>
	/// [0] is the HandShot collider and [1] is the BodyShot collider, both wired up in GroundAIRes.
	/// </summary>
	private AIDamage[] m_damages = new AIDamage[2];

    [SerializeField]
    private GameObject []body;//身体武器顺序 
    [SerializeField]
    Material[] Axeman;
    [SerializeField]
    Material[] weapon_equipment;
    /// <summary>
    /// False from an electric hit until 2.2 seconds into the shock. While it is false, NormalDamage
    /// and BoomDamage only subtract HP and leave the state alone.
    /// </summary>
    private bool IselectricOver = true;
    

    /// <summary>
    /// Caches the controller, the player and the "Model" child, then collects the effects, sounds
    /// and damage colliders.
    /// </summary>
    void Start()
    {
        game = GameController.GetInstacne();
        player = game.GetCurrentPlayer().gameObject;

        model = transform.Find("Model").gameObject;

        GroundAIRes();
    }

	/// <summary>
	/// Because this runs once from Start, TakeDamage is subscribed only once to each collider. A
	/// missing "Effects", "AudioAi" or "Collider" child throws here.
	/// </summary>
	void GroundAIRes()
	{
		effects = new List<ParticleSystem>();
		int count = transform.Find("Effects").childCount;
		for (int i = 0; i < count; i++)
		{
			effects.Add(transform.Find("Effects").GetChild(i).GetComponent<ParticleSystem>());
		}

		sounds = new List<AudioSource>();
		int soundCount = transform.Find("AudioAi").childCount;
		for (int i = 0; i < soundCount; i++)
		{
			sounds.Add(transform.Find("AudioAi").GetChild(i).GetComponent<AudioSource>());
		}

        m_damages[0] = transform.Find("Collider").Find("HandShot").gameObject.GetComponent<AIDamage>();
        m_damages[1] = transform.Find("Collider").Find("BodyShot").gameObject.GetComponent<AIDamage>();
		m_damages[0].TakeDmg += TakeDamage;
		m_damages[1].TakeDmg += TakeDamage;
		//body [0]  武器
		//body [1]  角色
		//body [2]  盾牌
		//body [3]  盾牌碎了
		//body [4]  头盔
	}

    public void SetMovementArea(Vector3 _midPoint)
    {
        // "yield return 1" waits one frame, so midPoint is set on the next frame.
        StartCoroutine(SetMovementAreaNF(_midPoint));
    }
    IEnumerator SetMovementAreaNF(Vector3 _midPoint)
    {
        yield return 1;
        midPoint = _midPoint;
    }
	/// <summary>
	/// Restores HP to 1000, the unfrozen materials, the armour visibility and the animator, then
	/// deactivates the object. The armour hit counters and the real HP are set again only by Init.
	/// </summary>
	public void Reset()
	{
		aiProperty.HP = 1000;
		IsAngry = false;
		Elite = false;
		// Layer 1 is the hit and death layer that the damage handlers and Dead turn on.
		GetComponent<Animator>().SetLayerWeight(1, 0);
		if (body[2])
			body[2].SetActive(true);
		if (body[3])
			body[3].SetActive(false);
		if (body[4])
			body[4].SetActive(true);
		frozenTime = 0;
		GetComponent<Animator>().speed = 1;
		model.SetActive(true);
		body[0].GetComponent<MeshRenderer>().material = weapon_equipment[0];
		body[1].GetComponent<SkinnedMeshRenderer>().material = Axeman[0];
		if (body[2])
			body[2].GetComponent<MeshRenderer>().material = weapon_equipment[0];
		if (body[3])
		{
			foreach (MeshRenderer i in body[3].GetComponentsInChildren<MeshRenderer>())
			{
				i.material = weapon_equipment[0];
			}
		}
		if (body[4])
			body[4].GetComponent<MeshRenderer>().material = weapon_equipment[0];
		if (gameObject.activeSelf)
			gameObject.SetActive(false);
	}
    /// <summary>
    /// Spawns a physics copy of the helmet under RecycleBin, pushes it along the arrow direction
    /// with an impulse of 1.5 times the forward vector, removes the copy after 2 seconds and hides
    /// the real helmet.
    /// </summary>
    public IEnumerator HelmetDestory(Vector3 arrowForward)
    {
        //生成碎片 增加物理 飞走
        GameObject tempobj = GameObject.Instantiate(body[4]);
        tempobj.transform.parent = GameObject.FindGameObjectWithTag("RecycleBin").transform;
        tempobj.transform.localScale = body[4].transform.localScale * 100;
        tempobj.transform.position = body[4].transform.position;
        tempobj.transform.position = body[4].transform.position;
        tempobj.AddComponent<Rigidbody>();
        tempobj.AddComponent<MeshCollider>();
        // Unity requires a convex MeshCollider on an object with a non-kinematic Rigidbody.
        tempobj.GetComponent<MeshCollider>().convex = true;
        tempobj.GetComponent<Rigidbody>().AddForce(arrowForward * 1.5f,ForceMode.Impulse);
        tempobj.GetComponent<AudioSource>().Play();
        Destroy(tempobj, 2f);
        //隐藏原物技
        body[4].SetActive(false);
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Gives hit feedback without damage: the block sound, the "block" animation and effect 11
    /// moved to the shield for 2 seconds.
    /// </summary>
    public void ShieldBlock()
    {

        sounds [6].Play();
        GetComponent<Animator>().Play("block");
        effects[11].transform.position = body[2].transform.position;
        StartCoroutine(PlayEffect(11, 2f));
    }
    /// <summary>
    /// Reuses the block feedback, then spawns a copy of the broken-shield object (body[3]) at the
    /// shield's pose for 2 seconds. body[3] itself stays inactive as the template, and Reset keeps
    /// it that way.
    /// </summary>
    public void ShieldDestroy(Vector3 arrowForward)
    {
        ShieldBlock();

        //生成碎片 增加物理 飞走
        GameObject tempobj = Instantiate(body[3], body[2].transform.position, body[2].transform.rotation);
        tempobj.transform.parent = GameObject.FindGameObjectWithTag("RecycleBin").transform;
        tempobj.transform.localScale = new Vector3(1, 1, 1);
        tempobj.transform.position = body[2].transform.position;
        tempobj.transform.rotation = body[2].transform.rotation;
        tempobj.SetActive(true);
        Destroy(tempobj, 2f);
        //隐藏原物技
        body[2].SetActive(false);
    }

    /// <summary>
    /// Sets the state to Inactive right away, so Update idles until LaterInit finishes its frame
    /// waits.
    /// </summary>
    public void Init(string name, float value, bool IsElite)
    {
        StartCoroutine(LaterInit(name, value, IsElite));
        CurrentState = AIState.Inactive;
    }
    /// <summary>
    /// Each "yield return 2" waits one frame. If no ID matches, info keeps whatever it held before;
    /// if several match, the last one wins. For example, info.HP 100 with value 1.5 gives HP 150.
    /// </summary>
    IEnumerator LaterInit(string name, float value, bool IsElite)
    {
        yield return 2;
        game = GameController.GetInstacne();
        player = game.GetCurrentPlayer().gameObject;
        yield return 2;
        if (isBodyEquipment)
        {
            hitTimesBody = 2;
        }
        if (isHeadEquipment)
        {
            hitTimesHead = 1;
        }
        Elite = IsElite;

        CurrentState = AIState.Idle;
        CurValue = value;

        //赋值
        foreach (GameController.MonsterInfo info in game.monsterInfoList)
        {
            if (info.ID == name)
            {
                aiProperty.info = info;
            }
        }
        aiProperty.AICurValue = value;
        aiProperty.HP = aiProperty.info.HP * value;
        aiProperty.AttackTime = aiProperty.info.AttackTime;
    }
    /// <summary>
    /// Only head and body hits can be blocked. The helmet absorbs one head hit. The shield absorbs
    /// two body hits: the first leaves the counter at 1 and plays ShieldBlock, the second leaves it
    /// at 0 and breaks the shield. After that the method returns false and the damage goes through.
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
            default:
                break;
        }
        return false;
    }
	/// <summary>
	/// Returns true only when armour absorbed the hit; applied damage also returns false. Hits are
	/// ignored once HP is at or below zero, or while paused, so later pellets after a kill do
	/// nothing.
	/// </summary>
	public bool TakeDamage(int damage, int bulletIndex, Vector3 forward, ShootType zone)
	{
        if (aiProperty.HP <= 0 || CurrentState == AIState.Pause)//状态暂停
		    return false;//多次中弹的情况 散弹之类的

        // Armour stops only bullet type 0; every other bullet type bypasses it.
        if (bulletIndex == 0)
	        if (EquipmentBlock(zone, forward))
	            return true;

	    if (bulletIndex == 0)
		{
			if (zone == ShootType.HEAD)
			{
                HeadShotCombo.GetInstacne().UpdateComboTime();
				StartCoroutine(PlayEffect(0, 2f));
                // A head shot extends the combo, shows effect 0 and multiplies the damage by 100,
                // so 5 damage becomes 500.
                damage = damage * 100;
			}
		}
		if (effects[7])
		{
			// Effect 7 plays on every hit that gets this far, whatever the bullet type.
			StartCoroutine(PlayEffect(7, 2f));
		}
		
		// A bulletIndex outside 0 to 3 leaves HP unchanged.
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
			default:
				break;
		}
        return false;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.V))
		{
            // Pressing V applies one point of ordinary body damage.
            TakeDamage(1, 0, Vector3.zero, ShootType.BODY);
		}

		// The pause is mirrored before the state dispatch, so a paused enemy runs no handler on
		// that frame.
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
				Idle();//怪物出现
				break;
			case AIState.Alert:
				Alert();//玩家触发进入攻击范围 出现感叹号
				break;
			case AIState.Chase:
				Chase(); //追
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
		GetComponent<Animator>().speed = 0;
		stateBeforePause = CurrentState;
		CurrentState = AIState.Pause;
	}
	/// <summary>
	/// Handler timers were not advanced while paused, so they continue from where they stopped.
	/// </summary>
	public void Resume()
	{
		// A freeze still in its first 2 seconds keeps the animator stopped.
		GetComponent<Animator>().speed = stateBeforePause == AIState.FrozenHit && frozenTime < 2.0f ? 0 : 1;
		CurrentState = stateBeforePause;
	}

    /// <summary>
    /// Switches to Chase once the player is within FieldDistance, with "move" set to 2 for the
    /// running animation.
    /// </summary>
    private void Idle()
    {
        float dis = Vector3.Distance(this.transform.position, player.transform.position);

        if (dis <= aiProperty.info.FieldDistance)
        {
            GetComponent<Animator>().SetFloat("move", 2);
            CurrentState = AIState.Chase;
        }
    }
    /// <summary>
    /// After a random 1 to ChangeTime seconds, picks a new target. Non-elite targets are offsets
    /// from the current position; elite targets lie within -10 to 10 on x and z around the parent.
    /// </summary>
    private void ThinkingAboutWhereToGo()
    {
        moveTime += Time.deltaTime;
        if (moveTime >= patrolTime)
        {
            moveTime = 0;
            patrolTime = Random.Range(1.0f, aiProperty.info.ChangeTime);
            if (!Elite)
            {
                moveTarget = transform.position + new Vector3(Random.Range(-5,5), 0, Random.Range(0, -5));
            }
            else
            {
               moveTarget = transform.parent.position +new Vector3(Random.Range(-10, 11), 0, Random.Range(-10, 11));
            }
        }
    }
    /// <summary>
    /// Only turns toward moveTarget on the horizontal plane. The zero check keeps a zero vector
    /// away from LookRotation.
    /// </summary>
    private void GoToTheDestination()
    {
	   Vector3 goal = moveTarget;
        goal.y = transform.position.y;
        if (goal - transform.position != Vector3.zero)
        {
            Quaternion targetRotation = Quaternion.LookRotation(goal - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, aiProperty.info.RoateSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Subtracts HP, then either enters Dead or staggers into UnderAttack with the hit layer and
    /// "underattack" trigger. The hit sound plays in both cases.
    /// </summary>
    private void NormalDamage(int damage)
    {
        aiProperty.HP -= damage;
        // While the shock hides the model or the freeze holds, that handler restores the enemy and
        // checks for death itself.
        if (CurrentState == AIState.FrozenHit || (CurrentState == AIState.ElectricShock && !IselectricOver))
        {
            return;
        }
        if (aiProperty.HP <= 0)
        {
        CurrentState = AIState.Dead;
        sounds[4].Play();
    }
    else
    {
        GetComponent<Animator>().SetLayerWeight(1, 1);
        GetComponent<Animator>().SetTrigger("underattack");
        sounds[4].Play();
        CurrentState = AIState.UnderAttack;
        GetComponent<Animator>().SetFloat("move", 0);
        GetComponent<Animator>().SetBool("attack", true);
    }
}
    /// <summary>
    /// Works like NormalDamage but plays the "boom" trigger and the dizzy sequence, without the hit
    /// sound. Effect 1 shows only when the blast hits an Idle enemy.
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
        }
        else
        {
            if (CurrentState == AIState.Idle)
            {
                StartCoroutine(PlayEffect(1, 2f));
            }
            GetComponent<Animator>().SetLayerWeight(1, 1);
            GetComponent<Animator>().SetTrigger("boom");
            StartCoroutine(PlayDizzy());
            CurrentState = AIState.UnderAttack;
        }
    }

    /// <summary>
    /// After 0.3 seconds shows effect 8 and starts sound 9, then stops the sound 1.4 seconds later.
    /// </summary>
    private IEnumerator PlayDizzy()
    {
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(PlayEffect(8, 2f));
        sounds[9].Play();
        yield return new WaitForSeconds(0.8f);
        yield return new WaitForSeconds(0.6f);
        sounds[9].Stop();
    }
    /// <summary>
    /// After one second of stagger the enemy goes to Alert, not back to its earlier state.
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
    /// Entering attack range resets alertTime, so the five-second give-up cannot also fire on that
    /// frame and Attack wins.
    /// </summary>
    private void Alert()
    {
		alertTime += Time.deltaTime;
        float dis = Vector3.Distance(this.transform.position, player.transform.position);

        if (dis <= aiProperty.info.AttackDistance)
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

    /// <summary>
    /// Changes only the animation and state; beyond FieldDistance it stops the run animation but
    /// stays in Chase.
    /// </summary>
    private void Chase()
    {

        if (player == null) { return; }
        float dis = Vector3.Distance(this.transform.position, player.transform.position);

        if (dis <= aiProperty.info.AttackDistance)
        {
            GetComponent<Animator>().SetFloat("move", 0);
            GetComponent<Animator>().SetBool("attack", true);
            CurrentState = AIState.Attack;
        }
        if (dis > aiProperty.info.FieldDistance)
        {
            GetComponent<Animator>().SetFloat("move", 0);
        }
    }

    /// <summary>
    /// If the player leaves range the state becomes Chase, but the rest of the method still runs on
    /// that frame. The first throw waits 1.5 to 2 seconds. Later throws wait AttackTime/2 to
    /// AttackTime, times 0.7 when angry; AttackTime 4 gives 2 to 4 seconds, or 1.4 to 2.8 when
    /// angry.
    /// </summary>
    private void Attack()
    {
        float dis = Vector3.Distance(this.transform.position, player.transform.position);

        if (dis > aiProperty.info.AttackDistance)
        {
            CurrentState = AIState.Chase;
            GetComponent<Animator>().SetBool("attack", false);
            GetComponent<Animator>().SetFloat("move", 2);
        }

        //面向敌人
        Vector3 goal = player.transform.position;
        goal.y = transform.position.y;
        if (goal - transform.position != Vector3.zero)
        {
            Quaternion targetRotation = Quaternion.LookRotation(goal - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, aiProperty.info.RoateSpeed * Time.deltaTime);
        }

        //攻击系统
        if (totalTime == 0)
        {
            totalTime = Random.Range(1.5f, 2.0f);
        }
        attackTime += Time.deltaTime;
        if (attackTime > totalTime)
        {
            totalTime = Random.Range(aiProperty.info.AttackTime / 2.0f, aiProperty.info.AttackTime);
            if (IsAngry)
            {
                totalTime = totalTime *0.7f;
            }
            attackTime = 0;
			StartCoroutine(Fire());
        }
    }

    /// <summary>
    /// "attack_dir" is 0 when the enemy is at or below the player's height and 1 when it is above.
    /// </summary>
    void PlayAttackAnim()
    {
        if (transform.position.y <= player.transform.position.y)
            GetComponent<Animator>().SetFloat("attack_dir", 0);
        else
        {
            GetComponent<Animator>().SetFloat("attack_dir", 1);
        }
    }
    /// <summary>
    /// Waits 0.7 seconds for the throw animation, and spawns nothing if the enemy died meanwhile.
    /// The spawned object is removed after 3 seconds.
    /// </summary>
    IEnumerator Fire()
    {
        GetComponent<Animator>().SetTrigger("fire");
        PlayAttackAnim();
        yield return new WaitForSeconds(0.7f);
        if (aiProperty.HP <= 0)
        {
            yield break;
        }
        sounds[3].Play();
        GameObject temp = Instantiate(Bullet_Pre, Weapon_Pos.position, Quaternion.identity) as GameObject;
        temp.transform.parent = GameObject.FindGameObjectWithTag("RecycleBin").transform;
        // A roll of 1 to 100 at or below info.Miss aims at a point 5.5 units above the player.
        // Otherwise the throw aims 3 units left or right of that point, chosen by a roll of 1 or
        // 2. The force is the offset to the target times 35 to 44, so farther targets get a
        // stronger push.
        if (Random.Range(1, 101) <= aiProperty.info.Miss)
        {
            temp.transform.FindChild("Bullet_Axe_1").GetComponent<Rigidbody>().AddForce((player.transform.position
                    + new Vector3(0, 5.5f, 0) - temp.transform.position) * Random.Range(35, 45));
            temp.transform.LookAt(player.transform.position + new Vector3(0, 5.5f, 0));
        }
        else
        {
            int miss = Random.Range(1, 3);
            if (miss == 1)
            {
                temp.transform.FindChild("Bullet_Axe_1").GetComponent<Rigidbody>().AddForce((player.transform.position
                + new Vector3(3, 5.5f, 0) - temp.transform.position) * Random.Range(35, 45));
                temp.transform.LookAt(player.transform.position + new Vector3(3, 5.5f, 0));
            }
            else if (miss == 2)
            {
                temp.transform.FindChild("Bullet_Axe_1").GetComponent<Rigidbody>().AddForce((player.transform.position
                + new Vector3(-3, 5.5f, 0) - temp.transform.position) * Random.Range(35, 45));
                temp.transform.LookAt(player.transform.position + new Vector3(-3, 5.5f, 0));
            }
        }
		// The axe's damage range is the config's Damage pair scaled by the value multiplier.
		temp.transform.FindChild("Bullet_Axe_1").GetComponent<Bullet>().attack_min = aiProperty.info.Damage[0] * aiProperty.AICurValue;
        temp.transform.FindChild("Bullet_Axe_1").GetComponent<Bullet>().attack_max = aiProperty.info.Damage[1] * aiProperty.AICurValue;
        Destroy(temp, 3f);
    }

    /// <summary>
    /// Runs once, because it sets Inactive first. The gold is Money times CurValue truncated, so 10
    /// times 1.5 pays 15. The body sinks 0.2 units per second for 3 seconds, about 0.6 units, and
    /// LaterInActive resets the enemy after 3 seconds.
    /// </summary>
    void Dead()
    {
        CurrentState = AIState.Inactive;
        GetComponent<Animator>().SetLayerWeight(1, 1);
        if (!IsJianTa)
        {
            GetComponent<Animator>().Play("death");
        }
        else
        {
            GetComponent<Animator>().Play("fall_death"); 
        }
        game.OnAIDie((int)(aiProperty.info.Money * CurValue));
        StartCoroutine(PlayEffect(6, 2f));
        sounds[5].Play();
        StartCoroutine(FallDown(0.2f, 3f));
        StartCoroutine(PlayGoldEffect());
        StartCoroutine(LaterInActive());
    }
    IEnumerator PlayGoldEffect()
    {
        yield return new WaitForSeconds(0.5f);
        IsJianTa = false;
        StartCoroutine(PlayEffect(4,2f));
        sounds[11].Play();
    }
    IEnumerator LaterInActive()
    {
        yield return new WaitForSeconds(3);
        Reset();
    }
    /// <summary>
    /// Moves down speed times deltaTime each frame until _time seconds have passed.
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
    }

    public void PlayHeadShotEffect()
    {
        StartCoroutine(PlayEffect(0, 2f));
    }
	/// <summary>
	/// Each hit restarts the 3.2-second shock, hides the model and subtracts HP without a death
	/// check. Effect 3 and sound 8 start only if effect 3 is not already playing.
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
		model.SetActive(false);
		if (!effects[3].isPlaying)
		{
			sounds[8].Play();
			StartCoroutine(PlayEffect(3, 3f));
		}
	}
	/// <summary>
	/// Until 2.2 seconds the model stays hidden. At 2.2 seconds it reappears, and the enemy either
	/// dies or plays "dizzy" with sound 9 and effect 8. At 3.2 seconds it returns to preState, with
	/// Idle turned into Alert.
	/// </summary>
	void ElectricShock()
	{
		electricTime += Time.deltaTime;
		if (electricTime >= 3.2f)
		{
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
				StartCoroutine(PlayEffect(8, 4f));
				GetComponent<Animator>().Play("dizzy");
			}
		}
	}
	/// <summary>
	/// Each hit swaps in the frozen materials (index 1), stops the animator and restarts the freeze
	/// timer.
	/// </summary>
	void FrozenDamage(int damage)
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
			foreach (MeshRenderer i in body[3].GetComponentsInChildren<MeshRenderer>())
			{
				i.material = weapon_equipment[1];
			}
		}
		if (body[4])
			body[4].GetComponent<MeshRenderer>().material = weapon_equipment[1];
		StartCoroutine(PlayFronzeSound());
		StartCoroutine(PlayEffect(2, 2f));
		aiProperty.HP -= damage;
		GetComponent<Animator>().speed = 0;
	}
	IEnumerator PlayFronzeSound()
	{
		// Sound 0 plays at once and sound 1 half a second later.
		sounds[0].Play();
		yield return new WaitForSeconds(0.5f);
		sounds[1].Play();
	}
	/// <summary>
	/// For the first 2 seconds the animator is stopped. From 2 seconds it runs at 0.4 speed, and a
	/// dead enemy switches to Dead. At 4 seconds a living enemy gets its normal materials and speed
	/// back and returns to preState, with Idle turned into Alert.
	/// </summary>
	void FrozenHit()
	{
		frozenTime += Time.deltaTime;
		if (frozenTime >= 2.0f)
		{
			GetComponent<Animator>().speed = 0.4f;
			if (aiProperty.HP <= 0)
			{
				CurrentState = AIState.Dead;
			}
		}
		if (frozenTime >= 4.0f && aiProperty.HP > 0)//衔接
		{
			frozenTime = 0;
			GetComponent<Animator>().speed = 1;
			body[0].GetComponent<MeshRenderer>().material = weapon_equipment[0];
			body[1].GetComponent<SkinnedMeshRenderer>().material = Axeman[0];
			if (body[2])
				body[2].GetComponent<MeshRenderer>().material = weapon_equipment[0];
			if (body[3])
			{
				foreach (MeshRenderer i in body[3].GetComponentsInChildren<MeshRenderer>())
				{
					i.material = weapon_equipment[0];
				}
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
	/// HPInfo reads this every frame.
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
	/// Shows the effect's object for the given seconds, then hides it. If the same index is played
	/// again before the first call ends, the first call still hides it at its own deadline.
	/// </summary>
	IEnumerator PlayEffect(int index, float time)
	{
		effects[index].transform.gameObject.SetActive(true);
		yield return new WaitForSeconds(time);
		effects[index].transform.gameObject.SetActive(false);
		StopCoroutine(PlayEffect(index, time));
	}
}
