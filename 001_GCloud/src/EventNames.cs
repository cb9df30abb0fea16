/// <summary>
/// Holds string constants that name events, grouped by area: session, currency and resources,
/// attack and steal, islands, the wheel, payments, pets, friends and chat, dungeon battles, tasks,
/// messages, map guidance, mini shields, unions and room chat. Each field is a const string, so C#
/// copies the literal into every place that uses it at compile time, and code built against an
/// older value keeps that value until it is rebuilt. The string value, not the field name, is the
/// identity, and several fields carry a value that differs from their name. Two fields with the
/// same value could not be told apart by code that matches on the string.
/// </summary>
public class EventNames
{
    public const string LoginSuccess = "LoginSuccess";
    public const string GameStart = "GameStart";
    public const string MapEnter = "MapEnter";
    public const string MapExit = "MapExit";
    public const string Logout = "Logout";
    public const string GameLocked = "GameLocked";
    /// <summary>
    /// The value is ActivitiesUpdate, not the field name, so anything matching the literal must use
    /// ActivitiesUpdate.
    /// </summary>
    public const string ActivityNumUpdate = "ActivitiesUpdate";

    /// <summary>
    /// MoneyChanged and MoneyCost are different strings, so matching one never catches the other.
    /// </summary>
    public const string MoneyChanged = "MoneyChanged";
    public const string MoneyCost = "MoneyCost";
    public const string FishChanged = "FishChanged";
    public const string HeartChanged = "HeartChanged";
    public const string SummonChanged = "SummonChanged";
    public const string ShotBirdChanged = "ShotBirdChanged";
    public const string MagicStickChanged = "MagicStickChanged";

    /// <summary>
    /// These four values keep the FunProp_ prefix with its underscore. That keeps them apart from
    /// the FunPropOpenChange group further down, whose values have no underscore.
    /// </summary>
    public const string FunProp_MercyChanged = "FunProp_MercyChanged";
    public const string FunProp_PoliceChanged = "FunProp_PoliceChanged";
    public const string FunProp_ProtectChanged = "FunProp_ProtectChanged";
    public const string FunProp_DetailRefresh = "FunProp_DetailRefresh";

    public const string PowPicChanged = "PowPicChanged";
    public const string ShellChanged = "ShellChanged";
    public const string StarChanged = "StarChanged";
    public const string EnergyChanged = "EnergyChanged";
    public const string DiamondChanged = "DiamondChanged";

    public const string NoEnergy = "NoEnergy";
    public const string BindAccount = "BindAccount";

    public const string CameraStatus = "CameraStatus";
    /// <summary>
    /// The value TweenWheelButton differs from the field name WheelButtonActive, and only the value
    /// identifies the event.
    /// </summary>
    public const string WheelButtonActive = "TweenWheelButton";
    public const string AttackStatus = "AttackStatus";
    public const string AttackSwitchTarget = "AttackSwitchTarget";

    public const string StealInitialize = "StealInitialize";
    public const string Steal = "Steal";
    public const string StealStatus = "StealStatus";
    public const string StealSeparateHead = "StealSeparateHead";
    public const string StealNextTime = "StealNextTime";
    public const string ShowNewIsland = "ShowNewIsland";
    public const string StealCopyHead = "StealCopyHead";
    public const string SelfBeAttacked = "SelfBeAttacked";

    public const string Build = "Build";
    public const string RequestRepair = "RequestRepair";
    public const string BuildEffect = "BuildEffect";
    public const string BuildCloseActive = "BuildCloseActive";
    public const string GetShield = "GetShield";

    public const string FindNewIsland = "FindNewIsland";
    public const string DirectFindNewIsland = "DirectFindNewIsland";
    public const string NewIsland = "NewIsland";
    public const string ToSelfIsland = "ToSelfIsland";
    public const string ToFriendIsland = "ToFriendIsland";
    public const string FriendIslandDataBack = "FriendIslandDataBack";
    public const string HideFriendIsland = "HideFriendIsland";
    public const string InternalMaskActive = "InternalMaskActive";

