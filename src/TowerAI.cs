/*
 * Runs a destructible tower that carries an archer enemy. Init waits a frame, then takes the
 * tower's stats from GameController's monster list and scales HP by a coefficient. While the game
 * is not paused, Update respawns the archer after it disappears. When HP drops to 0, it swaps in a
 * wrecked model, kills the archer, pays a reward and schedules Reset, which restores the tower and
 * hides it. Arrows hitting the tower and bomb roots touching it are its sources of damage.
 */
using UnityEngine;
using System.Collections;

public class TowerAI : MonoBehaviour
{
    [SerializeField]
    private GameObject TowerMonster;

    [SerializeField]
    private GameObject TowerMode1;

    [SerializeField]
    private GameObject TowerMode2;

    [SerializeField]
    private GameObject TowerMode3;

    private GameController GameCtrl;
	private GameObject RefreshMonster;
	private GameController.MonsterInfo info;
	private ArcherAi monsterAI;
	private bool RefreshStart;

	private int monsterID;
	private Transform ParentTramsform;
	private bool IsBoomDead;

	public int HP;
    private int PreHp;
	private string OnHit_Effect_Path = "effect/V_Hit_Sample";
    private AudioSource Audio_Source;
    private Vector3 ArcLocaPos;
	private float m_coefficient=1f;

    private bool IsInit;

    private bool isPause;

    private int baseRat = 1;
    void Start()
    {
        GameCtrl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        monsterAI = TowerMonster.GetComponent<ArcherAi>();
        monsterAI.Init("axe010", 1, false);
        Audio_Source = GetComponent<AudioSource>();

        ArcLocaPos = TowerMonster.transform.localPosition;
    }
    IEnumerator LaterInit(string name,float coefficient)
    {
        // Waits one frame before the lookup; if several entries share the ID, the last one is
        // used.
        yield return 1;
        IsInit = true;
        foreach (GameController.MonsterInfo temp in GameCtrl.monsterInfoList)
        {
            if (temp.ID == name)
            {
                info = temp;
            }
        }
		m_coefficient = coefficient;
		HP =(int)(info.HP*coefficient);
        PreHp = HP;

        ReFresh();
    }

    public void SetDefaultParent()
    {
        ParentTramsform = transform.parent;
    }

    public void Init(string name, float coefficient)
    {
        StartCoroutine(LaterInit(name, coefficient));
    }

    void Update()
    {
        if (!IsInit)
        {
            return;
        }
        if (GameCtrl.CurrentGameState == GameController.GameState.Pause)
        {
            if (!isPause)
            {
                isPause = true;
            }
        }
        else
        {
            if (isPause)
            {
                isPause = false;
            }
        }
        if (isPause)
        {
            return;
        }
        if (!RefreshStart)
        {
			// RefreshStart keeps this from scheduling more than one ReFresh. ChangeStart clears it
			// 1.5 s after the archer returns, so a respawn cycle takes at least 3.2 s plus 1.5 s.
			if (!TowerMonster.activeSelf&&HP>0)
            {
                Invoke("ReFresh", 3.2f);
                RefreshStart = true;
            }
        }
        // Comparing with PreHp runs the death step only on the frame HP changes, so the tower dies
        // once even while HP stays at or below 0.
        if (PreHp != HP)
        {
            if (HP <= 0)
            {
                TowerMode1.SetActive(false);
                // A bomb kill shows TowerMode3 and any other kill shows TowerMode2, either one
                // replacing TowerMode1.
                if (IsBoomDead)
                {
                    TowerMode3.SetActive(true);
                }
                else
                {
                    TowerMode2.SetActive(true);
                }
                monsterAI.TakeDamage(1000, 0, Vector3.zero, ShootType.BODY);
                Audio_Source.Play();
                DestroySelf();
            }
            PreHp = HP;
        }
    }

    void ReFresh()
    {
        if ( HP <= 0)
        {
            return;
        }
        if (!TowerMonster.activeSelf)
        {
            TowerMonster.SetActive(true);
			TowerMonster.GetComponent<ArcherAi>().Init("arc010", m_coefficient, false);
            TowerMonster.transform.localPosition = ArcLocaPos;
            Invoke("ChangeStart", 1.5f);
        }
    }

