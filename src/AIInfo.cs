/*
 * Holds per-monster tuning values and, in Awake, loads the list from the "JSON/GuaiWu" text asset
 * into a static list through LitJson, so JSON keys must match these field names.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIInfo
{
    public string Name;
    public int ID;
    public int HP;
    public double AttackTime;
    public double AttackDistance;
    public double FieldDistance;
    public double ChangeTime;
    public double RoateSpeed;
    public double PatrolSpeed;
    public double ChaseSpeed;
}


public class JSONReader : MonoBehaviour
{
    const string sFilePath = "JSON/GuaiWu";
    public static List<AIInfo> CharacterList = new List<AIInfo>();

    void Awake()
    {
        TextAsset asset = Resources.Load(sFilePath) as TextAsset;
        CharacterList = LitJson.JsonMapper.ToObject<List<AIInfo>>(asset.text);
    }

	void Update ()
    {
	
	}
}
