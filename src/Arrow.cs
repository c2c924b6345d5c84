/*
 * Moves one arrow in one of three ways: along a precomputed point path after Shoot, homing on a
 * live enemy once LaterAimToTar has chosen one, or tumbling under physics after Rebound. Homing
 * takes priority over path following whenever AutoAim is set and a target exists. Start marks any
 * arrow whose object is named exactly Arrow as base, and a base arrow skips all of this movement.
 */
using System.Collections.Generic;
using UnityEngine;

public class Arrow : MonoBehaviour
{

    [SerializeField]
    GameObject cube;

    [HideInInspector]
    public bool isBase = false;//判断是否是普通箭

    bool isRebound = false;//箭反弹


    [HideInInspector]
    public bool AutoAim = false;
    public List<Vector3> Path;
    public int Damage;
    float speed;
    public bool isShoot;
    float tempZ = 0;
    public GameObject tarObj;
    Transform ChildTar;

    void Start()
    {
        if(gameObject.name == "Arrow")
        {
            isBase = true;
        }
    }

    public void Shoot(float _speed)
    {
        cube.SetActive(true);
        speed = _speed;
        isShoot = true;
        tempZ = 0;

    }

    public void SetBeginPos()
    {
        transform.position = Path[0];
        transform.forward = Path[1] - Path[0];
    }

    void Update()
    {
        if (isBase)
        {
            return;
        }
        // A rebounding arrow only spins 15 to 30 degrees around x each frame while physics carries
        // it.
        if (isRebound)
        {
            float rnd = Random.Range(15f, 30f);
            transform.Rotate(rnd, 0, 0);
            return;
        }
        if (AutoAim && tarObj != null)
        {
            Vector3 aimPoint;
            aimPoint = new Vector3();
            aimPoint.x = tarObj.transform.position.x;
            // Aims 0.8 units above the target's pivot.
            aimPoint.y = tarObj.transform.position.y + 0.8f;
            aimPoint.z = tarObj.transform.position.z;
            if (ChildTar != null)
            {
                
                // The ArrowAudio child turns to the target first and the arrow eases toward it.
                // Once their forward directions are within 10 degrees, the arrow locks straight
                // onto a live target.
                if (Vector3.Angle(transform.forward, ChildTar.transform.forward) <= 10)
                {
                    if (tarObj.gameObject.activeSelf && tarObj.GetComponent<HPInfo>().Hp >0)
                    {
                        transform.LookAt(aimPoint);
                    }
                }
                else
                {
                    ChildTar.LookAt(aimPoint);
                    transform.rotation = Quaternion.Lerp(transform.rotation, ChildTar.transform.rotation, 12 * Time.deltaTime);

                }
            }
           

            transform.Translate(Vector3.forward * Time.deltaTime * 10);
            return;
        }
        if (!isShoot)
        {
            return;
        }

        // tempZ is a fractional index into Path that grows by speed × 20 points per second and is
        // capped at Count − 2 so the next index stays valid. For example, with 5 points and tempZ
        // 2.25 the arrow sits a quarter of the way from Path[2] to Path[3]; at 3 it stops on
        // Path[3].
        tempZ += speed * Time.deltaTime * 20;
        if (tempZ >= Path.Count - 2)
        {
            tempZ = Path.Count - 2;
            isShoot = false;
        }
        float time = tempZ - Mathf.FloorToInt(tempZ);
        transform.position = Vector3.Lerp(Path[Mathf.FloorToInt(tempZ)], Path[Mathf.FloorToInt(tempZ + 1)], time);
        transform.forward = Path[Mathf.FloorToInt(tempZ) + 1] - transform.position;
    }

    public void Rebound(Vector3 pos)
    {
        if(gameObject.name == "Arrow")
        {
            return;
        }
        isShoot = false;
        isRebound = true;
        if (gameObject.GetComponent<BoxCollider>())
        {
            gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        GetComponent<Rigidbody>().useGravity = true;
        Vector3 explosionPos = pos;
        // The blast point lies 1.2 ahead along the flight and 1 to 1.6 below, so the force pushes
        // the arrow back and upward.
        explosionPos += transform.forward.normalized * 1.2f;
        float rnd = Random.Range(1f, 1.6f);
        explosionPos.y -= rnd;
        gameObject.GetComponent<Rigidbody>().mass = 1.5f;
        float explosionForce = Random.Range(700f, 900f);

        gameObject.GetComponent<Rigidbody>().AddExplosionForce(explosionForce, explosionPos, 8);
        gameObject.GetComponent<ArrowEffect>().StopMove = true;
        Destroy(gameObject, 3f);
    }

    /// <summary>
    /// Claims the first active enemy within 37 units with Hp above 0 and removes it from the aim
    /// list so later arrows pick another; if none qualifies, the arrow reuses the pool's Aimobj.
    /// </summary>
    public void AutoAimToTaget()
    {
        foreach (var obj in AIPool.GetInstacne().GetAimList())
        {
            if (Vector3.Distance(obj.transform.position, gameObject.transform.position) < 37
                && obj.activeSelf&& obj.GetComponent<HPInfo>() != null && obj.GetComponent<HPInfo>().Hp > 0)
            {
                tarObj = obj;
                AIPool.GetInstacne().GetAimList().Remove(obj);
                AIPool.GetInstacne().Aimobj = obj;
                return;
            }
        }
        if (AIPool.GetInstacne().Aimobj != null)
        {
            tarObj = AIPool.GetInstacne().Aimobj;
        }

    }

    public void LaterAimToTar()
    {
        // AimTar is called by name after 0.3 seconds.
        Invoke("AimTar", 0.3f);
    }
    void AimTar()
    {
        AutoAim = true;
        ChildTar = transform.FindChild("ArrowAudio");

        AutoAimToTaget();
    }
}
