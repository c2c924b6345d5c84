/// <summary>
/// 狙擊槍瞄準目標用列舉
/// </summary>
public enum ShootType
{
    /// <summary>
    /// The values are fixed explicitly, so stored or serialized numbers stay stable if names
    /// change.
    /// </summary>
    HEAD = 0,    // 瞄準頭部標記
    BODY = 1,    // 瞄準身體標記
    Balloon = 2, // 瞄準氣球標記
    SHIELD = 3,  // 瞄準盾牌標記
}
