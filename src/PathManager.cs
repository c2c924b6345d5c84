using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A patch's path: its children's local positions in child order. PlayerController rides
/// transform.TransformPoint of consecutive points, so they are path-local waypoints.
/// </summary>
public class PathManager : MonoBehaviour
{
    public List<Vector3> PointsGame = new List<Vector3>();

    void Awake()
    {
        PointsGame.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            PointsGame.Add(transform.GetChild(i).localPosition);
        }
    }
}