    public const string CashKingChange = "CashKingChange";

    public const string ShieldFly = "ShieldFly";
    public const string StarFly = "StarFly";
    public const string WheelShieldToSpin = "WheelShieldToSpin";
    public const string WheelActive = "WheelActive";
    public const string WheelButtonAnimation = "WheelButtonAnimation";
    public const string SpinTheWheel = "SpinTheWheel";
    public const string RefreshWheelPower = "RefreshWheelPower";
    public const string ShieldMountEffect = "ShieldMountEffect";
    public const string WheelSplash = "WheelSplash";
    /// <summary>
    /// The value WheelAniStatusChangeForSuperWheel differs from this field's name and from
    /// SuperWheelAniStatusChange below. These are two separate events despite their similar names.
    /// </summary>
    public const string SuperWheelStatusChange = "WheelAniStatusChangeForSuperWheel";
    public const string WheelChangeItem = "WheelChangeItem";
    public const string WheelMultipleChange = "WheelMultipleChange";
    public const string WheelBetMultipleReset = "WheelBetMultipleReset";
    public const string WheelPlayBetRewardEffect = "WheelPlayBetRewardEffect";
    public const string WheelMultipleAniStablise = "WheelMultipleAniStablise";

    public const string SuperWheelAniStatusChange = "SuperWheelAniStatusChange";
    public const string SuperWheelEnergyChange = "SuperWheelEnergyChange";
    /// <summary>
    /// SetEnergy carries the value AddEnergy, so a search for the event string finds AddEnergy, not
    /// SetEnergy.
    /// </summary>
    public const string SetEnergy = "AddEnergy";
    public const string NewIslandEnergy = "NewIslandEnergy";

    public const string UIMenuActive = "UIMenuActive";
    public const string UpdateNoticeNum = "UpdateNoticeNum";

    public const string MapFishFly = "MapFishFly";
    public const string AddEnergyEffect = "AddEnergyEffect";

    public const string NewbieGuideFinish = "NewbieGuideFinish";

    public const string ProductInfoBack = "ProductInfoBack";
    public const string IosDelivery = "IosDelivery";
    public const string PaymentDelivery = "PaymentDelivery";

    public const string ShieldAttacked = "ShieldAttacked";

    public const string GameUpdated = "GameUpdated";

    public const string TiliEffect = "TiliEffect";

    public const string HideQuickPayment = "HideQuickPayment";

    public const string RefreshBuildData = "RefreshBuildData";
    /// <summary>
    /// The field OnLineLoss holds OnlineLoss with a lowercase l. C# string equality is
    /// case-sensitive, so the literal OnLineLoss would not match it.
    /// </summary>
    public const string OnLineLoss = "OnlineLoss";
    // 悬赏相关
    public const string WantedChanged = "OnWantedCountChange";
    /// <summary>
    /// WantedUse holds OnWantedUse. This value and WantedChanged's value both carry an On prefix
    /// that their field names lack.
    /// </summary>
    public const string WantedUse = "OnWantedUse";
    // 支付相关
    public const string OnPayTypeChange = "OnPayTypeChange";
    public const string FirstPay = "FirstPay";
    // 宠物相关
    public const string PetDataChange = "PetDataChange";
    public const string PetSwitcherChange = "PetSwitcherChange";
    public const string PetUseSkill = "PetUseSkill";
    public const string PetRawImg = "PetRawImg";
    public const string PetCarryEffect = "PetCarryEffect";
    public const string PetOnUI2ndVisible = "PetOnUI2ndVisible";
    /// <summary>
    /// OpenWindow holds WindowChange while CloseWindow holds CloseWindow, so the open and close
    /// values follow no shared pattern.
    /// </summary>
    public const string OpenWindow = "WindowChange";
    public const string CloseWindow = "CloseWindow";
    /// <summary>
    /// Inside EventNames the bare name NewDays resolves to this constant, because member lookup
    /// comes before type lookup. Code placed in this class must qualify the NewDays type to reach
    /// members such as LocalTimeStamp.
    /// </summary>
    public const string NewDays = "NewDays";
    /// <summary>
    /// MapGoldClaim holds GoldClaim without the Map prefix, while VIPGoldClaim uses its own name as
    /// its value.
    /// </summary>
    public const string MapGoldClaim = "GoldClaim";
    public const string VIPGoldClaim = "VIPGoldClaim";
    public const string VIPGoldMaskBlockVisible = "VIPGoldMaskBlockVisible";
    public const string WheelGuideAnimation = "WheelGuideAnimation";
    public const string RequestSuccess = "RequestSuccess";
    public const string OnPushFriendEvent = "OnPushFriendEvent";
    #region 好友相关

