/*
 * Floating banner that rotates the latest global chat message, or a random guide line when there
 * is none, while MyChatMgr and Horn allow it. Update drives a state machine: None shows the panel
 * once CanShow is true, OnShow puts a new message in every OnShowDuration seconds by scrolling
 * curRect up, and Scroll waits for the tween whose callback moves newText into curText and returns
 * to OnShow. Losing CanShow, or a camera status outside island and play, fades the panel out and
 * resets to None.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIChatTip : UnityEngine.MonoBehaviour {
	enum TipsStatus {
		None,
		OnShow,
		Scroll
	}

	private readonly string SuffixOnCut;
	/// <summary>
	/// Seconds a message stays before the next one scrolls in.
	/// </summary>
	private readonly float OnShowDuration;
	[SerializeField]
	private RectTransform curRect;
	[SerializeField]
	private Text curText;
	[SerializeField]
	private Text newText;
	[SerializeField]
	private CanvasGroup _canvasGroup;
	private TipsStatus _curStatus;
	private float _onShowTime;
	private RectTransform _tipRectTrans;
	private Transform _selfTrans;
	private string[] tips;
	static XLua.__Gen_Hotfix_Delegate6 _c__Hitfix0_ctor;
	static XLua.__Gen_Hotfix_Delegate39 __Hitfix0_Initialize;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_Awake;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnDestroy;
	static XLua.__Gen_Hotfix_Delegate1 __Hitfix0_get_CanShow;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_Update;
	static XLua.__Gen_Hotfix_Delegate12 __Hitfix0_OnLogout;
	static XLua.__Gen_Hotfix_Delegate12 __Hitfix0_OnCameraChange;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_ShowMsg;
	static XLua.__Gen_Hotfix_Delegate697 __Hitfix0_ProcessGlobalMsg;
	static XLua.__Gen_Hotfix_Delegate120 __Hitfix0_SetupMsgForShow;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_Scroll;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_ShowPanel;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_HidePanel;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnBtnClick;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnScrollComplete;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnShowComplete;
	static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnHideComplete;
	public UIChatTip ()
	{
		this.SuffixOnCut = "...";
		this.OnShowDuration = 4f;
		this.tips = new string[] {
			string.Empty
		};
		if (_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor (this);
		}
	}

	public static IEnumerator Initialize ()
	{
		if (__Hitfix0_Initialize != null) {
			return __Hitfix0_Initialize ();
		}
		// Returns the coroutine that loads and instantiates the banner prefab; the caller must run
		// it, for example with StartCoroutine.
		return LoadTip ();
	}

	private static IEnumerator LoadTip ()
	{
		GameAssetRequest request = GameAssets.LoadAsync<GameObject> ("Common/ActCenter/UI_ChatTip");
		yield return request;
		UnityEngine.Object.Instantiate<GameObject> (request.asset as GameObject);
	}

	private void Awake ()
	{
		if (__Hitfix0_Awake != null) {
			__Hitfix0_Awake (this);
			return;
		}
		_selfTrans = base.transform;
		EventCenter.AddListener ("Logout", OnLogout);
		EventCenter.AddListener ("CameraStatus", OnCameraChange);
		// The parent Canvas's RectTransform width later sets the text width budget in
		// SetupMsgForShow.
		_tipRectTrans = GetComponentInParent <Canvas> ().GetComponent <RectTransform> ();
		_canvasGroup.alpha = 0f;
		_canvasGroup.gameObject.SetActive (false);
		tips = Language.GetArray ("Horn.Guide");
	}

	private void OnDestroy ()
	{
		if (__Hitfix0_OnDestroy != null) {
			__Hitfix0_OnDestroy (this);
			return;
		}
		EventCenter.RemoveListener ("Logout", OnLogout);
		EventCenter.RemoveListener ("CameraStatus", OnCameraChange);
	}

	private bool CanShow {
		get {
			if (__Hitfix0_get_CanShow != null) {
				return __Hitfix0_get_CanShow (this);
			}
			// Visible only when the chat manager allows tips, Horn allows showing and Horn itself
			// is not visible.
			return MyChatMgr.instance.canShowChatTip && Horn.canShow && !Horn.visible;
		}
	}

	private void Update ()
	{
		if (__Hitfix0_Update != null) {
			__Hitfix0_Update (this);
			return;
		}
		// Checked before the switch so the Scroll state, which the switch does not handle, is also
		// hidden when showing is no longer allowed.
		if (_curStatus != TipsStatus.None && !CanShow) {
			HidePanel ();
			return;
		}
		switch (_curStatus) {
		case TipsStatus.None:
			if (CanShow) {
				ShowMsg ();
				ShowPanel ();
			}
			break;
		case TipsStatus.OnShow:
			if (!CanShow) {
				HidePanel ();
			} else if (Time.time - _onShowTime >= OnShowDuration) {
				ShowMsg ();
				Scroll ();
			}
			break;
		}
	}

	private void OnLogout (object obj)
	{
		if (__Hitfix0_OnLogout != null) {
			__Hitfix0_OnLogout (this, obj);
			return;
		}
		EventCenter.RemoveListener ("Logout", OnLogout);
		EventCenter.RemoveListener ("CameraStatus", OnCameraChange);
		MyChatMgr.instance.canShowChatTip = true;
	}

	private void OnCameraChange (object obj)
	{
		if (__Hitfix0_OnCameraChange != null) {
			__Hitfix0_OnCameraChange (this, obj);
			return;
		}
		switch (Global.camera.status) {
		case CameraStatus.ToIsland:
		case CameraStatus.Island:
		case CameraStatus.ToPlay:
		case CameraStatus.Play:
			// Island and play states keep the banner; every other camera status hides it.
			break;
		default:
			HidePanel ();
			break;
		}
	}

	private void ShowMsg ()
	{
		if (__Hitfix0_ShowMsg != null) {
			__Hitfix0_ShowMsg (this);
			return;
		}
		string text = string.Empty;
		bool isVip = false;
		text = ProcessGlobalMsg (ref isVip);
		if (string.IsNullOrEmpty (text)) {
			text = this.tips [UnityEngine.Random.Range (0, this.tips.Length)];
		}
		curRect.anchoredPosition = Vector2.zero;
		// The first show after None writes into curText; while OnShow, the next message goes to
		// newText for the scroll.
		SetupMsgForShow ((_curStatus != TipsStatus.OnShow) ? curText : newText, text, isVip);
		_onShowTime = Time.time;
	}

	private string ProcessGlobalMsg (ref bool isVip)
	{
		if (__Hitfix0_ProcessGlobalMsg != null) {
			return __Hitfix0_ProcessGlobalMsg (this, ref isVip);
		}
		GlobalChatMsg lastGlobalMsg = MyChatMgr.instance.GetlastGlobalMsg ();
		// A sender id of zero or less means no global message yet, so ShowMsg falls back to a
		// guide tip.
		if (lastGlobalMsg.senderID <= 0) {
			return string.Empty;
		}
		isVip = lastGlobalMsg.isVIP;
		return string.Format ("{0}:{1}", Utils.ShortenNick (lastGlobalMsg.nick, 4), lastGlobalMsg.msg);
	}

	private void SetupMsgForShow (Text txt, string str, bool isVIP)
	{
		if (__Hitfix0_SetupMsgForShow != null) {
			__Hitfix0_SetupMsgForShow (this, txt, str, isVIP);
			return;
		}
		txt.text = str;
		float num = _tipRectTrans.sizeDelta.x - 225f;
		if (txt.preferredWidth <= num) {
			return;
		}
		StringInfo stringInfo = new StringInfo (str);
		// The width budget is the canvas width minus 225, and a share of text elements
		// proportional to it is kept: canvas 1000 gives 775, so 40 elements at preferred width
		// 1000 become 31 elements plus "..."; StringInfo counts text elements so surrogate pairs
		// and combining marks are not split.
		int length = (int)((float)stringInfo.LengthInTextElements * (num / txt.preferredWidth));
		txt.text = stringInfo.SubstringByTextElements (0, length) + SuffixOnCut;
	}

	private void Scroll ()
	{
		if (__Hitfix0_Scroll != null) {
			__Hitfix0_Scroll (this);
			return;
		}
		_curStatus = TipsStatus.Scroll;
		// Moves the current line up 33 units over 0.2 seconds; OnScrollComplete then resets the
		// layout.
		curRect.DOAnchorPos (new Vector2 (0f, 33f), 0.2f, false).OnComplete (OnScrollComplete);
	}

	private void ShowPanel ()
	{
		if (__Hitfix0_ShowPanel != null) {
			__Hitfix0_ShowPanel (this);
			return;
		}
		_canvasGroup.gameObject.SetActive (true);
		_curStatus = TipsStatus.OnShow;
		// Killing existing tweens on the canvas group stops a running fade-out from overriding
		// this fade-in.
		DOTween.Kill (_canvasGroup, false);
		_canvasGroup.DOFade (1f, 0.3f).SetEase (Ease.OutBack).OnComplete (OnShowComplete);
		_selfTrans.parent.SetAsLastSibling ();
	}

	private void HidePanel ()
	{
		if (__Hitfix0_HidePanel != null) {
			__Hitfix0_HidePanel (this);
			return;
		}
		DOTween.Kill (_canvasGroup, false);
		_canvasGroup.DOFade (0f, 0.2f).SetEase (Ease.Linear).OnComplete (OnHideComplete);
		// Status is None at once, so Update may start a new show while the fade-out is still
		// running.
		_curStatus = TipsStatus.None;
	}

	public void OnBtnClick ()
	{
		if (__Hitfix0_OnBtnClick != null) {
			__Hitfix0_OnBtnClick (this);
			return;
		}
		// Clicks count only while a message is fully shown, not during a scroll or when hidden.
		if (_curStatus != TipsStatus.OnShow) {
			return;
		}
		HidePanel ();
		CoroutineProxy.Start (MonoSingleton<UIManager>.Instance.OpenWin (WinID.GlobalChat));
	}

	private void OnScrollComplete ()
	{
		if (__Hitfix0_OnScrollComplete != null) {
			__Hitfix0_OnScrollComplete (this);
			return;
		}
		_curStatus = TipsStatus.OnShow;
		// Copies the scrolled-in text back to curText and resets its position so the next cycle
		// starts from the same layout.
		curText.text = newText.text;
		curRect.anchoredPosition = Vector2.zero;
	}

	private void OnShowComplete ()
	{
		if (__Hitfix0_OnShowComplete != null) {
			__Hitfix0_OnShowComplete (this);
			return;
		}
		_canvasGroup.alpha = 1f;
	}

	private void OnHideComplete ()
	{
		if (__Hitfix0_OnHideComplete != null) {
			__Hitfix0_OnHideComplete (this);
			return;
		}
		_canvasGroup.alpha = 0f;
	}

} // UIChatTip
