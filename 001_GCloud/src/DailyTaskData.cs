/*
 * Holds one daily task parsed from a JSON entry and works out its progress, completion and
 * claimability by comparing cur against max.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 日常任务数据
/// </summary>
public class DailyTaskData
{
	public DailyTaskType type;
	public string id;
	public Dictionary<string, int> rewards;//具体的奖励数据
	public bool hasReward;//是否已经领取了奖励
	
	public int max;//目标数
	public int cur;//当前数

    /// <summary>
    /// Fraction of the target reached, capped at 1: cur 3 and max 5 give 0.6, while cur 7 and max 5
    /// give 1.
    /// </summary>
    public float schedule => Mathf.Clamp01((float)cur / max);

    public bool isDone => cur >= max;//是否已经完成
	
	/// <summary>
	/// A task can be claimed only once it is complete and while its reward is still unclaimed.
	/// </summary>
	public bool canClaim => !hasReward && !(cur<max); //完成了 

    // One entry of the task/list reply; progress keys as in MainMissionData.
    public DailyTaskData(LitJson.JsonData json)
    {
        id = JsonUtils.GetString(json, "id");
        hasReward = JsonUtils.GetInt(json, "isReward") > 0;
        max = JsonUtils.GetInt(json, "target");
        cur = JsonUtils.GetInt(json, "real");
        rewards = new Dictionary<string, int>();
        LitJson.JsonData reward = JsonUtils.GetJson(json, "reward");
        // A missing or non-object reward leaves the dictionary empty rather than null.
        if (reward != null && reward.IsObject)
        {
            foreach (string key in reward.Keys)
            {
                rewards[key] = JsonUtils.GetInt(reward, key);
            }
        }
    }
}
