/*
 * Shows a small main-mission tip on the activity center's "task" button, with the mission name, a
 * progress bar and a completion effect, and opens the task center when tapped. The static Show
 * coroutine is the entry point. On first use it calls Initialize, which loads and clones the
 * prefab once, waits for ActivityCenter, and parents the clone to the button. Show then pops the
 * tip in, fills it through SetContent, and can start a five-second AutoClose that CoroutineProxy
 * runs. All callers share the one instance in s_Instance.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainMissionTips : MonoBehaviour
{
    private const string ActiveAudioName = "UIClick.mp3";

    /// <summary>
    /// Prefab request from Initialize, kept until OnDestroy unloads it.
    /// </summary>
    private static GameAssetRequest s_Request;

    private static MainMissionTips s_Instance;

    /// <summary>
    /// Set while Initialize runs, so a second caller waits instead of loading a second copy.
    /// </summary>
    private static bool s_IsInitializing;

    private Transform _transform;

    private GameObject _gameObject;

    private GameObject _effectGO;

    private Text _nameText;

    private Text _progressText;

    private RectTransform _progressRectTrans;

    private Coroutine _autoCloseCoroutine;

    private ActBtnBase _taskButton;

    private void Awake()
    {
        InitUI();
    }

    private void InitUI()
    {
        _transform = transform;
        _gameObject = gameObject;
        GetComponent<Button>().onClick.AddListener(OnClick);

        var count = _transform.childCount;
        for (int i = 0; i < count; i++) {
            var child = _transform.GetChild(i);
            switch (child.name) {
                case "Name":
                    _nameText = child.GetComponent<Text>();
                    break;

                case "Progress":
                    _progressRectTrans = child.Find("Foreground").GetComponent<RectTransform>();
                    _progressText = child.Find("Value").GetComponent<Text>();
                    break;

                case "Effect_tishi":
                    _effectGO = child.gameObject;
                    break;
            }
        }
    }

    private void OnClick()
    {
        // Taps are ignored while Global.busy is set.
        if (Global.busy)
            return;

        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UITaskCenter, null, null));
    }

    void OnDestroy()
    {
        if (s_Request != null) {
            s_Request.Unload();
        }

        // The auto-close coroutine runs on CoroutineProxy rather than on this component, so it has
        // to be stopped here by hand.
        CoroutineProxy.Stop(_autoCloseCoroutine);
    }

    /// <summary>
    /// 显示主线任务
    /// </summary>
    public static IEnumerator Show(bool autoClose = false)
    {
        // If the tip is already showing, only its text and bar are refreshed: no pop-in and no new
        // auto-close timer.
        if (null != s_Instance && s_Instance._gameObject.activeSelf) {
            s_Instance.SetContent();
            yield break;
        }

        float s = Time.time;

        if (null == s_Instance)
            yield return Initialize();

        // When IsActivingAttachingPoint is false, the tip is hidden, squashed to zero width, and
        // scaled back to full size after the delay.
        if (!s_Instance._taskButton.IsActivingAttachingPoint) {
            s_Instance._gameObject.SetActive(false);
            s_Instance._transform.DOKill();
            s_Instance._transform.localScale = new Vector3(0, 1, 0);

            // Pads the wait so the pop-in comes about 2 seconds after Show began; if loading took
            // 0.5s it waits 1.5s, and if it took 3s it waits 0.
            yield return new WaitForSeconds(Mathf.Max(0, 2 - (Time.time - s)));
            AudioPlayer.Play(ActiveAudioName);
            s_Instance._transform.DOScale(Vector3.one, 0.3f);
        }
        
        s_Instance.SetContent();

        if (autoClose) {
            // Each auto-close call restarts the 5-second countdown.
            if (null != s_Instance._autoCloseCoroutine)
                CoroutineProxy.Stop(s_Instance._autoCloseCoroutine);

            s_Instance._autoCloseCoroutine = CoroutineProxy.Start(s_Instance.AutoClose());
        }
    }

    /// <summary>
    /// 隐藏主线任务提示
    /// </summary>
    public static void Hide()
    {
        if (null != s_Instance)
            s_Instance._gameObject.SetActive(false);
    }
    public void OnAttachingPointActive()
    {
        if (!_gameObject.activeSelf)
            return;

        AudioPlayer.Play(ActiveAudioName);
    }

    private static IEnumerator Initialize()
    {
        if (s_IsInitializing) {
            while (s_IsInitializing)
                yield return null;

            yield break;
        }

        s_IsInitializing = true;

        s_Request = GameAssets.LoadAsync<GameObject>("Common/ActCenter/MainMissionTips");
        yield return s_Request;

        var trans = Instantiate(s_Request.asset as GameObject).transform;
        s_Instance = trans.GetComponent<MainMissionTips>();

        // The task button can only be found once ActivityCenter reports it is initialized.
        while (!ActivityCenter.mInstance.isInitialized) {
            yield return null;
        }

        s_Instance._taskButton = ActivityCenter.mInstance.GetActButton("task").GetComponent<ActBtnBase>();
        // Uses the button's attaching point when one is set, otherwise the button itself; false
        // keeps the prefab's local layout under the new parent.
        var parent = null != s_Instance._taskButton.AttachingPointTrans ? s_Instance._taskButton.AttachingPointTrans : s_Instance._taskButton.transform;
        trans.SetParent(parent, false);

        s_IsInitializing = false;
    }

    private void SetContent()
    {
        var data = DailyTaskModule.MainMissionData;
        if (null == data) {
            Debug.LogWarning("Null main mission data to show tips");
            return;
        }

        _gameObject.SetActive(true);
        _nameText.text = string.Format("【{0}】", data.Name);
        _progressText.text = data.ProgressText;
        // Lerp clamps Progress to 0..1, so the bar runs from 13 to 105 wide; Progress 0.5 gives
        // 59. With current at 0 or below it is 0, not the 13 minimum.
        float width = data.current <= 0 ? 0 : Mathf.Lerp(13, 105, data.Progress);
        _progressRectTrans.sizeDelta = new Vector2(width, 12);
        _effectGO.SetActive(data.IsDone());
    }

    private IEnumerator AutoClose()
    {
        yield return new WaitForSeconds(5);
        // A finished mission stays on screen; only an unfinished one is hidden after the wait.
        if (!DailyTaskModule.IsMainMissionDone()) {
            Hide();
        }
    }
}
