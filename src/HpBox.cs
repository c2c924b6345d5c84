/*
 * Heals the current player when an object on the "Bullet" layer hits the box. The heal is MaxHP
 * times value, so value 0.25 with MaxHP 200 calls ChangeHp(50). It then shows the effect for 4
 * seconds, hides the box and destroys the bullet 0.3 seconds later; trigger and collision contacts
 * are handled the same way.
 */
using UnityEngine;

public class HpBox : MonoBehaviour 
{
    [SerializeField]
    private float value = 0;
    [SerializeField]
    private GameObject effect;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Bullet"))
        {
            GameController.GetInstacne().GetCurrentPlayer().ChangeHp(
                GameController.GetInstacne().GetCurrentPlayer().MaxHP * value);
            GameObject instantiateobj;
            instantiateobj = Instantiate(effect, transform.position, Quaternion.identity);
            Destroy(instantiateobj, 4);
            // Hiding the box stops any further contacts from healing again.
            gameObject.SetActive(false);
            Destroy(other.gameObject, 0.3f);
        }
    }
    public void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Bullet"))
        {
            GameController.GetInstacne().GetCurrentPlayer().ChangeHp(
                GameController.GetInstacne().GetCurrentPlayer().MaxHP * value);
            GameObject instantiateobj;
            instantiateobj = Instantiate(effect, transform.position, Quaternion.identity);
            Destroy(instantiateobj, 4);
            gameObject.SetActive(false);
            Destroy(other.gameObject, 0.3f);
        }
    }
}
