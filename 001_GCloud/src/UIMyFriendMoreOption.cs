/*
 * Manages one shared popup of friend actions, placed over a clicked head. Show runs a coroutine
 * that, on first use, loads and instantiates the prefab; that instance's Awake stores itself in
 * the static _option and deactivates itself. The coroutine then stores the info and the target
 * transform, and Init scales the panel in and picks which buttons to show. The panel hides itself
 * when its target moves, and each button acts on the stored info and then hides it.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMyFriendMoreOption : MonoBehaviour
{
	private void Awake()
	{
		UIMyFriendMoreOption._option = this;
		// Child index 1 is the panel that is moved and scaled, so the prefab needs at least two
		// children.
		this._transform = base.transform.GetChild(1);
		base.gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		UIMyFriendMoreOption._request.Unload();
	}

	public static void Show(Transform trans, CheckIslandInfo info)
	{
		CoroutineProxy.Start(UIMyFriendMoreOption.InitializeAndShow(trans, info));
	}

	private static IEnumerator InitializeAndShow(Transform trans, CheckIslandInfo info)
	{
		if (UIMyFriendMoreOption._option == null)
		{
			UIMyFriendMoreOption._request = GameAssets.LoadAsync<GameObject>("Common/UI/HeadMoreOption");
			yield return UIMyFriendMoreOption._request;
			// Instantiate runs the new object's Awake right away, and that sets _option before the
			// lines below use it.
			UnityEngine.Object.Instantiate<GameObject>((GameObject)UIMyFriendMoreOption._request.asset);
		}
		UIMyFriendMoreOption.s_info = info;
		UIMyFriendMoreOption._option._tarTrans = trans;
		UIMyFriendMoreOption._option.Init();
		UIMyFriendMoreOption._option.transform.SetAsLastSibling();
		yield break;
	}

	private void Init()
	{
		base.gameObject.SetActive(true);
		// This position is the baseline that Update compares against.
		this._transform.position = this._tarTrans.position;
		DOTween.Kill(this._transform, false);
		this._transform.localScale = Vector3.zero;
		this._tween = this._transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
		BackInfo info = new BackInfo(base.name);
		info.close = new UnityAction(this.Hide);
		EventCenter.Invoke<BackInfo>("WindowChange", info);
		if (!FriendSendEnergyMgr.Instance.isSpinsBack)
		{
			this.chat.SetActive(false);
			this.add.SetActive(false);
		}
		else
		{
			// Chat shows only when HasFriendButUnion is true and that uid is not the current chat
			// partner. Add shows only for another user who is not already a friend.
			this.chat.SetActive(MonoSingleton<FriendMgr>.Instance.HasFriendButUnion(UIMyFriendMoreOption.s_info.uid) && UIMyPrivateChat.ChatingUid != UIMyFriendMoreOption.s_info.uid);
			this.add.SetActive(UIMyFriendMoreOption.s_info.uid != Global.userData.uid && !MonoSingleton<FriendMgr>.Instance.HasFriendButUnion(UIMyFriendMoreOption.s_info.uid));
		}
	}

	private void Update()
	{
		// Any movement of the target, such as a scrolled list, closes the popup.
		if (this._transform.position != this._tarTrans.position)
		{
			this.Hide();
		}
	}

	public void Hide()
	{
		// While the 0.3s open tween or the 0.2s close tween is playing, calls are ignored. Update
		// keeps calling Hide during the close without restarting it.
		if (this._tween != null && this._tween.IsPlaying())
		{
			return;
		}
		DOTween.Kill(this._transform, false);
		this._tween = this._transform.DOScale(0f, 0.2f).SetEase(Ease.Linear).OnComplete(delegate()
		{
			base.gameObject.SetActive(false);
		});
		BackInfo info = new BackInfo(base.name);
		EventCenter.Invoke<BackInfo>("CloseWindow", info);
	}

	public void OnBtnCheckClick()
	{
		CoroutineProxy.Start(UICheckIsland.CheckIsland(UIMyFriendMoreOption.s_info, false));
		this.Hide();
	}

	public void OnBtnAddClick()
	{
		Global.loadingActive = true;
		MonoSingleton<FriendMgr>.Instance.ApplyAddFriend(UIMyFriendMoreOption.s_info.uid, FriendType.Search, false, delegate(bool succ)
		{
			Global.loadingActive = false;
		}, false);
		this.Hide();
	}

	public void OnBtnChatClick()
	{
		this.Hide();
		// Queues a close action and a reopen action for the private chat on the info's jump data,
		// then opens the chat now.
		UIMyFriendMoreOption.s_info.CheckJumpInfo.AddClosePanel(new Action[]
		{
			new Action(UIMyPrivateChat.HideNotAutoDestory)
		});
		UIMyFriendMoreOption.s_info.CheckJumpInfo.AddOpenPanel(new Action[]
		{
			delegate()
			{
				CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.PrivateChat, null, UIMyFriendMoreOption.s_info));
			}
		});
		CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.PrivateChat, null, UIMyFriendMoreOption.s_info));
	}

	private static UIMyFriendMoreOption _option;

	private static GameAssetRequest _request;

	[SerializeField]
	private GameObject add;

	[SerializeField]
	private GameObject chat;

	private static CheckIslandInfo s_info;

	private Tween _tween;

	private Transform _tarTrans;

	private Transform _transform;
}