    void ChangeStart()
    {
        RefreshStart = false;
    }

    void OnTowerDie()
    {

    }

    public void DestroySelf()
    {
        // The payout is Money times the floor of half the coefficient: 4 pays twice Money, 3 pays
        // it once, and anything under 2 pays nothing.
        GameCtrl.OnAIDie(info.Money * Mathf.FloorToInt(m_coefficient/2));
        // Clearing IsInit stops Update until the next Init; Reset follows 15 s later.
        IsInit = false;
        Invoke("Reset", 15f);
    }

    public void Reset()
    {
        // HP goes back to the unscaled info.HP; LaterInit scales it again on the next Init.
        HP = info.HP;
        PreHp = HP;
        IsBoomDead = false;
        TowerMode1.SetActive(true);
        TowerMode2.SetActive(false);
        TowerMode3.SetActive(false);
        if (ParentTramsform != null)
        {
            gameObject.transform.parent = ParentTramsform;
        }
        IsInit = false;
        // The tower is dropped to y -3000 and switched off 2.2 s later.
        transform.position = new Vector3(transform.position.x,-3000, transform.position.z);
        Invoke("UnAcitive", 2.2f);
    }

    private void UnAcitive()
    {
        gameObject.SetActive(false);
    }

    void OnCollisionEnter(Collision other)
    {
		if(other.gameObject.layer == LayerMask.NameToLayer("Bullet")) 
	    {
			// Arrows that have already stopped are ignored. bulletId 1 still registers the hit and
			// the shake but deals no HP damage.
			if(HP>0&&!other.transform.GetComponent<ArrowEffect>().StopMove){
				other.transform.GetComponent<ArrowEffect>().ArrowHitAI(transform);
				gameObject.GetComponent<Animator>().SetTrigger("shake");
		        if(other.transform.GetComponent<ArrowEffect>().bulletId != 1) 
				{
					GameObject temp_Hit = Instantiate(Resources.Load(OnHit_Effect_Path) as GameObject, other.transform.position, Quaternion.identity);
					Destroy(temp_Hit,1f);
					HP -= other.transform.gameObject.GetComponent<Arrow>().Damage;
				}
			}
	    }
    }

    /// <summary>
    /// Applies the same arrow handling as OnCollisionEnter, for trigger colliders.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Bullet"))
        {
			if(HP>0&&!other.transform.GetComponent<ArrowEffect>().StopMove){
				other.transform.GetComponent<ArrowEffect>().ArrowHitAI(transform);
				gameObject.GetComponent<Animator>().SetTrigger("shake");
				if(other.transform.GetComponent<ArrowEffect>().bulletId != 1) 
				{
					GameObject temp_Hit = Instantiate(Resources.Load(OnHit_Effect_Path) as GameObject, other.transform.position, Quaternion.identity);
					Destroy(temp_Hit,1f);
					HP -= other.transform.gameObject.GetComponent<Arrow>().Damage ;
				}
			}
        }

    }

    void OnCollisionStay(Collision other)
    {
        if (other.gameObject.CompareTag("BulletRoot"))
        {
            if (other.gameObject.name == "BulletBoomRoot(Clone)")
            {
                if (HP > 0)
                {
                    // The integer Random.Range excludes its upper bound, so each physics step in
                    // contact takes 100 to 110 HP. A kill made this way sets IsBoomDead.
                    HP -= Random.Range(100, 111);
                    if (HP <= 0)
                    {
                        IsBoomDead = true;
                    }
                }

            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("BulletRoot"))
        {
            if (other.gameObject.name == "BulletBoomRoot(Clone)")
            {
                if (HP > 0)
                {
                    HP -= Random.Range(100, 111);
                    if (HP <= 0)
                    {
                        IsBoomDead = true;
                    }
                }
            }
        }
    }

    void UpdateInfoWithCoefficient(float coefficient)
    {
        // The cast truncates toward zero: 40 with a coefficient of 2.5 gives 100, and 15 with 1.5
        // gives 22.
        info.Money = (int)(info.Money * coefficient);
    }
}
