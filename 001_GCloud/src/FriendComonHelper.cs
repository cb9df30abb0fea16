/*
 * Overrides the FriendBase request and query methods so that they do nothing unless their own
 * static XLua delegate is set. Without a delegate, request methods return without storing a
 * request type or callback, boolean queries return false, GetShareBgPhoto returns null and
 * GetSaveFilePath returns string.Empty. The delegate fields here are separate from the same-named
 * fields in FriendBase and FriendDataBase, so assigning a base-class field has no effect on these
 * overrides. Because no override calls base, RequestReport on this type sees the request type left
 * by the constructors.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using XLua;
using UnityEngine.Events;

public class FriendComonHelper : FriendBase {
	#region CSHotFix RunTime
	private static XLua.__Gen_Hotfix_Delegate6 _c__Hitfix0_ctor;
	/// <summary>
	/// Base constructors run first, so _inviteMaxNum is already 4 and _requestType is Share when
	/// this delegate is invoked.
	/// </summary>
	public FriendComonHelper(){
		if(_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor.Invoke(this);
		}
	}
	#endregion

	private static XLua.__Gen_Hotfix_Delegate1 __Hitfix0_IsShowInviteAll;
	/// <summary>
	/// Like IsInviteFinish and IsCanHidePanel below, this gives false unless its delegate supplies
	/// a value.
	/// </summary>
	public override bool IsShowInviteAll()
	{
		if (__Hitfix0_IsShowInviteAll != null) {
			return (bool) __Hitfix0_IsShowInviteAll.Invoke(this);
		} else {
			return false;
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate1 __Hitfix0_IsInviteFinish;
	public override bool IsInviteFinish()
	{
		if (__Hitfix0_IsInviteFinish != null) {
			return (bool) __Hitfix0_IsInviteFinish.Invoke(this);
		} else {
			return false;
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate1 __Hitfix0_IsCanHidePanel;
	public override bool IsCanHidePanel()
	{
		if (__Hitfix0_IsCanHidePanel != null) {
			return (bool) __Hitfix0_IsCanHidePanel.Invoke(this);
		} else {
			return false;
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate16 __Hitfix0_InviteFriend;
	/// <summary>
	/// Unlike FriendBase.InviteFriend, the fallback does not call base, so _requestType and
	/// _onShareResoult keep their previous values.
	/// </summary>
	public override void InviteFriend(ShareCallback onShareResult = null, IEnumerable<string> to = null)
	{
		if (__Hitfix0_InviteFriend != null)
		{
			__Hitfix0_InviteFriend.Invoke(this, onShareResult, to);
		}else{
			return;
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate569 __Hitfix0_ShareFriend;
	/// <summary>
	/// _shareType is not updated here either, so DailyTaskRecord and the Share report keep using
	/// whatever type was stored earlier.
	/// </summary>
	public override void ShareFriend(TencentShareType type, ShareCallback onShareResult = null)
	{
		if (__Hitfix0_ShareFriend != null)
		{
			__Hitfix0_ShareFriend.Invoke(this, type, onShareResult);
		}else{
			return;
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate570 __Hitfix0_SharePhotoSession;
	public override void SharePhotoSession(TencentShareType type, ShareCallback onShareResult = null, string platformId = null)
	{
		if (__Hitfix0_SharePhotoSession != null)
		{
			__Hitfix0_SharePhotoSession.Invoke(this, type, onShareResult, platformId);
		}else{
			return;
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate16 __Hitfix0_SendHeartToFriend;
	/// <summary>
	/// Both heart methods, and RecallFriend, have independent delegate fields; assigning one leaves
	/// the others as no-ops.
	/// </summary>
	public override void SendHeartToFriend(string openid, ShareCallback onShareResult = null)
	{
		if (__Hitfix0_SendHeartToFriend != null)
		{
			__Hitfix0_SendHeartToFriend.Invoke(this, openid, onShareResult);
		}else{
			return;
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate16 __Hitfix0_SendHeartToFriendList;
	public override void SendHeartToFriendList(List<string> openidList, ShareCallback onShareResult = null)
	{
		if (__Hitfix0_SendHeartToFriendList != null)
		{
			__Hitfix0_SendHeartToFriendList.Invoke(this, openidList, onShareResult);
		}else{
			return;
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate16 __Hitfix0_RecallFriend;
	public override void RecallFriend(List<string> openidList, ShareCallback onShareResult = null)
	{
		if (__Hitfix0_RecallFriend != null)
		{
			__Hitfix0_RecallFriend.Invoke(this, openidList, onShareResult);
		}else{
			return;
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate571 __Hitfix0_SendQuietMessage;
	/// <summary>
	/// Each SendQuietMessage overload has its own delegate field, so assigning only one leaves the
	/// other overload a no-op.
	/// </summary>
	public override void SendQuietMessage(string type, List<string> openidList, string feedType, ShareCallback onShareResult = null)
	{
		if (__Hitfix0_SendQuietMessage != null)
		{
			__Hitfix0_SendQuietMessage.Invoke(this, type, openidList, feedType, onShareResult);
		}else{
			return;
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate571 __Hitfix1_SendQuietMessage;
	public override void SendQuietMessage(string type, string openid, string feedType, ShareCallback onShareResult = null)
	{
		if (__Hitfix1_SendQuietMessage != null)
		{
			__Hitfix1_SendQuietMessage.Invoke(this, type, openid, feedType, onShareResult);
		}else{
			return;
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate569 __Hitfix0_ShareOutPanel;
	/// <summary>
	/// ShareOutPanel takes its callback as a required argument, but the fallback ignores it just as
	/// the other overrides do.
	/// </summary>
	public override void ShareOutPanel(TencentShareType mShareType, ShareCallback onShareResoult)
	{
		if (__Hitfix0_ShareOutPanel != null)
		{
			__Hitfix0_ShareOutPanel.Invoke(this, mShareType, onShareResoult);
		}else{
			return;
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate572 __Hitfix0_GetShareBgPhoto;
	public override object GetShareBgPhoto(TencentShareType type)
	{
		if (__Hitfix0_GetShareBgPhoto != null)
		{
			return (object) __Hitfix0_GetShareBgPhoto.Invoke(this, type);
		}else{
		    return null;
        }
	}
	
	private static XLua.__Gen_Hotfix_Delegate573 __Hitfix0_GetSaveFilePath;
	/// <summary>
	/// Returns an empty string rather than null, so a length or equality check works without a null
	/// test.
	/// </summary>
	public override string GetSaveFilePath(bool isSave = false, TencentShareType mShareType = TencentShareType.None)
	{
		if (__Hitfix0_GetSaveFilePath != null)
		{
			return (string) __Hitfix0_GetSaveFilePath.Invoke(this, isSave, mShareType);
		}else{
		    return string.Empty;
        }
	}
}
