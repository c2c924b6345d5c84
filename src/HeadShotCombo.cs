/*
 * Counts head shots and shows a badge with the count. Each head shot refreshes an 8-second window;
 * when the window runs out, Update hides the badge and zeroes the count. The single instance is
 * found lazily in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeadShotCombo : MonoBehaviour 
{
    private static HeadShotCombo _instance;

    private int ComboInt =0;
    private float ComboTime =0;

    [SerializeField]
    private GameObject Combo;

    [SerializeField]
    private Sprite[] image;

    /// <summary>
    /// Caches the first scene instance found, and returns null when there is none.
    /// </summary>
    public static HeadShotCombo GetInstacne()
    {
        if (_instance == null)
        {
            if(FindObjectOfType(typeof(HeadShotCombo)) != null)
            {
                _instance = (HeadShotCombo)FindObjectOfType(typeof(HeadShotCombo));
            }
        }
        return _instance;
    }

	// Use this for initialization
	void Start ()
    {
	
	}
	
    /// <summary>
    /// A count of 1 shows image[0], 2 shows image[1], and 3 or more shows image[2]. Replaying "New
    /// State" restarts the badge animation.
    /// </summary>
    public void UpdateComboTime()
    {
        ComboInt++;
        ComboTime = 8f;
        Combo.SetActive(true);
        if (ComboInt>2)
        {
            Combo.GetComponent<Image>().sprite = image[2];
        }
        else if (ComboInt > 1)
        {
            Combo.GetComponent<Image>().sprite = image[1];
        }
        else
        {
            Combo.GetComponent<Image>().sprite = image[0];
        }
        Combo.GetComponent<Animator>().Play("New State");
        Combo.transform.GetChild(0).GetComponent<Text>().text = ""+ComboInt;
    }


    public void ResetComboTime()
    {
        Combo.SetActive(false);
        ComboInt = 0;
        ComboTime = 0;
    }
	// Update is called once per frame
	void Update () 
    {
        // While no combo is active, ResetComboTime runs every frame.
        if (ComboTime>0)
        {
            ComboTime -= Time.deltaTime;
        }
        else
        {
            ResetComboTime();
        }
	}
    public int GetComboInt()
    {
        return ComboInt;
    }
}
