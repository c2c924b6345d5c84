/*
 * Drives an automatic bow through a per-frame state machine: SEARCHING, AIMING and ATTACK.
 * Searching takes the active AI from AIPool and keeps those within 15 units. It then picks the
 * first one inside this weapon's side sector. Aiming turns the weapon smoothly toward that target
 * until it points within 6 degrees. Attacking fires an arrow along a Parabola path every 1.5
 * seconds while the target stays valid. The weapon returns to searching when the target is
 * deactivated, moves beyond 20 units, or leaves the sector.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 自动弓箭磕
/// </summary>
public class AutoWeapon : MonoBehaviour
{
    private class WeaponProperty
    {
        public float AttackWaitTime;
        public float Angle_X;
        public float Angle_Y;
        public float Damage;
    }

    public enum WeaponState
    {
        INACTIVE,
        SEARCHING,
        AIMING,
        ATTACK
    }
    #region Weapon Attribute
    [HideInInspector]
    public WeaponState m_WeaponState;
    /// <summary>
    /// Not read anywhere in this class. Firing uses literal values in AutoAttack.
    /// </summary>
    private WeaponProperty m_WeaponProperty = new WeaponProperty();
    #endregion
    [SerializeField]
    private GameObject recycleBin;
    private GameObject parabola;
    private GameObject arrow;
    private Vector3 Default_Forward;
    public GameObject AttackTarget;
    private List<GameObject> AimTarget = new List<GameObject>();
    [SerializeField]
    private GameObject AimObj;
    [SerializeField]
    private bool IsRight = true;
    #region 作弊参数
    private List<GameObject> activeAI = new List<GameObject>();
    /// <summary>
    /// Countdown between shots. It only ticks inside AutoAttack, so time left over carries across
    /// target changes.
    /// </summary>
    private float waitTime = 1.5f;
    #endregion
    void Start()
    {
        m_WeaponState = WeaponState.SEARCHING;
        parabola = transform.Find("Parabola").gameObject;
        arrow = transform.Find("Arrow").gameObject;
    }
    void Update()
    {
        switch (m_WeaponState)
        {
            case WeaponState.INACTIVE:
                break;
            case WeaponState.SEARCHING:
                SearchingTarget();
                break;
            case WeaponState.AIMING:
                // The drop distance of 20 is larger than the 15-unit search radius, so a target
                // that drifts just past 15 units is not lost at once.
                if (AttackTarget.activeSelf == false || Vector3.Distance(AttackTarget.transform.position, gameObject.transform.position) > 20)
                {
                    AimTarget.Remove(AttackTarget);
                    m_WeaponState = WeaponState.SEARCHING;
                    break;
                }
                // AimObj snaps to face the target and serves as the rotation goal, while the
                // weapon eases toward it at a rate of 1.8 times the frame time.
                AimObj.transform.LookAt(AttackTarget.transform);
                transform.rotation = Quaternion.Lerp(transform.rotation, AimObj.transform.rotation, 1.8f * Time.deltaTime);
                if( Vector3.Angle(AimObj.transform.forward, transform.transform.forward) <= 6)
                {
                    m_WeaponState = WeaponState.ATTACK;
                }
                break;
            case WeaponState.ATTACK:
                if (AttackTarget.activeSelf == false || Vector3.Distance(AttackTarget.transform.position, gameObject.transform.position) > 20)
                {
                    AimTarget.Remove(AttackTarget);
                    m_WeaponState = WeaponState.SEARCHING;
                    break;
                }
                // The sector is rechecked every frame. Once the target leaves it, the weapon
                // searches again instead of continuing to fire.
                if (JudgeAngle(AttackTarget.transform))
                {
                    // Aims half a unit above the target's origin.
                    transform.LookAt(AttackTarget.transform.position + new Vector3(0, 0.5f, 0));
                    AutoAttack();
                }
                else
                {
                    m_WeaponState = WeaponState.SEARCHING;
                }
                
                break;
        }
    }
    void FixedUpdate()
    {
    }

    /// <summary>
    /// Rebuilds AimTarget from scratch on each call. Only active AI within 15 units are kept, and
    /// the first that passes JudgeAngle in list order becomes the target.
    /// </summary>
    void SearchingTarget()
    {
        #region 检测敌人（作弊测试代码）
        //先判断AIPool中有无激活的AI
        activeAI = AIPool.GetInstacne().GetAcitveList();
        AimTarget.Clear();
        int activeAIMax = activeAI.Count;
        if (activeAIMax == 0)
            return;
        for(int i = 0; i < activeAIMax; i++)
        {
            if(activeAI[i].activeSelf && Vector3.Distance(activeAI[i].transform.position, gameObject.transform.position) < 15)
            {
                AimTarget.Add(activeAI[i]);
            }
        }
        int AimTargetMax = AimTarget.Count;
        if (AimTargetMax == 0)
            return;
        for(int i = 0; i < AimTargetMax; i++)
        {
            if (JudgeAngle(AimTarget[i].transform))
            {
                AttackTarget = AimTarget[i];
                m_WeaponState = WeaponState.AIMING;
                return;
            }
        }
        #endregion
    }

    /// <summary>
    /// Tests the direction to the target against world axes, not the weapon's local axes. The angle
    /// to world up must be between 45 and 135 degrees, which excludes targets steeply above or
    /// below. For the right side, the angle to world left must be between 90 and 150 degrees,
    /// meaning the target has a positive x offset. For the left side, it must be between 30 and 90
    /// degrees.
    /// </summary>
    bool JudgeAngle(Transform tarTrans)
    {
        Vector3 toTarget = tarTrans.position - transform.position;
        float angle1 = Vector3.Angle(toTarget, Vector3.left);
        float angle2 = Vector3.Angle(toTarget, Vector3.up);
        float angle3 = Vector3.Angle(toTarget, Vector3.forward);
        if (IsRight == true)
        {
            if (angle1 > 90 && angle1 < 150 && angle2 > 45 && angle2 < 135)
            {
                return true;
            }
        }
        else
        {
            if (angle1 > 30 && angle1 < 90 && angle2 > 45 && angle2 < 135)
            {
                return true;
            }
        }

        return false;
    }

    void AutoAttack()
    {
        // Fires once the countdown reaches zero, then restarts it at 1.5 seconds.
        waitTime -= Time.deltaTime;
        if (waitTime <= 0)
        {
            // Keeps only the weapon's yaw for the parabola. The weapon's pitch is passed to Play
            // negated.
            var temp = gameObject.transform.eulerAngles;
            temp.x = 0;
            temp.z = 0;
            parabola.transform.rotation = Quaternion.Euler(temp);
            parabola.GetComponent<Parabola>().Speed = 30;
            parabola.GetComponent<Parabola>().gravity = 0.1f;
            parabola.GetComponent<Parabola>().Play(-gameObject.transform.eulerAngles.x, false);
            waitTime = 1.5f;
            // The path is written into the template arrow's Arrow component before the template is
            // cloned.
            parabola.GetComponent<Parabola>().SetPath(out arrow.GetComponent<Arrow>().Path);
            GameObject temparrow = Instantiate(arrow);
            temparrow.GetComponent<ArrowEffect>().SetArrow(0);
            temparrow.transform.parent = recycleBin.transform;
            Arrow arrow_script = temparrow.GetComponent<Arrow>();
            arrow_script.SetBeginPos();
            arrow_script.Damage = 50;
            // With Speed set to 30, the arrow is shot with 30 / 20 = 1.5.
            arrow_script.Shoot(parabola.GetComponent<Parabola>().Speed / 20);
            UIController.GetInstacne().AddShotTimes(1);
            parabola.GetComponent<Parabola>().Stop();
        }
        
    }
}
