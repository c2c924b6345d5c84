/*
 * Hands out preplaced patch objects on request and takes them back. GetPatch maps a Patches value
 * to either an array of patches or a single object and returns the first one whose PatchController
 * has Active false. It shows that patch with delayed activation, which sets Active so the same
 * object is not returned again. PutBackPatch calls PatchController.Reset, which hides the patch
 * and clears Active so it can be handed out again. When no matching patch is free, GetPatch logs
 * an error and returns null.
 */
using UnityEngine;

public class PatchesCache : MonoBehaviour
{
    #region/*********Forest****************/
    /// <summary>
    /// Patches handed out for Patches.Patch_Forest; GetPatch scans them in array order.
    /// </summary>
    [SerializeField]
    GameObject[] Patch_Forest;

    [SerializeField]
    GameObject Patch_Forest_Forest;
    [SerializeField]
    GameObject Patch_Forest_Cave;
    #endregion
    #region/*********Cave****************/
    /// <summary>
    /// Patches handed out for Patches.Patch_Cave, scanned in the same way.
    /// </summary>
    [SerializeField]
    GameObject[] Patch_Cave;
    [SerializeField]
    GameObject Patch_Cave_Cave;
    [SerializeField]
    GameObject Patch_Cave_Canyou;
    [SerializeField]
    GameObject Patch_Cave_Forest;
    #endregion
    #region/*********Canyou****************/
    /// <summary>
    /// Single-instance entries: each of these Patches values maps to one object, so a second
    /// request before that object is put back gets null.
    /// </summary>
    [SerializeField]
    GameObject Patch_Canyon_00;
    [SerializeField]
    GameObject Patch_Canyon_01;
    [SerializeField]
    GameObject Patch_Canyon_02;
    [SerializeField]
    GameObject Patch_Canyon_03;

    [SerializeField]
    GameObject Patch_Canyon_Canyon;
    [SerializeField]
    GameObject Patch_Canyon_Cave;
    #endregion

    /// <summary>
    /// Every returned object has had Show(true) called, and the caller holds it until passing it to
    /// PutBackPatch. Each candidate must carry a PatchController; otherwise GetComponent returns
    /// null and reading Active throws.
    /// </summary>
    public GameObject GetPatch(Patches index)
    {
        switch (index)
        {
            case Patches.Patch_Forest:
                // Example: with three forest patches where the first is shown, the second is
                // returned. An empty array, or one whose patches are all shown, falls through to
                // the null return.
                foreach (GameObject item in Patch_Forest)
                {
                    if (!item.GetComponent<PatchController>().Active)
                    {
                        // Showing the patch here is what marks it as taken, so the check and the
                        // claim happen in one call.
                        item.GetComponent<PatchController>().Show(true);
                        return item;
                    }
                }
                break;
            case Patches.Patch_Forest_Forest:
                if (!Patch_Forest_Forest.GetComponent<PatchController>().Active)
                {
                    Patch_Forest_Forest.GetComponent<PatchController>().Show(true);
                    return Patch_Forest_Forest;
                }
                break;
            case Patches.Patch_Forest_Cave:
                if (!Patch_Forest_Cave.GetComponent<PatchController>().Active)
                {
                    Patch_Forest_Cave.GetComponent<PatchController>().Show(true);
                    return Patch_Forest_Cave;
                }
                break;
            case Patches.Patch_Cave:
                foreach (GameObject item in Patch_Cave)
                {
                    if (!item.GetComponent<PatchController>().Active)
                    {
                        item.GetComponent<PatchController>().Show(true);
                        return item;
                    }
                }
                break;
            case Patches.Patch_Cave_Cave:
                if (!Patch_Cave_Cave.GetComponent<PatchController>().Active)
                {
                    Patch_Cave_Cave.GetComponent<PatchController>().Show(true);
                    return Patch_Cave_Cave;
                }
                break;
            case Patches.Patch_Cave_Canyou:
                if (!Patch_Cave_Canyou.GetComponent<PatchController>().Active)
                {
                    Patch_Cave_Canyou.GetComponent<PatchController>().Show(true);
                    return Patch_Cave_Canyou;
                }
                break;
            case Patches.Patch_Cave_Forest:
                if (!Patch_Cave_Forest.GetComponent<PatchController>().Active)
                {
                    Patch_Cave_Forest.GetComponent<PatchController>().Show(true);
                    return Patch_Cave_Forest;
                }
                break;
            case Patches.Patch_Canyon_00:
                if (!Patch_Canyon_00.GetComponent<PatchController>().Active)
                {
                    Patch_Canyon_00.GetComponent<PatchController>().Show(true);
                    return Patch_Canyon_00;
                }
                break;
            case Patches.Patch_Canyon_01:
                if (!Patch_Canyon_01.GetComponent<PatchController>().Active)
                {
                    Patch_Canyon_01.GetComponent<PatchController>().Show(true);
                    return Patch_Canyon_01;
                }
                break;
            case Patches.Patch_Canyon_02:
                if (!Patch_Canyon_02.GetComponent<PatchController>().Active)
                {
                    Patch_Canyon_02.GetComponent<PatchController>().Show(true);
                    return Patch_Canyon_02;
                }
                break;
            case Patches.Patch_Canyon_03:
                if (!Patch_Canyon_03.GetComponent<PatchController>().Active)
                {
                    Patch_Canyon_03.GetComponent<PatchController>().Show(true);
                    return Patch_Canyon_03;
                }
                break;
            case Patches.Patch_Canyon_Canyon:
                if (!Patch_Canyon_Canyon.GetComponent<PatchController>().Active)
                {
                    Patch_Canyon_Canyon.GetComponent<PatchController>().Show(true);
                    return Patch_Canyon_Canyon;
                }
                break;
            case Patches.Patch_Canyon_Cave:
                if (!Patch_Canyon_Cave.GetComponent<PatchController>().Active)
                {
                    Patch_Canyon_Cave.GetComponent<PatchController>().Show(true);
                    return Patch_Canyon_Cave;
                }
                break;
            default:
                break;
        }
        // Reached when the chosen patch, or every patch in the array, is in use, or when the value
        // matches no case; the index is logged before the error.
        Debug.Log(index);
        Debug.LogError("return null map");
        return null;
    }

    /// <summary>
    /// Does not check that the object came from this cache; any object with a PatchController is
    /// reset.
    /// </summary>
    public void PutBackPatch(GameObject patch)
    {
        patch.GetComponent<PatchController>().Reset();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
