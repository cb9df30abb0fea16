/*
 * Drives the invite tab of the task center. It wires its child objects by name, shows
 * InviteModel.datas through a pooled VirtualList, and scrolls toward the last claimable item. Each
 * enable either shows the loading panel, redraws from cached data, or on first show loads data in
 * a coroutine. The _firstShow and _isLoadingData flags carry that state across enables and are
 * reset when the task center closes. The Invite button shares through FriendsController on Tencent
 * and routes elsewhere otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class TaskCenterContentInvite : MonoBehaviour
{
	#region SerializeField
	[SerializeField]
	Sprite _wxIconSprite;
	[SerializeField]
	Sprite _qqIconSprite;
	[SerializeField]
	Sprite _fbIconSprite;
	[SerializeField]
	GameObject _itemPrefab;
	[SerializeField]
	GameObject _loadingParentGO;

	#endregion

	Transform _transform;
	GameObject _closeInsetGO;
	VirtualList _virtualList;
	ObjectPool _itemPool;
	Text _hasInviteNumText;
	Image _platformImage;
	/// <summary>
	/// Stays true until a load returns at least one item, so an empty load retries on the next
	/// enable.
	/// </summary>
	bool _firstShow;
	/// <summary>
	/// True while LoadDatas runs; an enable during that time only shows the loading panel.
	/// </summary>
	bool _isLoadingData;

	/// <summary>
	/// Matches direct children by exact name; a child with any other name is skipped and its field
	/// stays null.
	/// </summary>
	private void InitUI()
	{
		_transform = transform;
		Transform child;
		for (int i = 0, length = _transform.childCount; i < length; ++i)
		{
			child = _transform.GetChild(i);
			switch (child.name)
			{
				case "CloseInset":
					_closeInsetGO = child.gameObject;
					break;
				case "Invite":
					child.GetComponent<Button>().onClick.AddListener(OnClickInvite);
					_platformImage = child.Find("Platform").GetComponent<Image>();
					break;
				case "InviteInfo":
					_virtualList = child.Find("Scroll").GetComponent<VirtualList>();
					_virtualList.requestItem = RequestItem;
					_virtualList.releaseItem = ReleaseItem;
					_hasInviteNumText = child.Find("HasInviteNum").GetComponent<Text>();
					break;
			}
		}
	}
	void Awake()
	{
		InitUI();

		SetupPlatformIcon();
		SetupFlag();
		// Starts the pool with 12 instances of the item prefab.
		_itemPool = new ObjectPool(_itemPrefab, 12, false);
		EventCenter.AddListener("OnTaskCenterClose", OnTaskCenterClose);
		EventCenter.AddListener("InviteActivityUpdate", SetInviteNumText);
	}
	void OnDestroy()
	{
		_itemPool.Destroy();
		EventCenter.RemoveListener("OnTaskCenterClose", OnTaskCenterClose);
		EventCenter.RemoveListener("InviteActivityUpdate", SetInviteNumText);
	}
	void SetupFlag()
	{
		_firstShow = true;
		_isLoadingData = false;
	}

	void OnTaskCenterClose(object obj)
	{
		// Resetting the flags makes the next open load the data again.
		SetupFlag();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The optional parameter lets this serve both as the event listener and as a direct call.
	/// </summary>
	void SetInviteNumText(object obj = null)
	{
		_hasInviteNumText.text = string.Format(Language.GetText("TaskCenter.Tips.InviteNum"), InviteModel.rewarded);
	}
	
	void SetupPlatformIcon()
	{
		switch (Global.platform)
		{
			case Platform.Oasis:
				_platformImage.sprite = _fbIconSprite;
				break;
			case Platform.Tencent:
				// loginType 3 picks the QQ sprite, any other Tencent login the WeChat one; other
				// platforms keep the sprite already set.
				_platformImage.sprite = (Global.loginType == 3) ? _qqIconSprite : _wxIconSprite;
				break;
		}
		_platformImage.SetNativeSize();
	}

	Transform RequestItem(int index)
	{
		// Returns null when there is no data; otherwise fills a pooled item from the entry at
		// index.
		if (InviteModel.datas.Count <= 0) { return null; }

		InviteActivityItem script = _itemPool.Retrive().GetComponent<InviteActivityItem>();
		script.Parse(InviteModel.datas[index]);
		return script.transform;
	}

	void ReleaseItem(Transform itemTrans, int index)
	{
		_itemPool.Recycle(itemTrans.gameObject);
	}

	void OnEnable()
	{
		if (_isLoadingData)
		{
			_loadingParentGO.SetActive(true);
			return;
		}
		if (!_firstShow)
		{
			SetContent();
			return;
		}

		if (ActivityModule.instance.HaveActivity("invite"))
		{
			CoroutineProxy.Start(LoadDatas());
		}
		else
		{
			_firstShow = false;
			SetContent();
		}
	}

	IEnumerator LoadDatas()
	{
		_isLoadingData = true;
		_loadingParentGO.SetActive(true);
		yield return InviteModel.RequestDatas();
		int required = InviteModel.datas.Count;
		// Leaves _firstShow true when nothing came back, so the next enable requests again.
		_firstShow = (required <= 0);
		_isLoadingData = false;
		// If the tab was hidden during the load, the display waits for the next OnEnable.
		if (gameObject.activeSelf)
		{
			_loadingParentGO.SetActive(false);
			if (required <= 0) { NetUtils.BadNetwork(); }
			SetContent();
		}
	}

	void SetContent()
	{
		_loadingParentGO.SetActive(false);
		InviteModel.UpdateNotice();
		// Shows the closed overlay when the activity is gone or there is no data, leaving the list
		// untouched.
		if (!ActivityModule.instance.HaveActivity("invite") || InviteModel.datas.Count <= 0)
		{
			_closeInsetGO.SetActive(true);
			return;
		}
		_closeInsetGO.SetActive(false);
		_virtualList.Rebuild(InviteModel.datas.Count);
		// Tweens the horizontal scroll over one second from its current position to the computed
		// target.
		DOTween.To(GetScrollPosNormalized, SetScrollPosNormalized, GetAutoMoveScrollNormalizedPosition(), 1f);

		SetInviteNumText();
	}

	float GetAutoMoveScrollNormalizedPosition()
	{
		int count = InviteModel.datas.Count;
		int nextTargetIndex = 0;
		// Keeps the last claimable index, or 0 if none. The last item maps to 1, index 0 to 0, and
		// others to the item centre: with 10 items and index 3, (3 + 0.5) / 10 = 0.35. With one
		// item, index 0 is also the last, so the result is 1. SetContent ensures count is above
		// zero.
		for (int i = 0; i < count; i++) {
			if (InviteModel.datas[i].CanGetReward()) {
				nextTargetIndex = i;
			}
		}
		float current = 0;
		if (nextTargetIndex == count - 1) {
			current = count;
		}
		else if (nextTargetIndex != 0){
			current = nextTargetIndex + 0.5f;
		}
		return current / count;
	}

	void OnClickInvite()
	{
		// Tencent shares through the friend invite and handles rewards in the callback; other
		// platforms close the task center before routing.
		if (Global.platform == Platform.Tencent)
		{
			FriendsController.GetInstance().InviteFriend(
				InviteFriendCallBack, null);
		}
		else
		{
			MonoSingleton<UIManager>.Instance.CloseWin(WinID.UITaskCenter);
			FriendsController.GetInstance().Route(null);
		}
	}

	void InviteFriendCallBack(FriendShareResult result)
	{
		FriendsController.GetInstance().TencentInviteCallback(result, new InviteRewardAction(GetRewardCallBack, CheckIsCanGetReward));
	}

	//领取奖励回调
	public void GetRewardCallBack()
	{
		//好友，分享的领取之后关闭邀请GO
		if (FriendsController.GetInstance().CanHidePanel)
		{
			MonoSingleton<UIManager>.Instance.CloseWin(WinID.UITaskCenter);
		}
		//领取邀请全部奖励
		if (FriendsController.GetInstance().IsShowInviteAll)
		{
			UIfriendsInviteAll.Show();
		}
	}

	//检查是否可领取邀请奖励，可领取时打开任务中心邀请页
	private void CheckIsCanGetReward()
	{
		if (FriendsController.GetInstance().CanGetReward)
		{
			CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UITaskCenter, null, new TaskCenterOpenParam(UITaskCenter.TabType.Invite)));
		}
	}

	/// <summary>
	/// Getter and setter used by the DOTween scroll animation in SetContent.
	/// </summary>
	float GetScrollPosNormalized(){ return _virtualList.scrollRect.horizontalNormalizedPosition; }
	void SetScrollPosNormalized(float p) { _virtualList.scrollRect.horizontalNormalizedPosition = p; }
}
