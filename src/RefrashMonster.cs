/*
 * Spawns pooled enemies and items at the child points of one spawn-point group and later returns
 * them to the pool. Each child transform is a spawn point. Refrash, RefrashAir, RefrashTower and
 * ReBullet each draw distinct random points from a working list, so no two spawns share a point
 * until ResetBulletList runs. That reset raises the rebuild flags, and the next spawn call then
 * refills the lists from the children's current positions, which follow the group as its patch
 * moves. The group's own GameObject name decides which component's Init and Reset are called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RefrashMonster : MonoBehaviour
{
    /// <summary>
    /// Child positions cached in Awake; ReBullet uses the array's length as the group's total
    /// number of points.
    /// </summary>
    Vector3[] posVec3;
    GameObject[] ChildPoints;
    /// <summary>
    /// Working lists of points still free: Refrash keeps posVec3List and AllChilds index-aligned,
    /// and RefrashTower does the same for towerVec3List and towerBoomVec3List.
    /// </summary>
    List<Vector3> posVec3List = new List<Vector3>();
    List<Vector3> bulletVec3List = new List<Vector3>();
    List<Vector3> towerVec3List = new List<Vector3>();
    List<Vector3> towerBoomVec3List = new List<Vector3>();
    /// <summary>
    /// Every object this group has taken from the pool since the last ResetBulletList.
    /// </summary>
    List<GameObject> AIActive = new List<GameObject>();
    List<GameObject> AllChilds = new List<GameObject>();
    GameObject MonsterParent;
    /// <summary>
    /// Rebuild flags: while a flag is true, the matching spawn call refills its list from the
    /// current child positions. Refrash and RefrashAir share isResrtGround.
    /// </summary>
    bool isResrtGround = true;
    bool isResrtTower = true;
    bool isReset = true;
    void Awake()
    {
        int num = gameObject.transform.childCount;
        posVec3 = new Vector3[num];
        ChildPoints = new GameObject[num];
        if (num > 0)
        {
            for (int i = 0; i < num; i++)
            {
                posVec3[i] = gameObject.transform.GetChild(i).transform.position;
                ChildPoints[i] = gameObject.transform.GetChild(i).gameObject;
                posVec3List.Add(posVec3[i]);
                bulletVec3List.Add(posVec3[i]);
                towerVec3List.Add(posVec3[i]);
                AllChilds.Add(gameObject.transform.GetChild(i).gameObject);
                // For towers, the first child of each point marks where a powder barrel goes.
                if (gameObject.name == "PownPointsTower")
                {
                    if (ChildPoints[i].transform.childCount != 0)
                    {
                        towerBoomVec3List.Add(ChildPoints[i].transform.GetChild(0).position);
                    }
                }
            }
        }
    }
    

    /// <summary>
    /// Spawns up to num ground enemies at distinct random points, staggered in time; asking for
    /// more than the free points spawns only as many as are left.
    /// </summary>
    public void Refrash(string idname, int num, float FacilityValue)
    {
        if (isResrtGround)
        {
            // The rebuild waits until the group sits above y = -500; below that the flag stays
            // raised and the previous lists are used.
            if (gameObject.transform.position.y > -500)
            {
                if (ChildPoints.Length == 0)
                {
                    return;
                }
                posVec3List.Clear();
                AllChilds.Clear();
                for (int i = 0; i < ChildPoints.Length; i++)
                {
                    posVec3List.Add(ChildPoints[i].transform.position);
                    AllChilds.Add(ChildPoints[i]);
                }
                isResrtGround = false;
            }
        }
        if (ChildPoints.Length == 0)
        {
            return;
        }
        if (num >= posVec3List.Count) num = posVec3List.Count;


        // Counting num down gives the first chosen point the longest delay: for num = 3 the delays
        // are 1.5, 1.0 and 0.5 seconds. Each used point is removed from both lists at the same
        // index, which keeps them aligned.
        for (; num > 0; num--)
        {
            int index = Random.Range(0, posVec3List.Count);
            StartCoroutine(LaterActive(idname, posVec3List[index], AllChilds[index].transform, num * 0.5f, FacilityValue));
            posVec3List.Remove(posVec3List[index]);
            AllChilds.Remove(AllChilds[index]);
        }
    }
    /// <summary>
    /// Spawns tower enemies at once with no delay, each with a 9 in 10 chance of a barrel at the
    /// point's marker.
    /// </summary>
    public void RefrashTower(string idname, int num, float FacilityValue)
    {
        if (isResrtTower)
        {
            if (gameObject.transform.position.y > -500)
            {
                towerVec3List.Clear();
                towerBoomVec3List.Clear();
                if (ChildPoints.Length == 0)
                {
                    return;
                }
                for (int i = 0; i < ChildPoints.Length; i++)
                {
                    towerVec3List.Add(ChildPoints[i].transform.position);
                     // Every child point must have a child here, or GetChild(0) throws.
                     towerBoomVec3List.Add(ChildPoints[i].transform.GetChild(0).position);
                }
                isResrtTower = false;
            }
        }
        if (ChildPoints.Length == 0)
        {
            return;
        }
        if (num >= towerVec3List.Count) num = towerVec3List.Count;

        for (; num > 0; num--)
        {
            int index = Random.Range(0, towerVec3List.Count);
            GameObject temp = AIPool.GetInstacne().GetAiByName(idname);
            if (temp != null)
            {
                temp.SetActive(true);
                temp.transform.position = towerVec3List[index];
                temp.transform.rotation = Quaternion.identity;
                AIActive.Add(temp);


                int rand = 0;
                // Random.Range(0, 10) gives 0 to 9, so only a roll of 0 skips the barrel.
                rand = Random.Range(0, 10);
                if (rand >= 1)
                {
                    GameObject TowerBoom = AIPool.GetInstacne().GetAiByName("powderkeg");
                    // With every barrel in use the tower stands without one.
                    if (TowerBoom != null)
                    {
                        TowerBoom.SetActive(true);
                        TowerBoom.transform.position = towerBoomVec3List[index];
                        TowerBoom.transform.rotation = Quaternion.identity;
                        AIActive.Add(TowerBoom);
                    }
                }

                temp.GetComponent<TowerAI>().Init(idname, FacilityValue);

            }
            // Both lists drop the same index so tower points and barrel markers stay paired; this
            // also happens when the pool returned no tower.
            towerVec3List.Remove(towerVec3List[index]);
            towerBoomVec3List.Remove(towerBoomVec3List[index]);
        }
    }


    /// <summary>
    /// Waits, then takes an enemy from the pool and initialises it by id: axe013 is a GroundAI with
    /// its extra flag set, arc010, arc011 and arc015 are ArcherAi, and every other id is a
    /// GroundAI.
    /// </summary>
    IEnumerator LaterActive(string idname, Vector3 pos, Transform tr, float time, float FacilityValue)
    {
        yield return new WaitForSeconds(time);
        GameObject temp = AIPool.GetInstacne().GetAiByName(idname);
        if (temp != null)
        {
            temp.SetActive(true);
            if (idname == "axe013")
            {
                temp.GetComponent<GroundAI>().Init(idname, FacilityValue, true);
            }
            else if (idname == "arc010"||idname=="arc015")
            {
                temp.GetComponent<ArcherAi>().Init(idname, FacilityValue,false);
            }
            else if (idname == "arc011")
            {
                temp.GetComponent<ArcherAi>().Init(idname, FacilityValue, false);
            }
            else
            {
                temp.GetComponent<GroundAI>().Init(idname, FacilityValue, false);
            }
            // Rotation is reset, and then LookAt turns the enemy to face the current player.
            temp.transform.position = pos;
            temp.transform.rotation = Quaternion.identity;
            temp.transform.LookAt(GameController.GetInstacne().GetCurrentPlayer().transform);
            AIActive.Add(temp);
        }
    }
    /// <summary>
    /// Works like Refrash but for flying enemies and without the AllChilds list; midCube is passed
    /// to dragons as their movement area. An empty point list clamps num to 0, so nothing spawns.
    /// </summary>
    public void RefrashAir(string idname, int num, float FacilityValue,Vector3 midCube)
    {
        if (isResrtGround)
        {
            if (gameObject.transform.position.y > -500)
            {
                posVec3List.Clear();
                for (int i = 0; i < ChildPoints.Length; i++)
                {
                    posVec3List.Add(ChildPoints[i].transform.position);
                }
                isResrtGround = false;
            }
        }
        if (num >= posVec3List.Count) num = posVec3List.Count;


        for (; num > 0; num--)
        {
            int index = Random.Range(0, posVec3List.Count);
            StartCoroutine(LaterActiveAirAI(idname, posVec3List[index], num * 0.5f, FacilityValue,midCube));
            posVec3List.Remove(posVec3List[index]);
        }
    }
    IEnumerator LaterActiveAirAI(string idname, Vector3 pos,  float time, float FacilityValue,Vector3 midCube)
    {
        yield return new WaitForSeconds(time);
        GameObject temp = AIPool.GetInstacne().GetAiByName(idname);
        if (temp != null)
        {
            temp.SetActive(true);
            // ballarc010 is the only balloon archer; drag010 and any other id are set up as
            // DragonKidAi.
            if (idname == "ballarc010")
            {
                temp.GetComponent<BalloonArcherAi>().Init(idname, FacilityValue);
            }
            else if(idname == "drag010")
            {
                temp.GetComponent<DragonKidAi>().Init(idname, FacilityValue);
                temp.GetComponent<DragonKidAi>().SetMovementArea(midCube);
            }
            else
            {
                temp.GetComponent<DragonKidAi>().Init(idname, FacilityValue);
                temp.GetComponent<DragonKidAi>().SetMovementArea(midCube);
            }
            temp.transform.position = pos;
            temp.transform.rotation = Quaternion.identity;
            temp.transform.LookAt(GameController.GetInstacne().GetCurrentPlayer().transform);
            AIActive.Add(temp);
        }
    }

    /// <summary>
    /// Places pickups or floating bombs at distinct random points with no delay. Asking for more
    /// points than the group has logs an error and spawns nothing rather than clamping; the clamp
    /// below only limits num to the points still free.
    /// </summary>
    public void ReBullet(string name, int num, float FacilityValue)
    {
        if (name == null)
        {
            return;
        }
        if (num > posVec3.Length)
        {
            Debug.LogError("RefrashMonsterErrow,NumMoreThanPoint");
            return;
        }
        if (posVec3.Length == 0)
        {
            Debug.LogError("RefrashMonsterErrow,Points = Zero");
            return;
        }
        if (isReset)
        {
            
            if (gameObject.transform.position.y > -500)
            {
                
                bulletVec3List.Clear();
                for (int i = 0; i < ChildPoints.Length; i++)
                {
                    bulletVec3List.Add(ChildPoints[i].transform.position);
                }
                isReset = false;
            }
        }

        if (num >= bulletVec3List.Count) num = bulletVec3List.Count;


        for (; num > 0; num--)
        {
            int index = Random.Range(0, bulletVec3List.Count);
            GameObject temp = AIPool.GetInstacne().GetAiByName(name);
            if (temp != null)
            {
                temp.SetActive(true);
                temp.transform.position = bulletVec3List[index];
                AIActive.Add(temp);
                // Only the PownPointsFloatBomb group calls Init; other items are only placed.
                if (gameObject.name == "PownPointsFloatBomb")
                {
                    temp.GetComponent<FloatBomb>().Init(name,FacilityValue);
                }
            }
            bulletVec3List.Remove(bulletVec3List[index]);
        }
    }
    /// <summary>
    /// Maps bull01, bull02 and bull03 to 0, 1 and 2; any other name gives -1.
    /// </summary>
    int NameToBulletID(string name)
    {
        int bulletID = -1;
        switch (name)
        {
            case "bull01":
                bulletID = 0;
                break;
            case "bull02":
                bulletID = 1;
                break;
            case "bull03":
                bulletID = 2;
                break;

        }
        return bulletID;
    }

    /// <summary>
    /// Clears this group: stops its pending delayed spawns, raises all three rebuild flags, resets
    /// every spawned object that is still active, then returns all of them to the pool. The group's name picks the Reset: archers are
    /// told apart by their clone names, tower barrels by the BarrelBoom tag, and heal pickups are
    /// only deactivated.
    /// </summary>
    public void ResetBulletList()
    {
        StopAllCoroutines();
        isReset = true;
        isResrtTower = true;
        isResrtGround = true;
        foreach (GameObject obj in AIActive)
        {
            if (obj.activeSelf)
            {
                if (gameObject.name == "Movepoints")
                {
                    obj.GetComponent<ArcherAiElite>().Reset();
                }
                if (gameObject.name == "PownPointsGround"|| gameObject.name == "PownPointsTree")
                {
                    if (obj.name == "arc010(Clone)" || obj.name == "arc011(Clone)" || obj.name == "arc015(Clone)")
                    {
                        obj.GetComponent<ArcherAi>().Reset();
                    }
                    else
                    {
                        obj.GetComponent<GroundAI>().Reset();
                    }
                }
                if (gameObject.name == "PownPointsSky")
                {
                    if (obj.name == "ballarc010(Clone)")
                    {
                        obj.GetComponent<BalloonArcherAi>().Reset();
                        
                    }
                    else
                    {
                        obj.GetComponent<DragonKidAi>().Reset();
                    }
                }
                if (gameObject.name == "PownPointsTower")
                {
                    if (!obj.CompareTag("BarrelBoom"))
                    {
                        obj.GetComponent<TowerAI>().Reset();
                    }
                    else
                    {
                        obj.GetComponent<TowerBoomBucket>().Reset();
                    }

                }
                if (gameObject.name == "PownPointsBullet")
                {
                    obj.GetComponent<BulletBox>().Reset();
                }
                if (gameObject.name == "PownPointsChestBox")
                {
                    obj.GetComponent<ChestBox>().Reset();
                }
                if (gameObject.name == "PownPointsHeal")
                {
                    obj.SetActive(false);
                }
                if (gameObject.name == "PownPointsFloatBomb")
                {
                    obj.GetComponent<FloatBomb>().Reset();
                }
                
            }
            // Inactive objects skip their Reset but are still put back; the list is then emptied,
            // so a second call does nothing more.
            AIPool.GetInstacne().PutBack(obj);
        }
        AIActive.Clear();
    }


    void Update()
    {

    }

}
