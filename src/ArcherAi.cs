/*
 * Runs one archer enemy as a state machine that Update steps once per frame. Hits come in from the
 * head and body AIDamage colliders, which GroundAIRes wires to TakeDamage. For normal bullets,
 * TakeDamage lets the helmet or shield absorb the hit first; otherwise it sends the hit by bullet
 * index to handlers that lower HP and change state. Shock and freeze save the previous state in
 * preState and return to it when their timers end, turning Idle into Alert. Init must be called to
 * leave Inactive. On death the kill reward goes to the game controller, and Reset later restores
 * HP, equipment and materials and deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class ArcherAi : MonoBehaviour
{
	/// <summary>
	/// Per-archer stats: info is the matching monster record, and AICurValue scales HP and arrow
	/// damage.
	/// </summary>
	private class AIProperty
	{
		public float AICurValue;
		public float HP;
		public float AttackTime;
		public GameController.MonsterInfo info = new GameController.MonsterInfo ();
	}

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

    public AIState CurrentState;
	bool Elite;
	AIProperty aiProperty = new AIProperty ();
	GameController game;
	GameObject player;
	/// <summary>
	/// Index 0 is the head collider and 1 the body collider; both report to TakeDamage.
	/// </summary>
	AIDamage[] m_damages = new AIDamage[2];
	System.Collections.Generic.List<ParticleSystem> effects;
	System.Collections.Generic.List<AudioSource> sounds;
	GameObject model;
	Animator Archer_LOD1_Ani;
	Vector3 midPoint;
	bool IsAngry;

	/// <summary>
	/// Multiplier applied to the money reward in Dead.
	/// </summary>
	float CurValue;
	/// <summary>
	/// State to go back to once a shock or freeze ends.
	/// </summary>
	AIState preState;

	#region equipment
	/// <summary>
	/// LaterInit turns these flags into hit counts: the shield gets 2 and the helmet 1.
	/// </summary>
	[SerializeField]bool
		isBodyEquipment,
		isHeadEquipment;

	int 
		hitTimesHead = 0,
		hitTimesBody = 0;

	/// <summary>
	/// Bullet index used by the V key hit in Update.
	/// </summary>
	[SerializeField]int bulletIndex;
	#endregion


	void Start ()
	{
		game = GameController.GetInstacne ();
		player = game.GetCurrentPlayer ().gameObject;
		Archer_LOD1_Ani = this.GetComponent<Animator> ();
		model = this.transform.Find ("Model").gameObject;
		GroundAIRes ();
	}

	/// <summary>
	/// Fills effects and sounds from the children of "Effects" and "AudioAi" in hierarchy order, so
	/// every fixed index used below depends on that child order. Each call adds another TakeDamage
	/// subscription, so calling it twice would run every hit twice.
	/// </summary>
	void GroundAIRes ()
	{
		effects = new System.Collections.Generic.List<ParticleSystem> ();
		for (int i = 0, j = this.transform.Find ("Effects").childCount; i < j; i++) {
			effects.Add (this.transform.Find ("Effects").GetChild (i).GetComponent<ParticleSystem> ());
		}
		sounds = new System.Collections.Generic.List<AudioSource> ();
		for (int i = 0, j = this.transform.Find ("AudioAi").childCount; i < j; i++) {
			sounds.Add (this.transform.Find ("AudioAi").GetChild (i).GetComponent<AudioSource> ());
		}
		m_damages [0] = this.transform.Find ("Collider").Find ("HandShot").gameObject.GetComponent<AIDamage> ();
		m_damages [1] = this.transform.Find ("Collider").Find ("BodyShot").gameObject.GetComponent<AIDamage> ();
		m_damages [0].TakeDmg += TakeDamage;
		m_damages [1].TakeDmg += TakeDamage;
	}

	public void SetMovementArea (Vector3 _midPoint)
	{
		StartCoroutine (SetMovementAreaNF (_midPoint));
	}

	IEnumerator SetMovementAreaNF (Vector3 _midPoint)
	{
		yield return 1;
		midPoint = _midPoint;
	}

    /// <summary>
    /// HP is set to a flat 1000 here; the real value and the equipment hit counts are set only by
    /// the next Init.
    /// </summary>
    public void Reset()
    {
		IsAngry = false;
		aiProperty.HP = 1000;
		// Layer 1 is weighted to 1 by the damage handlers and Dead; it is cleared here.
		Archer_LOD1_Ani.SetLayerWeight (1, 0);
		if(body [2])
		body [2].SetActive (true);
		if(body [3])
		body [3].SetActive (true);
		if(body [4])
		body [4].SetActive (true);
		frozenTime = 0;
		Archer_LOD1_Ani.speed=1;
		model.SetActive (true);
		// Material index 0 is the normal look and index 1 the frozen look set in FrozenDamage.
		body[0].GetComponent<SkinnedMeshRenderer>().material=weapon_equipment[0];
		body[1].GetComponent<SkinnedMeshRenderer>().material=Axeman[0];
		body[2].GetComponent<SkinnedMeshRenderer>().material=weapon_equipment[0];
		body[3].GetComponent<MeshRenderer>().material=weapon_equipment[0];
		if(body[4])
		body[4].GetComponent<MeshRenderer>().material=weapon_equipment[0];

		// Deactivation comes last, so every restore step above happens while the object is still
		// active.
		if (this.gameObject.activeSelf) {
			this.gameObject.SetActive (false);
		}
    }

	/// <summary>
	/// Turns the effect object at index on for time seconds, then off. When two calls overlap on
	/// one index, the effect hides as soon as the earliest timer runs out.
	/// </summary>
	IEnumerator PlayEffect (int index, float time)
	{
		effects [index].transform.gameObject.SetActive (true);
		yield return new WaitForSeconds (time);
		effects [index].transform.gameObject.SetActive (false);
		StopCoroutine (PlayEffect (index, time));
	}

	/// <summary>
	/// Spawns a copy of the helmet with physics under the RecycleBin, pushes it along the arrow's
	/// direction, destroys it after 2 seconds and hides the real helmet. The helmet needs an
	/// AudioSource.
	/// </summary>
	public IEnumerator HelmetDestory (Vector3 arrowForward)
	{
		GameObject tempobj;
		tempobj = Instantiate (body [4]);
		tempobj.transform.parent = GameObject.FindGameObjectWithTag ("RecycleBin").transform; //加入書包
		tempobj.transform.localScale = Vector3.one;
		tempobj.transform.position = body [4].transform.position;
		tempobj.transform.position = body [4].transform.position;
		tempobj.AddComponent<Rigidbody>();
		tempobj.AddComponent<MeshCollider>();
		tempobj.GetComponent<MeshCollider>().convex = true;
		tempobj.GetComponent<Rigidbody>().AddForce(arrowForward*1.5f,ForceMode.Impulse);
		tempobj.GetComponent<AudioSource>().Play();
		Destroy(tempobj,2.0f);
		body [4].SetActive (false);
		yield return new WaitForSeconds (0.5f);
	}



	/// <summary>
	/// Plays the block sound and animation, with effect 11 placed at the shield.
	/// </summary>
	public void ShieldBlock ()
	{
		sounds [6].Play ();
		Archer_LOD1_Ani.Play ("block");
		effects [11].transform.position = body [2].transform.position;
		StartCoroutine (PlayEffect (11, 2.0f));
	}

	/// <summary>
	/// Uses body[3] as the broken-shield template, placed at the live shield's pose; the shield
	/// itself is then hidden.
	/// </summary>
	public void ShieldDestroy (Vector3 arrowForward)
	{
		ShieldBlock ();
		GameObject tempobj = Instantiate (body [3], body [2].transform.position, body [2].transform.rotation);
		tempobj.transform.parent = GameObject.FindGameObjectWithTag ("RecycleBin").transform; //加入書包
		tempobj.transform.localScale = new Vector3 (1, 1, 1);
		tempobj.transform.position = body [2].transform.position;
		tempobj.transform.rotation = body [2].transform.rotation;
		tempobj.SetActive (true);
		Destroy (tempobj, 2.0f);
		body [2].SetActive (false);
	}

	/// <summary>
	/// The archer stays Inactive until LaterInit finishes a few frames later and sets Idle.
	/// </summary>
	public void Init (string name, float value, bool IsElite)
	{
		StartCoroutine (LaterInit (name, value, IsElite));
		CurrentState = AIState.Inactive;
	}

	IEnumerator LaterInit (string name, float value, bool IsElite)
	{
		// Each yield of a plain value waits one frame.
		yield return 2;
		game = GameController.GetInstacne ();
		player = game.GetCurrentPlayer ().gameObject;
		yield return 2;
		if(isBodyEquipment)
			hitTimesBody=2;
		if(isHeadEquipment)
			hitTimesHead=1;
		CurValue = value;
		CurrentState = AIState.Idle;
		// If no ID matches, info keeps its earlier record; if several match, the last one wins.
		foreach (var item in game.monsterInfoList) {
			if (item.ID == name) {
				aiProperty.info = item;
			}
		}

		aiProperty.AICurValue = value;
		// Example: an info.HP of 200 with a value of 1.5 gives 300 HP.
		aiProperty.HP = aiProperty.info.HP * value;
		aiProperty.AttackTime = aiProperty.info.AttackTime;
	
	}

	/// <summary>
	/// The helmet absorbs one head hit. The shield absorbs two body hits: the first (2→1) plays a
	/// block and the second (1→0) breaks it. Once a count is 0 it returns false and the hit goes
	/// through.
	/// </summary>
	bool EquipmentBlock(ShootType zone, Vector3 forward)
	{
		switch(zone) 
		{
		case ShootType.HEAD:
			if(hitTimesHead>0)
			{
				hitTimesHead--;
				StartCoroutine(HelmetDestory(forward));
				return true;
			}
			return false;
		case ShootType.BODY:
			if(hitTimesBody>0)
			{
				hitTimesBody--;
				if(hitTimesBody==0)
				{
					ShieldDestroy(forward);
				}
				else if(hitTimesBody==1)
				{
					ShieldBlock();
				}
				return true;
			}
			break;
		}
		return false;
	}
	
	/// <summary>
	/// Returns true only when the equipment absorbed the hit. Hits are ignored once HP is 0 or
	/// below, or while paused. Only bullet index 0 checks the equipment; indices 1-3 bypass it.
	/// </summary>
	public bool TakeDamage(int damage,int bulletIndex,Vector3 forward,ShootType zone)
	{

		if(aiProperty.HP <= 0|| CurrentState == AIState.Pause)
			return false;
		if(bulletIndex==0)
		{
			if(EquipmentBlock(zone,forward))
			{		
				// A shock or freeze keeps its state, as in NormalDamage.
				if (CurrentState != AIState.FrozenHit && (CurrentState != AIState.ElectricShock || IselectricOver))
					CurrentState = AIState.UnderAttack;
				Archer_LOD1_Ani.SetFloat ("move", 0);
				Archer_LOD1_Ani.SetBool ("attack", true);
				return true;
			}
			else if(zone==ShootType.HEAD)
			{
				StartCoroutine(PlayEffect(0,2));
				HeadShotCombo.GetInstacne().UpdateComboTime();
				// A head shot from a normal bullet is worth 100 times: a damage of 3 becomes 300.
				damage*=100;
			}

		}
		// The hit effect plays for every bullet index, including indices above 3, which otherwise
		// change nothing.
		if(effects[7])
			StartCoroutine (PlayEffect (7, 2));
		switch (bulletIndex) {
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

	/// <summary>
	/// Pause syncing runs before the state dispatch, so on the frame the game pauses no state
	/// handler runs.
	/// </summary>
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.V)) {
			TakeDamage(1, bulletIndex,Vector3.zero,ShootType.HEAD);
		}

		if (game.CurrentGameState == GameController.GameState.Pause) {
			if (CurrentState != AIState.Pause)
				Pause ();
		} else {
			if (CurrentState == AIState.Pause)
				Resume ();
		}
		switch (CurrentState) {
		case AIState.Inactive:	
			break;
		case AIState.Idle:		
			Idle ();			
			break;
		case AIState.Alert:
			Alert();
			break;
		case AIState.Chase:		
			Chase ();			
			break;
		case AIState.Attack:	
			Attack ();			
			break;
		case AIState.Dead:		
			Dead ();			
			break;
		case AIState.ElectricShock:		
			ElectricShock ();			
			break;
		case AIState.FrozenHit:		
			FrozenHit ();			
			break;
		case AIState.UnderAttack:
			UnderAttack();
			break;
		case AIState.Pause:
			break;
		}
	}

	AIState stateBeforePause;

	/// <summary>
	/// Update calls this only when not already paused, so stateBeforePause never holds Pause from
	/// that path.
	/// </summary>
	public void Pause ()
	{
		Archer_LOD1_Ani.speed = 0;
		stateBeforePause = CurrentState;
		CurrentState = AIState.Pause;
	}

	public void Resume ()
	{
		// A freeze still in its first 2 seconds keeps the animator stopped.
		Archer_LOD1_Ani.speed = stateBeforePause == AIState.FrozenHit && frozenTime < 2f ? 0 : 1;
		CurrentState = stateBeforePause;
	}

	/// <summary>
	/// The "move" value 2 sets the running animation for the chase.
	/// </summary>
	void Idle ()
	{
		float distance = Vector3.Distance (this.transform.position, player.transform.position);
		
		if (distance <= aiProperty.info.FieldDistance) {
			Archer_LOD1_Ani.SetFloat ("move", 2);
			CurrentState = AIState.Chase;
		}
	}

	[SerializeField]Vector3 moveTarget;
	float moveTime,
		patrolTime,
		underAttackTime, alertTime;

	void ThinkingAboutWhereToGo ()
	{
		moveTime += Time.deltaTime;
		if (moveTime >= patrolTime) {
			moveTime = 0f;
			patrolTime = Random.Range (1f, aiProperty.info.ChangeTime);

			if (!Elite) {
				moveTarget = this.transform.position + new Vector3 (Random.Range (-5, 5), 0, Random.Range (0, -5));	
			} else {
				moveTarget = this.transform.parent.position + new Vector3 (Random.Range (-10, 11), 0, Random.Range (-10, 11));
			}
		}
	}

	void GoToTheDestination ()
	{
		Vector3 targetPosition = moveTarget;
		targetPosition.y = this.transform.position.y;
		if ((targetPosition - this.transform.position) != Vector3.zero) {
			Quaternion rotation = Quaternion.LookRotation (targetPosition - this.transform.position);
			this.transform.rotation = Quaternion.Slerp (this.transform.rotation, rotation, aiProperty.info.RoateSpeed * Time.deltaTime);
		}
	}

	void NormalDamage (int damage)
	{
		aiProperty.HP -= damage;
		// While the shock hides the model or the freeze holds, that handler restores the archer and
		// checks for death itself.
		if (CurrentState == AIState.FrozenHit || (CurrentState == AIState.ElectricShock && !IselectricOver))
			return;
		if (aiProperty.HP <= 0) {
			CurrentState = AIState.Dead;
			sounds [4].Play ();
		} else {
			Archer_LOD1_Ani.SetLayerWeight (1, 1);
			Archer_LOD1_Ani.SetTrigger ("underattack");
			sounds [4].Play ();
			CurrentState = AIState.UnderAttack;
			Archer_LOD1_Ani.SetFloat ("move", 0);
			Archer_LOD1_Ani.SetBool ("attack", true);
		}
	}

	void BoomDamage (int damage)
	{
		aiProperty.HP -= damage;
		// As in NormalDamage, the shock or freeze handler takes over.
		if (CurrentState == AIState.FrozenHit || (CurrentState == AIState.ElectricShock && !IselectricOver))
			return;
		if (aiProperty.HP <= 0) {
			CurrentState = AIState.Dead;
		} else {
			if(CurrentState==AIState.Idle)
				StartCoroutine (PlayEffect (1, 2));
			Archer_LOD1_Ani.SetLayerWeight (1, 1);
			Archer_LOD1_Ani.SetTrigger("boom");
			StartCoroutine (PlayDizzy());
			CurrentState = AIState.UnderAttack;
		}
	}

	IEnumerator PlayDizzy ()
	{
		yield return new WaitForSeconds (0.3f);
		StartCoroutine (PlayEffect (8, 2));
		sounds [9].Play ();
		yield return new WaitForSeconds (0.8f);
		yield return new WaitForSeconds (0.6f);
		sounds [9].Stop ();
	}

	/// <summary>
	/// After 1 second of hit reaction the archer goes to Alert.
	/// </summary>
	void UnderAttack ()
	{
		underAttackTime += Time.deltaTime;
		
		if (underAttackTime >= 1) {
			underAttackTime = 0;
			CurrentState = AIState.Alert;
		}
	}

	/// <summary>
	/// alertTime grows only while in Alert. Reaching attack range starts an attack; 5 seconds
	/// without it returns to Idle.
	/// </summary>
	void Alert ()
	{
		alertTime += Time.deltaTime;
		float distance = Vector3.Distance (this.transform.position, player.transform.position);
		
		if (distance <= aiProperty.info.AttackDistance) {
			alertTime=0;
			Archer_LOD1_Ani.SetFloat ("move", 0);
			Archer_LOD1_Ani.SetBool ("attack", true);
			CurrentState = AIState.Attack;
		}
		else if(alertTime>=5)
		{
			Archer_LOD1_Ani.SetFloat ("move", 0);
			Archer_LOD1_Ani.SetBool ("attack", false);
			alertTime=0;
			CurrentState = AIState.Idle;
		}
		
	}


	/// <summary>
	/// This changes no position itself. It only switches to Attack in range and zeroes "move"
	/// beyond FieldDistance, while staying in Chase.
	/// </summary>
	void Chase ()
	{
		float distance = Vector3.Distance (this.transform.position, player.transform.position);
		
		if (distance <= aiProperty.info.AttackDistance) {
			Archer_LOD1_Ani.SetFloat ("move", 0);
			Archer_LOD1_Ani.SetBool ("attack", true);
			CurrentState = AIState.Attack;
		}
		if(distance > aiProperty.info.FieldDistance)
		{
			Archer_LOD1_Ani.SetFloat ("move", 0);
		}		
	}

	float totalTime;
	/// <summary>
	/// Even after switching to Chase, the rest of this frame still runs, so the archer still turns
	/// toward the player and a shot can still start.
	/// </summary>
	void Attack ()
	{
		float distance = Vector3.Distance (this.transform.position, player.transform.position);
		
		if (distance > aiProperty.info.AttackDistance) {
			CurrentState = AIState.Chase;
			Archer_LOD1_Ani.SetBool ("attack", false);		
			Archer_LOD1_Ani.SetFloat("move", 2);
			
		}
		
		Vector3 targetPosition = player.transform.position;
		targetPosition.y = this.transform.position.y;
		if ((targetPosition - this.transform.position) != Vector3.zero) {
			Quaternion rotation = Quaternion.LookRotation (targetPosition - this.transform.position);
			this.transform.rotation = Quaternion.Slerp (this.transform.rotation, rotation, aiProperty.info.RoateSpeed * Time.deltaTime);
		}

		// A totalTime of 0 means no shot yet, so the first arrow comes after 1.5-2 seconds.
		if (totalTime == 0)
			totalTime = Random.Range (1.5f, 2f);
		attackTime += Time.deltaTime;
		if (attackTime > totalTime) {
			// Example: with an AttackTime of 4 the next gap is 2-4 seconds, or 1.4-2.8 seconds
			// when angry.
			totalTime = Random.Range (aiProperty.info.AttackTime / 2f, aiProperty.info.AttackTime);
			if(IsAngry)
			{
				totalTime*=0.7f;
			}
			attackTime = 0;
			StartCoroutine (Fire ());
		}
	}

	float attackTime;

	/// <summary>
	/// attack_dir is 0 when the archer is at or below the player and 1 when above.
	/// </summary>
	void PlayAttackAnim ()
	{
		if (this.transform.position.y <= player.transform.position.y) {
			Archer_LOD1_Ani.SetFloat ("attack_dir", 0);
		} else {
			Archer_LOD1_Ani.SetFloat ("attack_dir", 1);
		}
	}

	/// <summary>
	/// Waits 0.5 seconds after the trigger so the arrow matches the animation, and skips the shot
	/// if the archer died meanwhile.
	/// </summary>
	IEnumerator Fire ()
	{
		Archer_LOD1_Ani.SetTrigger ("fire");
		PlayAttackAnim ();
		sounds [12].Play ();
		yield return new WaitForSeconds (0.5f);
		if (aiProperty.HP <= 0)
			yield break;
		GameObject temp = Instantiate (Bullet_Pre, Weapon_Pos.position, Quaternion.identity) as GameObject;
		temp.transform.parent = GameObject.FindGameObjectWithTag ("RecycleBin").transform; //加入書包
		
		// A roll of 1-100 at or below info.Miss aims at 5.5 units above the player. Any other roll
		// aims 3 units to the left or right. The force is the aim offset times an integer from 35
		// to 44.
		if (Random.Range (1, 101) <= aiProperty.info.Miss) {
			temp.GetComponent<Rigidbody> ().AddForce ((player.transform.position + new Vector3 (0, 5.5f, 0) - temp.transform.position) * Random.Range (35, 45));
			temp.transform.LookAt (player.transform.position + new Vector3 (0, 5.5f, 0));
		} else {
			int dir = Random.Range (1, 3);
			if (dir == 1) {
				temp.GetComponent<Rigidbody> ().AddForce ((player.transform.position + new Vector3 (3f, 5.5f, 0) - temp.transform.position) * Random.Range (35, 45));
				temp.transform.LookAt (player.transform.position + new Vector3 (3f, 5.5f, 0));
			} else if (dir == 2) {
				temp.GetComponent<Rigidbody> ().AddForce ((player.transform.position + new Vector3 (-3f, 5.5f, 0) - temp.transform.position) * Random.Range (35, 45));
				temp.transform.LookAt (player.transform.position + new Vector3 (-3f, 5.5f, 0));
			}
		}
		// The arrow's damage range is the monster's base range times AICurValue.
		temp.GetComponent<BulletFireball>().attack_min = aiProperty.info.Damage [0] * aiProperty.AICurValue;
		temp.GetComponent<BulletFireball>().attack_max = aiProperty.info.Damage [1] * aiProperty.AICurValue;
		Destroy (temp, 3);
	}

	[SerializeField]UnityEngine.Object Bullet_Pre;
	[SerializeField]Transform Weapon_Pos;
	
	/// <summary>
	/// Sets Inactive first so it runs once per death. Without IsJianTa the archer sinks for 3
	/// seconds and resets after 3; with it, the fall animation plays and it resets after 0.9
	/// seconds.
	/// </summary>
	void Dead ()
	{
	
		CurrentState = AIState.Inactive;

		Archer_LOD1_Ani.SetLayerWeight (1, 1);
		if (!IsJianTa) {
			Archer_LOD1_Ani.Play ("death");
			StartCoroutine (FallDown (0.2f, 3));
			StartCoroutine (LaterInActive ());
		} else {
			Archer_LOD1_Ani.Play ("fall_death");
			StartCoroutine (LaterInActive (0.9f));
		}
		// The reward is truncated: a Money of 15 with a CurValue of 1.5 gives 22.
		game.OnAIDie ((int)(aiProperty.info.Money * CurValue));
		StartCoroutine (PlayEffect (6, 2));
		sounds [5].Play ();
		StartCoroutine (PlayGoldEffect ());
	}

	/// <summary>
	/// Clears IsJianTa after 0.5 seconds, so the next death uses the normal path unless it is set
	/// again.
	/// </summary>
	IEnumerator PlayGoldEffect ()
	{
		yield return new WaitForSeconds (0.5f);
		IsJianTa = false;
		StartCoroutine (PlayEffect (4, 2));
		sounds [11].Play ();
	}

	public bool IsJianTa;

	IEnumerator LaterInActive (float waittime)
	{
		yield return new WaitForSeconds (waittime);
		Reset ();
	}

	IEnumerator LaterInActive ()
	{
		yield return new WaitForSeconds (3f);
		Reset ();
	}

	/// <summary>
	/// Lowers the archer by speed per second until _time has passed; 0.2 over 3 seconds is about
	/// 0.6 units.
	/// </summary>
	IEnumerator FallDown (float speed, float _time)
	{
		float time = 0;
		while (true) {
			yield return 1;
			time += Time.deltaTime;
			if (time >= _time)
				break;
			this.transform.position -= new Vector3 (0, speed * Time.deltaTime, 0);
		}
	}

	public void PlayHeadShotEffect ()
	{
		StartCoroutine (PlayEffect (0, 2));
	}

	float electricTime = 0;
	bool IselectricOver = true;

	/// <summary>
	/// Hides the model and restarts the shock timer on every hit. A repeated shock keeps the first
	/// preState. The sound and effect start only if effect 3 is not already playing.
	/// </summary>
	void ElectricDamage (int damage)
	{
		IselectricOver = false;
		electricTime = 0;
		if (CurrentState != AIState.ElectricShock)
			preState = CurrentState;
		CurrentState = AIState.ElectricShock;
		aiProperty.HP -= damage;
		model.SetActive (false);
		if (!effects [3].isPlaying) {
			sounds [8].Play ();
			StartCoroutine (PlayEffect (3, 2));
		}
	}

	/// <summary>
	/// At 2.2 seconds the model returns and death is checked, or else dizziness starts. At 3.2
	/// seconds the state goes back to preState, with Idle becoming Alert.
	/// </summary>
	void ElectricShock ()
	{
		electricTime += Time.deltaTime;
		if (electricTime >= 3.2f) {
			sounds [9].Stop ();
			electricTime = 0f;
			if (preState == AIState.Idle) {
				CurrentState = AIState.Alert;
			} else {
				CurrentState = preState;
			}
		} else if (electricTime >= 2.2f && !IselectricOver) {
			IselectricOver = true;
			effects [3].Stop ();
			model.SetActive (true);
			sounds [8].Stop ();
			if (aiProperty.HP <= 0) {
				CurrentState = AIState.Dead;
				electricTime = 0;
			} else {
				sounds [9].Play ();
				StartCoroutine (PlayEffect (8, 4));
				Archer_LOD1_Ani.Play ("dizzy");
			}
		}
	}

	float frozenTime;

	/// <summary>
	/// Swaps every piece to its frozen material and stops the animator; FrozenHit later restores
	/// both.
	/// </summary>
	void FrozenDamage (int damage)
	{
		// A hit while already frozen keeps the earlier preState and starts the freeze over.
		if (CurrentState != AIState.FrozenHit)
			preState = CurrentState;
		frozenTime = 0;
		CurrentState = AIState.FrozenHit;
		body[0].GetComponent<SkinnedMeshRenderer>().material=weapon_equipment[1];
		body[1].GetComponent<SkinnedMeshRenderer>().material=Axeman[1];
		body[2].GetComponent<SkinnedMeshRenderer>().material=weapon_equipment[1];
		body[3].GetComponent<MeshRenderer>().material=weapon_equipment[1];
		if(body[4])
		body[4].GetComponent<MeshRenderer>().material=weapon_equipment[1];
		StartCoroutine(PlayFronzeSound());
		StartCoroutine(PlayEffect(2,2));
		aiProperty.HP -= damage;
		Archer_LOD1_Ani.speed = 0;
	}

	IEnumerator PlayFronzeSound ()
	{
		sounds [0].Play ();
		yield return new WaitForSeconds (0.5f);
		sounds [1].Play ();
	}

	void FrozenHit ()
	{
		frozenTime += Time.deltaTime;
		// From 2 s the animation slows to 0.4 and a dead archer goes to Dead; at 4 s a living
		// archer's materials and speed are restored.
		if (frozenTime >= 2f) {
			Archer_LOD1_Ani.speed = 0.4f;
			if (aiProperty.HP <= 0) {
				CurrentState = AIState.Dead;
			}
		}
		if (frozenTime >= 4f && aiProperty.HP > 0) {
			frozenTime = 0;
			Archer_LOD1_Ani.speed = 1;
			body[0].GetComponent<SkinnedMeshRenderer>().material=weapon_equipment[0];
			body[1].GetComponent<SkinnedMeshRenderer>().material=Axeman[0];
			body[2].GetComponent<SkinnedMeshRenderer>().material=weapon_equipment[0];
			body[3].GetComponent<MeshRenderer>().material=weapon_equipment[0];
			if(body[4])
				body[4].GetComponent<MeshRenderer>().material=weapon_equipment[0];
			if (preState == AIState.Idle) {
				CurrentState = AIState.Alert;
			} else {
				CurrentState = preState;
			}
		}
	}

	public float GetHp ()
	{
		return aiProperty.HP;
	}
	public void PlayShieldSounds ()
	{
		sounds [6].Play ();
	}
	public void PlayHelmetSounds ()
	{
		sounds [7].Play ();
	}
	public void PlayNormalSounds ()
	{
		sounds [3].Play ();
	}
	
	/// <summary>
	/// Elements 0 and 2 take skinned renderers, and 3 and 4 plain ones. Element 2 is the shield, 3
	/// the broken-shield template and 4 the helmet, which may be empty.
	/// </summary>
	[SerializeField]GameObject[] body;
	[SerializeField]Material[] Axeman;
	[SerializeField]Material[] weapon_equipment;
}
