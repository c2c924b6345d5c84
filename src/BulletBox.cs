/*
 * Switches a box from its intact model to its broken model with smoke when hit, then restores it
 * and hides it two seconds later.
 */
using UnityEngine;

public class BulletBox : MonoBehaviour 
{
    [SerializeField]
    private GameObject GoodBox;
    [SerializeField]
    private GameObject BreakBox;
    [SerializeField]
    private GameObject smoke;
    [HideInInspector]
    public bool isBeHit = false;
	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
    public void Reset()
    {
        isBeHit = false;
        GoodBox.SetActive(true);
        smoke.SetActive(false);
        BreakBox.SetActive(false);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// The isBeHit flag makes repeat hits during the two seconds do nothing, so Reset is scheduled
    /// only once per break.
    /// </summary>
    public void RunHitEffect()
    {
        if (!isBeHit)
        {
            GoodBox.SetActive(false);
            BreakBox.SetActive(true);
            smoke.SetActive(true);
            isBeHit = true;
            Invoke("Reset", 2f);
        }
    }
}
