/*
 * Turns one difficulty table entry into spawn counts and spreads them over a set of
 * PatchController components. SetDiffculty starts a coroutine that waits a frame, picks the entry
 * for the map stage and facility value from GameController, and, for each of nine name and range
 * pairs, draws a count and hands it to ReByName. ReByName writes the entry's Value into every
 * controller's FacilityValue. It then adds the count to the matching per-name counter, giving one
 * unit to each controller in turn. The counters only grow here; PatchController.ReFrashMonster
 * later reads them, passes them on and sets them back to zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds no counts of its own; all results land in the fields of the controllers in
/// patchControllers.
/// </summary>
public class DistributionMonster : MonoBehaviour {

    /// <summary>
    /// Set in the Inspector. Array order decides which controller gets the first share of each
    /// count, and ReByName walks the array either front to back or back to front.
    /// </summary>
    public PatchController[] patchControllers;

    /// <summary>
    /// The entry picked by the most recent SetDifficultyNextFrame run; it is only read within that
    /// run.
    /// </summary>
    private GameController.DifficultyInfo m_DifficultyInfo;

    /// <summary>
    /// Copy of patchControllers.Length taken in Start and used as the bound of every distribution
    /// loop, so a later change to the array's length is not seen by those loops.
    /// </summary>
    private int patchControllersCount;

    /// <summary>
    /// Caches the controller count before any distribution loop uses it.
    /// </summary>
    void Start()
    {
        patchControllersCount = patchControllers.Length;
    }
    void Update () {
	
	}

    /// <summary>
    /// Public entry point. mapStage is 1-based, and facilityValue picks a 1-based row within that
    /// stage. The work runs in a coroutine, so no controller has changed when this returns.
    /// </summary>
    public void SetDiffculty(int mapStage, int facilityValue)
    {
        StartCoroutine(SetDifficultyNextFrame(mapStage, facilityValue));
    }

    /// <summary>
    /// Looks up the difficulty entry and feeds its seven ID name and range pairs, then its two
    /// Bullet pairs, to ReByName in that fixed order.
    /// </summary>
    IEnumerator SetDifficultyNextFrame(int mapStage, int value)
    {
        // Yielding an int resumes on the next frame, by which time Start has stored
        // patchControllersCount.
        yield return 1;

        // Values past the end of the stage's list are clamped to its last row. Example: mapStage
        // 2, value 7 and a stage list of 5 rows give value 5, so row index 4 of list index 1 is
        // used.
        if (value > GameController.GetInstacne().difficultyInfoList[mapStage - 1].Count)
        {
            value = GameController.GetInstacne().difficultyInfoList[mapStage - 1].Count;
        }

        // Both indices shift from 1-based to 0-based here, so mapStage and value must each be at
        // least 1.
        m_DifficultyInfo = GameController.GetInstacne().difficultyInfoList[mapStage - 1][value - 1];
        // A null entry leaves every controller unchanged.
        if (m_DifficultyInfo != null)
        {
            // Random.Range with int arguments excludes its upper bound, so the + 1 makes the range
            // inclusive: num1 of {2, 4} yields 2, 3 or 4. A draw of 0 is dropped by ReByName.
            // Every call passes the same entry Value.
            ReByName(m_DifficultyInfo.ID1, Random.Range(m_DifficultyInfo.num1[0], m_DifficultyInfo.num1[1] + 1), m_DifficultyInfo.Value);
            ReByName(m_DifficultyInfo.ID2, Random.Range(m_DifficultyInfo.num2[0], m_DifficultyInfo.num2[1] + 1), m_DifficultyInfo.Value);
            ReByName(m_DifficultyInfo.ID3, Random.Range(m_DifficultyInfo.num3[0], m_DifficultyInfo.num3[1] + 1), m_DifficultyInfo.Value);
            ReByName(m_DifficultyInfo.ID4, Random.Range(m_DifficultyInfo.num4[0], m_DifficultyInfo.num4[1] + 1), m_DifficultyInfo.Value);
            ReByName(m_DifficultyInfo.ID5, Random.Range(m_DifficultyInfo.num5[0], m_DifficultyInfo.num5[1] + 1), m_DifficultyInfo.Value);
            ReByName(m_DifficultyInfo.ID6, Random.Range(m_DifficultyInfo.num6[0], m_DifficultyInfo.num6[1] + 1), m_DifficultyInfo.Value);
            ReByName(m_DifficultyInfo.ID7, Random.Range(m_DifficultyInfo.num7[0], m_DifficultyInfo.num7[1] + 1), m_DifficultyInfo.Value);

            // The Bullet1 and Bullet2 names draw their counts from num8 and num9, continuing the
            // numbering of ID1 to ID7.
            ReByName(m_DifficultyInfo.Bullet1, Random.Range(m_DifficultyInfo.num8[0], m_DifficultyInfo.num8[1] + 1), m_DifficultyInfo.Value);
            ReByName(m_DifficultyInfo.Bullet2, Random.Range(m_DifficultyInfo.num9[0], m_DifficultyInfo.num9[1] + 1), m_DifficultyInfo.Value);
        }
    }
    /// <summary>
    /// Adds num units of the named kind to the controllers' counters, one controller at a time, and
    /// returns as soon as num reaches zero. Counters are incremented rather than assigned. Counts
    /// from several calls, or from several SetDiffculty runs before a refresh, therefore add up.
    /// </summary>
    void ReByName(string name, int num, float FacilityValue)
    {
        // A null name or a zero count returns before FacilityValue is touched, so only calls that
        // distribute something rewrite it.
        if (name == null || num == 0)
        {
            return;
        }

        // Random.Range(0, 2) returns 0 or 1. A 1 walks the controllers from first to last, and a 0
        // walks them from last to first. The bull01 to bull11 cases ignore it.
        int ori = Random.Range(0, 2);

        // 设置平台的天气量
        for (int i = 0; i < patchControllers.Length; i++)
        {
            // Every controller gets the same value, truncated toward zero by the int cast, so 2.9
            // becomes 2. Within one SetDifficultyNextFrame run every call passes the same Value,
            // so repeated writes agree.
            patchControllers[i].FacilityValue = (int)FacilityValue;
        }

        // Each known name drives the counter field of the same name followed by Num, except fbomb,
        // which drives FloatBombNum.
        switch (name)
        {
            // Round-robin deal. Example with 3 controllers and num 5: if ori is 1, the controllers
            // receive +1 in the order 0, 1, 2, 0, 1 and end with 2, 2, 1. If ori is 0, the order
            // is 2, 1, 0, 2, 1 and they end with 1, 2, 2. The controllers met first in walk order
            // get the remainder.
            case "arc010":
                // Repeats whole passes over the controllers until num is used up; the last pass
                // may stop part way.
                while (num != 0)
                {
                    if (ori > 0)
                    {
                        // Forward pass starting at index 0.
                        for (int i = 0; i < patchControllersCount; i++)
                        {
                            patchControllers[i].arc010Num++;
                            num--;
                            // Returning here, rather than breaking, ends the whole method; nothing
                            // follows the switch, so nothing is skipped.
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Backward pass: i runs from the count down to 1 and i - 1 is the index,
                        // so the last controller is served first.
                        for (int i = patchControllersCount; i > 0; i--)
                        {
                            patchControllers[i-1].arc010Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                }
                break;
            // Same round-robin deal as arc010, applied to arc011Num.
            case "arc011":
                while (num != 0)
                {
                    if (ori > 0)
                    {
                        for (int i = 0; i < patchControllersCount; i++)
                        {
                            patchControllers[i].arc011Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        for (int i = patchControllersCount; i > 0; i--)
                        {
                            patchControllers[i - 1].arc011Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                }
                break;
            // Same deal for arc015Num. With num 1, only the first controller in walk order gets
            // it: index 0 when ori is 1, or the last index when ori is 0.
            case "arc015":
                while (num != 0)
                {
                    if (ori > 0)
                    {
                        for (int i = 0; i < patchControllersCount; i++)
                        {
                            patchControllers[i].arc015Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        for (int i = patchControllersCount; i > 0; i--)
                        {
                            patchControllers[i - 1].arc015Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                }
                break;
            // Same deal for axe010Num. When num equals the controller count, each controller gets
            // exactly one, whichever direction is drawn.
            case "axe010":
                while (num != 0)
                {
                    if (ori > 0)
                    {
                        for (int i = 0; i < patchControllersCount; i++)
                        {
                            patchControllers[i].axe010Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        for (int i = patchControllersCount; i > 0; i--)
                        {
                            patchControllers[i - 1].axe010Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                }
                break;
            // Same deal for axe011Num. Example with 2 controllers, num 3 and ori 0: the indices
            // served are 1, 0, 1, ending with counts 1 and 2.
            case "axe011":
                while (num != 0)
                {
                    if (ori > 0)
                    {
                        for (int i = 0; i < patchControllersCount; i++)
                        {
                            patchControllers[i].axe011Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        for (int i = patchControllersCount; i > 0; i--)
                        {
                            patchControllers[i - 1].axe011Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                }
                break;
            // Same deal for axe012Num.
            case "axe012":
                while (num != 0)
                {
                    if (ori > 0)
                    {
                        for (int i = 0; i < patchControllersCount; i++)
                        {
                            patchControllers[i].axe012Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        for (int i = patchControllersCount; i > 0; i--)
                        {
                            patchControllers[i - 1].axe012Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                }
                break;
            case "axe015":
              
                break;
            // Same deal for bart010Num, which PatchController passes to its Tower spawner through
            // RefrashTower.
            case "bart010":
                while (num != 0)
                {
                    if (ori > 0)
                    {
                        for (int i = 0; i < patchControllersCount; i++)
                        {
                            patchControllers[i].bart010Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        for (int i = patchControllersCount; i > 0; i--)
                        {
                            patchControllers[i - 1].bart010Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                }
                break;
            // Same deal for bart011Num.
            case "bart011":
                while (num != 0)
                {
                    if (ori > 0)
                    {
                        for (int i = 0; i < patchControllersCount; i++)
                        {
                            patchControllers[i].bart011Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        for (int i = patchControllersCount; i > 0; i--)
                        {
                            patchControllers[i - 1].bart011Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                }
                break;
            // Same deal for bart012Num.
            case "bart012":
                while (num != 0)
                {
                    if (ori > 0)
                    {
                        for (int i = 0; i < patchControllersCount; i++)
                        {
                            patchControllers[i].bart012Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        for (int i = patchControllersCount; i > 0; i--)
                        {
                            patchControllers[i - 1].bart012Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                }
                break;
            // Same deal for mos010Num, which PatchController passes to its air spawner together
            // with the MidCube position.
            case "mos010":
                while (num != 0)
                {
                    if (ori > 0)
                    {
                        for (int i = 0; i < patchControllersCount; i++)
                        {
                            patchControllers[i].mos010Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        for (int i = patchControllersCount; i > 0; i--)
                        {
                            patchControllers[i - 1].mos010Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                }
                break;
            // Same deal for ballarc010Num, also passed on through the air spawner.
            case "ballarc010":
                while (num != 0)
                {
                    if (ori > 0)
                    {
                        for (int i = 0; i < patchControllersCount; i++)
                        {
                            patchControllers[i].ballarc010Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        for (int i = patchControllersCount; i > 0; i--)
                        {
                            patchControllers[i - 1].ballarc010Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                }
                break;
            // The bull cases differ. A single unit goes to one controller picked at random. Larger
            // counts are always dealt forward from index 0, whatever ori is.
            case "bull01":
                if (num == 1)
                {
                    // Int Random.Range excludes the upper bound, so Index runs from 0 to count -
                    // 1.
                    int Index = Random.Range(0, patchControllersCount);
                    patchControllers[Index].bull01Num++;
                    return;
                }
                // Forward only. With 3 controllers and num 4, controller 0 gets 2 and controllers
                // 1 and 2 get 1 each. For any num of 2 or more, controller 0 always receives at
                // least one.
                while (num != 0)
                {
                    for (int i = 0; i < patchControllersCount; i++)
                    {
                        patchControllers[i].bull01Num++;
                        num--;
                        if (num == 0)
                        {
                            return;
                        }
                    }
                }
                break;
            // Same rules as bull01, applied to bull02Num.
            case "bull02":
                if (num == 1)
                {
                    int Index = Random.Range(0, patchControllersCount);
                    patchControllers[Index].bull02Num++;
                    return;
                }
                while (num != 0)
                {
                    for (int i = 0; i < patchControllersCount; i++)
                    {
                        patchControllers[i].bull02Num++;
                        num--;
                        if (num == 0)
                        {
                            return;
                        }
                    }
                }
                break;
            // Same rules for bull03Num.
            case "bull03":
                if (num == 1)
                {
                    int Index = Random.Range(0, patchControllersCount);
                    patchControllers[Index].bull03Num++;
                    return;
                }
                while (num != 0)
                {
                    for (int i = 0; i < patchControllersCount; i++)
                    {
                        patchControllers[i].bull03Num++;
                        num--;
                        if (num == 0)
                        {
                            return;
                        }
                    }
                }
                break;
            // Same rules for bull04Num.
            case "bull04":
                if (num == 1)
                {
                    int Index = Random.Range(0, patchControllersCount);
                    patchControllers[Index].bull04Num++;
                    return;
                }
                while (num != 0)
                {
                    for (int i = 0; i < patchControllersCount; i++)
                    {
                        patchControllers[i].bull04Num++;
                        num--;
                        if (num == 0)
                        {
                            return;
                        }
                    }
                }
                break;
            // Same rules for bull05Num.
            case "bull05":
                if (num == 1)
                {
                    int Index = Random.Range(0, patchControllersCount);
                    patchControllers[Index].bull05Num++;
                    return;
                }
                while (num != 0)
                {
                    for (int i = 0; i < patchControllersCount; i++)
                    {
                        patchControllers[i].bull05Num++;
                        num--;
                        if (num == 0)
                        {
                            return;
                        }
                    }
                }
                break;
            // Same rules for bull06Num.
            case "bull06":
                if (num == 1)
                {
                    int Index = Random.Range(0, patchControllersCount);
                    patchControllers[Index].bull06Num++;
                    return;
                }
                while (num != 0)
                {
                    for (int i = 0; i < patchControllersCount; i++)
                    {
                        patchControllers[i].bull06Num++;
                        num--;
                        if (num == 0)
                        {
                            return;
                        }
                    }
                }
                break;
            // Same rules for bull07Num.
            case "bull07":
                if (num == 1)
                {
                    int Index = Random.Range(0, patchControllersCount);
                    patchControllers[Index].bull07Num++;
                    return;
                }
                while (num != 0)
                {
                    for (int i = 0; i < patchControllersCount; i++)
                    {
                        patchControllers[i].bull07Num++;
                        num--;
                        if (num == 0)
                        {
                            return;
                        }
                    }
                }
                break;
            // Same rules for bull08Num.
            case "bull08":
                if (num == 1)
                {
                    int Index = Random.Range(0, patchControllersCount);
                    patchControllers[Index].bull08Num++;
                    return;
                }
                while (num != 0)
                {
                    for (int i = 0; i < patchControllersCount; i++)
                    {
                        patchControllers[i].bull08Num++;
                        num--;
                        if (num == 0)
                        {
                            return;
                        }
                    }
                }
                break;
            // Same rules for bull09Num.
            case "bull09":
                if (num == 1)
                {
                    int Index = Random.Range(0, patchControllersCount);
                    patchControllers[Index].bull09Num++;
                    return;
                }
                while (num != 0)
                {
                    for (int i = 0; i < patchControllersCount; i++)
                    {
                        patchControllers[i].bull09Num++;
                        num--;
                        if (num == 0)
                        {
                            return;
                        }
                    }
                }
                break;
            // Same rules for bull10Num.
            case "bull10":
                if (num == 1)
                {
                    int Index = Random.Range(0, patchControllersCount);
                    patchControllers[Index].bull10Num++;
                    return;
                }
                while (num != 0)
                {
                    for (int i = 0; i < patchControllersCount; i++)
                    {
                        patchControllers[i].bull10Num++;
                        num--;
                        if (num == 0)
                        {
                            return;
                        }
                    }
                }
                break;
            // Same rules for bull11Num.
            case "bull11":
                if (num == 1)
                {
                    int Index = Random.Range(0, patchControllersCount);
                    patchControllers[Index].bull11Num++;
                    return;
                }
                while (num != 0)
                {
                    for (int i = 0; i < patchControllersCount; i++)
                    {
                        patchControllers[i].bull11Num++;
                        num--;
                        if (num == 0)
                        {
                            return;
                        }
                    }
                }
                break;
            // monbox01 combines both rules. One unit goes to a random controller, and larger
            // counts are dealt in the direction set by ori.
            case "monbox01":
                if (num == 1)
                {
                    int Index = Random.Range(0, patchControllersCount);
                    patchControllers[Index].monbox01Num++;
                    return;
                }
                while (num != 0)
                {
                    if (ori > 0)
                    {
                        for (int i = 0; i < patchControllersCount; i++)
                        {
                            patchControllers[i].monbox01Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        for (int i = patchControllersCount; i > 0; i--)
                        {
                            patchControllers[i - 1].monbox01Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                }
                break;
            // heal01 follows the same combined rule as monbox01.
            case "heal01":
                if (num == 1)
                {
                    int Index = Random.Range(0, patchControllersCount);
                    patchControllers[Index].heal01Num++;
                    return;
                }
                while (num != 0)
                {
                    if (ori > 0)
                    {
                        for (int i = 0; i < patchControllersCount; i++)
                        {
                            patchControllers[i].heal01Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        for (int i = patchControllersCount; i > 0; i--)
                        {
                            patchControllers[i - 1].heal01Num++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                }
                break;
            // fbomb writes to FloatBombNum, the only counter whose field name differs from its
            // key. It has no single-unit random pick, so num 1 goes to the first controller in
            // walk order.
            case "fbomb":
                while (num != 0)
                {
                    if (ori > 0)
                    {
                        for (int i = 0; i < patchControllersCount; i++)
                        {
                            patchControllers[i].FloatBombNum++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        for (int i = patchControllersCount; i > 0; i--)
                        {
                            patchControllers[i - 1].FloatBombNum++;
                            num--;
                            if (num == 0)
                            {
                                return;
                            }
                        }
                    }
                }
                break;
            // Any other name adds nothing, though FacilityValue has already been written above.
            default:
                break;
        }
    }
}
