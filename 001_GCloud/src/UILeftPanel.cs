/********************************************************************
	created:	2018/01/10
	file base:	UI_LeftPanel
	file ext:	cs
	purpose:	主界面左边栏UI对象
*********************************************************************/
using UnityEngine;
using System.Collections;

using DG.Tweening;
using XLua;

/// <summary>
/// Left-side panel of the main screen that slides in and out as a whole. The static helpers let
/// other code move its own transforms into the panel's two lists, waiting first for the prefab to
/// load if needed.
/// </summary>
[Hotfix]
public class UILeftPanel : MonoBehaviour
{
    /// <summary>
    /// The same path is used to load the prefab in Initialize and to unload it in OnDestroy.
    /// </summary>
    private const string PrefabPath = "Common/ActCenter/UI_Left";

    private static UILeftPanel _instance;
    private Transform _transform;
    private RectTransform _tweenContainerRectTrans;

    /// <summary>
    /// This is static and is set in InitUI, so it refers to the list of the most recently awakened
    /// panel.
    /// </summary>
    public static Transform actExtListTrans;
    private Transform _payExtListTrans;

    private Vector2 _showPosition;
    private Vector2 _hidePosition;

    bool _visible = false;

    bool Visible
    {
        get
        {
            return _visible;
        }
        // The early return matters because LateUpdate assigns this every frame; only a real change
        // fires the event and starts a tween. Killing the running tween first lets a reversal
        // mid-slide start from wherever the container currently is.
        set
        {
            if (_visible == value)
            {
                return;
            }
            _visible = value;
            DOTween.Kill(_tweenContainerRectTrans);
            EventCenter.Invoke("MainUILeftMenuShow", _visible);
            _tweenContainerRectTrans.DOAnchorPos((_visible) ? _showPosition : _hidePosition, Config.MainUITweenDuration);
        }
    }
    private void Awake()
    {
        _instance = this;
        InitUI();

        // The shown position is read from the prefab layout before anything moves the container.
        // The hidden position is 240 units to the left: for example, (20, 0) becomes (-220, 0).
        _showPosition = _tweenContainerRectTrans.anchoredPosition;
        _hidePosition = _showPosition - Vector2.right * 240;

        _tweenContainerRectTrans.anchoredPosition = _hidePosition; // 初始位置设置为隐藏点
    }

    private void InitUI()
    {
        _transform = transform;
        _tweenContainerRectTrans = _transform.Find("Container").GetComponent<RectTransform>();
        actExtListTrans = _tweenContainerRectTrans.Find("ActExtList");
        _payExtListTrans = _tweenContainerRectTrans.Find("PayExtList");
    }

    private void LateUpdate()
    {
        // The panel is shown only when every condition passes; any single failing check hides it.
        if (!Global.activityVisible || !Global.mainUIVisible || Global.camera.status != CameraStatus.Play 
            || Global.camera.focusing || Global.isPopup || Global.userData.guide > 0)
        {
            Visible = false;
            return;
        }
        Visible = true;
    }

    private void OnDestroy()
    {
        if (null != MonoSingleton<UIManager>.Instance)
        {
            MonoSingleton<UIManager>.Instance.UnloadUIAssestRequest(PrefabPath);
        }
    }

    public static IEnumerator Initialize()
    {
        // The load is requested only when no panel has registered itself in Awake yet; otherwise
        // the method finishes immediately.
        if (null == _instance)
        {
            yield return MonoSingleton<UIManager>.Instance.InitializeUI(PrefabPath, true);
        }
    }

    public static void SetActParent(Transform transform)
    {
        CoroutineProxy.Start(SetActParentIEnumertor(transform));
    }

    private static IEnumerator SetActParentIEnumertor(Transform tran)
    {
        // The method waits for Initialize because actExtListTrans is only set once the panel's
        // InitUI has run. Passing false to SetParent keeps the child's local layout instead of its
        // world position.
        yield return Initialize();
        tran.SetParent(actExtListTrans, false);
    }

    public static void SetPayParent(Transform transform)
    {
        CoroutineProxy.Start(SetPayParentIEnumertor(transform));
    }

    private static IEnumerator SetPayParentIEnumertor(Transform tran)
    {
        yield return Initialize();
        // The method reaches the pay list through _instance, so it needs a live panel after
        // Initialize.
        tran.SetParent(_instance._payExtListTrans, false);
    }
}
