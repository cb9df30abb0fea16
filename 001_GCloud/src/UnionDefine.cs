using UnityEngine;

/// <summary>
/// Defaults used by the alliance screens; UpdateTaskNeedDiamandNum is overwritten at runtime from
/// the server "refresh" value.
/// </summary>
public class UnionDefine
{
    public static bool IsUnionOpen = true;
    public static DataCDTime StartTime = new DataCDTime();
    /// <summary>
    /// 解锁同盟需要到达的岛屿
    /// </summary>
    public static int UnlockUnionIslandId = 4;

    /// <summary> 默认徽记 </summary>
    public static int UnionDefaultFlag = 1;

    /// <summary> 默认审核类型 </summary>
    public static UnionApproveType UnionDefaultApprove = UnionApproveType.AnyOne;

    /// <summary> 图标最小要求审核 </summary>
    public static UnionApproveType UnionMinApprove = UnionApproveType.NeedApprove;

    /// <summary> 图标最大审核 </summary>
    public static UnionApproveType UnionMaxApprove = UnionApproveType.NotAllow;

    /// <summary> 创建同盟最小要求星级 </summary>
    public static int UnionMinNeedStarIndex = 0;

    /// <summary> 创建需要钻石消耗 </summary>
    public static int UnionCreateNeedDiamond = 300;

    /// <summary> 联盟最大成员数 </summary>
    public static int UnionMaxMemberNum = 30;

    /// <summary> 联盟最大人数类型 </summary>
    public static int UnionMaxMemberType = 1;

    /// <summary> 联盟最小人数类型 </summary>
    public static int UnionMinMemberType = 4;

    /// <summary> 默认审批星级 </summary>
    public static int UnionDefaultNeedStar = 0;

    /// <summary> 创建需要钻石数 </summary>
    public static int UnionCreateCost = 300;

    /// <summary> 副官离线踢出时间 </summary>
    public static int DeptyFireNum = 10;

    /// <summary> 长老离线踢出时间 </summary>
    public static int ElderFireNum = 5;

    /// <summary>
    /// 联盟每日礼物
    /// </summary>
    public static int UnionDailGiftConfig = 200;

    public static int UnionDeputiseLimit = 2;

    /// <summary> 联盟周礼物 </summary>
    public static int[] UnionWeekGiftConfig = { 100, 200, 300 };

    /// <summary>
    /// 星星果实星级
    /// </summary>
    public static int[] UnionStarConfig = { 20, 50, 100, 200, 300 };

    /// <summary>
    /// 替换餐盘
    /// </summary>
    public static int UpdateTaskNeedDiamandNum=60;
}