    public const string MyFriendDataChange = "MyFriendDataChange";
    /// <summary>
    /// ChatNewMsg holds MyFriendNewMsg, which follows the MyFriend prefix of the neighbouring
    /// friend events rather than its own field name.
    /// </summary>
    public const string ChatNewMsg = "MyFriendNewMsg";
    public const string OpenPrivateChat = "OpenPrivateChat";
    public const string ChatMsgChangeRequestID = "ChatMsgChangeRequestID";
    public const string ResetSpinsFriendsList = "ResetSpinsFriendsList";
    /// <summary>
    /// The value adds an On prefix that the field name lacks: OnRefreshFriendApplyList.
    /// </summary>
    public const string RefreshFriendApplyList = "OnRefreshFriendApplyList"; //刷新好友请求
    public const string MyFriendClaimSpinUpdate = "MyFriendClaimSpinUpdate"; //刷新获得免费赠送数

    #endregion

    /// <summary>
    /// SpeakerChange holds ChatHornChange, so the string to match is ChatHornChange, not anything
    /// built from the field name.
    /// </summary>
    public const string SpeakerChange = "ChatHornChange";

    public const string ChatRequestFail = "ChatRequestFail";

    //boss大战消息事件
    public const string DungeonWebsocket = "DungeonWebsocket";
    public const string DungeonShoot = "DungeonShoot";
    public const string DungeonShellBomb = "DungeonShellBomb";
    public const string DungeonTimeout = "DungeonTimeout";
    public const string DungeonBattleViewUpdate = "DungeonBattleViewUpdate";
    public const string DungeonBossWeak = "DungeonBossWeak";
    /// <summary>
    /// DungeonEnterEvnt and EnterDungeonBattle further down are different strings, so each one
    /// matches only its own value.
    /// </summary>
    public const string DungeonEnterEvnt = "DungeonEnterEvnt";
    public const string JoinDungeon = "JoinDungeon";
    /// <summary>
    /// ExitDungeonBattle holds the shorter ExitDungeon, while EnterDungeonBattle keeps its full
    /// name as its value, so the enter and exit strings are not symmetric.
    /// </summary>
    public const string ExitDungeonBattle = "ExitDungeon";
    public const string DungeonFriendAttack = "DungeonFriendAttack";
    public const string EnterDungeonBattle = "EnterDungeonBattle";
    public const string DungeonGetAssistReward = "DungeonGetAssistReward";

    public const string DungeonBeInvite = "DungeonBeInvite";
    public const string DungeonRage = "DungeonRage";
    public const string DungeonMiss = "DungeonMiss";
    public const string AngryBirdEnter = "AngryBirdEnter";
    
    public const string DailyTaskRecord = "DailyTaskRecord";
    public const string GetMainMissionRewardDone = "GetMainMissionRewardDone";

    public const string IslandButtonClick = "IslandButtonClick";
    public const string ExitUIFriendClick = "ExitUIFriendClick";

    public const string FriendsDataUpdate = "FriendsDataUpdate";

    public const string InviteFriendsUpdate = "InviteFriendsUpdate"; //邀请好友之后的刷新

    //道具兑换成功
    public const string TradeGoodsSucc = "TradeGoodsSucc";

