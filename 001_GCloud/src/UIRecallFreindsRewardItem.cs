/*
 * Shows one claimable recall-friend reward and claims it when its button is pressed. SetData
 * stores the row index and a callback. GetReward checks that the shared recall reward list holds
 * that index, and then a coroutine posts the reward id, displays the granted items and records the
 * daily task. Once the reward display completes, the callback runs, the matching message-center
 * entry is removed, the reward is taken out of the shared list and the red-dot notice is
 * refreshed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = System.Random;

/// <summary>
/// 召回好友奖励item
/// </summary>
public class UIRecallFreindsRewardItem : MonoBehaviour
{
	[SerializeField] private Text userName;
	[SerializeField] private Text content;
	[SerializeField] private Button button;
	
	/// <summary>
	/// Stays -1 until SetData runs; it is an index into RecallFriendsData.data.recallRewardsList.
	/// </summary>
	private int mIndex = -1;
	private UnityAction mCallBack;

	void Awake()
	{
		button.onClick.AddListener(GetReward);
	}

	void Destroy()
	{
		button.onClick.RemoveListener(GetReward);
	}
	
	public void SetData(int index,string strUserName, string strContent, UnityAction callBack)
	{
		mIndex = index;
		userName.text = strUserName.ShortenNick(8);
		content.text = strContent;
		mCallBack = callBack;
	}

	private void GetReward()
	{
		if (RecallFriendsData.data == null)
		{
			Debug.LogError("[UIRecallFreindsRewardItem]:召回好友数据为空");
			return;
		}
		if (RecallFriendsData.data.recallRewardsList == null || RecallFriendsData.data.recallRewardsList.Count <= 0)
		{
			Debug.LogError("[UIRecallFreindsRewardItem]:召回好友可领取召回奖励数据为空");
			return;
		}
		if (mIndex >= RecallFriendsData.data.recallRewardsList.Count)
		{
			Debug.LogError("[UIRecallFreindsRewardItem]:召回好友可领取召回奖励数据数组越界。index = " + mIndex);
			return;
		}
		//调发放接口
		StartCoroutine(RecallReward(RecallFriendsData.data.recallRewardsList[mIndex].id));
	}

	private IEnumerator RecallReward(string id)
	{
		// The loading flag stays set for the whole request and is cleared after either outcome.
		Global.loadingActive = true;
		WWWForm form = new WWWForm();
		form.AddField("id", id);
		HTTPOperation operation = HTTP.Submit("callBackAction/backReward", form);
		yield return operation;
		JsonData data = operation.GetJsonData();
		int ret = JsonUtils.GetRequestRet(data);
		if (ret == 0)
		{
			JsonData result = JsonUtils.GetJson(data, "data");
			if (result != null)
			{
				MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(result).
					SetCompleteCallback(GetRewardSuccess).
					SetMaskAlpha(0.8f).
					Display();
			}
			//每日任务记录
			EventCenter.Invoke("DailyTaskRecord", Utils.Hash(
				"id", "friendBack"
			));
		}
		else
		{
			Debug.LogError("领取单个召回好友奖励失败:" + ret);
			NetUtils.BadNetwork();
		}
		Global.loadingActive = false;
	}

	private void GetRewardSuccess()
	{
		mCallBack?.Invoke();
		// Cleared after use so a later completion cannot invoke the same callback again.
		mCallBack = null;
		// HandleMessageData must run before RemoveAt, because it reads the reward id at mIndex
		// from the list.
		HandleMessageData();
		//重置数据
		RecallFriendsData.data.recallRewardsList.RemoveAt(mIndex);
		//刷新art下一次红点
		EventCenter.Invoke("ActivitiesUpdate", Utils.Hash(
			"id", "callBack",
			"notice", MonoSingleton<RecallMgr>.Instance.IsShowRedPoint()));
	}
	
	private void HandleMessageData()
	{
		//消息处理
		MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount--;
		
		if (!MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIMessageCenter))
		{
			return;
		}
		for (int i = 0,count = MonoSingleton<MessageCenterMgr>.Instance.messageDataList.Count; i < count; i++)
		{
			var data = MonoSingleton<MessageCenterMgr>.Instance.messageDataList[i];
			if (data.type != MessageDataType.RecallReward)
			{
				continue;
			}
			if ((data as MessageData_RecallReward).id.Equals(RecallFriendsData.data.recallRewardsList[mIndex].id))
			{
				// The loop breaks right after the removal, so the cached count is never used on
				// the shortened list.
				MonoSingleton<MessageCenterMgr>.Instance.messageDataList.Remove(data);
				EventCenter.Invoke("OnHandleMessageData", null);
				break;
			}
		}
	}
}
