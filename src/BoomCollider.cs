/*
 * Throws a bomb with a forward and upward impulse when it spawns, and removes it after 2 seconds
 * or earlier on touching an AI on the Enemy layer. An explosion effect is spawned on destruction
 * in either case and cleared after 3 seconds.
 */
using UnityEngine;
public class BoomCollider : MonoBehaviour
{
    [SerializeField]
    private GameObject BoomGroundEffect;
    [SerializeField]
    private GameObject BoomEffect;
    private bool IsHitEnemy = false;
    // Use this for initialization
    void Start()
    {
        Destroy(gameObject, 2.0f);
        GetComponent<Rigidbody>().AddForce(transform.forward * 5.0f + transform.up * 5.0f, ForceMode.Impulse);
    }
    // Update is called once per frame
    void Update()
    {
    }
    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Enemy")&&other.gameObject.tag == "AI")
        {
            IsHitEnemy = true;
            Destroy(gameObject);
        }
    }
    public void OnDestroy()
    {
        // The explosion below is spawned whether or not an enemy was hit.
        if (!IsHitEnemy)
        { 
        }
        GameObject gameOb = Instantiate(BoomEffect, transform.position, Quaternion.identity);
        Destroy(gameOb, 3.0f);
       
    }

}
