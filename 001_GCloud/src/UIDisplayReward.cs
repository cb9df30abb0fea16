/*
 * Shows the rewards of one reward object in a single window, stage by stage, and then moves on to
 * the next reward object queued in RewardMgr. BeginDisplay resets the per-reward state and calls
 * ShowRewardsByStatus, which advances _currentDisplayStatus through the enum order Vip,
 * CommonReward, OptionalReward and shows the first stage that has data. Each close click hides the
 * current items and asks ShowRewardsByStatus for the next stage. When it reports that no stage is
 * left, OnDisplayComplete applies the rewards and fires the callbacks. For optional rewards, the
 * close click waits for a request callback that sets Completed before finishing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;

/// <summary>
/// 奖励显示窗口
/// 因为有多步奖励展示流程，所示使用一个窗口逐步展示，而不是一次打开多个窗口
/// 根据奖励数据的先后顺序逐步展示，依次展示的有：
/// 1、普通奖励数据
/// 2、可选奖励数据
/// </summary>
public class UIDisplayReward : UIWin {
	/// <summary>
	/// Indices into _itemPrefabList, so the serialized list needs entries at these positions for
	/// the strategies built below.
	/// </summary>
	public const int ItemPrefabIndex_Light = 0;
	public const int ItemPrefabIndex_Star = 1;
	public const int ItemPrefabIndex_Bubble = 2;

	const string SpineEventName_ShowReward = "show_reward";

	[SerializeField]
	List<GameObject> _itemPrefabList = new List<GameObject>();

	// Hierarchy references.
	FadeImage _fadeMask;
	GameObject _vipTitleGO;
	Text _shadowTitleForeText;
	Text _shadowTitleBackText;
	GameObject _buttonRootGO;
	GameObject _renewButtonGO;
	Button _closeButton;
	MultipleNewIslandDisplay _newIslandBubble;
	Transform _rewardRootTrans;
	GameObject _rewardTopRootGO;
	/// <summary>
	/// Filled in InitUI with the anchors of RewardBottom's children first, then RewardTop's, so
	/// SetupAnchor's index order fills the bottom row before the top row.
	/// </summary>
	List<Transform> _itemAnchorTransList = new List<Transform>();
	Text _topTipsText;
	Text _bottomTipsText;
	Toggle _shareToggle;
	[HideInInspector]
	public DynamicSpine boxSpine;

	DisplayRewardStrategy _displayStrategy;
	RewardObject _displayParams;
	DisplayStatus _currentDisplayStatus;
	List<RewardItem> _rewardItemList = new List<RewardItem>();
	HashSet<string> _selectRewardPropertyKeySet = new HashSet<string>();
	/// <summary>
	/// When true, OnDisplayComplete skips ResumeProperty.
	/// </summary>
	bool _isShowEnergyAnimation;
	readonly int MaxRewardPerRow = 3;
	readonly Vector3 RewardRootPos_WithBox = new Vector3(0, 140, 0);
	readonly Vector3 RewardRootPos_NoBox = new Vector3(0, 0, 0);
	/// <summary>
	/// Days taken out of the "vip" entry when the Vip stage is shown, and granted through
	/// Vip.AddDay only in OnDisplayComplete.
	/// </summary>
	long _vipDayCache;

	protected override void OnInit() {
		base.OnInit();

		InitUI();
	}

	void InitUI() {

		// Only direct children are matched by name; a child with any other name is ignored, and a
		// misnamed one leaves its reference null.
		for (int i = 0; i < _transform.childCount; ++i) {
			Transform child = _transform.GetChild(i);
			string childName = child.name;

			switch (childName) {
				case "Mask":
					_fadeMask = child.GetComponent<FadeImage>();
					break;
				case "VipTitle":
					_vipTitleGO = child.gameObject;
					break;
				case "ShadowTitle":
					_shadowTitleBackText = child.Find("Background").GetComponent<Text>();
					_shadowTitleForeText = child.Find("Foreground").GetComponent<Text>();
					break;
				case "Buttons":
					_buttonRootGO = child.gameObject;
					_closeButton = child.Find("Close").GetComponent<Button>();
					_closeButton.onClick.AddListener(OnClickClose);
					_newIslandBubble = child.GetComponentInChildren<MultipleNewIslandDisplay>();
					_renewButtonGO = child.Find("Renew").gameObject;
					_renewButtonGO.GetComponent<Button>().onClick.AddListener(OnClickRenew);
					break;
				case "RewardRoot":
					_rewardRootTrans = child;
					_topTipsText = child.Find("TopTips").GetComponent<Text>();
					InitRewardRoot(child.Find("RewardBottom"));
					_rewardTopRootGO = InitRewardRoot(child.Find("RewardTop"));
					break;
				case "BottomTips":
					_bottomTipsText = child.GetComponent<Text>();
					break;
				case "ShareToggle":
					_shareToggle = child.GetComponent<Toggle>();
					break;
				case "BoxSpine":
					boxSpine = child.GetComponent<DynamicSpine>();
					break;

				default:
					break;
			}
		}
	}

	GameObject InitRewardRoot(Transform rootTrans) {
		for (int i = 0; i < rootTrans.childCount; ++i) {
			_itemAnchorTransList.Add(rootTrans.GetChild(i).Find("Anchor"));
		}

		return rootTrans.gameObject;
	}

	void OnClickClose() {
		_buttonRootGO.SetActive(false);
		StartCoroutine(HandleCloseClick());
	}

	/// <summary>
	/// Keeps the button root hidden while items animate out. In the optional stage it proceeds only
	/// once enough items are selected, and otherwise does nothing further.
	/// </summary>
	IEnumerator HandleCloseClick() {
		// 等待状态
		if (_currentDisplayStatus == DisplayStatus.OptionalReward) {
			if (_selectRewardPropertyKeySet.Count >= _displayParams.optionalRewardData.canSelectNum) {
				if (_displayParams.optionalRewardData.onRequestOptionalReward != null) {
					// 等待网络请求结果
					_displayParams.optionalRewardData.onRequestOptionalReward(_displayParams.optionalRewardData, _selectRewardPropertyKeySet, OnRequestOptionalRewardCallback);
				} else {
					Debug.LogError("No handler for optional reward !");
					yield return HideRewards();
					_fadeMask.FadeOut();
					Close();
				}
			}
		} else {
			yield return HideRewards();
			bool showDisplayComplete = ShowRewardsByStatus();
			if (showDisplayComplete) {
				// 打开窗口完毕，关闭当前窗口
				OnDisplayComplete();
				_fadeMask.FadeOut();
				// Several reward objects can be queued, and each runs through BeginDisplay in the
				// same open window before it finally closes.
				var nextRewardParams = MonoSingleton<RewardMgr>.Instance.GetNextDisplayRewardParams();

				if (nextRewardParams != null) {
					BeginDisplay(nextRewardParams);
				} else {
					Close();
				}
			}
		}
	}

	void OnRequestOptionalRewardCallback(JsonData resultJson) {
		var rewardJson = JsonUtils.GetJson(resultJson, "data");
		// The server result is applied as an increment right away, so OnDisplayComplete then
		// applies only the common rewards held by _displayParams.
		MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForIncrement(rewardJson).ModifyProperty();
		_currentDisplayStatus = DisplayStatus.Completed;
		StartCoroutine(HandleCloseClick());
	}

	void OnDisplayComplete() {
		if (this._vipDayCache > 0)
		{
			Global.userData.Vip.AddDay(this._vipDayCache);
		}
		// Order matters: VIP days and properties are applied before isComplete is set and before
		// the share and completion callbacks run.
		_displayParams.ModifyProperty();
		_displayParams.isComplete = true;
		if (!_isShowEnergyAnimation) {
			_displayParams.ResumeProperty();
		}
		if (NeedShowShareToggle && null != _displayParams.onShare) {
			_displayParams.onShare(_shareToggle.isOn);
		}

		if (null != _displayParams.onDisplayComplete) {
			_displayParams.onDisplayComplete();
		}
	}

	void OnClickRenew() {
		StartCoroutine(HandleRenewClick());
	}

	IEnumerator HandleRenewClick() {
		// The Renew path skips any remaining stages and completes the reward at once, then opens
		// the VIP privilege screen.
		yield return HideRewards();

		OnDisplayComplete();
		_fadeMask.FadeOut();
		Close();
		VIPMgr.ShowPrivilege();
	}

	protected override void OnOpen(object openParams) {
		base.OnOpen(openParams);

		Global.maskActive = true;

		// openParams is assumed to be a RewardObject; the cast throws for any other type.
		BeginDisplay((RewardObject)openParams);
	}

	protected override void OnClose() {
		base.OnClose();

		Global.maskActive = false;
	}

	void BeginDisplay(RewardObject displayParams) {
		// 初始化参数
		_displayParams = displayParams;
		_currentDisplayStatus = DisplayStatus.None;
		_fadeMask.maxAlpha = _displayParams.maskAlpha;
		_isShowEnergyAnimation = false;
		_rewardItemList.Clear();
		_selectRewardPropertyKeySet.Clear();
		// State from the previous reward object must be cleared here, because one window instance
		// shows several objects one after another.
		_vipDayCache = 0L;

		ShowUIContent(false);
		ShowRewardsByStatus();

		if(_shareToggle != null)
			_shareToggle.isOn = _displayParams.shareDefaultToggle;
	}

	void ShowUIContent(bool show) {
		_vipTitleGO.SetActive(show && _displayParams.isLoginVipReward);
		_shadowTitleBackText.enabled = show;
		_shadowTitleForeText.enabled = show;
		_buttonRootGO.SetActive(show);
		_renewButtonGO.SetActive(show && NeedShowRenewButton);
		_renewButtonGO.GetComponentInChildren<Text>().text = Language.GetText("UI.VIP.carryOn1");
		_topTipsText.enabled = show;
		_bottomTipsText.enabled = show;
		_shareToggle.gameObject.SetActive(show && NeedShowShareToggle);
		// The box spine is visible only during the CommonReward stage, and only when the reward
		// asks for a box.
		boxSpine.gameObject.SetActive(show && _displayParams.showBox && DisplayStatus.CommonReward == _currentDisplayStatus);
	}

	bool NeedShowRenewButton {
		get {
			// The button appears only on a VIP login reward, on the day's first entry, once
			// "official" payment data has arrived, and with fewer than 3 VIP days left.
			return _displayParams.isLoginVipReward &&
										PaymentData.IsDataBack("official") &&
										Global.userData.dailyFirstIn &&
										Global.userData.Vip.LeftDays < 3; 
		}
	}

	bool NeedShowShareToggle {
		get {
			if (!_displayParams.canShare) {
				return false;
			}

			// With an optional stage still to come, sharing is offered in that stage or at
			// Completed, not during the common stage.
			return (_currentDisplayStatus == DisplayStatus.CommonReward && null == _displayParams.optionalRewardData)
			|| _currentDisplayStatus == DisplayStatus.OptionalReward
			|| (DisplayStatus.Completed == _currentDisplayStatus);
		}
	}

	/// <summary>
	/// 根据当前状态展示奖励
	/// </summary>
	/// <returns>当前奖励是否已经全部展示完毕</returns>
	bool ShowRewardsByStatus() {
		// The comparisons rely on the enum's declaration order. A stage is eligible only if the
		// current status is earlier, so each stage shows at most once per reward object.
		int curStatus = (int)_currentDisplayStatus;

		// VIP奖励不保存到用户数据，先按照普通奖励的格式展示
		if (curStatus < (int)DisplayStatus.Vip && _displayParams.commonRewardData.rewardDict.ContainsKey("vip")) {
			this._vipDayCache = _displayParams.commonRewardData.rewardDict["vip"];
			var vipRewardData = new RewardData("vip", _vipDayCache);
			// Removing the key keeps the VIP entry out of the common stage, which reads the same
			// dictionary next.
			_displayParams.commonRewardData.rewardDict.Remove("vip");
			ShowRewards(DisplayStatus.Vip, new DisplayRewardStrategy_PopIn(_itemPrefabList[ItemPrefabIndex_Light], this), vipRewardData);
			return false;
		}

		if (curStatus < (int)DisplayStatus.CommonReward) {
			// 已领取过登录奖励精力，自动化显示精力动画效果
			if (!_displayParams.showBox && _displayParams.commonRewardData.RewardCount == 1 && _displayParams.commonRewardData.rewardDict.ContainsKey("tili") && Global.camera.status == CameraStatus.Play && !Global.busy) {
				StartCoroutine(ShowEnergyAnimationOnWheel((int)_displayParams.commonRewardData.rewardDict["tili"]));
				return false;
			}

			if (_displayParams.commonRewardData.RewardCount > 0) {
				ShowRewards(DisplayStatus.CommonReward, _displayParams.GetDisplayCommonRewardStrategy(_itemPrefabList, this), _displayParams.commonRewardData, _displayParams.showBox, _displayParams.boxSpineName);
				return false;
			}
		}

		// 普通奖励已经全部领取，继续展示可选奖励
		if (curStatus < (int)DisplayStatus.OptionalReward && null != _displayParams.optionalRewardData) {
			ShowRewards(DisplayStatus.OptionalReward, new DisplayRewardStrategy_ScaleIn(_itemPrefabList[ItemPrefabIndex_Bubble], this), _displayParams.optionalRewardData.rewardData, false);
			return false;
		}

		return true;

	}

	/// <summary>
	/// Marks the common stage as done without showing items, hands the animation to the "AddEnergy"
	/// event, then waits 4 seconds before advancing as a close click would.
	/// </summary>
	IEnumerator ShowEnergyAnimationOnWheel(int energyValue) {
		// 减少滚轮压力，登录精力奖励的动画在HUD上做
		_isShowEnergyAnimation = true;
        _currentDisplayStatus = DisplayStatus.CommonReward;
        _fadeMask.FadeOut();

        EventCenter.Invoke("AddEnergy", 
			Utils.Hash(
				"energy",(Global.userData.Energy.ValueInt+energyValue),
				"effect",(_displayParams.sourceType==RewardSourceType.Pay?2:1)
			)
		);

		yield return new WaitForSeconds(4f);

		StartCoroutine(HandleCloseClick());
	}

    /// <summary>
    /// 获取spine box模型配置
    /// </summary>
    DynamicSpineConfig GetBoxSpineConfig(string boxName, System.Action<string> eventHandler = null)
    {
        // Both asset paths use boxName twice, for example Common_Reward/Spine_X/X_Material for a
        // box named X.
        string matPath = string.Format("Common_Reward/Spine_{0}/{1}_Material", boxName, boxName);
        string skelPath = string.Format("Common_Reward/Spine_{0}/{1}_SkeletonData", boxName, boxName);

        // Plays "show" once, then "open" once, then keeps looping "loop".
        DynamicSpineConfig config = new DynamicSpineConfig(matPath, skelPath, "show", false);
        config.AddFollowUpAnimation(new SpineAnimationNode("open", false));
        config.AddFollowUpAnimation("loop", true);
        config.SetEventHandler(eventHandler);
        return config;
    }

    void ShowRewards(DisplayStatus status, DisplayRewardStrategy strategy, RewardData rewardData, bool showBox = false, string boxName = "") {
		_currentDisplayStatus = status;
		_displayStrategy = strategy;
		// Raises the item rows by 140 units when a box is shown.
		_rewardRootTrans.localPosition = showBox ? RewardRootPos_WithBox : RewardRootPos_NoBox;
		_fadeMask.FadeIn();

		SetupAnchor(rewardData);

		if (!showBox)
		{
			// SetUIContent is passed as a callback, so the titles, tips and buttons appear only
			// after the strategy has loaded the items.
			StartCoroutine(_displayStrategy.LoadRewardItems(rewardData, _itemAnchorTransList, _rewardItemList, SetUIContent, OnClickRewardItem));
		}
		else
		{
            AudioPlayer.Play("RewardsBox_OpenBox.mp3");
            boxSpine.transform.localScale = Vector3.one;
            // 开宝箱动画播放结束后，需要显示宝箱内奖励内容
            System.Action<string> eventHandler = (eventName) =>
            {
                // 宝箱动画中的奖励展示动画事件
                if (eventName == SpineEventName_ShowReward)
                {
                    // With a box, the items load only when the spine animation fires the
                    // "show_reward" event; if the event never fires, no items appear.
                    StartCoroutine(_displayStrategy.LoadRewardItems(rewardData, _itemAnchorTransList, _rewardItemList, SetUIContent, OnClickRewardItem));
                }
            };

            StartCoroutine(boxSpine.Play(GetBoxSpineConfig(boxName, eventHandler), false));
        }
	}

	void SetupAnchor(RewardData rewardData) {
		int rewardCount = rewardData.RewardCount;
		for (int i = 0; i < _itemAnchorTransList.Count; ++i) {
			// Activates the first rewardCount anchors and hides the rest. For example, 5 rewards
			// turn on anchors 0 to 4, and the top row is enabled because 5 exceeds MaxRewardPerRow
			// (3).
			_itemAnchorTransList[i].parent.gameObject.SetActive(i < rewardCount);
		}
		_rewardTopRootGO.SetActive(rewardCount > MaxRewardPerRow);
	}

	void SetUIContent() {
		ShowUIContent(true);

		if (_vipTitleGO.activeSelf) {
			Transform vipLabelTrans = _vipTitleGO.transform;
			vipLabelTrans.localScale = Vector3.zero;
			// Pops the VIP title from zero to full size over 0.3 seconds with an OutBack ease.
			vipLabelTrans.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack);
		}

		bool isShowShadowTitle = DisplayStatus.CommonReward == _currentDisplayStatus;
		if (isShowShadowTitle && _displayParams.isNewIslandReward) {
			_newIslandBubble.Show();
		} else {
			_newIslandBubble.Hide();
		}

		string shadowTitleText = isShowShadowTitle ? _displayParams.shadowTitle : string.Empty;
		_shadowTitleBackText.text = _shadowTitleForeText.text = shadowTitleText;

		_bottomTipsText.text = !_displayParams.isLoginVipReward ? string.Empty : string.Format(Language.GetText("UI.MultipleRewards.vip"), Global.userData.Vip.LeftDays);

		bool isSelectableItem = DisplayStatus.OptionalReward == _currentDisplayStatus;
		_topTipsText.text = !isSelectableItem ? string.Empty : string.Format(Language.GetText("RewardsBox.SelectOptionalRewardTips"), _displayParams.optionalRewardData.canSelectNum);
        // The close button stays locked in the optional stage until canSelectNum items are picked.
        Utils.SetButtonLocked(_closeButton, isSelectableItem && _selectRewardPropertyKeySet.Count < _displayParams.optionalRewardData.canSelectNum);
    }

	IEnumerator HideRewards() {
		// On the first stage of a reward there is no strategy yet, so only the UI is hidden.
		if (_displayStrategy == null) {
			ShowUIContent(false);
			yield break;
		}
		yield return _displayStrategy.HideRewards(_rewardItemList, () => {
			ShowUIContent(false);
		});
	}

	void OnClickRewardItem(RewardItem clickedItem) {
		if (_currentDisplayStatus != DisplayStatus.OptionalReward) {
			return;
		}

		// Clicking a selected item deselects it. Below the limit, a click adds the item. At the
		// limit, a click changes nothing, unless only one item may be chosen: then the selection
		// moves to the clicked item.
		if (clickedItem.IsSelected) {
			clickedItem.SetUnSelected();
			_selectRewardPropertyKeySet.Remove(clickedItem.PropertyKey);
		}
		else if (_selectRewardPropertyKeySet.Count < _displayParams.optionalRewardData.canSelectNum) {
			clickedItem.SetOnSelected();
			_selectRewardPropertyKeySet.Add(clickedItem.PropertyKey);
		}
		else if (_displayParams.optionalRewardData.canSelectNum == 1) {
			for (int i = 0; i < _rewardItemList.Count; ++i) {
				_rewardItemList[i].SetUnSelected();
			}
			_selectRewardPropertyKeySet.Clear();
			clickedItem.SetOnSelected();
			_selectRewardPropertyKeySet.Add(clickedItem.PropertyKey);
		}

		Utils.SetButtonLocked(_closeButton, _currentDisplayStatus == DisplayStatus.OptionalReward && _selectRewardPropertyKeySet.Count < _displayParams.optionalRewardData.canSelectNum);
	}

	/// <summary>
	/// The order of these values is significant, since ShowRewardsByStatus compares them as
	/// integers to decide which stage comes next.
	/// </summary>
	enum DisplayStatus {
		None,
		Vip,
		CommonReward,
		OptionalReward,
		Completed,
	};
}
