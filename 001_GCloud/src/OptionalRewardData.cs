using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Rewards the player picks from after a reward display: the choices, how many may be picked and
/// the request that claims the picked property keys.
/// </summary>
public class OptionalRewardData
{
    public RewardData rewardData;
    public int canSelectNum;
    //昨日奖励为 true
    public bool isHistoryReward;
    public Action<OptionalRewardData, HashSet<string>, Action<JsonData>> onRequestOptionalReward;

    /// <summary>
    /// props maps each property key on offer to its count; the claim request posts one key, so one
    /// pick is allowed.
    /// </summary>
    public OptionalRewardData(JsonData props, Action<OptionalRewardData, HashSet<string>, Action<JsonData>> onRequest)
    {
        rewardData = new RewardData(props, false);
        canSelectNum = 1;
        onRequestOptionalReward = onRequest;
    }
}
