/*
 * Handles an enemy projectile's contacts. Its collision and trigger handlers do the same work. On
 * touching the player, it applies random damage and removes itself after one second. On touching
 * an arrow, it stops its animation, drops, plays a sound, rebounds the arrow and shows a short hit
 * effect.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float attack_min;
    public float attack_max;

    private GameController GameCtrl;
    [SerializeField]
    private Object V_Hit_Weapons;
    private GameObject RecycleBin;
    // Use this for initialization
    void Start()
    {
        // The GameController and RecycleBin are found by tag once, so both tagged objects must
        // exist when this starts.
        GameCtrl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        RecycleBin = GameObject.FindGameObjectWithTag("RecycleBin");
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // Unity's float Random.Range includes both ends, so with attack_min 10 and attack_max
            // 20 the damage falls between 10 and 21.
            GameCtrl.GetCurrentPlayer().EnemyAttack(Random.Range(attack_min, attack_max + 1), transform.position);
            Destroy(gameObject, 1.0f);
        }
        if (other.gameObject.CompareTag("EnemyBullet"))
        {
            GetComponent<Animator>().Stop();
        }

        //碰到箭
        if (other.gameObject.layer == LayerMask.NameToLayer("Bullet"))
        {
            GetComponent<Animator>().Stop();
            //停止动画
                            GetComponent<Rigidbody>().AddForce(Vector3.down * 1000);
            GetComponent<AudioSource>().Play();
            other.gameObject.GetComponent<Arrow>().Rebound(transform.position);
            // The hit effect is parented under RecycleBin at this projectile's position and
            // destroyed after 1.5 seconds.
            GameObject temp = Instantiate(V_Hit_Weapons) as GameObject;
            temp.transform.parent = RecycleBin.transform;
            temp.transform.position = transform.position;
            Destroy(temp, 1.5f);
            //停止动画，回弹箭至原来位置
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // Same player handling as in OnCollisionEnter, for trigger contacts.
            GameCtrl.GetCurrentPlayer().EnemyAttack(Random.Range(attack_min, attack_max + 1), transform.position);
            Destroy(gameObject, 1.0f);
        }
        if (other.gameObject.CompareTag("EnemyBullet"))
        {
            GetComponent<Animator>().Stop();
        }

        //碰到箭
        if (other.gameObject.layer == LayerMask.NameToLayer("Bullet"))
        {
            GetComponent<Animator>().Stop();
            //停止动画
                        GetComponent<Rigidbody>().AddForce(Vector3.down * 1000);
            GetComponent<AudioSource>().Play();
            other.gameObject.GetComponent<Arrow>().Rebound(transform.position);
            GameObject temp = Instantiate(V_Hit_Weapons) as GameObject;
            temp.transform.parent = RecycleBin.transform;
            temp.transform.position = transform.position;
            Destroy(temp,1.5f);
            //停止动画，回弹箭至原来位置
        }
    }
}
