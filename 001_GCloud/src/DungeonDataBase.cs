/*
 * Plain shared state for the dungeon feature, filled by DungeonData's Parse and ParseWebsocket and
 * read by the UI. id names the player's own dungeon and joinId the one being attacked, with an
 * empty string meaning none. shellNum and summonNum keep no field here and forward to
 * Global.userData.
 */
using System.Collections.Generic;
public class DungeonDataBase  {
    public string id;
    public string joinId;
    public int uid;
    public bool isGuiding;
    public int totalHp;
    public int remainHp;
    public int joinTotalHp;
    public int joinRemainHp;
    public int shellNumEveryDay;
    public int freeSummonNum;
    public int freeSummonEveryDay;
    public long freeSummonGetTimeRemain;
    public int summonConsume;
    public int bossStatus;
    public int hasReward;
    public bool hasInvite;
    public long expireTime;
    public long remainTimeSelf;
    public long remainTime;
    public long remainWeakTime;
    public int remainRageTime;
    public int damage;
    public DungeonRewardRules RewardRules;
    public DungeonRewardPushInfo RewardPush;
    public DungeonEnterAttackInfo attackInfo;
    public DungeonGetReward claimReward;
    public List<DungeonDamageInfo> damageList;
    public List<DungeonFriendsInfo> friendsInfo;
    public List<DungeonRewardInfoItem> rewardInfo;
    public List<DungeonFriendInviteInfoItem> friendsInviteInfo;


    /// <summary>
    /// Every string starts empty and every nested object and list is created, so the parsers can
    /// write into them without null checks.
    /// </summary>
    public DungeonDataBase()
    {
        id = string.Empty;
        joinId = string.Empty;
        RewardRules = new DungeonRewardRules();
        RewardPush = new DungeonRewardPushInfo();
        attackInfo = new DungeonEnterAttackInfo();
        claimReward = new DungeonGetReward();
        damageList = new List<DungeonDamageInfo>();
        friendsInfo = new List<DungeonFriendsInfo>();
        rewardInfo = new List<DungeonRewardInfoItem>();
        friendsInviteInfo = new List<DungeonFriendInviteInfoItem>();
    }

	/// <summary>
	/// The player owns a dungeon exactly when id is non-empty.
	/// </summary>
	public bool HasSummon
    {
        get
        {
            return id != string.Empty;
        }
    }
    /// <summary>
    /// True when the joined dungeon is the player's own, or when nothing has been joined yet.
    /// </summary>
    public bool IsMyDungeon
    {
        get
        {
            return joinId == id || joinId == string.Empty;
        }
    }

    /// <summary>
    /// Reads and writes the shared user counter directly, so Parse's assignments change
    /// Global.userData.Shell.
    /// </summary>
    public int shellNum
    {
        get
        {
            return Global.userData.Shell.ValueInt;
        }

        set
        {
            Global.userData.Shell.Value = value;
        }
    }
    public int summonNum
    {
        get
        {
            return Global.userData.Summon.ValueInt;
        }
        set
        {
            Global.userData.Summon.Value = value;
        }
    }


    /// <summary>
    /// Counts only entries whose type is exactly "reward"; an empty list gives 0.
    /// </summary>
    public int GetCanGetRewardCount()
    {
        int count = 0;
        for (int i = 0; i < rewardInfo.Count; i++)
        {
            if (rewardInfo[i].type == "reward")
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// Linear search comparing the stored string uid with the integer converted to text; returns
    /// the first match, or null if there is none.
    /// </summary>
    public DungeonDamageInfo GetDamageInfoFromUid(int uid)
    {
        for (int i = 0; i < damageList.Count; i++)
        {
            if (damageList[i].uid == uid.ToString())
            {
                return damageList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Looks only at friends whose status is 0. For the union type, union membership also counts,
    /// and the search returns true at the first match.
    /// </summary>
    public bool HaveBossCanAttackByType(FriendType type)
    {
        foreach(var item in friendsInfo)
        {
            if (item.status != 0)
                continue;
            if (type == FriendType.union && UnionManager.Instance.UnionData.IsUnionMemberByUId(item.uid))
                return true;
            if (item.friendData.friendType == type)
                return true;
        }
        return false;
    }
}
