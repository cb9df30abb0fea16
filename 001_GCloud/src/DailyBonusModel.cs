/*
 * Holds the cumulative-reward day table and claim state from the server, and announces it as an
 * activity update. ReqeustData posts id "CumuReward" and, in the response callback, sets dayIndex,
 * rewarded and datas, then calls UpdateNotice. The coroutine only spins until that callback clears
 * requesting.
 */
using System.Collections;
using UnityEngine;
using XLua;

public class DailyBonusModel
{
	public Hashtable[] datas = new Hashtable[0];

	public int dayIndex;

	public bool rewarded;

	public bool requesting;

	public Hashtable curData
	{
		get
		{
			// Throws when dayIndex is outside datas, for example before any response while datas
			// is still empty.
			return this.datas[this.dayIndex];
		}
	}

	// Fetches the day table; each entry maps a property to its "num" and "img".
	public IEnumerator ReqeustData()
	{
		requesting = true;
		WWWForm form = new WWWForm();
		form.AddField("id", "CumuReward");
		HTTP.Submit("action/detail/", form, (LitJson.JsonData json) => {
			requesting = false;
			if (JsonUtils.GetRequestRet(json) != 0)
			{
				// A non-zero result keeps the previous table and flags.
				return;
			}
			json = JsonUtils.GetJson(json, "data");
			dayIndex = JsonUtils.GetInt(json, "count");
			rewarded = JsonUtils.GetInt(json, "isReward") > 0;
			LitJson.JsonData[] list = JsonUtils.GetArray(json, "rewardList");
			datas = new Hashtable[list.Length];
			for (int i = 0; i < list.Length; i++)
			{
				datas[i] = new Hashtable();
				// A non-object entry keeps an empty Hashtable, so indices still match days.
				if (!list[i].IsObject)
				{
					continue;
				}
				foreach (string key in list[i].Keys)
				{
					datas[i][key] = Utils.Hash("num", JsonUtils.GetLong(list[i][key], "num"), "img", JsonUtils.GetString(list[i][key], "img"));
				}
			}
			UpdateNotice();
		});
		// The loop ends only once the callback clears requesting.
		while (requesting)
		{
			yield return null;
		}
	}

	public void UpdateNotice()
	{
		if (!ActivityCenter.mInstance || this.datas == null)
		{
			return;
		}
		// "done" is true only when nothing is claimable on the last day, for example 7 entries
		// with dayIndex 6.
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
			// datas starts as an empty array, so this reduces to not rewarded.
			return this.datas != null && !this.rewarded;
		}
	}
}
