using System;
using System.Collections;
using LitJson;

/// <summary>
/// State of the super wheel: the energy meter that fills with normal spins, and while a super
/// wheel runs its type, the spins left and the last reward type.
/// </summary>
public class SuperWheelDataBase
{
	/// <summary>
	/// True once the tutorial has run and the first full meter should point at the button.
	/// </summary>
	public static bool NeedGuideClick;

	// Empty while no super wheel runs.
	public string wheelType = string.Empty;
	public int remainSpinCount;
	public int currentEnergy;
	public int maxEnergy;
	public string rewardType = string.Empty;
	public bool NeedGuide;

	public bool FullEnergy
	{
		get { return maxEnergy > 0 && currentEnergy >= maxEnergy; }
	}

	/// <summary>
	/// Missing fields keep their current values, so a spin reply updates only what it carries.
	/// </summary>
	public void Parse(JsonData json)
	{
		if (json == null)
			return;
		wheelType = JsonUtils.GetString(json, "type", wheelType);
		remainSpinCount = JsonUtils.GetInt(json, "remainNum", remainSpinCount);
		currentEnergy = JsonUtils.GetInt(json, "energy", currentEnergy);
		maxEnergy = JsonUtils.GetInt(json, "maxEnergy", maxEnergy);
		rewardType = JsonUtils.GetString(json, "rewardType", rewardType);
		NeedGuide = JsonUtils.GetInt(json, "guide", NeedGuide ? 1 : 0) == 1;
	}

	/// <summary>
	/// The tutorial reply carries the meter it plays with; afterwards the button guide is due.
	/// </summary>
	public void ParseGuideData(JsonData json)
	{
		Parse(JsonUtils.GetJson(json, "data"));
		NeedGuide = false;
		NeedGuideClick = true;
	}

	/// <summary>
	/// Asks the server to turn the full meter into a super wheel; on success the meter empties and
	/// onTriggered runs.
	/// </summary>
	public IEnumerator RequestTrigger(Action onTriggered)
	{
		HTTPOperation op = HTTP.Submit(URLs.SuperWheelTrigger);
		yield return op;
		JsonData json = op.GetJsonData();
		if (JsonUtils.GetRequestRet(json) != 0)
		{
			NetUtils.BadNetwork();
			yield break;
		}
		Parse(JsonUtils.GetJson(json, "data"));
		currentEnergy = 0;
		NeedGuideClick = false;
		if (onTriggered != null)
			onTriggered();
	}
}
