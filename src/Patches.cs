/// <summary>
/// 列舉場景種類
/// </summary>
public enum Patches
{
    /// <summary>
    /// Patch_Forest is fixed at 0. The later names number upward from it, so adding or reordering
    /// entries changes any stored values.
    /// </summary>
    Patch_Forest = 0,     // 通用
    Patch_Forest_Forest,  // 第一段連接通用
    Patch_Forest_Cave,    // 第一段接山洞連接用
    Patch_Cave,           // 山洞
    Patch_Cave_Cave,      // 第二段接山洞連接用
    Patch_Cave_Canyou,    // 山洞接峽谷連接用
    Patch_Cave_Forest,    // 山洞接通用連接用
    Patch_Canyon_00,      // 峽谷
    Patch_Canyon_01,      // 峽谷01
    Patch_Canyon_02,      // 峽谷02
    Patch_Canyon_03,      // 峽谷03
    Patch_Canyon_Canyon,  // 峽谷接峽谷連接用
    Patch_Canyon_Cave,    // 峽谷接山洞連接用
}
