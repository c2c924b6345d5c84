/*
 * Streams terrain patches ahead of the player as an endless chain. GameStart lays the first patch
 * at the origin and a second at its NextBornPoint. After that, each OnHalfWay call recycles the
 * oldest patch, builds a new one at the end of the chain and shifts the four-slot Maps window, and
 * OnFullWay then announces the path of the patch now in slot 2 through OnPatchChange. GetPatchCTR
 * picks each patch: a transition patch that opens a stage and sets that stage's enemy difficulty,
 * then a fixed run of plain segments for that stage. CurrentStage, CurrentStageSegment and
 * IsGetContent carry this choice from one call to the next, so patches must be requested in chain
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class PatchesRandomizer : MonoBehaviour
{
    /// <summary>
    /// Receives the path of the patch now in use; GameStart and OnFullWay invoke it directly, so a
    /// listener must be attached before either of them runs.
    /// </summary>
    public Action<PathManager> OnPatchChange;
    public DistributionMonster Froestdistribution;
    public DistributionMonster Cavedistribution;
    public DistributionMonster Canyoudistribution;
    /// <summary>
    /// Sliding window of four patches: slots 0 and 1 hold older patches still in the scene, slot 2
    /// is the current patch and slot 3 the next one; the array must have at least four elements.
    /// </summary>
    public GameObject[] Maps;
    PatchesCache patches;
    private int CurrentStage;
    private int CurrentStageSegment;
    /// <summary>
    /// True when the next GetPatchCTR call must open a new stage with a transition patch; it starts
    /// true so the very first call does that.
    /// </summary>
    private bool IsGetContent=true;

    void Awake()
    {
        patches = transform.Find("Patches").GetComponent<PatchesCache>();
    }

    IEnumerator Start()
    {
        // Yielding a plain number resumes the coroutine on the next frame, so GameReady is
        // reported one frame after Start.
        yield return 60;
        GameController.GetInstacne().GameReady();
    }

    /// <summary>
    /// Returns the next patch from the cache and advances the stage state; when no case matches the
    /// current stage it logs an error and returns null.
    /// </summary>
    GameObject GetPatchCTR()
    {
        if (IsGetContent)//初始化随机MAP
        {
            IsGetContent = false;
            GameController.LevelInfo levelInfo = GameController.GetInstacne().GetNextLevelInfo();
            int nextStage;
            // Only stages 2 to 4 have patches here, so for stage 0 or 1 one of 2, 3 or 4 is drawn
            // (the int overload of Random.Range excludes its upper bound of 5).
            if (levelInfo.Stage == 0 || levelInfo.Stage == 1)
            {
                nextStage = UnityEngine.Random.Range(2, 5);
            }
            else
            {
                nextStage = levelInfo.Stage;
            }
            
            // Canyon (2) never leads straight into forest (3), nor forest into canyon, because the
            // switch below has no transition patch for those pairs; the draw repeats until it
            // gives another stage. For example, current 2 with a draw of 3 may redraw to 4, which
            // gives Patch_Canyon_Cave.
            if (CurrentStage == 2 && nextStage == 3)
            {
                while (nextStage == 3)
                {
                    nextStage = UnityEngine.Random.Range(2, 5);
                }
            }
            if (CurrentStage == 3 && nextStage == 2)
            {
                while (nextStage == 2)
                {
                    nextStage = UnityEngine.Random.Range(2, 5);
                }
            }
            // Only the distribution for the chosen stage gets the new difficulty, taken from the
            // level info's FacilityValue.
            if (nextStage == 2)
            {
                Canyoudistribution.SetDiffculty(nextStage, levelInfo.FacilityValue);
            }
            if (nextStage == 3)
            {
                Froestdistribution.SetDiffculty(nextStage, levelInfo.FacilityValue);
            }
            if (nextStage == 4)
            {
                Cavedistribution.SetDiffculty(nextStage, levelInfo.FacilityValue);
            }
            // This only records the skybox index; GameStart applies it with ChangeSkyBox.
            GameController.GetInstacne().SetNextSkyBoxIndexByStage(nextStage);       
            // The transition patch depends on both the stage being left and the stage being
            // entered; each branch resets the segment count so the plain segments start again from
            // 1.
            switch (CurrentStage)
            {
                case 2:
                    if (nextStage == 2)
                    {
                        CurrentStage = nextStage;
                        CurrentStageSegment = 0;
                        return patches.GetPatch(Patches.Patch_Canyon_Canyon);
                    } else if (nextStage == 4)
                    {
                        CurrentStage = nextStage;
                        CurrentStageSegment = 0;
                        return patches.GetPatch(Patches.Patch_Canyon_Cave);
                    }
                    break;
                case 3:
                    if (nextStage == 3)
                    {
                        CurrentStage = nextStage;
                        CurrentStageSegment = 0;
                        return patches.GetPatch(Patches.Patch_Forest_Forest);
                    }else if(nextStage == 4)
                    {
                        CurrentStage = nextStage;
                        CurrentStageSegment = 0;
                        return patches.GetPatch(Patches.Patch_Forest_Cave);
                    }
                    break;
                case 4:
                    if (nextStage == 2)
                    {
                        CurrentStage = nextStage;
                        CurrentStageSegment = 0;
                        return patches.GetPatch(Patches.Patch_Cave_Canyou);
                    }else if (nextStage == 3)
                    {
                        CurrentStage = nextStage;
                        CurrentStageSegment = 0;
                        return patches.GetPatch(Patches.Patch_Cave_Forest);
                    }else if (nextStage == 4)
                    {
                        CurrentStage = nextStage;
                        CurrentStageSegment = 0;
                        return patches.GetPatch(Patches.Patch_Cave_Cave);
                    }
                    break;
            }
        }
        else{
            // Plain segments: canyon returns four different patches for segments 1 to 4, while
            // forest and cave repeat one patch three times. Reaching the last segment raises
            // IsGetContent, so the following call returns a transition. For example, forest gives
            // a transition, then Forest, Forest, Forest, then a new transition.
            CurrentStageSegment += 1;

            switch (CurrentStage)
            {
                case 2:
                    if (CurrentStageSegment == 4)
                    {
                        IsGetContent = true;
                    }
                    if (CurrentStageSegment == 1)
                    {
                        return patches.GetPatch(Patches.Patch_Canyon_00);
                    }
                    else if (CurrentStageSegment == 2)
                    {
                        return patches.GetPatch(Patches.Patch_Canyon_01);
                    }
                    else if (CurrentStageSegment == 3)
                    {
                        return patches.GetPatch(Patches.Patch_Canyon_02);
                    }
                    else if (CurrentStageSegment == 4)
                    {
                        return patches.GetPatch(Patches.Patch_Canyon_03);
                    }
                    break;
                case 3:
                    if (CurrentStageSegment == 3)
                    {
                        IsGetContent = true;
                    }
                    return patches.GetPatch(Patches.Patch_Forest);
                case 4:
                    if (CurrentStageSegment == 3)
                    {
                        IsGetContent = true;
                    }
                    return patches.GetPatch(Patches.Patch_Cave);
            }
        }

        Debug.LogError("GetPatchCTR ERR , patch = null");
        return null;
    }

    /// <summary>
    /// Builds the first two patches. CurrentStage is set before GetPatchCTR because it starts at 0,
    /// and the transition switch has no case for 0.
    /// </summary>
    public void GameStart()
    {
        GameController.LevelInfo levelInfo = GameController.GetInstacne().GetNextLevelInfo();
        int nextStage;
        
        if (levelInfo.Stage == 0 || levelInfo.Stage == 1)
        {
            nextStage = UnityEngine.Random.Range(2, 5);
        }
        else
        {
            nextStage = levelInfo.Stage;
        }
        CurrentStage = nextStage;

        GameObject first = GetPatchCTR();
        first.transform.position = Vector3.zero;
        first.transform.rotation = Quaternion.identity;
        // The first patch's path is announced at once, since no OnFullWay call has happened yet.
        OnPatchChange.Invoke(first.GetComponent<PatchController>().path);
        Maps[2] = first;

        GameObject second = GetPatchCTR();
        // Each new patch is placed at the NextBornPoint of the patch before it, so patches join
        // end to end.
        GameObject pos = Maps[2].GetComponent<PatchController>().NextBornPoint;
        second.transform.position = pos.transform.position;
        second.transform.rotation = pos.transform.rotation;
        second.GetComponent<PatchController>().SetDifficulty();
        Maps[3] = second;
        GameController.GetInstacne().ChangeSkyBox();
        
    }

    void SetCurrentPatchContent(int nextStage)
    {

    }

    /// <summary>
    /// Puts the patch in slot 0 back into the cache, appends a new patch after slot 3 and shifts
    /// every slot down by one; for example, window [A,B,C,D] becomes [B,C,D,E] and A goes back to
    /// the cache. Slot 0 is still empty for the first two calls after GameStart, hence the check.
    /// </summary>
    public void OnHalfWay()
    {
        if (Maps[0])
        {
            patches.PutBackPatch(Maps[0]);
        }

        GameObject temp = GetPatchCTR();
        GameObject pos = Maps[3].GetComponent<PatchController>().NextBornPoint;
        temp.transform.position = pos.transform.position;
        temp.transform.rotation = pos.transform.rotation;
        temp.GetComponent<PatchController>().SetDifficulty();
        Maps[0] = Maps[1];
        Maps[1] = Maps[2];
        Maps[2] = Maps[3];
        Maps[3] = temp;
        

    }

    /// <summary>
    /// Announces the path of slot 2, which after an OnHalfWay shift holds the patch that was in
    /// slot 3.
    /// </summary>
    public void OnFullWay()
    {
        OnPatchChange.Invoke(Maps[2].GetComponent<PatchController>().path);
    }

}
