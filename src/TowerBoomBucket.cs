/*
 * Switches a bucket from its intact to its broken model on the first RunAttackEffect and turns off
 * its capsule collider, ignoring later calls. Reset restores the intact state and deactivates the
 * object.
 */
using UnityEngine;

public class TowerBoomBucket : MonoBehaviour {

    [SerializeField]
    private GameObject completeBucket;
    [SerializeField]
    private GameObject BrokenBucket;

    private bool isHit;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Reset()
    {
        isHit = false;
        completeBucket.SetActive(true);
        BrokenBucket.SetActive(false);
        gameObject.SetActive(false);
        GetComponent<CapsuleCollider>().enabled = true;
    }

    public void RunAttackEffect()
    {
        if (!isHit)
        {
            completeBucket.SetActive(false);
            BrokenBucket.SetActive(true);
            isHit = true;
            GetComponent<CapsuleCollider>().enabled = false;
        }
    }
}
