/*
 * Builds one friend-target record from a JSON object. Each field falls back to a default when its
 * key is absent. The "rewards" object is copied into a dictionary that maps each key to an integer
 * amount.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
public class BeyondFriendData
{
	public string nick;

	public string headUrl;

	public int head;

	public int level;

	public int energy;

	public int money;

	public bool mCanReward;

	public bool rewarded;

	public Dictionary<string, int> rewards;

	public BeyondFriendData(LitJson.JsonData json)
	{
		nick = JsonUtils.GetString(json, "name", string.Empty);
		headUrl = JsonUtils.GetString(json, "fbpic", string.Empty);
		head = JsonUtils.GetInt(json, "cur_pic", 0);
		level = JsonUtils.GetInt(json, "star", 0);
		energy = JsonUtils.GetInt(json, "energy", 0);
		money = JsonUtils.GetInt(json, "money", 0);
		rewarded = JsonUtils.GetBool(json, "rewarded");
		rewards = new Dictionary<string, int>();
		LitJson.JsonData items = JsonUtils.GetJson(json, "rewards");
		// A missing or non-object "rewards" value leaves the dictionary empty instead of null.
		if (items != null && items.IsObject)
		{
			foreach (string key in items.Keys)
				rewards[key] = JsonUtils.GetInt(items, key);
		}
	}

	public bool CanReward
	{
		get
		{
			// Compares against the controller's stored target level, not this object's own level
			// field, so the controller's data must already be set.
			return Global.userData.stars >= BeyondFriendController.Instance.BeyondLevel && !UIIslandUpgrade.IsRequesting;
		}
	}
}
