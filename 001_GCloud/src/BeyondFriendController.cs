/*
 * Keeps one lazily created controller that holds the player's friend target, parsed from JSON, and
 * a friend rank list. SetBeyondFriendData must run before BeyondLevel, CanReward or OnStarChanged,
 * because they read _beyondFriend without a null check. The constructor subscribes to
 * "StarChanged". If the data arrives while the player is still below the target star count, the
 * reward panel opens the first time stars reach it, and the listener is then removed.
 * ShowBeyondFriendPanel rebuilds the rank list and opens the panel only when the list passes the
 * size and rank checks.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using XLua;

[Hotfix]
public class BeyondFriendController
{
	private static BeyondFriendController _instance;

	private BeyondFriendRankData _myRankData;

	private List<BeyondFriendRankData> _rankData;

	private BeyondFriendData _beyondFriend;

	private bool _autoShowBeyondReward;

	public static BeyondFriendController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new BeyondFriendController();
			}
			return _instance;
		}
	}

	public bool CanReward
	{
		get
		{
			// True when the player's stars are at or above the target level and no island upgrade
			// request is pending.
			return Global.userData.stars >= BeyondLevel && !UIIslandUpgrade.IsRequesting;
		}
	}

	public int BeyondLevel
	{
		get
		{
			return _beyondFriend.level;
		}
	}

	private BeyondFriendController()
	{
		_rankData = new List<BeyondFriendRankData>();
		// The constructor is private and runs only through Instance, so this listener is
		// registered once.
		EventCenter.AddListener("StarChanged", OnStarChanged);
	}

	public BeyondFriendRankData GetMyRankData()
	{
		return _myRankData;
	}

	public List<BeyondFriendRankData> GetRankData()
	{
		return _rankData;
	}

	public void SetBeyondFriendData(JsonData json)
	{
		JsonData info = JsonUtils.GetJson(json, "info");
		if (info != null)
		{
			_beyondFriend = new BeyondFriendData(info);
			SetCanAutoShowBeyondReward();
			EventCenter.Invoke("BeyondFriendDataSet", null);
		}
	}

	public BeyondFriendData GetBeyondFriendData()
	{
		return _beyondFriend;
	}

	public void SetCanAutoShowBeyondReward()
	{
		// For example, with 5 stars and a target of 8 this sets true, and reaching 8 later opens
		// the panel. If the player already has 8 stars when the data arrives, it sets false and no
		// panel opens on its own.
		_autoShowBeyondReward = Global.userData.stars < _beyondFriend.level;
	}

	public void OnStarChanged(object obj)
	{
		if (_autoShowBeyondReward && CanReward)
		{
			// The flag is cleared and the listener removed before the panel is shown, so later
			// star changes cannot open it again.
			_autoShowBeyondReward = false;
			EventCenter.RemoveListener("StarChanged", OnStarChanged);
			ShowBeyondRewardPanel();
		}
	}

	public void ShowBeyondRewardPanel()
	{
		BeyondFriendReward.Task.Invoke();
	}

	public void ShowBeyondFriendPanel(JsonData json)
	{
		if (json != null)
		{
			InitRankData(json);
			if (isCanOpenBeyondFriendPanel())
			{
				BeyondFriendPanel.Show();
			}
		}
	}

	public void InitRankData(JsonData json)
	{
		JsonData[] array = JsonUtils.ToArray(JsonUtils.GetJson(json, "friendRank"));
		_rankData.Clear();
		// Resets the result so that a player missing from the new list leaves _myRankData null
		// instead of holding the old entry.
		_myRankData = null;
		for (int i = 0; i < array.Length; i++)
		{
			BeyondFriendRankData beyondFriendRankData = new BeyondFriendRankData();
			beyondFriendRankData.uid = JsonUtils.GetInt(array[i], "uid", 0);
			beyondFriendRankData.nick = JsonUtils.GetString(array[i], "name", string.Empty);
			beyondFriendRankData.rank = JsonUtils.GetInt(array[i], "rank", 0);
			beyondFriendRankData.oldRank = JsonUtils.GetInt(array[i], "oldRank", 0);
			beyondFriendRankData.headUrl = JsonUtils.GetString(array[i], "fbpic", string.Empty);
			beyondFriendRankData.starlevel = JsonUtils.GetInt(array[i], "star", 0);
			// If the same uid appears more than once, the last match becomes _myRankData, but
			// every match is flagged isSelf.
			if (beyondFriendRankData.uid == Global.userData.uid)
			{
				_myRankData = beyondFriendRankData;
				beyondFriendRankData.isSelf = true;
			}
			_rankData.Add(beyondFriendRankData);
		}
	}

	private bool isCanOpenBeyondFriendPanel()
	{
		// With one entry or none there is no friend to compare against.
		if (_rankData.Count <= 1)
		{
			return false;
		}
		// Reads _myRankData, which is null when no entry in the current list matches the
		// player's uid.
		if (_myRankData == null)
		{
			return false;
		}
		if (_myRankData.rank == 1)
		{
			// A player who moved from rank 3 to rank 1 needs at least three entries, so a list of
			// two returns false.
			if (_myRankData.oldRank == 3 && _rankData.Count <= 2)
			{
				return false;
			}
			if (_myRankData.oldRank == 2 && _rankData.Count < 2)
			{
				return false;
			}
		}
		else if (_rankData.Count <= 2)
		{
			return false;
		}
		return true;
	}
}
