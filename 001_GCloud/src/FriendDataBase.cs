/*
 * Holds the invite counter and its maximum, and drives the invite reward claim. GetReward stores
 * the reward action and posts to userinvite/sendReward, and OnSendRewardResult handles the reply.
 * On success, the reply goes to ParseInviteData, a coroutine shows the reward and then grants a
 * pet or runs the action's check callback, and the action's reward callback runs. Each method
 * defers to its static XLua delegate when that is set; otherwise the virtual invite queries return
 * false or do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using XLua;
using UnityEngine.Events;

public class FriendDataBase
{	
	#region CSHotFix RunTime
	private static XLua.__Gen_Hotfix_Delegate6 _c__Hitfix0_ctor;
	public FriendDataBase(){
		// The maximum defaults to 4 and is set before the delegate runs, so a delegate constructor
		// can override it.
		this._inviteMaxNum = 4;
		if(_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor.Invoke(this);
		}
	}
	#endregion

	#region 私有字段
    /// <summary>
    /// Set by GetReward and read by both the reply handler and the coroutine. A second GetReward
    /// before the first reply arrives replaces it, so both replies act on the newer action.
    /// </summary>
    protected InviteRewardAction _rewardAction;

    protected int _inviteMaxNum;

    protected int _inviteNum;
	#endregion

	#region get/set方法
	private static XLua.__Gen_Hotfix_Delegate48 __Hitfix0_SetInviteNum;
	public void SetInviteNum(int num)
	{
		if (__Hitfix0_SetInviteNum != null)
		{
			__Hitfix0_SetInviteNum.Invoke(this, num);
		}else{
			this._inviteNum = num;
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate48 __Hitfix0_SetInviteMaxNum;
	public void SetInviteMaxNum(int maxNum)
	{
		if (__Hitfix0_SetInviteMaxNum != null)
		{
			__Hitfix0_SetInviteMaxNum.Invoke(this, maxNum);
		}else{
			this._inviteMaxNum = maxNum;
		}
	}

	/// <summary>
	/// This reads the field directly with no delegate, so a delegate that replaces SetInviteNum
	/// must still write _inviteNum for this getter to reflect it.
	/// </summary>
	public int GetInviteNum()
	{
		return this._inviteNum;
	}

	public int GetInviteMaxNum()
	{
		return this._inviteMaxNum;
	}
	#endregion

	#region 逻辑方法
	private static XLua.__Gen_Hotfix_Delegate12 __Hitfix0_GetReward;
	public void GetReward(InviteRewardAction action = null)
	{
		if (__Hitfix0_GetReward != null)
		{
			__Hitfix0_GetReward.Invoke(this, action);
		}else{
			_rewardAction = action;
			// The invite daily-task event fires before the request is sent, so it is raised even
			// if the server then rejects the claim.
			EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "invite"));
			WWWForm wf = new WWWForm();
			long timeStamp = NewDays.LocalTimeStamp;
			// sign and type both come from the single timeStamp read above, so the two fields
			// always describe the same moment.
			wf.AddField("sign", Utils.StringToMD5(timeStamp + "SIGN_SALT_PLACEHOLDER"));
			wf.AddField("type", timeStamp.ToString());
			// Outside the editor, TencentRewardHelper receives the form by ref and may add fields
			// before it is submitted.
			if(!UnityEngine.Application.isEditor)
				TencentRewardHelper.Report(ref wf);
			
			HTTP.Submit("userinvite/sendReward", wf, OnSendRewardResult);
		}
	}

	private static XLua.__Gen_Hotfix_Delegate12 __Hitfix0_OnSendRewardResult;
	/// <summary>
	/// A ret of 0 is success, 1 routes through FriendsController with ShopType.None, and any other
	/// value is handled as a bad network.
	/// </summary>
	private void OnSendRewardResult(LitJson.JsonData json)
	{
		if (__Hitfix0_OnSendRewardResult != null)
		{
			__Hitfix0_OnSendRewardResult.Invoke(this, json);
		}else{
			int ret = JsonUtils.GetRequestRet(json);
			if (ret == 0)
			{
				ParseInviteData(json);
				CoroutineProxy.Start(RewardGain(json));
				// The reward callback is called right after the coroutine is started, without
				// waiting for the reward display to finish.
				if (_rewardAction != null)
					_rewardAction.RewardCallBack();
			}
			else if (ret == 1)
			{
			    FriendsController.GetInstance().Route(null, ShopType.None);
			}
			else{
				NetUtils.BadNetwork();
			}
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_RewardGain;
	private IEnumerator RewardGain(LitJson.JsonData json)
	{
		if (__Hitfix0_RewardGain != null) {
			return (IEnumerator) __Hitfix0_RewardGain.Invoke(this, json);
		}else {
			return RewardGainRoutine(json);
		}
	}

	/// <summary>
	/// Waits until the total-value reward display using box3 completes. Then a positive pet value
	/// grants that pet; otherwise the check callback runs, so it is skipped whenever a pet is
	/// granted.
	/// </summary>
	private IEnumerator RewardGainRoutine(LitJson.JsonData json)
	{
		yield return MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(json).MultipleWithBox(string.Empty, "box3").Display().WaitForComplete();
		int pet = JsonUtils.GetInt(json, "pet", 0);
		if (pet > 0)
		{
			Pet.GainPet(pet);
		}
		else if (_rewardAction != null)
		{
			_rewardAction.CheckRewardCallBack();
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate1 __Hitfix0_IsShowInviteAll;
	public virtual bool IsShowInviteAll()
	{
		if (__Hitfix0_IsShowInviteAll != null) {
			return (bool) __Hitfix0_IsShowInviteAll.Invoke(this);
		} else {
			return false;
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_AddOneInviteNum;
	public virtual void AddOneInviteNum()
	{
		if (__Hitfix0_AddOneInviteNum != null)
		{
			__Hitfix0_AddOneInviteNum.Invoke(this);
		}else{
			return;
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate1 __Hitfix0_IsInviteFinish;
	public virtual bool IsInviteFinish()
	{
		if (__Hitfix0_IsInviteFinish != null) {
			return (bool) __Hitfix0_IsInviteFinish.Invoke(this);
		} else {
			return false;
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate1 __Hitfix0_IsCanHidePanel;
	public virtual bool IsCanHidePanel()
	{
		if (__Hitfix0_IsCanHidePanel != null) {
			return (bool) __Hitfix0_IsCanHidePanel.Invoke(this);
		} else {
			return false;
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate12 __Hitfix0_ParseInviteData;
	public virtual void ParseInviteData(LitJson.JsonData inviteNumData)
	{
		if (__Hitfix0_ParseInviteData != null)
		{
			__Hitfix0_ParseInviteData.Invoke(this, inviteNumData);
		}else{
			return;
		}
	}
	#endregion
}
