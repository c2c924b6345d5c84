/*
 * Applies explosion damage to AI body colliders that enter this trigger and sets off barrels
 * tagged BarrelBoom.
 */
using UnityEngine;

public class BoomDamage : MonoBehaviour {

    // Use this for initialization
    void Start()
    {

    }



    // Update is called once per frame
    void Update()
    {
    }
    public void OnTriggerEnter(Collider other)
    {
        // Only the collider named BodyShot takes damage, so each AI is damaged through that one
        // collider. The amount is entry 1 of the first special bullet's Damage array.
        if (other.gameObject.CompareTag("AI")&& other.gameObject.layer == LayerMask.NameToLayer("Enemy")&& other.name == "BodyShot")
        {
            other.GetComponent<AIDamage>().TakeDamage(GameController.GetInstacne().specialBulletList[0].Damage[1], 1,other.transform.forward);
        }
        if (other.gameObject.CompareTag("BarrelBoom"))
        {
            other.gameObject.GetComponent<TowerBoomBucket>().RunAttackEffect();
        }
    }

}
