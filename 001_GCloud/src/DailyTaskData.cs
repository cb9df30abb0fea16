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
    /// Float cast avoids integer division; progress past max still reports 1.
    /// </summary>
    public float schedule => Mathf.Clamp01((float)cur / max);

    public bool isDone => cur >= max;//是否已经完成
	
	/// <summary>
	/// Same completion test as isDone, plus reward not yet claimed.
	/// </summary>
	public bool canClaim => !hasReward && !(cur<max); //完成了 
}
