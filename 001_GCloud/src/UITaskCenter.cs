/********************************************************************
	created:	2018/06/7
	file base:	UITaskCenter
	purpose:	任务中心
*********************************************************************/

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using XLua;

/// <summary>
/// Task center window with up to four tabs. Tab content panels and red points are found by child
/// name at init. Red points follow ActivityModule notices, and a voice clip plays the first time
/// each tab is selected during an opening.
/// </summary>
[Hotfix]
public class UITaskCenter : UIWin
{
    public enum TabType
    {
        Task,
        Sign,
        Invite,
        Recall,
    }

    /// <summary>
    /// hasPlay marks that the clip has already played. SetupAudioInfo replaces every entry on each
    /// open, which resets it.
    /// </summary>
    private class AudioInfo
    {
        public string name;
        public bool hasPlay;
        public AudioInfo(string audioName)
        {
            name = audioName;
            hasPlay = false;
        }
    }

    private GameObject              _loadingParentGO;
    private TabGroup                _tabGroup;
    private GameObject              _RecallTabGO;

    /// <summary>
    /// OnTabChange compares the TabGroup index with each enum's int value, so the tab order must
    /// match the enum order: Task 0, Sign 1, Invite 2, Recall 3.
    /// </summary>
    private Dictionary<TabType, GameObject> _contentDict = new Dictionary<TabType, GameObject>();

    /// <summary>
    /// The keys are activity names. They serve both for ActivityModule lookups and as the argument
    /// of the red point refresh event.
    /// </summary>
    private Dictionary<string, GameObject> _redPointDict = new Dictionary<string, GameObject>();
    private Dictionary<TabType, AudioInfo> _audioInfoDict = new Dictionary<TabType, AudioInfo>();

    protected override void OnInit()
    {
        base.OnInit();
        InitUI(_transform.Find("Container"));
        var loading = UnityEngine.Object.Instantiate(Global.assets.loadingPrefab) as GameObject;
        // This needs a child named LoadingAnchor to have been found in InitUI; otherwise
        // _loadingParentGO is null here.
        loading.transform.SetParent(_loadingParentGO.transform, false);
    }

    private void InitUI(Transform containerTrans)
    {
        for (int i = 0, imax = containerTrans.childCount; i < imax; i++)
        {
            Transform child = containerTrans.GetChild(i);

            // Children are matched by name, and any name not listed is ignored.
            switch (child.name)
            {
                case "Close":
                    child.GetComponent<Button>().onClick.AddListener(OnCloseButtonClick);
                    GuideMgr.Instance.SetTarget("TaskCenterCloseBtn", child, Vector2.one * 1.5f);
                    break;
                case "TabGroup":
                    InitTabUI(child);
                    break;
                case "Content":
                    InitContentUI(child);
                    break;
                case "LoadingAnchor":
                    _loadingParentGO = child.gameObject;
                    break;
            }
        }
    }

    private void InitTabUI(Transform tabTrans)
    {
        _tabGroup = tabTrans.GetComponent<TabGroup>();
        _tabGroup.onChanged = OnTabChange;

        for (int i = 0, imax = tabTrans.childCount; i < imax; i++)
        {
            var child = tabTrans.GetChild(i);

            switch (child.name)
            {
                case "Task":
                    // Dictionary.Add throws if two tab children share one of these names.
                    _redPointDict.Add("dailyTask", child.Find("RedPoint").gameObject);
                    break;
                case "Sign":
                    _redPointDict.Add("CumuReward", child.Find("RedPoint").gameObject);
                    break;
                case "Invite":
                    _redPointDict.Add("invite", child.Find("RedPoint").gameObject);
                    break;
                case "Recall":
                    // The Recall tab object is kept so SetupTab can hide it when there is no
                    // callBack activity.
                    _RecallTabGO = child.gameObject;
                    _redPointDict.Add("callBack", child.Find("RedPoint").gameObject);
                    break;
            }
        }
    }

