/// <summary>
/// 用于标识建筑是否破坏。
/// </summary>
public class BuildingStatus
{
    /// <summary>
    /// 没有损坏
    /// </summary>
    public const int Undamaged = 0;

    /// <summary>
    /// 部分损坏
    /// </summary>
    public const int Damage    = 1;

    /// <summary>
    /// 被夷为平地
    /// </summary>
    public const int Destroy   = 2;
}
