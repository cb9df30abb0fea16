/// <summary>
/// Item prompts use 1 to 7 and others use 100 to 104. No member is 0, so the default value names
/// none.
/// </summary>
public enum ConfirmMsgType
{
    /// <summary>
    /// 金鱼
    /// </summary>
    goldFish = 1,

    /// <summary>
    /// 电鳗
    /// </summary>
    electricEel = 2,

    /// <summary>
    /// 龟盾
    /// </summary>
    turtle = 3,

    /// <summary>
    /// 章鱼风暴
    /// </summary>
    octopus = 4,

    /// <summary>
    ///  海星眩晕
    /// </summary>
    starFish = 5,

    /// <summary>
    /// 鲨鱼无敌
    /// </summary>
    shark = 6,

    /// <summary>
    /// 蝠鲼减速
    /// </summary>
    manta = 7,

    /// <summary>
    /// 悬赏
    /// </summary>
    wanted = 100,

    /// <summary>
    /// 小盾保护
    /// </summary>
    miniShield = 101,

    /// <summary>
    /// 不再攻击
    /// </summary>
    mercy = 102,

    /// <summary>
    /// 巡逻
    /// </summary>
    police = 103,
    /// <summary>
    /// 保护罩
    /// </summary>
    protect = 104,
}
