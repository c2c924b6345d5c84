/*
 * Forwards bullet hits on the balloon trigger to the FloatBomb, which drops the bomb, and destroys
 * the bullet 0.3 seconds later.
 */
using UnityEngine;

public class FloatBombBalloon : MonoBehaviour {

    [SerializeField]
    private FloatBomb floatbom;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Bullet"))
        {
            Destroy(other.gameObject, 0.3f);
            floatbom.OnBalloonShoted();
        }
        
    }
}
