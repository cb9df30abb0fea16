/*
 * Friend enums for protection asks and states, request kinds and share results, plus the share
 * callback and the friend-data interface, which hands its list back through a callback.
 */
using System.Collections;
using UnityEngine.Events;
using LitJson;

public enum FriendAskProtectStatus 
{ 
	/// <summary>
	/// AskEachOther is 3, the bitwise OR of AskHisProtect (1) and AskMyProtect (2).
	/// </summary>
	None = 0, AskHisProtect = 1, AskMyProtect = 2, AskEachOther = 3
}

public enum FriendProtectPropStatus
{
	Normal,
	ProtectedByMe,
	ProtectingMe,
	ProtectedByOther,
	ProtectingOther
}

public enum FriendRequestType
{
	Invite = 0,
	Quiet = 1,
	Recall = 2,
	SendSpins = 3,
	Share = 4,
}

public delegate void ShareCallback(FriendShareResult result);

public enum ShareResultFlag
{
	None,
	Succ,
	Fail,
	Cancel,
}

public interface IFriendData 
{
	void GetFriendsData(UnityAction<ArrayList> callback);
	void UpdateData(ArrayList ids);
	int totalCount {get; }
	int notInvitedCount {get; }
	int invitedCount {get;}
	bool isRewarded { get; set; }
}
