using UnityEngine;

/// <summary>
/// Plain value type, so assigning it copies all three fields.
/// </summary>
public struct Score {
	public float Time; //分數用變數
	public float Distance; //分數用變數
	public float Gold; //分數用變數
}
