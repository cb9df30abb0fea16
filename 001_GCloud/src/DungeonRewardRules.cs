using System.Collections.Generic;

// The dungeon reward table and the damage needed for a reward and for the larger reward.
public class DungeonRewardRules
{
    public int minDamageCanGetReward;
    public int minDamageCanGetMoreReward;
    public List<DungeonRewardRulesData> rewardItemList = new List<DungeonRewardRulesData>();
}
