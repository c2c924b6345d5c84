/*
 * Floating bomb that explodes when the player comes within 6 units or touches its trigger, or
 * after two bullets hit its body. A bullet on the balloon instead makes it drop. IsBoom latches
 * after any of these, so the proximity and trigger checks stop reacting. Each path schedules Reset
 * five seconds later, which restores the models and deactivates the object for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FloatBomb : MonoBehaviour {

	private class AIProperty
    {
        public float AICurValue;

        public float HP;
        public float AttackTime;

        public GameController.MonsterInfo info = new GameController.MonsterInfo();
    }

    private GameController game;
    [HideInInspector]
    public bool IsBoom;
    /// <summary>
    /// Body hits left before an explosion; restored to 2 by Reset.
    /// </summary>
    private int hitTimes = 2;
    private AIProperty aiProperty = new AIProperty();

    [SerializeField]
    private GameObject modelsOne;
    [SerializeField]
    private GameObject modelsTwo;
    [SerializeField]
    private GameObject explodEffect;
    [SerializeField]
    private GameObject balloonEffect;
    [SerializeField]
    private GameObject m_Balloon;

    void Start () {
        game = GameController.GetInstacne();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void FixedUpdate()
    {
        if (IsBoom)
            return;

        // Checked every physics step until IsBoom is set.
        float distance= Vector3.Distance(GameController.GetInstacne().GetCurrentPlayer().transform.position, transform.position);
        if (distance < 6)
        {
            OnBoomPlayer();
        }
    }

    public void Init(string name, float value)
    {
        StartCoroutine(LaterInit(name, value));
    }

    /// <summary>
    /// Waits one frame, then copies the last monster entry whose ID matches. Damage[0] from this
    /// entry sets the explosion damage.
    /// </summary>
    IEnumerator LaterInit(string name, float value)
    {
        yield return 2;
        foreach (var item in game.monsterInfoList)
        {
            if (item.ID == name)
            {
                aiProperty.info = item;
            }
        }
        aiProperty.AICurValue = value;
        aiProperty.HP = aiProperty.info.HP * value;
        aiProperty.AttackTime = aiProperty.info.AttackTime;
    }

    public void Reset()
    {
        IsBoom = false;
        GetComponent<Rigidbody>().useGravity = false;
        m_Balloon.SetActive(true);
        hitTimes = 2;
        balloonEffect.SetActive(false);
        modelsOne.SetActive(true);
        modelsTwo.SetActive(true);
        explodEffect.SetActive(false);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Does not set IsBoom itself; OnTriggerEnter does that before calling it. The player is
    /// damaged only when within 6 units.
    /// </summary>
    public void OnArrowHit()
    {
        modelsOne.SetActive(false);
        modelsTwo.SetActive(false);
        explodEffect.SetActive(true);
        m_Balloon.SetActive(false);

        AudioController.GetInstacne().RunBoom();
        JudgeDamage();
        Invoke("Reset", 5.0f);
    }

    public void OnBoomPlayer()
    {
        IsBoom = true;

        modelsOne.SetActive(false);
        modelsTwo.SetActive(false);
        explodEffect.SetActive(true);
        m_Balloon.SetActive(false);

        AudioController.GetInstacne().RunBoom();
        // Damage is drawn between Damage[0] and Damage[0] + 1. Example: 10 gives 10 to 11.
        GameController.GetInstacne().GetCurrentPlayer().EnemyAttack(UnityEngine.Random.Range((float)aiProperty.info.Damage[0], (float)aiProperty.info.Damage[0] + 1), transform.position);
        Invoke("Reset", 5.0f);
    }

    void JudgeDamage()
    {
        float distance = Vector3.Distance(GameController.GetInstacne().GetCurrentPlayer().transform.position, transform.position);
        if (distance < 6)
        {
            GameController.GetInstacne().GetCurrentPlayer().EnemyAttack(UnityEngine.Random.Range((float)aiProperty.info.Damage[0], (float)aiProperty.info.Damage[0] + 1), transform.position);
        }
    }

    /// <summary>
    /// Turns gravity on so the bomb falls. IsBoom blocks later explosions, and this path deals no
    /// damage.
    /// </summary>
    public void OnBalloonShoted()
    {
        IsBoom = true;
        balloonEffect.SetActive(true);
        GetComponent<Rigidbody>().useGravity = true;
        m_Balloon.SetActive(false);
        Invoke("Reset", 5.0f);
    }

    /// <summary>
    /// A bullet costs one hit and is destroyed 0.2 s later; the second bullet sets off the
    /// explosion.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (IsBoom)
            return;
        if (other.CompareTag("Player"))
        {
            OnBoomPlayer();
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Bullet"))
        {
            hitTimes -= 1;
            if (hitTimes == 0)
            {
                IsBoom = true;
                OnArrowHit();
            }
            Destroy(other.gameObject, 0.2f);
        }
    }
}
