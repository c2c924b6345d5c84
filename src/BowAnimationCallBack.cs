using UnityEngine;

/// <summary>
/// Receives animation events on the bow model and forwards them to the Weapon on the parent.
/// </summary>
public class BowAnimationCallBack : MonoBehaviour {
    Weapon weapon;
    // Use this for initialization
    void Start () {
        weapon = transform.parent.GetComponent<Weapon>();
    }
    void ShootEnd()
    {
        weapon.ShootEnd();
    }
    // Update is called once per frame
    void Update () {
	
	}
}
