/*
 * Message kinds numbered in blocks: 1 to 11 for reports and system notices, then 19, 30, reward
 * kinds from 101 to 114, then 201, 400, 401 and 1001.
 */
using LitJson;

public enum MessageDataType
{
    //=========== 战报 ======================
    WantedFinish = 1,
    AttackDefense = 2,
    AttackDamage = 3,
    AttackDestroy = 4,
    Steal = 5,
    //===========  系统消息  ====================
    SystemMessage = 6,
    WantedByOthers = 7,
    SomeoneHelpWanted = 8,
    FriendsWanted = 9,
    PetRepair = 10,
    Union = 11,
    
    //====== 打捞消息体  ================
    Manta = 19,
    //===== vip ========
    VIPClaim = 30,
    //====== 奖励类  =========
    InviteReward = 101,
    SystemReward1 = 102,
    SystemReward2 = 103,
    RecallReward = 104,
    CanEditReward = 106,
    InviteActionReward = 108, //活动奖励
    InviteFollowUpReward = 109,//好友分享奖励
    /// <summary>
    /// Reward values skip 105, 107, 110 and 113, so those numbers cast to unnamed members.
    /// </summary>
    MercyProp = 111,
    PoliceProp = 112,
    ProtectProp = 114,

    Pet = 201,
    
    DungeonInvite = 400,
    DungeonReward = 401,

    Ask = 1001
}
