/*
 * Records which kind of friend request is pending (invite, share, send spins, recall or quiet
 * message), along with the share type and the caller's callback, so that RequestReport can later
 * post a matching report. Each public method first checks its static XLua delegate field, and when
 * that field is set the delegate receives the call and the C# body is skipped. Without a delegate,
 * the request methods only store state and send nothing themselves. RequestReport must be called
 * afterwards; it reads the _requestType and _shareType left by the most recent request call.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using XLua;
using UnityEngine.Events;

public class FriendBase : FriendDataBase
{
	#region CSHotFix RunTime
	private static XLua.__Gen_Hotfix_Delegate6 _c__Hitfix0_ctor;
	/// <summary>
	/// The default request type is set before the delegate runs, so a delegate constructor sees
	/// Share and may override it.
	/// </summary>
	public FriendBase(){
		this._requestType = FriendRequestType.Share;
		if(_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor.Invoke(this);
		}
	}
	#endregion

    #region 字段

    /// <summary>
    /// Only the share methods write this field, so after an Invite, SendSpins, Recall or Quiet call
    /// it still holds the last share's type. RequestReport reads it only in the Share case.
    /// </summary>
    protected TencentShareType _shareType;

    protected FriendRequestType _requestType;

    /// <summary>
    /// Every request method overwrites this, so only the callback of the most recent request is
    /// kept.
    /// </summary>
    protected ShareCallback _onShareResoult;

    #endregion

	private static XLua.__Gen_Hotfix_Delegate16 __Hitfix0_InviteFriend;
	/// <summary>
	/// Without a delegate, this marks the pending request as Invite, which RequestReport sends as
	/// type 1; _shareType keeps its previous value.
	/// </summary>
	public virtual void InviteFriend(ShareCallback onShareResult = null, IEnumerable<string> to = null)
	{
		if (__Hitfix0_InviteFriend != null)
		{
			__Hitfix0_InviteFriend.Invoke(this, onShareResult, to);
		}else{
			_requestType = FriendRequestType.Invite;
			_onShareResoult = onShareResult;
		}
	}

	private static XLua.__Gen_Hotfix_Delegate569 __Hitfix0_ShareFriend;
	public virtual void ShareFriend(TencentShareType type, ShareCallback onShareResult = null)
	{
		if (__Hitfix0_ShareFriend != null)
		{
			__Hitfix0_ShareFriend.Invoke(this, type, onShareResult);
		}else{
			_shareType = type;
			_requestType = FriendRequestType.Share;
			_onShareResoult = onShareResult;
		}
	}

	private static XLua.__Gen_Hotfix_Delegate570 __Hitfix0_SharePhotoSession;
	/// <summary>
	/// The C# body records the same state as ShareFriend.
	/// </summary>
	public virtual void SharePhotoSession(TencentShareType type, ShareCallback onShareResult = null, string platformId = null)
	{
		if (__Hitfix0_SharePhotoSession != null)
		{
			__Hitfix0_SharePhotoSession.Invoke(this, type, onShareResult, platformId);
		}else{
			_shareType = type;
			_requestType = FriendRequestType.Share;
			_onShareResoult = onShareResult;
		}
	}

	private static XLua.__Gen_Hotfix_Delegate16 __Hitfix0_SendHeartToFriend;
	public virtual void SendHeartToFriend(string openid, ShareCallback onShareResult = null)
	{
		if (__Hitfix0_SendHeartToFriend != null)
		{
			__Hitfix0_SendHeartToFriend.Invoke(this, openid, onShareResult);
		}else{
			_requestType = FriendRequestType.SendSpins;
			_onShareResoult = onShareResult;
		}
	}

	private static XLua.__Gen_Hotfix_Delegate16 __Hitfix0_SendHeartToFriendList;
	/// <summary>
	/// Both heart methods map to SendSpins, which RequestReport sends as type 10.
	/// </summary>
	public virtual void SendHeartToFriendList(List<string> openidList, ShareCallback onShareResult = null)
	{
		if (__Hitfix0_SendHeartToFriendList != null)
		{
			__Hitfix0_SendHeartToFriendList.Invoke(this, openidList, onShareResult);
		}else{
			this._requestType = FriendRequestType.SendSpins;
			this._onShareResoult = onShareResult;
		}
	}

	private static XLua.__Gen_Hotfix_Delegate16 __Hitfix0_RecallFriend;
	/// <summary>
	/// Recall is sent by RequestReport as type 11.
	/// </summary>
	public virtual void RecallFriend(List<string> openidList, ShareCallback onShareResult = null)
	{
		if (__Hitfix0_RecallFriend != null)
		{
			__Hitfix0_RecallFriend.Invoke(this, openidList, onShareResult);
		}else{
			this._requestType = FriendRequestType.Recall;
			this._onShareResoult = onShareResult;
		}
	}

	private static XLua.__Gen_Hotfix_Delegate571 __Hitfix0_SendQuietMessage;
	/// <summary>
	/// Quiet has no case in RequestReport, so a report made after either SendQuietMessage overload
	/// posts a form with no type field.
	/// </summary>
	public virtual void SendQuietMessage(string type, List<string> openidList, string feedType, ShareCallback onShareResult = null)
	{
		if (__Hitfix0_SendQuietMessage != null)
		{
			__Hitfix0_SendQuietMessage.Invoke(this, type, openidList, feedType, onShareResult);
		}else{
			_requestType = FriendRequestType.Quiet;
			_onShareResoult = onShareResult;
		}
	}

	/// <summary>
	/// The __Hitfix1_ prefix keeps this overload's delegate separate from the list overload's
	/// __Hitfix0_ field, even though both use the same delegate type.
	/// </summary>
	private static XLua.__Gen_Hotfix_Delegate571 __Hitfix1_SendQuietMessage;
	public virtual void SendQuietMessage(string type, string openid, string feedType, ShareCallback onShareResult = null)
	{
		if (__Hitfix1_SendQuietMessage != null)
		{
			__Hitfix1_SendQuietMessage.Invoke(this, type, openid, feedType, onShareResult);
		}else{
			_requestType = FriendRequestType.Quiet;
			_onShareResoult = onShareResult;
		}
	}

	private static XLua.__Gen_Hotfix_Delegate569 __Hitfix0_ShareOutPanel;
	public virtual void ShareOutPanel(TencentShareType mShareType, ShareCallback onShareResult)
	{
		if (__Hitfix0_ShareOutPanel != null)
		{
			__Hitfix0_ShareOutPanel.Invoke(this, mShareType, onShareResult);
		}else{
			_shareType = mShareType;
			_requestType = FriendRequestType.Share;
			_onShareResoult = onShareResult;
		}
	}

	private static XLua.__Gen_Hotfix_Delegate572 __Hitfix0_GetShareBgPhoto;
	public virtual object GetShareBgPhoto(TencentShareType type)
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
	/// The FriendComonHelper override falls back to string.Empty instead, so a caller holding a
	/// FriendBase reference may get either null or an empty string.
	/// </summary>
	public virtual string GetSaveFilePath(bool isSave = false, TencentShareType mShareType = TencentShareType.None)
	{
		if (__Hitfix0_GetSaveFilePath != null)
		{
			return (string) __Hitfix0_GetSaveFilePath.Invoke(this, isSave, mShareType);
		}else{
			return null;
		}
	}

	private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_ShareDataReport;
	/// <summary>
	/// Posts id=share to task/report/ with a null result handler, so nothing acts on the response.
	/// </summary>
	private void ShareDataReport()
	{
		if (__Hitfix0_ShareDataReport != null)
		{
			__Hitfix0_ShareDataReport.Invoke(this);
		}else{
			WWWForm form = new WWWForm();
			form.AddField("id", "share");
			HTTP.Submit("task/report/", form, null);
		}
	}

	private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_DailyTaskRecord;
	/// <summary>
	/// Maps the stored share type to a daily-task id raised through EventCenter. For example,
	/// WantedOrder and WantedIn both raise wantShare, and KillBoss and HelpKillBoss both raise
	/// dunShare. A type with no case, such as None, raises nothing.
	/// </summary>
	private void DailyTaskRecord()
	{
		if (__Hitfix0_DailyTaskRecord != null)
		{
			__Hitfix0_DailyTaskRecord.Invoke(this);
		}else{
			switch (this._shareType)
			{
			case TencentShareType.Common:
				EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "share"));
				break;
			case TencentShareType.PuzzleOnline:
				EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "picShare"));
				break;
			case TencentShareType.BeyondFriend:
				EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "ranKFriShare"));
				break;
			case TencentShareType.WantedOrder:
			case TencentShareType.WantedIn:
				EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "wantShare"));
				break;
			case TencentShareType.HandBook:
				EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "drawShare"));
				break;
			case TencentShareType.CaptureIsland:
				EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "takePicShare"));
				break;
			case TencentShareType.KillBoss:
			case TencentShareType.HelpKillBoss:
				EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "dunShare"));
				break;
			}
		}
	}
	
	private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_RequestReport;
	/// <summary>
	/// Builds the report form from the stored _requestType. Invite gives type 1, SendSpins gives 10
	/// and Recall gives 11. Share gives type 6 plus a subType, and it first runs ShareDataReport
	/// and DailyTaskRecord, so one share produces two HTTP posts and one event.
	/// </summary>
	protected void RequestReport()
	{
		if (__Hitfix0_RequestReport != null)
		{
			__Hitfix0_RequestReport.Invoke(this);
		}else{
			WWWForm form = new WWWForm();
			switch (this._requestType)
			{
			case FriendRequestType.Invite:
				form.AddField("type", 1);
				break;
			case FriendRequestType.Share:
				ShareDataReport();
				DailyTaskRecord();
				form.AddField("type", 6);
				// subType is the enum member's name; for example, TencentShareType.HandBook is
				// sent as the text HandBook.
				form.AddField("subType", this._shareType.ToString());
				break;
			case FriendRequestType.SendSpins:
				form.AddField("type", 10);
				break;
			case FriendRequestType.Recall:
				form.AddField("type", 11);
				break;
			}
			// The form is submitted even when no case matched, and the response is ignored.
			HTTP.Submit("report/share", form, null);
		}
	}

}
