/*
 * Shows a pannable, zoomable aerial overview of the map and takes screenshots of it for sharing.
 * The static Show coroutine loads the prefab once, hides the world through an event and calls
 * ShowInner, which runs Initialize: island groups open by scene, the progress text is set, and the
 * grid manager gets cover states from polygon colliders before the touch operator, island paths
 * and user head are set up. Update then drives touch input, keeps the head over its island at a
 * constant on-screen size, and shifts the cover cloud as the root pans. GoBackAndDestroy reverses
 * Show, resets the static state so the next Show loads again, and runs the go-back callback once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;
using System;


/// <summary>
/// 地图航拍总览界面
/// </summary>
public class UIMapAerialView : MonoBehaviour
{
    /// <summary>
    /// Initialize sizes the root to these dimensions and passes the same size to the touch operator
    /// and the grid manager, which splits it into 13 by 13 cells of about 253.5 units each (3296 /
    /// 13).
    /// </summary>
    private const int MAP_TOTAL_WIDTH = 3296;
    private const int MAP_TOTAL_HEIGHT = 3296;
    private const int CELL_ROW_COUNT = 13; // 将图片切为13X13的单元
    private const int CELL_COLUMN_COUNT = 13; // 将图片切为13X13的单元

    private static UIMapAerialView _instance;
    /// <summary>
    /// Set before the load yields, so a second LoadAssetPrefab started while the first is pending
    /// skips loading; only GoBackAndDestroy clears it.
    /// </summary>
    private static bool _initialized;
    private static GameAssetRequest _request;

    private static System.Collections.IEnumerator LoadAssetPrefab()
    {
        if (_instance == null && !_initialized)
        {
            _initialized = true;
            // The request is kept so GoBackAndDestroy can unload it, and the view is taken from
            // the loaded object's UIMapAerialView component.
            yield return MapUtil.LoadGameAssets("Map/UIMapAerialView", (GameAssetRequest request, GameObject resConfirmObj) =>
            {
                _request = request;
                _instance = resConfirmObj.GetComponent<UIMapAerialView>();
            });
        }
    }

    /// <summary>
    /// Static so it outlives the instance until GoBackAndDestroy, which clears it after calling it
    /// so it runs once per Show.
    /// </summary>
    private static Action _onGoBackCallback;

    public static System.Collections.IEnumerator Show(System.Action onGoBack)
    {
        _onGoBackCallback = onGoBack;
        // The cloud covers the screen while the prefab loads and the world is hidden, and is
        // removed only after ShowInner has set the view up.
        yield return Global.camera.cloud.Show();
        yield return LoadAssetPrefab();
        EventCenter.Invoke(MapInnerEvent.HideMapWorldGameObject, null);
        _instance.ShowInner();
        Global.camera.cloud.Hide();
    }

    public static System.Collections.IEnumerator GoBackAndDestroy()
    {
        _instance.SlideShowOrHide(false);
        EventCenter.Invoke(MapInnerEvent.ShowMapWorldGameObject, null);
        // The instance is destroyed and the asset unloaded only after the cloud is shown, so the
        // teardown happens behind it.
        yield return Global.camera.cloud.Show();

        if (_instance != null)
        {
            GameObject.Destroy(_instance.gameObject);
            _instance = null;
            // Clearing both statics lets the next Show load a fresh prefab.
            _initialized = false;
            if (_onGoBackCallback != null)
            {
                _onGoBackCallback();
                _onGoBackCallback = null;
            }
        }
        if (_request != null)
        {
            _request.Unload();
            _request = null;
        }
        Global.camera.cloud.Hide();
    }

    #region prefab serializable fields
    [SerializeField]
    private RectTransform _rtOprRoot;
    [SerializeField]
    private UIMapAerialViewIslandsGroup[] _islandsGroupArr;

    [SerializeField]
    private Button _buttonGoBack;
    [SerializeField]
    private Button _buttonTakeSnapshot;
    [SerializeField]
    private GameObject _containerTakeSnapshotRoot;

    [SerializeField]
    private PolygonCollider2D[] _polygonColliderBgArr;
    [SerializeField]
    private UIMapAerialViewCoverCloudAlphaRefStub[] _polygonColliderAlphaDefArr;
    [SerializeField]
    private UIMapAerialViewCoverCloud _componentCoverCloud;
    [SerializeField]
    private UIMapAerialViewPathManager _componentPathManager;

    [SerializeField]
    private RawImage _rawImageTakeSnapshotAssist;
    [SerializeField]
    private Text _textProgress;
    [SerializeField]
    private Text _textProgressInSnapshot;
    [SerializeField]
    private UIMapAerialViewSnapshotShare _componentSnapshotShare;

    [SerializeField]
    private RectTransform _rtContainerUserHead;
    [SerializeField]
    private HeadImage _headImage;

    [SerializeField]
    private RectTransform _rtLeftRoot;
    [SerializeField]
    private RectTransform _rtTopRoot;
    #endregion

    #region logic member fields
    private UIMapAerialViewGridManager _gridManager;
    private UIMapAerialViewTouch _touchOperator;

    private Texture2D _texture2DSnapshotBg;

    private float _scaleMin;
    private float _scaleMax;

    #region 用户头像（定位效果）相关字段
    private bool _headTargetAnimationRunComplete;
    private UIMapAerialViewIsland _headFollowTargetIsland;
    private float _headYOffset;
    #endregion

    private bool destroyed = false;
    private RectTransform _rtThis;
    #endregion

    
    #region ctor
    /// <summary>
    /// Unity calls this constructor when it creates the component. A scale maximum of 1 keeps the
    /// map from being magnified past native size, and the head floats 120 units above its island.
    /// Initialize replaces this touch operator, but the one made here gives Update and OnDestroy an
    /// operator before Initialize runs.
    /// </summary>
    public UIMapAerialView()
    {
        _gridManager = new UIMapAerialViewGridManager();
        _touchOperator = new UIMapAerialViewTouch();
        _scaleMax = 1f;
        _headYOffset = 120f;
    }
    #endregion

    internal void ShowInner()
    {
        Initialize();
        // Registered under the same key that OnButtonGoBackClick pops.
        MapUtil.PushAndroidBackInfo("UIMapAerialView", OnAndroidBackButton);

        _buttonTakeSnapshot.gameObject.SetActive(false);
        // Panels are first snapped off-screen with no tween, so the delayed PlayEnterAnimaiton can
        // slide them in. That method is found by the name string passed to Invoke, so the name and
        // the string must match exactly.
        SlideShowOrHide(false, true);

        // 界面元素铺开完毕后，需将拍照按钮设为可见，并播放震动动画
        this.Invoke("PlayEnterAnimaiton", 0.5f);
    }

    private void OnAndroidBackButton()
    {
        OnButtonGoBackClick();
    }

    private void PlayEnterAnimaiton()
    {
        SlideShowOrHide(true);

        _buttonTakeSnapshot.gameObject.SetActive(true);
        _buttonTakeSnapshot.GetComponent<Animator>().SetTrigger("ShakeAppear");
    }


    /// <summary>
    /// 用于实现入场动画及按需隐藏界面
    /// </summary>
    /// <param name="isShow"></param>
    /// <param name="directly"></param>
    public void SlideShowOrHide(bool isShow, bool directly = false)
    {
        // When hidden, the left panel is moved 150 units left and the top panel 110 units up; when
        // shown, both return to zero.
        float offsetLeft = isShow ? 0 : 150f;
        float offsetTop = isShow ? 0 : 110f;
        TweenSubUi(_rtLeftRoot, directly, new Vector2(-offsetLeft, 0));
        TweenSubUi(_rtTopRoot, directly, new Vector2(0, offsetTop));
    }

    private void TweenSubUi(RectTransform rectTransform, bool directly, Vector2 position, Ease ease = Ease.OutQuad)
    {
        if (rectTransform != null)
        {
            // Stopping any running tween first keeps an earlier slide from fighting a new one, for
            // example a hide that comes during the entry slide.
            DOTween.Kill(rectTransform);
            if (directly)
            {
                rectTransform.anchoredPosition = position;
            }
            else
            {
                rectTransform.DOAnchorPos(position, Config.MainUITweenDuration).SetEase(ease);
            }
        }
    }

    #region unity smf
    void Awake()
    {
        _rtThis = transform as RectTransform;

        // 注册按钮映射
        MapUtil.AddButtonClickListenerSafe(_buttonGoBack, OnButtonGoBackClick);
        MapUtil.AddButtonClickListenerSafe(_buttonTakeSnapshot, OnButtonTakeSnapshotClick);

        // The share panel stays hidden until a snapshot is taken.
        MapUtil.SetGameObjectActiveStateSafe(false, _componentSnapshotShare.gameObject);

        // 显示用户头像
        _headImage.SetHead(Global.userData.head, Global.userData.headUrl, null);
        // The head stays hidden until CheckUserHeadAndMoveToCenter shows it and plays its drop
        // animation.
        MapUtil.SetGameObjectActiveStateSafe(false, _rtContainerUserHead.gameObject);
    }

    void OnDestroy()
    {
        // This destroys whichever operator is current, either the one from the constructor or the
        // one from Initialize.
        _touchOperator.Destroy();

        // 解除所有按钮映射
        MapUtil.RemoveButtonClickListenerSafe(_buttonGoBack, OnButtonGoBackClick);
        MapUtil.RemoveButtonClickListenerSafe(_buttonTakeSnapshot, OnButtonTakeSnapshotClick);
    }

    void Update()
    {
        // touch response.
        if (_touchOperator != null)
        {
            _touchOperator.DoOnUpdate();
        }

        // head animation and follow
        if (_headTargetAnimationRunComplete && _headFollowTargetIsland != null)
        {
            // Converts the island's world position into the head container's parent space and adds
            // the 120-unit lift, so the head tracks the island while the root pans and zooms. This
            // waits for the drop animation to finish so it does not override the tween.
            _rtContainerUserHead.anchoredPosition = _rtContainerUserHead.parent.InverseTransformPoint(
                    _headFollowTargetIsland.transform.parent.TransformPoint(_headFollowTargetIsland.transform.localPosition)) +
                    new Vector3(0, _headYOffset, 0f);
            // Inverse root scale keeps the head the same size on screen; at a root scale of 0.5
            // the head is scaled by 2.
            _rtContainerUserHead.localScale = new Vector3(1 / _rtOprRoot.localScale.x, 1 / _rtOprRoot.localScale.y, 1);
        }

        // cover cloud cooperate.
        if (_componentCoverCloud != null)
        {
            float cloudBeyond = 100f;
            // The cloud moves by only a fraction of the root's pan. At scale 1, cloudWidth is 230
            // and the offset is posX * (1 - 230/330) ≈ 0.303 * posX. At scale 0.5, cloudWidth is
            // 330 and the offset is ≈ 0.233 * posX, so the cloud lags more when zoomed out.
            float cloudWidth = 130f + cloudBeyond / _rtOprRoot.localScale.x;
            float cloudHeight = 130f + cloudBeyond / _rtOprRoot.localScale.y;
            float maskWidth = cloudBeyond;
            float maskHeight = cloudBeyond;
            float cloudOffsetX;
            float cloudOffsetY;
            cloudOffsetX = _rtOprRoot.localPosition.x * (1 - cloudWidth / (cloudWidth + maskWidth));
            cloudOffsetY = _rtOprRoot.localPosition.y * (1 - cloudHeight / (cloudHeight + maskHeight));
            _componentCoverCloud.MoveCloudWhenViewportShift(cloudOffsetX, cloudOffsetY);
        }
    }
    #endregion

    #region event callback
    private void OnOprRootScaleValueChanged(Vector2 vecScaleValue)
    {
        // Labels show only when the smaller axis scale is strictly above 0.5, so a scale of
        // exactly 0.5 hides them.
        ToggleTextVisiblity(Mathf.Min(vecScaleValue.x, vecScaleValue.y) > 0.5f);
    }

    private void OnButtonGoBackClick()
    {
        // A second go-back, from the button and the Android back key together, cannot start
        // GoBackAndDestroy twice.
        if (!destroyed)
        {
            destroyed = true;
            MapUtil.PopAndroidBackInfo("UIMapAerialView");
            CoroutineProxy.Start(GoBackAndDestroy());
        }
    }

    private void OnButtonTakeSnapshotClick()
    {
        // Touch, the head, the labels and the snapshot button are turned off before the capture
        // coroutine reads the screen, so none of them appear in the captured frame.
        _touchOperator.TouchEnable = false;
        MapUtil.SetGameObjectActiveStateSafe(false, _rtContainerUserHead.gameObject);
        ToggleTextVisiblity(false);
        MapUtil.SetGameObjectActiveStateSafe(false, _buttonTakeSnapshot.gameObject);
        CoroutineProxy.Start(TakeAssistSnapshotAndGotoShare());
    }
    #endregion

    #region other function
    private void Initialize()
    {
        // 此处是将全部岛屿的显示状态置位
        int curSceneNum = MapUtil.GetSceneNumFromIslandNum(CSharpSingleton<MapDataManager>.Instance.CurrentIslandId);
        // Groups whose SceneId is at or below the current island's scene are opened; with a
        // current scene of 3, groups for scenes 1 to 3 open.
        for (int index = 0; index < _islandsGroupArr.Length; index++)
        {
            _islandsGroupArr[index].SetGroupOpenState(_islandsGroupArr[index].SceneId <= curSceneNum, CSharpSingleton<MapDataManager>.Instance.CurrentIslandId);
        }

        // 设置岛屿通关进度文本
        string strProgress = string.Format("<color=#FFF115>{0}</color>/{1}", CSharpSingleton<MapDataManager>.Instance.CurrentIslandId, CSharpSingleton<MapDataManager>.Instance.MaxIslandId);
        MapUtil.SetTextSafe(_textProgress, strProgress);
        MapUtil.SetTextSafe(_textProgressInSnapshot, strProgress);

        // 根节点尺寸调整
        _rtOprRoot.sizeDelta = new Vector2(MAP_TOTAL_WIDTH, MAP_TOTAL_HEIGHT);

        // 网格系统初始化
        _gridManager.Initialize(MAP_TOTAL_WIDTH, MAP_TOTAL_HEIGHT, CELL_ROW_COUNT, CELL_COLUMN_COUNT);

        // 根据界面尺寸约束并求得根节点缩放值取值范围
        CalculateRootScaleRange();

        // 背景网格状态特殊初始化
        PopulateInitialCoverState();

        // 岛屿网格覆盖状态设置
        PopulateIslandGroupCoverState();

        // 镜头般的云雾遮蔽
        _componentCoverCloud.SetCloudGroupOpenState(curSceneNum);

        // 触摸控制器初始化
        _touchOperator = new UIMapAerialViewTouch();
        // This uses the scale range computed above. Calling the handler directly applies label
        // visibility for the starting scale without waiting for a scale change.
        _touchOperator.Initialize(Global.uiCamera, _rtOprRoot, new Vector2(MAP_TOTAL_WIDTH, MAP_TOTAL_HEIGHT), _scaleMin, _scaleMax);
        _touchOperator.OnScaleValueChanged += OnOprRootScaleValueChanged;

        //Initialize时调用
        OnOprRootScaleValueChanged(_rtOprRoot.localScale);

        // 路径生成
        GenerateIslandPath();

        // 用户头像显示及定位
        CheckUserHeadAndMoveToCenter();
    }

    private void GenerateIslandPath()
    {
        // The bool cast uses Unity's object check, which is false for an unassigned or destroyed
        // component.
        if ((bool)_componentPathManager)
        {
            for (int index = 0; index < _islandsGroupArr.Length; index++)
            {
                _islandsGroupArr[index].IterateIslandDoAction(island =>
                {
                    _componentPathManager.GenerateIslandPath(island);
                });
            }
            // Called after paths for every island in every group have been generated.
            _componentPathManager.SetMaxIslandId(CSharpSingleton<MapDataManager>.Instance.CurrentIslandId);
        }
    }

    private void CheckUserHeadAndMoveToCenter()
    {
        UIMapAerialViewIsland targetIsland = null;
        // Groups are searched in array order and the first group holding the current island wins;
        // if none has it, island 1 of the first group is used.
        for (int index = 0; index < _islandsGroupArr.Length; index++)
        {
            targetIsland = _islandsGroupArr[index].GetIslandById(CSharpSingleton<MapDataManager>.Instance.CurrentIslandId);
            if (targetIsland != null)
            {
                break;
            }
        }
        // 找不到当前岛屿时，退回到1号岛
        if (targetIsland == null)
        {
            targetIsland = _islandsGroupArr[0].GetIslandById(1);
        }

        // 将用户头像定位于目标岛屿中心
        if (targetIsland != null)
        {
            _headFollowTargetIsland = targetIsland;

            MapUtil.SetGameObjectActiveStateSafe(true, this._rtContainerUserHead.gameObject);
            Vector3 headTargetPos = _rtContainerUserHead.parent.InverseTransformPoint(
                    targetIsland.transform.parent.TransformPoint(targetIsland.transform.localPosition)) + new Vector3(0, _headYOffset, 0f);
            float rootAnimDuration = 0.4f;
            // Moving the root to the negated head position times the scale brings the head to the
            // viewport centre; a head at (400, -200) at scale 0.8 gives a root target of (-320,
            // 160).
            Vector2 rootTargetPos = new Vector2(-headTargetPos.x * _rtOprRoot.localScale.x, -headTargetPos.y * _rtOprRoot.localScale.y);
            _touchOperator.MoveToTarget(rootTargetPos, rootAnimDuration);

            // 用户头像动画
            float headAnimDuration = 0.15f;
            float headZoomAnimDuration = 0.12f;
            CanvasGroup _head_CanvasGroup = _rtContainerUserHead.GetComponent<CanvasGroup>();
            _head_CanvasGroup.alpha = 0.5f;
            Vector3 vecHeadAnimLoopScale = new Vector3(1 / _rtOprRoot.localScale.x, 1 / _rtOprRoot.localScale.y, 1);
            // The head starts 250 units above its target at half alpha. It fades in over 0.075s
            // while dropping for 0.15s, shrinks to 0.6 over 0.12s, then springs back to full size
            // by 0.39s.
            Vector3 vecHeadAnimUpper = headTargetPos + Vector3.up * 250f;
            _rtContainerUserHead.anchoredPosition = vecHeadAnimUpper;
            _rtContainerUserHead.localScale = vecHeadAnimLoopScale;

            Sequence mainSequence = DOTween.Sequence();
            mainSequence.Insert(0f, _head_CanvasGroup.DOFade(1, headAnimDuration * 0.5f));
            mainSequence.Insert(0f, _rtContainerUserHead.DOAnchorPosY(headTargetPos.y, headAnimDuration).SetEase(Ease.InCubic));
            mainSequence.Insert(headAnimDuration, _rtContainerUserHead.DOScale(0.6f * vecHeadAnimLoopScale, headZoomAnimDuration).SetEase(Ease.Linear));
            mainSequence.Insert(headAnimDuration + headZoomAnimDuration, _rtContainerUserHead.DOScale(1f * vecHeadAnimLoopScale, headZoomAnimDuration).SetEase(Ease.OutBack));

            // The delay matches the 0.4s root move, so the drop starts once the island is centred;
            // on completion, Update takes over following.
            mainSequence.SetDelay(rootAnimDuration).OnComplete(() =>
            {
                _headTargetAnimationRunComplete = true;
            }).Play();
        }
    }

    private void PopulateIslandGroupCoverState()
    {
        for (int index = 0; index < _islandsGroupArr.Length; index++)
        {
            // Only open groups are written, and they are written after the background and alpha
            // passes, so their cover values are applied last.
            if (_islandsGroupArr[index].GetGroupOpenState())
            {
                PolygonCollider2D[] collider2DArr = _islandsGroupArr[index].PolygonColliderArr;
                if (collider2DArr != null)
                {
                    for (int colliderIndex = 0; colliderIndex < collider2DArr.Length; colliderIndex++)
                    {
                        _gridManager.PopulatePolygonColliderCoverState(collider2DArr[colliderIndex], _rtOprRoot, 1, 0);
                    }
                }
            }
        }
    }

    private void PopulateInitialCoverState()
    {
        // 全图都可以被遮蔽
        if (_polygonColliderBgArr != null)
        {
            for (int index = 0; index < _polygonColliderBgArr.Length; index++)
            {
                // Background colliders are passed with a null transform, while the island and
                // alpha colliders use the root transform.
                _gridManager.PopulatePolygonColliderCoverState(_polygonColliderBgArr[index], null, 1, 0);
            }
        }

        // 设置透明状态缺省值
        _gridManager.FulfilGridCoverState(255, 1);

        if (_polygonColliderAlphaDefArr != null)
        {
            for (int indexGroup = 0; indexGroup < _polygonColliderAlphaDefArr.Length; indexGroup++)
            {
                if (_polygonColliderAlphaDefArr[indexGroup].polygonColliderArr != null)
                {
                    for (int indexList = 0; indexList < _polygonColliderAlphaDefArr[indexGroup].polygonColliderArr.Length; indexList++)
                    {
                        _gridManager.PopulatePolygonColliderCoverState(_polygonColliderAlphaDefArr[indexGroup].polygonColliderArr[indexList],
                            _rtOprRoot, (int)(_polygonColliderAlphaDefArr[indexGroup].Alpha * 255), 1);
                    }
                }
            }
        }
    }

    private void CalculateRootScaleRange()
    {
        _scaleMax = 1f;
        RectTransform rectTransf = transform as RectTransform;
        float temp1 = rectTransf.rect.width / _rtOprRoot.rect.width;
        float temp2 = rectTransf.rect.height / _rtOprRoot.rect.height;
        // The larger ratio keeps the map covering the whole view at minimum zoom; a 1920×1080 view
        // gives 0.583 and 0.328, so the minimum scale is about 0.583.
        _scaleMin = Mathf.Max(temp1, temp2);
    }

    private void ToggleTextVisiblity(bool show)
    {
        for (int index = 0; index < _islandsGroupArr.Length; index++)
        {
            _islandsGroupArr[index].ToggleTextVisiblity(show);
        }
    }

    private System.Collections.IEnumerator EndSnapshot()
    {
        RestoreViewport();
        MapUtil.SetGameObjectActiveStateSafe(false, _containerTakeSnapshotRoot);
        MapUtil.SetGameObjectActiveStateSafe(false, _rawImageTakeSnapshotAssist.gameObject);
        yield return null;
    }

    private void RestoreViewport()
    {
    }

    private void StoreViewport()
    {
    }

    private System.Collections.IEnumerator TakeAssistSnapshotAndGotoShare()
    {
        StoreViewport();
        // The texture is created at screen size on the first snapshot and reused for later ones.
        if (_texture2DSnapshotBg == null)
        {
            _texture2DSnapshotBg = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        }
        // ReadPixels must run after the frame finishes rendering to capture the finished image.
        // Apply uploads the pixels so the RawImage can display them.
        yield return new WaitForEndOfFrame();
        _texture2DSnapshotBg.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        _texture2DSnapshotBg.Apply();
        _rawImageTakeSnapshotAssist.texture = _texture2DSnapshotBg;
        yield return null;
        // The snapshot container and share panel appear only after the capture, so they are not
        // part of the image.
        MapUtil.SetGameObjectActiveStateSafe(true, _containerTakeSnapshotRoot);
        _componentSnapshotShare.Show(_rtOprRoot, OnSnapshotPanelGoBack);
    }

    private void OnSnapshotPanelGoBack()
    {
        // Undoes what OnButtonTakeSnapshotClick turned off. Labels are not simply shown again;
        // they are re-checked through the scale handler, so they stay hidden when zoomed out.
        _touchOperator.TouchEnable = true;
        // 显示用户头像
        MapUtil.SetGameObjectActiveStateSafe(true, _rtContainerUserHead.gameObject);
        // 确保重新显示地理文字
        OnOprRootScaleValueChanged(_rtOprRoot.localScale);
        MapUtil.SetGameObjectActiveStateSafe(true, this._buttonTakeSnapshot.gameObject);
    }
    #endregion
}
