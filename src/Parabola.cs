/*
 * Computes a projectile arc from a launch angle, velocity and gravity and draws it with the
 * attached LineRenderer. Play sets the angle and turns drawing on, after which Update rebuilds the
 * line every frame. Stop hides the cube, resets the angle and empties the line. SetPath samples
 * the same curve as world points for callers.
 */
using UnityEngine;
using System.Collections.Generic;


public class Parabola : MonoBehaviour {
    /// <summary>
    /// Launch speed, clamped to 0 to 1000 by the Speed setter.
    /// </summary>
    private float velocity;
    private float speed;//水平速度写到属性里去了
    public float gravity = 1.0f;//重力
    private bool isShoot;//是否发射
    private float tempZ;
    /// <summary>
    /// Horizontal step between sampled points. ShowLocus draws nothing when this is below 0.001.
    /// </summary>
    private float distance = 1.0f;
    private float TempAngle;
    private bool isShowLocus;
    int count;
    List<Vector3> path = new List<Vector3>();
    [SerializeField]
    GameObject cube;
	void Update () {
	    ShowLocus(TempAngle);
	}

    public void SetPath(out List<Vector3> _path)
    {
        _path = new List<Vector3>();
        float x = 0;
        float y = 0;
        while (true)
        {
            y = GetY(x, velocity, TempAngle);
            Vector3 point = new Vector3(0, y, x);
            Vector3 trans = transform.TransformPoint(point);
            _path.Add(trans);
            x += distance;

            // Sampling continues until a point falls below world y = -10, and that last point is
            // included.
            if (trans.y < -10)

                break;
        }
    }

    public void Play(float angle, bool needShow)
    {
        TempAngle = angle;
        isShowLocus = needShow;
    }

    public void Stop()
    {
        cube.SetActive(false);
        TempAngle = 0;
        isShowLocus = false;
        GetComponent<LineRenderer>().SetVertexCount(0);
    }
    /// <summary>
    /// Setting stores the clamped launch speed. Reading returns its horizontal part; for example,
    /// velocity 10 at 60 degrees gives 5.
    /// </summary>
    public float Speed
    {
        get
        {
            return velocity * Mathf.Cos(AngleToRadian(TempAngle));
        }
        set
        {
            velocity = Mathf.Clamp(value, 0, 1000);
        }
    }

    float AngleToRadian(float angle)
    {
        return (Mathf.PI / 180.0f) * angle;
    }


    public void SetGravity(float value)
    {
        gravity = value;
    }

    /// <summary>
    /// Height of the projectile path at horizontal distance x: tan(a)x - g x^2 / (2 (v cos a)^2).
    /// With a = 45, v = 10, g = 1 and x = 10, this gives 10 - 100/100 = 9.
    /// </summary>
    float GetY(float x, float v, float angle)
    {
        return Mathf.Tan(AngleToRadian(angle)) * x - gravity * x * x / (2 * (v * Mathf.Cos(AngleToRadian(angle))) * (v * Mathf.Cos(AngleToRadian(angle))));
    }

    void SegmentShowLocus()
    {
 
        if (isShowLocus == true)
        {
            // Redraws only on every third call.
            if (++count > 2)
            {
                count = 0;
                ShowLocus(TempAngle);
            }
        }
    }
    /// <summary>
    /// Returns 0 to 360 by using the sign of the cross product's z to tell the two turning
    /// directions apart.
    /// </summary>
    float angle_360(Vector3 from_, Vector3 to_)//计算带方向的角度，防止超界
    {
        Vector3 cross = Vector3.Cross(from_, to_);
        if (cross.z > 0)
        {
            return Vector3.Angle(from_, to_);
        }
        else
        {
            return 360 - Vector3.Angle(from_, to_);
        }
    }
    void ShowLocus(float angel)
    {
        if(!isShowLocus|| distance<1e-3)
        { 
            return; 
        }
        List<Vector3> points = new List<Vector3>();
        float x=0;
        float y=0;
        while (true)
        {
            y = GetY(x,velocity,angel);
            Vector3 point = new Vector3(0, y, x);
            Vector3 trans = transform.TransformPoint(point);
            // The line gets the local point, while the stop test uses its world height.
            points.Add(new Vector3(0, y, x));
            x += distance;
            
            if(trans.y<-10)

            break;
        }
        GetComponent<LineRenderer>().SetVertexCount(points.Count);
        GetComponent<LineRenderer>().SetPositions(points.ToArray());
    }
}