    /// <summary>
    /// PaySucc is a separate string from PaymentDelivery, IosDelivery and FirstPay above, and
    /// matching one never catches the others.
    /// </summary>
    public const string PaySucc = "PaySucc";

    //右下角系统消息ui
    public const string UpdateUIMessageSize = "UpdateUIMessageSize";
    //升级系统消息红点
    public const string RefreshMessageCenterRedPoint = "RefreshMessageCenterRedPoint";
    //主动处理系统消息数据
    public const string OnHandleMessageData = "OnHandleMessageData";
    //好友数据回来的事件
    public const string FriendsDataloadFinish = "FriendsDataloadFinish";

    //图片飞效果
    public const string FlyImage4Piece = "FlyImage4Piece";
    public const string GetPetFinish = "GetPetFinish";

    public const string ClickWheelButton = "ClickWheelButton";
    public const string AttackSelect = "AttackSelect";

    //超越好友界面
    public const string BeyondFriendActive = "BeyondFriendActive";

    //升级领奖界面动画过了
    public const string StarUpGetBoxReward = "StarUpGetBoxReward";

    //关闭升级界面
    public const string CloseStarUp = "CloseStarUp";

    //活动界面邀请好友的奖励-成功
    public const string InviteActivityUpdate = "InviteActivityUpdate";

    //地图显示迷雾
    public const string MapShowFog = "MapShowFog";

    public const string ShowPayRecord = "ShowPayRecord";
    //地图引导文字隐藏
    public const string MapGuideHideText = "MapGuideHideText";

    //地图引导指示点击左边活动等
    public const string MainUILeftMenuShow = "MainUILeftMenuShow";

    public const string PeralControllerShowEntrance = "PeralControllerShowEntrance";

    //地图左上金币变化
    public const string MapGoldMoneyChange = "MapGoldMoneyChange";

    //到达下一座岛
    public const string MapArriveAtNextIsland ="MapArriveAtNextIsland";

    //放置小盾戟成功
    public const string InsetMiniShield = "InsetMiniShield";

    //选择小盾戟为谁保护
    public const string SelectMiniShieldProtect = "SelectMiniShieldProtect";

    /// <summary>
    /// These mini shield values do not all start with MiniShield, so a filter on that prefix would
    /// miss HideMiniShieldUseUI and SelectMiniShieldProtect.
    /// </summary>
    public const string MiniShieldSelectMaskHide = "MiniShieldSelectMaskHide";

    public const string HideMiniShieldUseUI = "HideMiniShieldUseUI";

    public const string MiniShieldChanged = "MiniShieldChanged";

    //远程服务器通知受到击打后服务器
    public const string MiniShieldBeAttacked = "MiniShieldBeAttacked";

    //小盾载
    public const string MiniShieldViewUpdate = "MiniShieldViewUpdate";

    //帮会
    public const string UnionFlagChange = "UnionFlagChange";
    /// <summary>
    /// UnionJoin, UnionMemberJoin and UnionJoinSucc further down are three distinct strings, each
    /// matched only by its exact value.
    /// </summary>
    public const string UnionApplyBack = "UnionApplyBack";
    public const string UnionMemberExit = "UnionMemberExit";
    public const string UnionQuit = "UnionQuit";
    public const string UnionJoin = "UnionJoin";
    public const string UnionMemberJoin = "UnionMemberJoin";
    public const string UnionMemberCountchange = "UnionMemberCountchange";

    public const string PositionChangeSelf = "PositionChangeSelf";
    public const string PositionChangeMember = "PositionChangeMember";
    public const string JoinRoomSucce = "JoinRoomSucce";
    public const string OpenUnion = "OpenUnion";
    public const string CloseUnion = "CloseUnion";
    public const string UnionPanelLoadFinish = "UnionPanelLoadFinish";

    public const string PetGuideFinish = "PetGuideFinish";

    //去帮派界面
    public const string ToUnionPanel = "ToUnionPanel";

    public const string BrokenChanged = "BrokenChanged";

