/*
 * Copies the HP of the enemy script chosen by the serialized type into the public Hp field every
 * frame. The matching component must be on the same object, or the lookup throws.
 */
using UnityEngine;

public class HPInfo : MonoBehaviour
{
    enum AIType { Archer, Archer_Elite, Axe, BalloonArcher, Dragon };
    [SerializeField]
    private AIType type;
    public float Hp;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        switch(type)
        {
            case AIType.Archer:
                Hp = GetComponent<ArcherAi>().GetHp();
                break;
            case AIType.Archer_Elite:
                Hp = GetComponent<ArcherAiElite>().GetHp();
                break;
            case AIType.Axe:
                Hp = GetComponent<GroundAI>().GetHp();
                break;
            case AIType.BalloonArcher:
                Hp = GetComponent<BalloonArcherAi>().GetHp();
                break;
            case AIType.Dragon:
                Hp = GetComponent<DragonKidAi>().GetHp();
                break;
        }
	}
	
	
}
