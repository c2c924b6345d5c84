using UnityEngine;


/// <summary>
/// Holds a bow list; SetBow does nothing at present.
/// </summary>
public class BowDepot : MonoBehaviour
{
    [SerializeField]
    GameObject[] Bows;
    // Use this for initialization
    void Start()
    {
    }


    public void SetBow(int index)
    {
    }
    // Update is called once per frame
    void Update()
    {

    }
}
