/*
 * A chat-list row for room messages: SetItem copies a GlobalChatMsg into the inherited widgets and
 * stores the sender and request ids that OnFailIconClick and IsSelfItem read later. Any method
 * whose static XLua delegate is set runs that delegate instead of its own body.
 */
using UnityEngine;

public class RoomChatItem : UIMyFriendsChat {
	private static XLua.__Gen_Hotfix_Delegate6 _c__Hitfix0_ctor;
	private static XLua.__Gen_Hotfix_Delegate12 __Hitfix0_SetItem;
	private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnFailIconClick;
	private static XLua.__Gen_Hotfix_Delegate1 __Hitfix0_IsSelfItem;

	public RoomChatItem ()
	{
		if (_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor (this);
		}
	}

	public void SetItem (GlobalChatMsg msg)
	{
		if (__Hitfix0_SetItem != null) {
			__Hitfix0_SetItem (this, msg);
			return;
		}
		_uid = msg.senderID;
		_requestId = msg.requestID;
		SetNick (msg.nick, msg.isVIP);
		head.SetHead (0, msg.headUrl, null);
		ChangeSize (msg.msg, 35f);
		if (null != sex) {
			SexClassify sexClassify = sex;
			int sex2;
			// Only the exact string "m" maps to Sex 0; any other value, null included, maps to 1.
			if (msg.sex == "m") {
				sex2 = 0;
			} else {
				sex2 = 1;
			}
			sexClassify.SetSex ((SexClassify.Sex)sex2);
		}
		if (null != failIcon) {
			failIcon.SetActive (msg.status != YIMEngine.ErrorCode.YERR_OK);
		}
	}

	public override void OnFailIconClick ()
	{
		if (__Hitfix0_OnFailIconClick != null) {
			__Hitfix0_OnFailIconClick (this);
			return;
		}
		// Resends the row's current text to the match room with the stored request id, whereas
		// fresh sends from UIChatFoot pass 0.
		MyChatMgr.instance.SendMessageRoom (MyChatMgr.RoomType.match, this.text.text, _requestId);
	}

	public bool IsSelfItem ()
	{
		if (__Hitfix0_IsSelfItem != null) {
			return __Hitfix0_IsSelfItem (this);
		}
		return _uid == Global.userData.uid;
	}

} // RoomChatItem
