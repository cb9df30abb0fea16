/*
 * Chat input bar that checks the typed text and routes it, by chatType, to private, global, union
 * or match sending through MyChatMgr, clearing the field only after a send goes out. It also shows
 * the player's speaker count, refreshed on enable and on the "ChatHornChange" event, which is
 * subscribed in Awake and removed in OnDestroy. A set static XLua delegate replaces the body of
 * the method it belongs to.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UIChatFoot : UnityEngine.MonoBehaviour {
	[SerializeField]
	private InputField chatInput;
	[SerializeField]
	private GameObject speaker;
	public FootChatType chatType;
	static XLua.__Gen_Hotfix_Delegate6 _c__Hitfix0_ctor;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_Awake;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnEnable;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnDestroy;
	static XLua.__Gen_Hotfix_Delegate12 __Hitfix0_OnSpeakerNumUpdate;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnBtnEnterClick;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_PrivateChat;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_GlobalChat;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_UnionChat;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_MatchChat;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnBtnSpeakerClick;

	public UIChatFoot ()
	{
		// Global is the route until chatType is set from outside.
		this.chatType = global::FootChatType.Global;
		if (_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor (this);
		}
	}

	private void Awake ()
	{
		if (__Hitfix0_Awake != null) {
			__Hitfix0_Awake (this);
			return;
		}
		EventCenter.AddListener ("ChatHornChange", OnSpeakerNumUpdate);
	}

	private void OnEnable ()
	{
		if (__Hitfix0_OnEnable != null) {
			__Hitfix0_OnEnable (this);
			return;
		}
		chatInput.text = string.Empty;
		// The argument is ignored, so passing null just forces a refresh of the speaker count.
		OnSpeakerNumUpdate (null);
	}

	private void OnDestroy ()
	{
		if (__Hitfix0_OnDestroy != null) {
			__Hitfix0_OnDestroy (this);
			return;
		}
		EventCenter.RemoveListener ("ChatHornChange", OnSpeakerNumUpdate);
	}

	private void OnSpeakerNumUpdate (object obj)
	{
		if (__Hitfix0_OnSpeakerNumUpdate != null) {
			__Hitfix0_OnSpeakerNumUpdate (this, obj);
			return;
		}
		if (speaker != null) {
			speaker.GetComponentInChildren <Text> ().text = Global.userData.Speaker.ValueText;
		}
	}

	public void OnBtnEnterClick ()
	{
		if (__Hitfix0_OnBtnEnterClick != null) {
			__Hitfix0_OnBtnEnterClick (this);
			return;
		}
		// Debug commands are tried first on the raw text; a matched command is consumed and never
		// sent as chat.
		if (GameDebuger.ExcuteCommand (chatInput.text)) {
			chatInput.text = string.Empty;
			return;
		}
		// Trim makes whitespace-only input count as empty, so "   " shows the hint instead of
		// sending.
		if (string.IsNullOrEmpty (chatInput.text.Trim ())) {
			TopTip.Show (Language.GetText ("UI.MyFriends.chatInput"), 2f);
			return;
		}
		// Any other chatType value sends nothing.
		switch (chatType) {
		case global::FootChatType.Private:
			PrivateChat ();
			break;
		case global::FootChatType.Global:
			GlobalChat ();
			break;
		case global::FootChatType.Union:
			UnionChat ();
			break;
		case global::FootChatType.Match:
			MatchChat ();
			break;
		}
	}

	private void PrivateChat ()
	{
		if (__Hitfix0_PrivateChat != null) {
			__Hitfix0_PrivateChat (this);
			return;
		}
		if (!MyChatMgr.isChatLoginSucc) {
			return;
		}
		// On failure the text stays in the field so the player can retry; it is cleared only when
		// the send is accepted.
		if (!MyChatMgr.instance.SendMessagePersonal (chatInput.text)) {
			TopTip.Show (Language.GetText ("UI.Chat.sendFail"), 2f);
		} else {
			chatInput.text = string.Empty;
		}
	}

	private void GlobalChat ()
	{
		if (__Hitfix0_GlobalChat != null) {
			__Hitfix0_GlobalChat (this);
			return;
		}
		if (!MyChatMgr.instance.IsJoinRoomSucc (MyChatMgr.RoomType.global)) {
			return;
		}
		// Global chat requires at least one speaker; with zero or fewer the quick-buy for
		// "speaker" opens and the text stays unsent.
		if (Global.userData.Speaker.Value <= 0L) {
			QuickBuyProp.Buy ("speaker", "chat", string.Empty);
			return;
		}
		MyChatMgr.instance.SendMessageGlobal (chatInput.text);
		chatInput.text = string.Empty;
	}

	private void UnionChat ()
	{
		if (__Hitfix0_UnionChat != null) {
			__Hitfix0_UnionChat (this);
			return;
		}
		// Both the union flag and a joined union room are needed; otherwise the input is left as
		// typed.
		if (!MyChatMgr.instance.isUnionChating || !MyChatMgr.instance.IsJoinRoomSucc (MyChatMgr.RoomType.union)) {
			return;
		}
		// Request id 0 is used for new sends; RoomChatItem resends with the id it stored.
		MyChatMgr.instance.SendMessageRoom (MyChatMgr.RoomType.union, chatInput.text, 0uL);
		chatInput.text = string.Empty;
	}

	private void MatchChat ()
	{
		if (__Hitfix0_MatchChat != null) {
			__Hitfix0_MatchChat (this);
			return;
		}
		if (!MyChatMgr.instance.IsJoinRoomSucc (MyChatMgr.RoomType.match)) {
			return;
		}
		MyChatMgr.instance.SendMessageRoom (MyChatMgr.RoomType.match, chatInput.text, 0uL);
		chatInput.text = string.Empty;
	}

	public void OnBtnSpeakerClick ()
	{
		if (__Hitfix0_OnBtnSpeakerClick != null) {
			__Hitfix0_OnBtnSpeakerClick (this);
			return;
		}
		QuickBuyProp.Buy ("speaker", "chat", string.Empty);
	}

} // UIChatFoot
