using UnityEngine;

/// <summary>
/// Fireball spawned by DragonAIStart.Fire, which sets attack_min and attack_max after instantiation
/// and destroys it after 3 seconds if it hits nothing.
/// </summary>
public class BulletFireball : MonoBehaviour {
    /// <summary>
    /// Minimum damage
    /// </summary>
    [HideInInspector]
    public float attack_min;

    /// <summary>
    /// Maximum damage
    /// </summary>
    [HideInInspector]
    public float attack_max;

    // Game
    private GameController game;

    // Gameobject
    private GameObject player;

    [SerializeField]
    private bool isArrow;

    // Use this for initialization
    void Start () {
        this.game = GameController.GetInstacne();
        this.player = this.game.GetCurrentPlayer().gameObject;
    }
	
	// Update is called once per frame
	void Update () {
        // Turns to face the player every frame; its motion comes only from the force added when it
        // was fired.
        this.transform.LookAt(this.player.transform);
    }

    void OnTriggerEnter(Collider other)
    {
        // Attack hit the player
        if ( other.gameObject.CompareTag("Player") )
        {
            // The float overload of Random.Range includes the maximum, e.g. 10 to 20 yields 10.0
            // to 20.0.
            this.game.GetCurrentPlayer().EnemyAttack(Random.Range(this.attack_min, this.attack_max), transform.position);
            if(!isArrow) AudioController.GetInstacne().RunVenomOnScreen();
            // Destroy is delayed by 1 second, so the object can still trigger again if it touches
            // the player within that time.
            Destroy(this.gameObject, 1f);
        }
    }
}
