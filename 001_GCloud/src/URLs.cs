/// <summary>
/// Collects the server request paths as string constants, each a relative route with a feature
/// prefix before the slash and an action after it. Related routes are grouped by feature, for
/// example guild routes under family, slingshot routes and funWay prop routes. Some values end with
/// a trailing slash and others do not, so each must be used exactly as written; joining them with a
/// base address is left to the callers. Changing a value changes the route that is requested, while
/// renaming a constant does not.
/// </summary>
public class URLs
{
    public const string GameLogin               = "game/login/";
    public const string GameUpdate              = "game/update/";
    public const string Wheel                   = "zhuanpan/play/";
    public const string SuperWheel              = "magicWheel/play/";
    public const string SuperWheelTrigger       = "magicWheel/trigger";
    public const string WheelReward             = "zhuanpan/reward/";
    public const string BuyBuilding             = "userplanet/buy/";
    public const string RepairBuilding          = "userplanet/repair/";
    public const string BeyondFriend            = "userfriend/beyond/";
    public const string AttackRequest           = "userweapon/attack/";
    public const string StealRequest            = "userweapon/steal/";
    public const string LeaderboardList         = "rank/get/";
    public const string LeaderboardListNew      = "rank/getNew/";
    public const string BadGuysList             = "tongji/list/";
    public const string DailyBonus              = "dailybonus/get/";
    public const string GetIsland               = "userplanet/get/";
    public const string FindNewIsland           = "userplanet/next/";
    public const string FeedbackList            = "feedback/get/";
    public const string SubmitFeedback          = "feedback/submit/";
    public const string BonusExchange           = "code/reward/";
    public const string FriendList              = "userfriend/list/";
    public const string SendSpins               = "userfriend/send/";
    public const string GetSpins                = "userfriend/get/";
    public const string FriendApplyList         = "relation/get/";
    public const string FriendRecommendList     = "relation/recommend/";
    public const string GetMapGoldInfo          = "mineShell/list/";
    public const string GetWantedGuide          = "tongji/guide";
    public const string GetSuperWheelGuide      = "magicWheel/newbie/";
    public const string GetPuzzleGuide          = "pic/checkGuide/";
    public const string ChangeUserName          = "userinfo/update";
    public const string MapGoldLevelUp          = "mineShell/buy/";
    public const string GetPuzzleInfo           = "pic/List/";
    public const string GetPuzzleCompleteSign   = "pic/take";
    public const string PuzzlePieceGet          = "pic/check/";
    public const string SendPuzzle              = "pic/send/";
    public const string SentPuzzleMsg           = "pic/sendMessage";
    public const string GetPuzzleReward         = "pic/reward/";
    public const string GetGold                 = "mineShell/money/";
    public const string BindAccount             = "game/bind/";
    public const string MarkReward              = "markReward/reward/";
    public const string Report                  = "report/unity/";
    public const string DailyTaskReport         = "task/report/";
    public const string ReportLogin             = "report/info/";
    public const string FBReward                = "guideNew/conn/";
    public const string GuideProcess            = "guide/process/";
    public const string GuideFreeEnergy         = "guideLocal/freeEnergy/";
    public const string ReportToken             = "report/token/";
    public const string PushReward              = "xinge/report/";
    public const string SystemReward            = "reward/action/";
    public const string VIPReward               = "props/reward/";
    public const string ActionList              = "action/get/";
    public const string ActionReward            = "action/reward/";
    public const string ActionDetail            = "action/detail/";
    public const string CheckUpdate             = "appUpdate/check/";
    public const string SetOasisId              = "oasis/set/";
    public const string WantedUse               = "tongji/use/";
    public const string PetData					= "pet/list/";
    public const string PetChangeStatus			= "pet/status/";
    public const string PetLevelUp				= "pet/upGrade/";
    public const string PetFeed					= "pet/feed/";
    public const string PetUseInitiativeSkill   = "pet/skill/";
    public const string PayIssued               = "paycenter/query/";
    public const string PayTrade                = "paycenter/midasPay/";
    public const string MessageList             = "msgcenter/get/";
    public const string MapBuyShip              = "bigMap/buy";
    public const string MapFishFishCount        = "bigMap/getFish";
    public const string MapFishFishCollect      = "bigMap/calFish";
    public const string MapData                 = "bigMap/getData";
    public const string HandbookInfo			= "handBook/get/";
    public const string LightHandbook           = "handBook/light/";
    public const string NoticeBoard             = "changeLog/get";
    public const string CallBackList            = "callBackAction/getcallBackList";
    public const string CallBack                = "callBackAction/callBack";
    public const string CallBackReward4One      = "callBackAction/backReward";
    public const string CallBackReward          = "callBackAction/callReward";
	public const string UseProps				= "props/use/";
    public const string GetUserInfo             = "userinfo/get";
    public const string AddFriendByUID          = "relation/add/";
    public const string DeleteFriendByUID       = "relation/del/";
    public const string AcceptNewFriend         = "relation/agree/";
    public const string IgnoreFriends           = "relation/reject/";
    public const string DungeonEntrance         = "dungeon/entrance";
    public const string DungeonCreate           = "dungeon/create";
    public const string DungeonJoin             = "dungeon/join";
    public const string DungeonAttack           = "dungeon/attack";
    public const string DungeonFriendScheduleInfo= "dungeon/friends";
    public const string DungeonRewardList       = "dungeon/rewards";
    public const string DungeonReward           = "dungeon/reward";
	public const string DungeonInviteList		= "dungeon/inviteList";
	public const string DungeonInvite			= "dungeon/invite";
	public const string DungeonDetail			= "dungeon/detail";
	public const string DailyTaskList			= "task/list/";
	public const string DailyTaskReward			= "task/reward/";
	public const string MainMissionReward		= "task/mainReward";
	public const string LanguageData			= "unityLang/langList";
	public const string ProfileData				= "profile/get";
	public const string BrokeProtect			= "collspase/init"; //撞到打破保护
	public const string MiniShieldInset			= "userplanet/protect/";           //插入小保护伞
	//---------------------------2016/6/1 工会商店----------------------------
	public const string CreatUnion				= "family/create";					//创建工会
	public const string UnionInfo				= "family/info";					//工会信息
	public const string UnionMemberList			= "family/members";					//工会成员列表
	public const string UnionApplyJoinList		= "family/begJoinList";			    //申请加入列表
	public const string UnionCanApplyList		= "family/familyList";			    //可申请的工会列表
	public const string UnionApply				= "family/begJoin";					//申请加入工会
	public const string UnionQuit				= "family/quit";					//退出工会
	public const string UnionModify				= "family/modify";				    //修改工会
	public const string UnionNameModify			= "family/modifyName";				//修改工会名称
	public const string UnionAgreeJoin			= "family/agreeJoin";				//同意加入工会
	public const string UnionIgnoreJoin			= "family/ignoreJoin";				//拒绝加入工会
	public const string UnionKick				= "family/kicking";				    //开除
	public const string UnionAppoint			= "family/appoint";				    //任命官员
	public const string UnionActivieGift		= "family/activeGift";				//活跃度抽奖
	public const string UnionCtbRank 			= "family/ctbRank";					//获取贡献度排行
	public const string UnionStarRank			= "family/starRank";				//获取战斗力排行
	public const string UnionMessage			= "family/message";					//工会留言板消息
	public const string UnionDefaultConfig      = "family/getConfig";               // 工会的默认配置
    public const string UnionUserCtb            = "family/userCtb";                 // 个人功勋值（只在跨天调用）
    public const string UnionInnerCtbRank       = "family/innerCtbRank";            // 工会成员贡献度排行
    public const string UnionGetRewardRank      = "family/dinnerReward";            // 领取工会晚宴排行奖励
	public const string UnionUpdateTask	        = "family/refresh";	                // 工会任务刷新
    //----贵族系统-----
    public const string NobleInfo               = "userinfo/nobleCard";                 //贵族卡信息
    public const string ClaimNoble              = "userinfo/obtainNoble";                 //领取贵族卡信息
    //------愤怒的小鸟---------
    public const string AngryBirdMessage        = "slingshot/msgcenter/";
	public const string AngryBirdFriend         = "slingshot/friends/";
	public const string AngryBirdQuitFriend     = "slingshot/quitFriend/";
	public const string AngryBirdShot			= "slingshot/shot/";
	public const string AngryBirdSend			= "slingshot/send/";
	public const string AngryBirdGetGift        = "slingshot/getBox/";
	public const string AngryBirdUseMagicStick  = "slingshot/useMagicBottle/";
	public const string AngryBirdUsedEnergy     = "slingshot/energy/";
	public const string AngryBirdEnergyReward   = "slingshot/energyReward/";
	//------工会夕食--------
	public const string UnionPastRank			= "family/pastRank";		        // 工会晚宴往届排行榜
	public const string UnionYesterDay			= "family/yestodayDinner";		    // 工会夕食昨日数据
	public const string FunPropDetail			= "funWay/detail/";					// 娱乐道具详情
	public const string FunPropUseProp			= "funWay/use/";					// 使用方式
	public const string FunPropUseProtect		= "funWay/useUmbrella/";			// 使用保护
	public const string FunPropProtectPropList	= "funWay/umbrellaMsg/";			// 保护道具列表
	public const string FunPropAskForProtect	= "funWay/sendSos/";				// 求助保护
	public const string FunPropAcceptMercy		= "funWay/acceptMercy/";			// 接受仁慈
    public const string UnionSelectReward       = "family/reward";                  // 工会任务选择奖励
    public const string FunPropCheckUseProtect  = "funWay/useUmCheck/";             // 检查是否可以使用保护伞
    public const string RequestProtectDetail    = "funWay/getUserDetail/";          // 保护伞详情
    public const string FriendBaseData          = "userfriend/field/";              // 好友的基础数据
    public const string FindNewIslandShareReward  = "userplanet/shareReward";       // 找新岛分享奖励
    public const string WheelShareReward  = "zhuanpan/share";       //转盘分享
    public const string SetFucUnlock            = "funcUnlock/set"; 		        // 解锁新功能
    public const string RequestRoomChat         = "chatPlay/join";                  // 请求聊天室
    public const string GuideMark               = "guideMark/set";                  // 引导时saga打点
}
