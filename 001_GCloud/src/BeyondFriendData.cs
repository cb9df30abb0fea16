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

	/// <summary>
	/// Mirrors the controller's CanReward and ignores this object's own mCanReward and rewarded
	/// fields.
	/// </summary>
	public bool CanReward
	{
		get
		{
			return Global.userData.stars >= BeyondFriendController.Instance.BeyondLevel && !UIIslandUpgrade.IsRequesting;
		}
	}
}
