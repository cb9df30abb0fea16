/// <summary>
/// 存储在userpref里面(key需要在每个UserPrefs.Key + Global.userdata.uid, 区分不同账号)和ES2里面的key
/// </summary>
public class PrefsKeys
{
    /// <summary>
    /// Each value is a storage key. Renaming a constant is harmless, but changing its string leaves
    /// data saved earlier under the old key unread.
    /// </summary>
    public const string AutoLoginType = "AutoLoginType";
    /// <summary>
    /// Keys used through UserPrefs get the current uid appended, so with uid 42 this key becomes
    /// Facebook.nick42.
    /// </summary>
    public const string FacebookNick = "Facebook.nick";
    public const string FacebookStar = "Facebook.star";
    public const string FeedbackID = "Feedback.ID";
    /// <summary>
    /// IslandData writes this key through PlayerPrefs directly, not through UserPrefs, so it
    /// carries no uid suffix and is shared by every account on the device.
    /// </summary>
    public const string IslandId = "IslandId";
    public const string GuestNick = "Guest.nick";
    public const string GuestStar = "Guest.star";
    public const string ConfigURL = "Config.url";
    public const string Language = "User.Language";
    public const string Invite = "User.Invite";
    public const string Nudge = "User.Nudge";
    public const string UID = "User.uid";
    public const string DeviceToken = "deviceToken";
    public const string Fps = "Debug.FPS";
    public const string LanguageSelector = "Debug.LanguageSelector";
    public const string Logger = "Debug.Logger";
    public const string TestCgi = "Debug.Cgi";

    public const string NewbieGuide = "NewbieGuide.data"; //新手引导记录序列化数据
    public const string GuidedToBuild = "Guide.ToBuild"; //新手引导上次是否引导到建造

    /// <summary>
    /// Keys containing {0} or {1} are patterns. They become usable keys only after string.Format
    /// fills the placeholders, and each distinct filled value is stored separately.
    /// </summary>
    public const string PetNewTag = "PetNew{0}{1}";										// 第一个是科技数据index，{1}是uid
    public const string PetLastGain = "PetLastGain{0}";									// 第一个是科技数据index
    public const string PetUsedOctupus = "PetUsedOctupus{0}";                          // 第一个是uid

    /// <summary>
    /// Here the placeholder comes first, so the filled value forms the start of the key rather than
    /// the end.
    /// </summary>
    public const string SpeakerTip = "{0}SpeakerTip";                                   //扩音器新手引导得知
    public const string InviteActionOpenData = "InviteActionData";                       // 存储联系人上载的 第一次换页时间
    public const string InviteOpenData = "InviteData{0}";                                // 存储最后一次操作时间
    public const string ChatTipActive = "ChatTipActive{0}";                              //chat提示是否被点击
    public const string ConfirmShare = "ConfirmShare";                                  //用户是否已经知道分享
    public const string TencentShareIconVersion = "TencentShareIconVersion";             //腾讯分享图标版本(如果版本需要则强行刷新icon)
    public const string GuideGoPlay = "GuideGoPlay";                                    // 引导去拜访
    public const string GuideLeader = "GuideLeader";                                    // 引导去排行榜
    public const string BuildNoCoin = "BuildNoCoin";                                    // 购买建筑不够钱
    public const string UsePetAttack = "UsePetAttack";                                  // 使用宠物攻击
    /// <summary>
    /// The stored key text is CanRewardFlagNew, not the constant's name, so anything reading
    /// storage directly has to use the value.
    /// </summary>
    public const string CanRewardFlag = "CanRewardFlagNew";                             //是否显示免费抽奖的图标状态
    public const string FirstClickSummon = "FirstClickSummon";                          // 第一次点击召唤
    public const string GuideWheelCount = "GuideWheelCount";                            //大转盘引导次数
    public const string MapGoldGuideClaim = "MapGoldGuideClaim";                        // 采集黄金引导问题
    public const string MapGoldlevelUpgrade = "MapGoldlevelUpgrade";                     // 矿产升级引导问题
    public const string FirstStarUpPerDay = "FirstStarUpPerDay";                         //每日摧毁的第一下
    public const string ActivityAudio = "ActivityAudio";                                //活动音效记录
    public const string GuideToIsland = "GuideToIsland";                                // 引导到岛屿界面

    public const string GuideToMainTask = "GuideToMainTask";                            // 通过活动引导到了主线任务界面
    public const string ShareDefault = "ShareDefault";                                  //分享默认展示的类型
    public const string LastCheckUpdateTicks = "LastCheckUpdateTicks";                                  //检入ios的game调用时间


    public const string LastLoginTicks = "LastLoginTicks"; //广告风控的最后一次游戏账号
    public const string LoginFailTimes = "LoginFailTimes"; //广告风控的登陆失败次数
    public const string WeekOfYear = "WeekOfYear"; //周数 用来判断活动周期。
    public const string UnionBackReward = "UnionBackReward"; //工会回归领取过没
    public const string PuzzleBanner = "PuzzleBanner{0}"; //拼图活动banner是否关闭
    public const string IsIosPopup = "IsIosPopup"; //ios侧7月需求做的押分弹窗
    public const string NotificationTimes = "NotificationTimes";  //通知次数
    public const string PreviousVersion = "PreviousVersion";      //记录上一次的版本
    public const string UseFishExtGuide = "UseFishExtGuide{0}";
    public const string FirstPay = "FirstPay";                    // 玩家是否第一次充值
    public const string MinLowerGold = "MinLowerGold";            // 记录第一次抵达最低黄金
    public const string WheelShare = "WheelShare";            // 转盘分享
}
