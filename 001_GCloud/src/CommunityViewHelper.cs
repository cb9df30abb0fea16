/*
 * Maps a community channel key to its label, romanised label, text colour and click action. It
 * keeps the ordered key list in a static dictionary that every instance shares. Keys other than
 * the four known ones fall back to an update-the-game label, the first channel's colour and a
 * default action.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class CommunityViewHelper
{
	private const string GameCircleWeiX = "GameCircle";
	private const string InterestTribeQQ = "Interest";
	private const string PublicSignal = "Public";
	private const string Lock = "Lock";

	/// <summary>
	/// Channel text colours are written as 0–255 byte values scaled into Unity's 0–1 range.
	/// </summary>
	private Color GameCircleWeiXColor = new Color(223f / 255f, 107f / 255f, 24f / 255f);
	private Color InterestTribeQQColor = new Color(208f / 255f, 132f / 255f, 11f / 255f);
	private Color PublicSignalColor = new Color(57f / 255f, 148f / 255f, 23f / 255f);
	private Color LockColor = new Color(22f / 255f, 137f / 255f, 129f / 255f);

	public UnityAction GetEvent(string eventName)
	{
		switch (eventName)
		{
			case GameCircleWeiX:
				return OnWeiXGameCircle;
			case InterestTribeQQ:
				return OnQQInterestTribe;
			case PublicSignal:
				return OnPublicSignal;
			case Lock:
				return OnLock;
		}

		return OnDefault;
	}

	private void OnWeiXGameCircle()
	{
		FeedBackController.OpenWeiXGameCircleURL();
	}

	private void OnQQInterestTribe()
	{
		FeedBackController.OpenQQInterestTribeURL();
	}

	private void OnPublicSignal()
	{
	}

	private void OnLock()
	{
	}

	/// <summary>
	/// This is the fallback for unknown keys: it logs an error and then opens the feedback page.
	/// </summary>
	private void OnDefault()
	{
		Debug.LogError("没有添加事件");
		FeedBackController.TencentFeedback();
	}

	public string GetHanzi(string typeName)
	{
		switch (typeName)
		{
			case GameCircleWeiX:
				return "游戏圈";
			case InterestTribeQQ:
				return "兴趣部落";
			case PublicSignal:
				return "公众号";
			case Lock:
				return "敬请期待";
		}

		return "请更新游戏";
	}

	public string GetPinyin(string typeName)
	{
		switch (typeName)
		{
			case GameCircleWeiX:
				return "youxiquan";
			case InterestTribeQQ:
				return "xingqubuluo";
			case PublicSignal:
				return "gongzhonghao";
			case Lock:
				return "jingqingqida";
		}

		return "qinggengxinyouxi";
	}

	private static Dictionary<int, string> dic = new Dictionary<int, string>();

	public Color GetFontColor(string typeName)
	{
		switch (typeName)
		{
			case GameCircleWeiX:
				return GameCircleWeiXColor;
			case InterestTribeQQ:
				return InterestTribeQQColor;
			case PublicSignal:
				return PublicSignalColor;
			case Lock:
				return LockColor;
		}

		return GameCircleWeiXColor;
	}


	public static void SetData(LitJson.JsonData js)
	{
		LitJson.JsonData[] jsa = JsonUtils.GetArray(js, "Community");

		// Clearing first makes each call replace the list rather than add to it. The order of the
		// JSON array becomes the row order.
		dic.Clear();
		for (int i = 0; i < jsa.Length; i++)
		{
			dic.Add(i, (string)jsa[i]);
		}

		// Lock is always appended last, at an index equal to the JSON entry count, so an empty
		// array still yields one entry.
		dic.Add(dic.Count, Lock);
	}

	public Dictionary<int, string> GetEventDictionary()
	{
		return dic;
	}

	public static bool CanShow()
	{
		// A count above one means the JSON supplied at least one channel besides the appended Lock
		// entry.
		return dic != null && dic.Count > 1;
	}

}