    private void InitContentUI(Transform contentTrans)
    {
        for (int i = 0, imax = contentTrans.childCount; i < imax; i++)
        {
            var child = contentTrans.GetChild(i);

            switch (child.name)
            {
                case "Task":
                    _contentDict.Add(TabType.Task, child.gameObject);
                    break;
                case "Sign":
                    _contentDict.Add(TabType.Sign, child.gameObject);
                    break;
                case "Invite":
                    _contentDict.Add(TabType.Invite, child.gameObject);
                    break;
                case "Recall":
                    _contentDict.Add(TabType.Recall, child.gameObject);
                    break;
                default:
                    break;
            }
        }
    }

    private void OnTabChange(int index)
    {
        foreach (KeyValuePair<TabType, GameObject> kvp in _contentDict)
        {
            var tabIndex = kvp.Key;
            // Only the content whose enum value equals the index stays active. For example, index
            // 1 shows Sign and hides the rest, and -1 hides them all.
            kvp.Value.SetActive(index == (int)tabIndex);
            if (index != (int)tabIndex)
                continue;

            // During this guide the clip is skipped without setting hasPlay, so it can still play
            // on a later selection.
            if (GuideMgr.Instance.IsGuideingById(GuideID.NoviceMainTask)) // 新手引导暂时不播放音频
                continue;

            // Recall has no entry in SetupAudioInfo, so it never plays audio.
            if(!_audioInfoDict.ContainsKey(tabIndex))
                continue;

            if (_audioInfoDict[tabIndex].hasPlay)
                continue;

            _audioInfoDict[tabIndex].hasPlay = true;
            GuideAudioPlayer.Instance.PlayActAudio(_audioInfoDict[tabIndex].name, 0f);
        }
    }
    protected override void OnMsgInit()
    {
        base.OnMsgInit();
        // The event argument is the activity name that SetRedPoint casts to a string. The listener
        // is removed in OnMsgRemove.
        EventCenter.AddListener("RefreshTaskCenterRedPoint", SetRedPoint);
    }
    protected override void OnMsgRemove()
    {
        base.OnMsgRemove();
        EventCenter.RemoveListener("RefreshTaskCenterRedPoint", SetRedPoint);
    }
    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        SetupTab();
        SetupRedPoint();
        // The audio table is rebuilt before the selection below, which is what OnTabChange reads.
        SetupAudioInfo();

        // A null parameter opens the Task tab. Any non-null parameter must be a
        // TaskCenterOpenParam, since `as` yields null for other types.
        TabType type = openParams == null ? TabType.Task : (TabType)(openParams as TaskCenterOpenParam).tabType;
        _tabGroup.SelectedIndex = (int)type;
    }

    private void SetupAudioInfo()
    {
        // These entries are recreated on every open, so each clip plays at most once per opening.
        _audioInfoDict[TabType.Task] = new AudioInfo("dailyTask.mp3");
        _audioInfoDict[TabType.Sign] = new AudioInfo("CumuReward.mp3");
        _audioInfoDict[TabType.Invite] = new AudioInfo("Invite.mp3");
    }

    private void SetupTab()
    {
        _RecallTabGO.SetActive(ActivityModule.instance.HaveActivity("callBack"));
    }

    private void SetupRedPoint()
    {
        foreach (var key in _redPointDict.Keys)
        {
            SetRedPoint(key);
        }
    }

    /// <summary>
    /// Names that are not keys are ignored. A red point mirrors the activity's notice flag and is
    /// hidden when the activity is absent.
    /// </summary>
    private void SetRedPoint(object obj)
    {
        string actName = (string)obj;
        if (_redPointDict.ContainsKey(actName)) 
        {
            if(ActivityModule.instance.HaveActivity(actName))
            {
                _redPointDict[actName].SetActive(ActivityModule.instance.GetActivityData(actName).notice);
            }
            else
            {
                _redPointDict[actName].SetActive(false);
            }
        }
    }
    protected override void OnClose()
    {
        base.OnClose();
        // An index of -1 matches no tab, so all content is hidden and the next OnOpen selection
        // counts as a change.
        _tabGroup.SelectedIndex = -1;
        EventCenter.Invoke("OnTaskCenterClose", null);
        // The main mission tips are hidden only while the main mission is not yet done.
        if (!DailyTaskModule.IsMainMissionDone())
        {
            MainMissionTips.Hide();
        }
    }

    private void OnCloseButtonClick()
    {
        Close(null);
    }
}
