/*
 * Runs the map screen's overlay UI. It slides the side and bottom panels in or out, sends button
 * clicks to shops, the pet panel, the star panel, the miner island and the aerial view, and
 * handles map events for fish collecting and star flights. Awake subscribes a fixed set of button
 * and EventCenter listeners, and OnDestroy removes that same set. Update polls Global.isPopup and
 * _currentlyShowingExternalUi every frame and calls SlideShowOrHide only when the panels' state
 * must change. Opening another view goes through PrepareGotoExternalEnv, and coming back goes
 * through RestoreGotoExternalEnv. Fish collecting runs as server request, then success animation,
 * then data reset.
 */
using System.Collections;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMapMain : MonoBehaviour
{
	[SerializeField]
	private RectTransform _rtLeftRoot;
	[SerializeField]
	private RectTransform _rtLeftRoot2;
	[SerializeField]
	private RectTransform _rtRightRoot;
	[SerializeField]
	private RectTransform _rtRightRootFast;
	[SerializeField]
	private RectTransform _rtBottomRoot;
	[SerializeField]
	private RectTransform _rtIslandOperateBtnRoot;
	[SerializeField]
	private UIMapMainUserFishCountController _componentUserFishCount;
	[SerializeField]
	private UIMapMainFishCollectingController _componentFishCollecting;
	[SerializeField]
	private UIMapViewIslandButton _componentViewIslandButton;
	[SerializeField]
	private UIMapPetEntranceController _componentPetEntranceController;
	[SerializeField]
	private Button _buttonFishArea;
	[SerializeField]
	private Button _buttonBuyFish;
	[SerializeField]
	private Button _buttonBuyCoin;
	[SerializeField]
	private Button _buttonShowStarPanel;
	[SerializeField]
	private Button _buttonGoBackToMain;
	[SerializeField]
	private Button _buttonGotoPetPanel;
	[SerializeField]
	private Button _buttonGotoMinerIsland;
	[SerializeField]
	private Button _buttonGotoMapAerialView;
	[SerializeField]
	private GameObject _starFlyGameObject;
	[SerializeField]
	private RectTransform _starFlyDestTransform;
	[SerializeField]
	private Animator _animatorStarRotate;
	[SerializeField]
	private GameObject _objFishCollectingFlyObj;
	[SerializeField]
	private GameObject _objStarIcon;
	[SerializeField]
	private GameObject _objFishIcon;
	[SerializeField]
	private GameObject _collectFishAnimationRoot;
	[SerializeField]
	private Text _textUserStarCount;
	[SerializeField]
	private Text _textUserFishCount;
	[SerializeField]
	private GameObject _collectFishDestAni;
	[SerializeField]
	private GameObject _objMinerRedPoint;
	/// <summary>
	/// Euler angles for the fish fly object; OnPlayFishCollectingFlyAnimation picks this one when
	/// the ship's world x is below 200, otherwise the right-hand one.
	/// </summary>
	private Vector3 _vecFishFlyLeft = new Vector3(20f, 204f, 9f);
	private Vector3 _vecFishFlyRight = new Vector3(0f, 315f, 5.5f);
	private GameAssetsRequestHolder _gameAssetsRequestHolder = new GameAssetsRequestHolder();
	/// <summary>
	/// Its value is never read; it is tweened to 0 over 0.83s only as a timer for the flicker
	/// callback.
	/// </summary>
	private float _fishLightTime;
	private FishCollectAnimationController _fishCollectAnimationController;
	/// <summary>
	/// True while the panels are in, or sliding to, their on-screen position; Update compares it
	/// with the popup state to avoid restarting tweens every frame.
	/// </summary>
	private bool _currentlyUiShowing;
	/// <summary>
	/// Set while the aerial view or miner island is open; Update then keeps the panels hidden and
	/// fly animations are skipped.
	/// </summary>
	private bool _currentlyShowingExternalUi;
	/// <summary>
	/// Gates only the back-to-main button; every other button checks _operateEnable instead.
	/// </summary>
	private bool _gobackEnabled = true;
	private bool _operateEnable = true;

	public void SetGobackEnabled(bool enabled)
	{
		_gobackEnabled = enabled;
	}

	public void Initialize()
	{
		// When the map is not open, the right panels and the second left panel are deactivated,
		// though SlideShowOrHide still positions them.
		if (!Global.userData.MapIsOpen)
		{
			MapUtil.SetGameObjectActiveStateSafe(false, _rtRightRoot.gameObject);
			MapUtil.SetGameObjectActiveStateSafe(false, _rtRightRootFast.gameObject);
			MapUtil.SetGameObjectActiveStateSafe(false, _rtLeftRoot2.gameObject);
		}
		MapUtil.SetGameObjectActiveStateSafe(MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("mineShell", false), _buttonGotoMinerIsland.gameObject);
		// Snaps all panels off-screen with no tween; because _currentlyUiShowing becomes false,
		// the next Update slides them in if no popup is open.
		SlideShowOrHide(false, true);
	}

	private void Awake()
	{
		MapUtil.SetGameObjectActiveStateSafe(false, _starFlyGameObject);
		MapUtil.AddButtonClickListenerSafe(_buttonFishArea, OnShowFishArea);
		MapUtil.AddButtonClickListenerSafe(_buttonBuyFish, OnButtonBuyFishClick);
		MapUtil.AddButtonClickListenerSafe(_buttonBuyCoin, OnButtonBuyCoinClick);
		MapUtil.AddButtonClickListenerSafe(_buttonGotoPetPanel, OnButtonGotoPetPanelClick);
		MapUtil.AddButtonClickListenerSafe(_buttonShowStarPanel, OnButtonShowStarPanelClick);
		MapUtil.AddButtonClickListenerSafe(_buttonGoBackToMain, OnButtonGoBackToMainClick);
		MapUtil.AddButtonClickListenerSafe(_buttonGotoMinerIsland, OnButtonGotoMinerIslandClick);
		MapUtil.AddButtonClickListenerSafe(_buttonGotoMapAerialView, OnButtonGotoMapAerialViewClick);
		// These handlers receive EventCenter payloads as object and cast them, so each sender must
		// pass the type its handler expects.
		EventCenter.AddListener(MapInnerEvent.WantCollectFish, OnWantCollectFish);
		EventCenter.AddListener(MapInnerEvent.PlayFishCollectingFlyAnimation, OnPlayFishCollectingFlyAnimation);
		EventCenter.AddListener(MapInnerEvent.PlayStarFlyAnimation, OnPlayStarFlyAnimation);
		EventCenter.AddListener(MapInnerEvent.WantViewOrBuildIsland, OnWantViewOrBuildIsland);
		EventCenter.AddListener(MapInnerEvent.HideTempPopupUi, OnHideTempPopupUi);
		EventCenter.AddListener(MapInnerEvent.FishCollectDataUpdated, OnFishCollectDataUpdated);
		_componentPetEntranceController.Hide();
	}

	private void OnDestroy()
	{
		MapUtil.RemoveButtonClickListenerSafe(_buttonFishArea, OnShowFishArea);
		MapUtil.RemoveButtonClickListenerSafe(_buttonBuyFish, OnButtonBuyFishClick);
		MapUtil.RemoveButtonClickListenerSafe(_buttonBuyCoin, OnButtonBuyCoinClick);
		MapUtil.RemoveButtonClickListenerSafe(_buttonGotoPetPanel, OnButtonGotoPetPanelClick);
		MapUtil.RemoveButtonClickListenerSafe(_buttonShowStarPanel, OnButtonShowStarPanelClick);
		MapUtil.RemoveButtonClickListenerSafe(_buttonGoBackToMain, OnButtonGoBackToMainClick);
		MapUtil.RemoveButtonClickListenerSafe(_buttonGotoMinerIsland, OnButtonGotoMinerIslandClick);
		MapUtil.RemoveButtonClickListenerSafe(_buttonGotoMapAerialView, OnButtonGotoMapAerialViewClick);
		EventCenter.RemoveListener(MapInnerEvent.WantCollectFish, OnWantCollectFish);
		EventCenter.RemoveListener(MapInnerEvent.PlayFishCollectingFlyAnimation, OnPlayFishCollectingFlyAnimation);
		EventCenter.RemoveListener(MapInnerEvent.PlayStarFlyAnimation, OnPlayStarFlyAnimation);
		EventCenter.RemoveListener(MapInnerEvent.WantViewOrBuildIsland, OnWantViewOrBuildIsland);
		EventCenter.RemoveListener(MapInnerEvent.HideTempPopupUi, OnHideTempPopupUi);
		EventCenter.RemoveListener(MapInnerEvent.FishCollectDataUpdated, OnFishCollectDataUpdated);
		// A destroyed controller compares equal to null under Unity rules, so this skips one
		// already removed by the collect animation.
		if (_fishCollectAnimationController != null)
		{
			UnityEngine.Object.Destroy(_fishCollectAnimationController);
			_fishCollectAnimationController = null;
		}
		_gameAssetsRequestHolder.Destroy();
		// Also called when a star flight lands, so stopping mid-flight still runs it.
		Global.userData.ResumeStars();
	}

	private void Start()
	{
		MapUtil.SetTextSafe(_textUserStarCount, Global.userData.stars.ToString());
		ResetFishCountText(Global.userData.Fish.Value);
	}

	private void Update()
	{
		// Hides only on the shown-to-hidden change and shows only on hidden-to-shown, so each
		// tween starts once per change; the miner red point is refreshed only when sliding back
		// in.
		if ((Global.isPopup || _currentlyShowingExternalUi) && _currentlyUiShowing)
		{
			SlideShowOrHide(false);
		}
		else if (!Global.isPopup && !_currentlyShowingExternalUi && !_currentlyUiShowing)
		{
			SlideShowOrHide(true);
			UpdateMapGoldRedPoint();
		}
	}

	private void OnButtonBuyCoinClick()
	{
		if (_operateEnable)
		{
			// Opens the money quick-payment panel tagged with the "bigMap" source.
			UIQuickPayment.Show(ShopType.Money, "bigMap", string.Empty, null, 0L);
		}
	}

	private void OnButtonBuyFishClick()
	{
		if (_operateEnable)
		{
			QuickBuyProp.Buy("fish", "bigMap", string.Empty);
		}
	}

	private void OnShowFishArea()
	{
		// The pet entrance appears only when a pet can level up; this is also run after the fish
		// collect animation ends.
		if (_operateEnable && Pet.PetCanLevelUp())
		{
			_componentPetEntranceController.Show(true);
		}
	}

	private void OnButtonGotoPetPanelClick()
	{
		if (_operateEnable && Pet.PetCanLevelUp())
		{
			// Hides the map-world helpers first, then opens the pet panel with OnPetPanelBack as
			// its return callback.
			PrepareGotoExternalEnv();
			UIPet.Show(OnPetPanelBack);
			SlideShowOrHide(false);
			_componentPetEntranceController.FadeOut();
		}
	}

	private void OnPetPanelBack()
	{
		// The map world's show event is sent 0.75s after return, while the panels slide in right
		// away.
		RestoreGotoExternalEnv(0.75f);
		SlideShowOrHide(true);
	}

	private void OnButtonShowStarPanelClick()
	{
		if (_operateEnable)
		{
			StartCoroutine(UIAssistant.Init(SharkAssistant.Scene.Star));
		}
	}

	private void OnButtonGoBackToMainClick()
	{
		if (_gobackEnabled)
		{
			EventCenter.Invoke(MapInnerEvent.GoBackToMainSceneClick, null);
		}
	}

	private void OnButtonGotoMapAerialViewClick()
	{
		if (_operateEnable)
		{
			// Set before the coroutine starts so Update hides the panels and fly animations are
			// ignored until OnMapMapAerialViewReturnBack clears it.
			_currentlyShowingExternalUi = true;
			PrepareGotoExternalEnv();
			StartCoroutine(ShowMapAerialViewInCoroutine());
		}
	}

	public void OnGOTOMapAerialView()
	{
		OnButtonGotoMapAerialViewClick();
	}

	private IEnumerator ShowMapAerialViewInCoroutine()
	{
		// The camera move is started as its own coroutine and not awaited, so the camera and the
		// aerial view open together.
		StartCoroutine(Global.camera.Play(CameraStatus.MapAerialView, 0f));
		yield return UIMapAerialView.Show(OnMapMapAerialViewReturnBack);
	}

	private void OnMapMapAerialViewReturnBack()
	{
		_currentlyShowingExternalUi = false;
		// No delay here, unlike the pet and miner returns.
		RestoreGotoExternalEnv(0f);
		StartCoroutine(RestoreMainCameraInCoroutine());
	}

	private IEnumerator RestoreMainCameraInCoroutine()
	{
		yield return Global.camera.Play(CameraStatus.Map, 0f);
	}

	private void OnButtonGotoMinerIslandClick()
	{
		if (_operateEnable)
		{
			_currentlyShowingExternalUi = true;
			PrepareGotoExternalEnv();
			// Camera states go Sky then Map for the trip; OnMapGoldReturnBack undoes the flag and
			// the main context channel set below.
			PearlController.Instance.ToGold(new CameraStatus[2]
			{
				CameraStatus.Sky,
				CameraStatus.Map
			}, OnMapGoldReturnBack);
			UIMainContext.Instance.SetActive(true, UIMainActiveChannel.Map);
		}
	}

	private void OnMapGoldReturnBack()
	{
		_currentlyShowingExternalUi = false;
		RestoreGotoExternalEnv(0.75f);
		UIMainContext.Instance.SetActive(false, UIMainActiveChannel.Map);
	}

	public void SlideShowOrHide(bool isShow, bool directly = false)
	{
		_currentlyUiShowing = isShow;
		// Offsets in anchored units: hidden gives left roots x -320, right root +320, fast right
		// root +640 (twice as far, so it moves faster in the same duration), bottom y -320; shown
		// puts all at 0.
		float x = (!isShow ? 320 : 0);
		float x2 = (!isShow ? (-320) : 0);
		TweenSubUi(_rtLeftRoot, directly, new Vector2(0f - x, 0f));
		TweenSubUi(_rtLeftRoot2, directly, new Vector2(0f - x, 0f));
		TweenSubUi(_rtRightRoot, directly, new Vector2(x, 0f));
		TweenSubUi(_rtRightRootFast, directly, new Vector2(x * 2f, 0f));
		TweenSubUi(_rtBottomRoot, directly, new Vector2(0f, x2));
	}

	private void TweenSubUi(RectTransform rectTransform, bool directly, Vector2 position, Ease ease = Ease.OutQuad)
	{
		// Stops any running tween on this panel so a reverse request does not fight the previous
		// one.
		rectTransform.DOKill();
		if (directly)
		{
			rectTransform.anchoredPosition = position;
		}
		else
		{
			rectTransform.DOAnchorPos(position, Config.MainUITweenDuration).SetEase(ease);
		}
	}

	private void PlayStarRotateAnimation()
	{
		if (_animatorStarRotate != null)
		{
			_animatorStarRotate.SetTrigger("rotate");
		}
	}

	private void ResetFishCountText(long fishCount)
	{
		// Formats with thousands separators, e.g. 1234567 becomes "1,234,567".
		MapUtil.SetTextSafe(_textUserFishCount, Utils.Format("{0:#,##0}", fishCount));
	}

	private void OnWantCollectFish(object fishCountCollected)
	{
		// The event payload must be a boxed int, or the cast throws.
		StartCoroutine(SendCollectFishRequest((int)fishCountCollected));
	}

	public IEnumerator SendCollectFishRequest(int fishCountCollected)
	{
		EventCenter.Invoke("MapGuideHideText");
		// Disables the collect trigger so no second request is sent while this one is pending.
		_componentFishCollecting.EnableTriggerEvent(false);
		OnHideTempPopupUi(null);
		Global.loadingActive = true;
		WWWForm form = new WWWForm();
		form.AddField("fish", fishCountCollected);
		HTTPOperation request = HTTP.Submit("bigMap/calFish", form);
		yield return request;
		JsonData json = request.GetJsonData();
		Global.loadingActive = false;
		// A ret of 0 means success; any other code logs an error, shows the bad-network notice and
		// re-enables the trigger.
		if (JsonUtils.GetRequestRet(json) == 0)
		{
			int totalFish = JsonUtils.GetInt(json, "totalfish");
			// The collected count is computed here, before ResetRequestTimeOnCollectFinish below
			// changes the collect data.
			EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "collectFish", "record", CSharpSingleton<MapDataManager>.Instance.FishCollectData.CalcCurrentFishCollected()));
			DailyTaskModule.RecordMainMission("collectFish", CSharpSingleton<MapDataManager>.Instance.FishCollectData.CalcCurrentFishCollected(), "");
			// Passes the server's total fish count to the success animation; the trigger stays
			// disabled on this path until PlayCollectFishAniamtionAfterRequest re-enables it.
			EventCenter.Invoke(MapInnerEvent.PlayCollectFishSucceedAnimationAfterRequest, totalFish);
			// The data reset waits 1.5s after the animation is triggered.
			yield return Yielders.GetWaitForSeconds(1.5f);
			CSharpSingleton<MapDataManager>.Instance.FishCollectData.ResetRequestTimeOnCollectFinish(fishCountCollected);
			EventCenter.Invoke(MapInnerEvent.FishCollectDataUpdated);
		}
		else
		{
			// Codes -500, -40 and -5 get their own log text; all other nonzero codes share the
			// default message.
			switch (JsonUtils.GetRequestRet(json))
			{
			case -500:
				Debug.LogError("收集鱼的总数,服务器错误:" + -500);
				break;
			case -40:
				Debug.LogError("收集鱼的总数,数据更新失败:" + -40);
				break;
			case -5:
				Debug.LogError("收集鱼的总数,参数格式或数量不正确:" + -5);
				break;
			default:
				Debug.LogError("收集鱼的总数失败:" + JsonUtils.GetRequestRet(json));
				break;
			}
			NetUtils.BadNetwork();
			_componentFishCollecting.EnableTriggerEvent(true);
		}
		yield return 0;
	}

	private void OnPlayFishCollectingFlyAnimation(object script)
	{
		// Skipped while a popup or external view covers the map.
		if (Global.isPopup || _currentlyShowingExternalUi)
		{
			return;
		}
		MapSceneIslandShip mapSceneIslandShip = (MapSceneIslandShip)script;
		if (!(mapSceneIslandShip == null))
		{
			_objFishCollectingFlyObj.SetActive(true);
			Transform transform = mapSceneIslandShip.transform;
			Vector3 vector = Global.camera.cameraComponent.WorldToViewportPoint(transform.position);
			RectTransform rectTransform = Global.canvas.transform as RectTransform;
			// Maps the ship's viewport point to canvas coordinates centred on the canvas, e.g.
			// viewport (0.75, 0.5) on a 1280x720 canvas gives (320, 0).
			Vector3 position = new Vector3(rectTransform.sizeDelta.x * (vector.x - 0.5f), rectTransform.sizeDelta.y * (vector.y - 0.5f), 0f);
			// TransformVector scales canvas units into world units so the value can be assigned to
			// a world position.
			Vector3 localPosition = Global.canvas.transform.TransformVector(position);
			_objFishCollectingFlyObj.transform.localEulerAngles = ((!(transform.position.x < 200f)) ? _vecFishFlyRight : _vecFishFlyLeft);
			_objFishCollectingFlyObj.transform.position = localPosition;
			_objFishCollectingFlyObj.transform.DOKill();
			// After 0.83s the collect button flickers, unless Global.locked was set by a running
			// collect animation.
			DOTween.To(() => _fishLightTime, delegate(float x)
			{
				_fishLightTime = x;
			}, 0f, 0.83f).SetEase(Ease.Linear).OnComplete(delegate
			{
				if (!Global.locked && _componentFishCollecting != null)
				{
					_componentFishCollecting.PlayFishJumpIntoFlicker();
				}
			});
			// Flies to the parent's local origin in 1s, then hides the object.
			_objFishCollectingFlyObj.transform.DOLocalMove(Vector3.zero, 1f).SetEase(Ease.Linear).OnComplete(delegate
			{
				_objFishCollectingFlyObj.SetActive(false);
			});
		}
	}

	private void OnPlayStarFlyAnimation(object arg0)
	{
		// The payload is a screen-space Vector3.
		Vector3 vecScreenPosition = (Vector3)arg0;
		if (_starFlyGameObject != null)
		{
			StartCoroutine(PlayStarFlyAnimationInCoroutine(vecScreenPosition));
		}
	}

	private IEnumerator PlayStarFlyAnimationInCoroutine(Vector3 vecScreenPosition)
	{
		_starFlyGameObject.SetActive(true);
		Vector3 vecWorldPostion = Global.uiCamera.ScreenToWorldPoint(vecScreenPosition);
		Vector3 localPos = _starFlyGameObject.transform.InverseTransformVector(vecWorldPostion);
		_starFlyGameObject.transform.localPosition = localPos;
		RectTransform rtStarFly = _starFlyGameObject.transform as RectTransform;
		// A star right of centre drifts 100 units left, otherwise 100 units right, so it scatters
		// toward the screen centre.
		int dir = ((!(localPos.x > 0f)) ? 100 : (-100));
		rtStarFly.DOAnchorPosX(rtStarFly.anchoredPosition.x + (float)dir, 1f).SetEase(Ease.OutQuart);
		// The x and y moves run together for 1s: x eases out, y drops 50 units with a bounce.
		rtStarFly.DOAnchorPosY(rtStarFly.anchoredPosition.y - 50f, 1f).SetEase(Ease.OutBounce);
		yield return new WaitForSeconds(1f);
		// The target's world position is converted into the star's parent space, matching the
		// DOLocalMove below.
		Vector3 expectVecLocalPos = _starFlyGameObject.transform.parent.InverseTransformVector(_starFlyDestTransform.transform.position);
		Tweener tweenStarFly = _starFlyGameObject.transform.DOLocalMove(expectVecLocalPos, 0.5f).SetEase(Ease.InQuad);
		yield return tweenStarFly.WaitForCompletion();
		_starFlyGameObject.SetActive(false);
		PlayStarRotateAnimation();
		Global.userData.ResumeStars();
		AudioPlayer.Play("StarGain.mp3");
		DOTween.Kill(this);
	}

	private IEnumerator PlayCollectFishAniamtionAfterRequest(GameObject animationRoot, int fishSubCount)
	{
		_componentFishCollecting.EnableTriggerEvent(false);
		// Global.locked also blocks the flicker callback in OnPlayFishCollectingFlyAnimation while
		// this runs.
		Global.locked = true;
		// The prefab is loaded and placed under animationRoot only when no controller exists; it
		// is destroyed at the end, so each run loads it again.
		if (_fishCollectAnimationController == null)
		{
			yield return _gameAssetsRequestHolder.LoadAsync("Map/MapFishCollectingAnimation");
			_fishCollectAnimationController = _gameAssetsRequestHolder.InstantiateAsset("Map/MapFishCollectingAnimation").GetComponent<FishCollectAnimationController>();
			MapUtil.ResetParentAndTransformToRaw(_fishCollectAnimationController.gameObject, animationRoot);
		}
		_fishCollectAnimationController.SetTarget(_objFishIcon.transform);
		// The collect button's own animation runs on CoroutineProxy, and the particle animation
		// starts 0.27s later.
		CoroutineProxy.Start(_componentFishCollecting.PlayCollectFishAnimation());
		yield return new WaitForSeconds(0.27f);
		_fishCollectAnimationController.Play();
		yield return new WaitForSeconds(_fishCollectAnimationController.GetTotalTime());
		MapUtil.ReactivateGameObject(_collectFishDestAni);
		// Despite its name, fishSubCount is stored as the user's total fish value.
		Global.userData.Fish.Value = fishSubCount;
		OnShowFishArea();
		// Only after this do the lock and trigger return to normal, so nothing else can start a
		// collect until the animation ends.
		UnityEngine.Object.Destroy(_fishCollectAnimationController.gameObject);
		Global.locked = false;
		_componentFishCollecting.EnableTriggerEvent(true);
	}

	public void PlayCollectFishSucceedAnimationAfterRequest(GameObject animationRoot, int fishSubCount)
	{
		StartCoroutine(PlayCollectFishAniamtionAfterRequest(animationRoot, fishSubCount));
	}

	private void OnCheckIslandInfoPanelBack()
	{
		// Sends the map-world show event after 0.75s and slides the panels in.
		RestoreGotoExternalEnv(0.75f);
		SlideShowOrHide(true);
	}

	private void OnCheckIslandInfoPanelEnter()
	{
		// Hides the map-world helpers and slides the panels out.
		PrepareGotoExternalEnv();
		SlideShowOrHide(false);
	}

	private void PrepareGotoExternalEnv()
	{
		// Tells map-world listeners to hide, then hides the island and pet popups and disables the
		// collect trigger.
		EventCenter.Invoke(MapInnerEvent.PreHideMapWorld);
		_componentViewIslandButton.Hide();
		_componentPetEntranceController.Hide();
		_componentFishCollecting.EnableTriggerEvent(false);
	}

	private void RestoreGotoExternalEnv(float dispatchMapWorldEventDelay = 0.75f)
	{
		// Re-enables fish collecting now; the map world is shown later by a delayed call.
		_componentFishCollecting.EnableTriggerEvent(true);
		// Invoke finds the method by its name string, so renaming DispatchPreShowMapWorldEvent
		// breaks this without a compile error.
		Invoke("DispatchPreShowMapWorldEvent", dispatchMapWorldEventDelay);
	}

	private void DispatchPreShowMapWorldEvent()
	{
		EventCenter.Invoke(MapInnerEvent.PreShowMapWorld);
	}

	private void ToViewOrBuildIsland(int islandId, bool isBuild)
	{
		// Building hands off to the main scene; viewing opens the island info panel for the
		// current user.
		if (isBuild)
		{
			EventCenter.Invoke(MapInnerEvent.GoToMainSceneBuild);
			return;
		}
		AudioPlayer.Play("IslandButtonShow.mp3");
		// The nick is shortened to 8, and a positive head index becomes a "local+" id, otherwise
		// the head URL is used.
		CheckIslandInfo info = new CheckIslandInfo(Global.userData.uid, Utils.ShortenNick(Global.userData.nick, 8), (Global.userData.head > 0) ? ("local+" + Global.userData.head) : Global.userData.headUrl, Global.userData.Vip.Status == VIPStatus.vip, Global.userData.stars, islandId);
		info.CheckJumpInfo.SetOpenPanel(OnCheckIslandInfoPanelBack);
		info.CheckJumpInfo.SetClosePanel(OnCheckIslandInfoPanelEnter);
		CoroutineProxy.Start(UICheckIsland.CheckIsland(info, true));
		SlideShowOrHide(false);
	}

	private void OnWantViewOrBuildIsland(object arg0)
	{
		// Payload is an object array of position (Vector3), island id (int) and build flag (bool),
		// in that order.
		object[] array = (object[])arg0;
		Vector3 position = (Vector3)array[0];
		int islandId = (int)array[1];
		bool isBuild = (bool)array[2];
		// The callback is set before Show so a click always routes to ToViewOrBuildIsland.
		_componentViewIslandButton.OnButtonClickCallback = ToViewOrBuildIsland;
		_componentViewIslandButton.Show(position, islandId, isBuild);
	}

	public void HideTempPopupUi()
	{
		_componentViewIslandButton.Hide();
	}

	private void OnHideTempPopupUi(object arg0)
	{
		_componentViewIslandButton.Hide();
	}

	private void OnFishCollectDataUpdated(object arg0)
	{
		_componentFishCollecting.UpdateData();
	}

	public Transform GetPetEntranceButtonTransform()
	{
		return _buttonGotoPetPanel.transform;
	}

	public bool IsCurrentlyUiShowing()
	{
		return _currentlyUiShowing;
	}

	public GameObject GetFishCollectButton()
	{
		return _componentFishCollecting.GetCollectButton();
	}

	public bool IsPetEntranceShowing()
	{
		return _componentPetEntranceController.IsShow();
	}

	private void UpdateMapGoldRedPoint()
	{
		// The bool cast is Unity's check that the object exists and is not destroyed; the red
		// point follows isCanUpgrade only when gold data has loaded.
		if ((bool)_objMinerRedPoint && UIMapGold.MapGoldData != null)
		{
			_objMinerRedPoint.SetActive(UIMapGold.MapGoldData.isCanUpgrade);
		}
	}

	public void SetOperateEnable(bool enable)
	{
		_operateEnable = enable;
	}
}
