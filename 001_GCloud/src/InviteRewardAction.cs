/*
 * Wraps two optional UnityAction callbacks used after an invite reward claim, and each callback
 * runs at most once because its method clears the field after calling it. FriendDataBase calls
 * RewardCallBack when the claim succeeds, and CheckRewardCallBack after the reward display when no
 * pet was granted.
 */
using UnityEngine;
using XLua;
using LitJson;
using UnityEngine.Events;

public class InviteRewardAction
{
	#region CSHotFix RunTime
	private static XLua.__Gen_Hotfix_Delegate16 _c__Hitfix0_ctor;
	/// <summary>
	/// The fields are assigned before the delegate runs, so the delegate sees the callbacks that
	/// were passed in.
	/// </summary>
	public InviteRewardAction(UnityEngine.Events.UnityAction _rewardCallback = null, UnityEngine.Events.UnityAction _canGetRewardCallback = null){
		this._rewardCallBack = _rewardCallback;
		this._checkRewardCallBack = _canGetRewardCallback;
		if(_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor.Invoke(this, _rewardCallback, _canGetRewardCallback);
		}
	}
	#endregion
    public UnityAction _rewardCallBack;

    public UnityAction _checkRewardCallBack;

    

	private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_RewardCallBack;
	public void RewardCallBack()
	{
		if (__Hitfix0_RewardCallBack != null)
		{
			__Hitfix0_RewardCallBack.Invoke(this);
		}else{
			if (_rewardCallBack != null)
			{
				// The field is cleared only after the callback returns, so if the callback throws
				// it stays set and can run again.
				_rewardCallBack();
				_rewardCallBack = null;
			}
		}
	}

	private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_CheckRewardCallBack;
	public void CheckRewardCallBack()
	{
		if (__Hitfix0_CheckRewardCallBack != null)
		{
			__Hitfix0_CheckRewardCallBack.Invoke(this);
		}else{
			if (_checkRewardCallBack != null)
			{
				_checkRewardCallBack();
				_checkRewardCallBack = null;
			}
		}
	}
}
