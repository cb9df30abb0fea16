using System.Collections;
using UnityEngine;
using XLua;

public class DailyBonusModel
{
	public Hashtable[] datas = new Hashtable[0];

	public int dayIndex;

	public bool rewarded;

	public bool requesting;

	/// <summary>
	/// Throws when dayIndex is outside datas, including when datas is empty.
	/// </summary>
	public Hashtable curData
	{
		get
		{
			return this.datas[this.dayIndex];
		}
	}

	public void UpdateNotice()
	{
		if (!ActivityCenter.mInstance || this.datas == null)
		{
			return;
		}
		// "done" only when nothing is claimable and the last day is current; "notice" mirrors
		// canReward.
		EventCenter.Invoke("ActivitiesUpdate", Utils.Hash(new object[]
		{
			"id",
			"CumuReward",
			"done",
			!this.canReward && this.dayIndex == this.datas.Length - 1,
			"notice",
			this.canReward
		}));
	}

	public bool canReward
	{
		get
		{
			return this.datas != null && !this.rewarded;
		}
	}
}
