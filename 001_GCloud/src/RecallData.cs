/*
 * Plain data holders filled from the recall server response. RecallFriendsData builds one
 * RecallData holding three RecallStageReward boxes, whose objects lists contain RecallRewardItem
 * entries, plus one RecallReward per listed user.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RecallRewardItem
{
	public string type;
	public int number;
}

public class RecallStageReward
{
	/// <summary>
	/// Holds RecallRewardItem instances, which readers cast back from object.
	/// </summary>
	public ArrayList objects;
	/// <summary>
	/// Compared against RecallGiftBoxStatus values and set to 2 after a successful claim.
	/// </summary>
	public int canReward;
}

public class RecallReward
{
	public string uid;
	public string userName;
	public string cur_pic;
	public string cur_flag;
	public string fbpic;
	public string vip;
	public string id;
}


public class RecallData
{
	/// <summary>
	/// 邀请好友奖励
	/// </summary>
	public int callReward;
	/// <summary>
	/// 被召回好友的奖励
	/// </summary>
	public int backReward;
	public List<FriendData> friendList = new List<FriendData>();
	public int succCallCount;
	public int round;
	public RecallStageReward[] recallStageRewards;
    public List<RecallReward> recallRewardsList;
    public bool isCall;

	public int day;
	public int len;
	public int max;
	public int build;

    public bool clickedRecallBtn;
}