    //卸载碎片
    public const string UnloadPuzzle = "UnloadPuzzle";
    public const string UnloadPuzzleFinish = "UnloadPuzzleFinish";
    public const string UnionJoinSucc = "UnionJoinSucc";
    public const string UnionModify = "UnionModify";
    public const string UnionAgreeJoin = "UnionAgreeJoin";
    public const string UnionCancelJoin = "UnionCancelJoin";

    public const string RecoverIslandAuto = "RecoverIslandAuto";
    public const string UnionCanReward = "UnionCanReward";
    public const string UnionGetRewardFinish = "UnionGetRewardFinish";
    public const string UnionRed = "UnionRed";
    public const string UnionInfoUpdate = "UnionInfoUpdate";
    public const string UnionShowGetFoodReward = "UnionShowGetFoodReward";
    /// <summary>
    /// These three values have no underscore after FunProp, so they never equal the FunProp_ values
    /// near the top of the class.
    /// </summary>
    public const string FunPropOpenChange = "FunPropOpenChange";
    public const string FunPropProtectSosStatusChange = "FunPropProtectSosStatusChange";
    public const string FunPropRefreshProtectStatus = "FunPropRefreshProtectStatus";
    /// <summary>
    /// TaskImageFlyFinish holds FinishTaskImage, with Finish first and no Fly, unlike its field
    /// name.
    /// </summary>
    public const string TaskImageFlyFinish = "FinishTaskImage";
    public const string RefreshUnionTask = "RefreshUnionTask";
    public const string UnionDinerIndexUpdate = "UnionDinerIndexUpdate";
    public const string ShowNotification = "ShowNotification";
    public const string FriendAskProtect = "FriendAskProtect";
    public const string ProtectPropUseSuccess = "ProtectPropUseSuccess";

    /// <summary>
    /// OnRefreshFriendList and OnRefreshFriendApplyList both begin with OnRefreshFriend, so
    /// matching on that prefix would catch both.
    /// </summary>
    public const string OnRefreshFriendList = "OnRefreshFriendList";

    public const string BeyondFriendRewardFinsh = "BeyondFriendRewardFinsh";

    public const string OnTaskCenterClose = "OnTaskCenterClose";
    public const string RefreshTaskPanel = "RefreshTaskPanel";

    public const string OnRecallItemClick = "OnRecallItemClick";
    public const string OnRecallSelectAllChange = "OnRecallSelectAllChange";

    public const string BeyondFriendDataSet = "BeyondFriendDataSet";

    public const string UIMapGoldClickUpgrade = "UIMapGoldClickUpgrade";
    public const string UIMapGoldClickUpgradeEnsure = "UIMapGoldClickUpgradeEnsure";

    public const string RefreshTaskCenterRedPoint = "RefreshTaskCenterRedPoint";
    //加载面板显示完成 显示引导
    public const string LoadingPageShowFinish = "LoadingPageShowFinish";
    public const string RefreshLeftData = "RefreshLeftData";
    public const string OnlineItemEffect = "OnlineItemEffect";
    /// <summary>
    /// The value spells Visiable where the field name spells Visible. Because string equality is
    /// exact, the literal must be used as written.
    /// </summary>
    public const string OnActivityCenterVisibleChange = "OnActivityCenterVisiableChange";
    public const string UnlockIconUpdate = "UnlockIconUpdate";
    public const string DailyTaskDataLoadFinish = "DailyTaskDataLoadFinish";

    //聊天室
    public const string OthersJoinRoomChat = "OthersJoinRoomChat";
    /// <summary>
    /// Room chat values are distinct from the friend chat values such as MyFriendNewMsg and
    /// ChatRequestFail, so a match on one never catches the other.
    /// </summary>
    public const string OthersExitRoomChat = "OthersExitRoomChat";
    public const string RoomChaterListChange = "RoomChaterListChange";
    public const string RoomChatNewMsg = "RoomChatNewMsg";
    public const string RoomChatShowChaterList = "RoomChatShowChaterList";
    public const string RoomChatCheckPlayerInfo = "RoomChatCheckPlayerInfo";
}
