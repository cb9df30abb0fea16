/*
 * Loads, caches and hides the union (guild) UI panels by prefab path, and runs a queue of reward
 * popups. The object is a lazily created singleton. Load skips a path that is already loading,
 * waits for interaction, then either reactivates the cached panel or loads and instantiates the
 * prefab; the instance and its asset request are stored so that Remove can unregister and unload
 * them. Event-center messages for logout, joining and quitting drive the panel transitions. Queued
 * UnionGameTask items are shown one at a time: Update starts the head task when armed and not
 * paused, and CompleteGameTask removes it and re-arms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;


public class UnionUIManager : MonoBehaviour
{
    /// <summary>
    /// OnLogout sets this to null, so the next GetInstance call builds a new GameObject.
    /// </summary>
    private static UnionUIManager _instance;

    //管理添加到场景中的对象
    Dictionary<UnionUIBase, GameAssetRequest> UiAssetRequestList;
    //管理所有打开的UI面板
    Dictionary<string, UnionUIBase> DicAllUIs;
    //管理所有正在加载的面板
    List<string> _loadingUIs = new List<string>();

    /// <summary>
    /// Pending tasks in arrival order; the head stays in the list while its panel is shown and is
    /// removed only by CompleteGameTask.
    /// </summary>
    private List<UnionGameTask> GameTaskList = new List<UnionGameTask>();
    /// <summary>
    /// Non-null while a task's reward panel is up; InvokeGameTask arms isCanShow only when this is
    /// null.
    /// </summary>
    private UnionGameTask CurrentGameTask = null;
    //是否可以显示小游戏（用于解决弹出游戏和小游戏同时弹出的问题（）
    private bool isCanShow = false;

	void Awake()
	{
	    // Awake recreates every collection, including those set by field initializers, then
	    // subscribes to the three events.
	    UiAssetRequestList = new Dictionary<UnionUIBase, GameAssetRequest>();
        DicAllUIs = new Dictionary<string, UnionUIBase>();
	    _loadingUIs = new List<string>();
	    GameTaskList = new List<UnionGameTask>();
        EventCenter.AddListener("Logout", new UnityAction<object>(OnLogout));
        EventCenter.AddListener("OpenUnion", new UnityAction<object>(CreatOrJoinUnionFinish));
        EventCenter.AddListener("CloseUnion", new UnityAction<object>(QuitUnion));
    }

    public static UnionUIManager GetInstance()
    {
        if (_instance == null)
        {
            // AddComponent runs Awake at once on the new active object, so the dictionaries exist
            // before the instance is returned.
            _instance = new GameObject("_UnionUIManager").AddComponent<UnionUIManager>();
        }
        return _instance;
    }

    /// <summary>
    /// 此UI是否存在
    /// </summary>
    public bool IsExist(string uipath)
    {
        // A panel counts only when it is both registered and active; hiding does not remove the
        // entry, so a hidden panel returns false.
        if (DicAllUIs.ContainsKey(uipath) && DicAllUIs[uipath].gameObject.activeSelf)
        {
            return true; 
        }
        return false;
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("Logout", new UnityAction<object>(OnLogout));
        EventCenter.RemoveListener("OpenUnion", new UnityAction<object>(CreatOrJoinUnionFinish));
        EventCenter.RemoveListener("CloseUnion", new UnityAction<object>(QuitUnion));
    }

    private void OnLogout(object obj)
    {
        _loadingUIs.Clear();
        DicAllUIs.Clear();
        GameTaskList.Clear();
        CurrentGameTask = null;
        UiAssetRequestList.Clear();
        isCanShow = false;
	    _instance = null;
    }

    //加载并同步
    public void Load(string uipath, params object[] objs)
    {
        // A second request for a path still loading is dropped, along with its arguments.
        if (_loadingUIs.Contains(uipath))
            return;
        StartCoroutine(Utils.KeepLocked(LoadSysn(uipath, objs)));
    }

    IEnumerator LoadSysn(string uipath, params object[] objs)
    {
        // The path is added before the first yield, so a Load call in the same frame is already
        // rejected.
        _loadingUIs.Add(uipath);
        UnionUIBase uibase = null;
        while (!Global.interactable)
        {
            yield return 0;
        }
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // A cached panel is reactivated and re-initialised with the new arguments, and no asset is
        // reloaded.
        DicAllUIs.TryGetValue(uipath, out uibase);
        if (uibase != null)
        {
            uibase.gameObject.SetActive(true);
            uibase.InitData(objs);
            _loadingUIs.Remove(uipath);
            yield break;
        }
        GameAssetRequest _asset = GameAssets.LoadAsync<GameObject>(uipath);
        yield return _asset;
        // The path leaves the loading list once the asset arrives and before instantiation, so the
        // dictionary entry is added later in this same step.
        _loadingUIs.Remove(uipath);
        var go = GameObject.Instantiate(_asset.asset as GameObject);
        UnionUIBase ui = go.GetComponent<UnionUIBase>();
        ui.gameObject.SetActive(true);
        ui.SetUiPath(uipath);
        ui.InitData(objs);
        // The request is kept per instance so Remove can unload the asset that the panel came
        // from.
        UiAssetRequestList.Add(ui, _asset);
        DicAllUIs.Add(uipath, ui);

    }

    /// <summary>
    /// 移除此UI 一般用于转移父对象
    /// </summary>
    /// <param name="uiBase"></param>
    public void Remove(UnionUIBase uiBase)
    {
        UnionUIBase _ui = null;
        // Unregisters the panel and unloads its asset but leaves the GameObject alive, so it can
        // be moved under another parent.
        DicAllUIs.TryGetValue(uiBase.GetUiPath(), out _ui);
        if(_ui != null)
            DicAllUIs.Remove(uiBase.GetUiPath());
        GameAssetRequest _asset = null;
        UiAssetRequestList.TryGetValue(uiBase, out _asset);
        if (_asset != null)
        {
            UiAssetRequestList.Remove(uiBase);
            _asset.Unload();
        }
    }

    /// <summary>
    /// 隐藏某个UI,是否显示云
    /// </summary>
    /// <param name="uiPaht"></param>
    /// <param name="isShowCloud"></param>
    public void Hide(string uiPaht, bool isShowCloud = true)
    {
        UnionUIBase ui = null;
        DicAllUIs.TryGetValue(uiPaht, out ui);
        if (ui == null)
            return;
        // The cloud transition is used only for the two top-level panels and only when isShowCloud
        // is true; every other case hides at once.
        if (CanShowCludPanel(uiPaht) && isShowCloud)
        {
            StartCoroutine(HidePanel(ui));
        }
        else
        {
            ui.Hiding();
        }
    }

    IEnumerator HidePanel(UnionUIBase uiBasePath)
    {
        // The order is cloud cover first, then UnionManager's load-finish callback, then the panel
        // hides behind the cloud.
        yield return ShowCloud();
        UnionManager.Instance.OnLoadFinish();
        uiBasePath.Hiding();
    }

    /// <summary>
    /// 可以动态修改添加此方法
    /// </summary>
    /// <param name="uiPaht"></param>
    /// <returns></returns>
    private bool CanShowCludPanel(string uiPaht)
    {
        return uiPaht.Equals(UnionUIName.UnionPanel) || uiPaht.Equals(UnionUIName.NonUnionPanel);
    }

    /// <summary>
    /// 显示云
    /// </summary>
    /// <returns></returns>
    public IEnumerator ShowCloud()
    {
        // Setting Global.locked also makes IsPause true, so no queued task opens during the cloud
        // transition.
        Global.locked = true;
        yield return
            Global.camera.cloud.Show();

        yield return new WaitForSeconds(0.5F);
    }

    /// <summary>
    /// 显示军团
    /// </summary>
    public void ShowUnion(int tabIndex = 0)
    {
        StartCoroutine(ShowUnionPanel(tabIndex));
    }

    /// <summary>
    /// 显示军团界面（包括军团和非军团成员界面，军成员的barIndex不能是3）
    /// </summary>
    /// <param name="tabinex"></param>
    /// <returns></returns>
    public IEnumerator ShowUnionPanel(int tabindex = 0)
    {

        // The checks run in order: the feature is open, it is unlocked for this player, and the
        // player is a member; the first one that fails ends the routine.
        if (!UnionDefine.IsUnionOpen)
        {
            TopTip.Show(string.Format(Language.GetText("UI.union.notopen"),
                UnionManager.Instance.Utils.GetStartTimeDay()), 2f, null);
            yield break;
        }
        if (!UnionManager.Instance.IsUnLock)
        {
            StartCoroutine(UIManager.Instance.OpenWin(WinID.UIFucUnlock, null, "family"));
            yield break;
        }
        // Non-members get NonUnionPanel and members get UnionPanel, each after the cloud.
        if (!UnionManager.Instance.IsJoinUnion)
        {
            yield return ShowCloud();
            Load(UnionUIName.NonUnionPanel);
            yield break;
        }
        yield return ShowCloud();
        Load(UnionUIName.UnionPanel);


    }

    /// <summary>
    /// 创建或加入军团成功,移除创建界面
    /// </summary>
    /// <param name="obj"></param>
    public void CreatOrJoinUnionFinish(object obj = null)
    {
        StartCoroutine(Utils.KeepLocked(RemoveCreatOrJoinUnionFinish()));
    }

    IEnumerator RemoveCreatOrJoinUnionFinish()
    {
        // The create panel hides with the cloud; 0.3 s later NonUnionPanel hides without a second
        // cloud and UnionPanel loads.
        Hide(UnionUIName.UnionCreatePanel);
        yield return new WaitForSeconds(0.3f);
        Hide(UnionUIName.NonUnionPanel, false);
        Load(UnionUIName.UnionPanel);
    }

    /// <summary>
    /// 打开军团战历史界面,关闭军团排行榜界面
    /// </summary>
    public void OpenUnionFormRankPanel()
    {
        StartCoroutine(_OpenUnionFormRankPanelid());
    }

    IEnumerator _OpenUnionFormRankPanelid()
    {
        // The half-second waits space out closing the leaderboard and reopening the union panel.
        yield return new WaitForSeconds(0.5f);
        LeaderboardPanel.Hide(true);
        yield return new WaitForSeconds(0.5f);
        yield return GetInstance().ShowUnionPanel();
    }

    /// <summary>
    /// 退出军团
    /// </summary>
    /// <param name="obj"></param>
    public void QuitUnion(object obj = null)
    {
        StartCoroutine(_QuitUnion());
    }

    IEnumerator _QuitUnion()
    {
        // This mirrors joining: the info panel hides with the cloud, then UnionPanel hides without
        // it, and NonUnionPanel loads after two 0.3 s pauses.
        Hide(UnionUIName.UnionInfoPanel);
        yield return new WaitForSeconds(0.3f);

        Hide(UnionUIName.UnionPanel, false);
        yield return new WaitForSeconds(0.3f);
        Load(UnionUIName.NonUnionPanel);
    }

    public bool IsUnionUIOpen()
    {
        // True when any panel is registered, active or not.
        return DicAllUIs.Count != 0;
    }
    public void InvokeGameTask(UnionGameTask task)
    {
        GameTaskList.Add(task);
        // While a task is showing, only the list grows; CompleteGameTask re-arms when the current
        // task finishes.
        if (CurrentGameTask == null)
        {
            isCanShow = true;
        }
    }
    public void CompleteGameTask(UnionGameTask task)
    {
        int finishTaskID = task.taskID;
        // For example, with tasks A and B queued and A shown, completing A leaves B alone in the
        // list (count 1), sets isCanShow, and the next Update shows B.
        CurrentGameTask = null;
        GameTaskList.Remove(task);
        if (GameTaskList.Count > 0)
            isCanShow = true;
        UnionManager.Instance.SystemMessage.Route(finishTaskID);
    }
    void Update()
    {
        // Polled every frame, so a paused task is simply retried once IsPause becomes false.
        if (isCanShow && GameTaskList.Count > 0)
        {
            Execute();
        }
    }
    /// <summary>
    /// 判断是否有引导或者战斗中，如果是仍不能弹出
    /// </summary>
    private bool IsPause()
    {
        // 战斗中
        return Global.locked
               // 镜头切换中
               || Global.camera != null && Global.camera.focusing
               // 幸运玩法中
               || Wheel.playing || BetGuide.inGuide;
    }
    private void Execute()
    {
        if (IsPause())
        {
            return;
        }
        // The flag is cleared before loading so later frames don't reload the reward panel; the
        // task itself is passed to the panel as its init data.
        isCanShow = false;
        CurrentGameTask = GameTaskList[0];
        GetInstance().Load(UnionUIName.UnionGetFoodReward, CurrentGameTask);
    }

    void OnDestory()
    {
        UnionManager.Instance.UnionLog.Message(UnionLogType.UnionUIManager, "UnionUIManager Destory");
    }

}
