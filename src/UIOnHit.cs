/*
 * Starts the game when a Bullet-layer object hits this object: it calls GameIdle on the linked
 * UIController, fades the audio out and destroys itself after 0.1 s. The collision and trigger
 * callbacks do the same, so either collider setup works.
 */
using UnityEngine;
public class UIOnHit : MonoBehaviour {

    [SerializeField]
    private UIController UIcon;
	void Start () {
    }

    void Update()
    {
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Bullet"))
        {
            if (UIcon != null)
            {
                UIcon.GameIdle();
                Destroy(this.gameObject,0.1f);
                AudioController.GetInstacne().RunFadeOut();
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Bullet"))
        {
            if (UIcon != null)
            {
                UIcon.GameIdle();
                Destroy(this.gameObject, 0.1f);
                AudioController.GetInstacne().RunFadeOut();
            }
        }
    }
}
