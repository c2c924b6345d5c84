/*
 * Holds only a PathManager reference, set in the Inspector.
 */
using UnityEngine;

public class PatchStart : MonoBehaviour {
    public PathManager path; //刷怪点集合
}
