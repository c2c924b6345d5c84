using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class UIInfo{
    public string Name;
    public int ID;
    public int TYPE;
}

/// <summary>
/// Loads the UI list from Resources/JSON/UI in Awake, so other scripts can read it from Start on. A
/// missing asset makes UIjson null and throws.
/// </summary>
public class UIJSONReader : MonoBehaviour {

    private const string sFilePath = "JSON/UI";
    /// <summary>
    /// Static, so the list lasts across scenes until the next Awake replaces it.
    /// </summary>
    public static List<UIInfo> UIList = new List<UIInfo>();

	void Awake () {
        TextAsset UIjson = Resources.Load(sFilePath) as TextAsset;
        UIList = JsonMapper.ToObject<List<UIInfo>>(UIjson.text);
	}
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
