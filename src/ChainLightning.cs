/*
 * Moves a lightning bolt from enemy to enemy, damaging up to four of them. A trigger sphere
 * collects enemy BodyShot colliders that were not hit before. Searching waits at least five frames
 * and StayTime seconds, then picks the nearest active candidate. Moving lerps the bolt there at
 * speed units per second, and HitEnemy applies damage and then either restarts the search or ends.
 * Over destroys the parent object.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChainLightning : MonoBehaviour
{

    enum State
    { Searching, Moving, HitEnemy, Over }
    State CurrentState;
    [SerializeField]
    TrailRenderer trailRenderer;
    [SerializeField]
    SequenceFrameWithUVAnim SFWUV;
    /// <summary>
    /// Candidates gathered by OnTriggerEnter during the current search; the list is cleared after
    /// each hit.
    /// </summary>
    List<GameObject> EnemyList = new List<GameObject>();
    [SerializeField]
    float StayTime;
    float tempTime;
    int searchCount;
    float movingTime;
    GameObject hitTarget;
    Vector3 fromPos;
    Vector3 toPos;
    float journey;
    int HitCount;
    /// <summary>
    /// Targets already chosen, skipped by later searches so the chain moves on to new enemies.
    /// </summary>
    List<GameObject> HitList = new List<GameObject>();
    /// <summary>
    /// Divisor for texture tiling, which is journey / value. For example, an 8-unit hop with value
    /// 4 gives a tiling of 2.
    /// </summary>
    public float value = 4.0f;
    /// <summary>
    /// World units per second. At 10, an 8-unit hop takes 0.8 s.
    /// </summary>
    public float speed =10.0f;
    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            if (CurrentState == State.Searching)
            {
                if (collider.name == "BodyShot")
                {
                    foreach (var o in HitList)
                    {

                        if (collider.gameObject == o)
                        {
                  
                            return;
                        }
                    }
                    EnemyList.Add(collider.gameObject);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        switch (CurrentState)
        {
            case State.Searching:
                Searching();
                break;
            case State.Moving:
                Moving();
                break;
            case State.HitEnemy:
                HitEnemy();
                break;
            case State.Over:
                Destroy(transform.parent.gameObject, 0.5f);
                break;
        }

    }


    void Searching()
    {
        searchCount++;
        tempTime += Time.deltaTime;
        // Both the frame count and the elapsed time must pass before a target is chosen. They
        // reset only when a target is picked.
        if (searchCount >= 5 & tempTime >= StayTime)
        {



            if (EnemyList.Count > 0)
            {
                // Starts larger than any expected distance so the first active candidate wins.
                // Inactive candidates are skipped.
                float temp = 10000;
                int j = 0;
                for (int i = 0; i < EnemyList.Count; i++)
                {
                    if (EnemyList[i].activeSelf)
                    {
                        float dis = Vector3.Distance(EnemyList[i].transform.position, transform.position);
                        if (dis <= temp)
                        {
                            temp = dis;
                            j = i;
                        }
                    }


                }
                tempTime = 0;
                searchCount = 0;
                fromPos = transform.position;
                toPos = EnemyList[j].transform.position;
                journey = Vector3.Distance(toPos, fromPos);

                SFWUV.SetTilingX(journey / value);

                hitTarget = EnemyList[j];
                 HitList.Add(hitTarget);
                 CurrentState = State.Moving;
     

                movingTime = 0;
                // The collider is off while the bolt travels, so no new candidates are added
                // mid-flight.
                gameObject.GetComponent<SphereCollider>().enabled = false;
                trailRenderer.Clear();
            }
            else
            {
                CurrentState = State.Over;
            }

        }


    }

    void Moving()
    {
        movingTime += Time.deltaTime;
        // x is the distance covered so far. Once it reaches journey, the bolt is at the target.
        float x = movingTime*speed;
        if (x >= journey)
        {


            CurrentState = State.HitEnemy;

        }
        else
        {
            transform.position = Vector3.Lerp(fromPos, toPos, x / journey);
            transform.forward = (toPos - fromPos).normalized;
        }
    }

    void HitEnemy()
    {
        if (hitTarget.activeSelf)
        {
            // Only targets that are still active count toward the four-hit limit.
            HitCount++;

            hitTarget.GetComponent<AIDamage>().TakeDamage(GameController.GetInstacne().specialBulletList[1].Damage[1], 2, Vector3.zero);
        }    

        if (HitCount == 4)
        {

            CurrentState = State.Over;
        }
        else
        {
            // Re-enabling the collider lets OnTriggerEnter collect candidates again for the next
            // hop.
            EnemyList.Clear();
            CurrentState = State.Searching;
            gameObject.GetComponent<SphereCollider>().enabled = true;
        }
    }
}
