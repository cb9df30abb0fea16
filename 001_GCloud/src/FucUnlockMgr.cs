/*
 * Tracks which game functions are unlocked and unlocks them one at a time in list order. InitData
 * downloads the JSON config, sets each entry's state from a bit mask and picks the first locked
 * entry as current. The end of the newbie guide starts a reusable guide task, and star changes
 * trigger icon updates. A button click either plays the unlock animation or opens the lock window.
 * UnlockCurFuc reports the current id to the server, and on success it refreshes the activity
 * button and advances to the next entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LitJson;

public class FucUnlockMgr : MonoSingleton<FucUnlockMgr> {
    private JsonData unlockConfig;    // 配置文件
    public FucUnlockData curUnlockData; // 当前解锁项
    private static int curUnlockIndex; // 当前解锁项
    public List<FucUnlockData> unlockDataList;
    public Dictionary<string, FucUnlockData> unlockDataDic;// key为id
    private GameTask _guideTask;
    public bool IsGuiding; // 是否正在播放引导动画(排他唯一)
    public bool IsClickUnlockIcon; // 是否按过功能解锁按钮
    public bool IsRequestSucess; // 是否请求后台解锁协议成功 
    public FucUnlockMgr() {
        unlockDataList = new List<FucUnlockData>();
        unlockDataDic = new Dictionary<string, FucUnlockData>();
    }
    /// <summary>
    /// Dictionary.Add throws ArgumentException on a repeated id, so ids in the config must be
    /// unique.
    /// </summary>
    private void ListToDic() {
        for (int i = 0; i < unlockDataList.Count; i++) {
            unlockDataDic.Add(unlockDataList[i].id, unlockDataList[i]);
        }
    }
    protected override void OnAwake() {
        base.OnAwake();
        // Both handlers are removed again in OnDestroy.
        EventCenter.AddListener("NewbieGuideFinish", ActiveGuide);
        EventCenter.AddListener("StarChanged", StarChange);
    }

    protected override void OnDestroy () {
        base.OnDestroy ();
        EventCenter.RemoveListener ("NewbieGuideFinish", ActiveGuide);
        EventCenter.RemoveListener ("StarChanged", StarChange);
    }

    /// <summary>
    /// The order matters: the config must be downloaded before it is parsed, and parsing must fill
    /// the list before the current entry is chosen.
    /// </summary>
    public IEnumerator InitData (int bit2) {
        yield return DownLoadUnlockConfig ();
        ParseFucUnlockConfig (unlockConfig, bit2);
        SetCurLockData ();
    }
    /// <summary>
    /// Picks the first locked entry in list order. If every entry is unlocked, curUnlockData and
    /// curUnlockIndex keep their earlier values.
    /// </summary>
    private void SetCurLockData () {
        for (int i = 0; i < unlockDataList.Count; i++) {
            if (!unlockDataList[i].isUnlock) {
                curUnlockData = unlockDataList[i];
                curUnlockIndex = i;
                break;
            }
        }
    }
    IEnumerator DownLoadUnlockConfig() {
        string url = string.Format("{0}config/{1}", Global.CdnUrl, Global.userData.functionUnlockConfig);
        var cacheFile = new CacheFile();
        yield return cacheFile.Request("FunctionUnlock.json", Global.userData.functionUnlockConfig, url);
        // If reading Data throws, the error is logged and unlockConfig keeps its earlier value,
        // which is null on a first run.
        try {
            unlockConfig = cacheFile.Data;
        } catch (Exception ex) {
            Debug.LogError(ex.Message + "\n" + ex.StackTrace);
        }
        yield return null;
    }
    private void ParseFucUnlockConfig(JsonData json, int bit2) {
        JsonData[] jsonArr = JsonUtils.GetArray(json, "ary");
        foreach (JsonData childJd in jsonArr) {
            FucUnlockData data = new FucUnlockData(childJd);
            // The config index is 1-based and maps to bit index-1. For example, bit2 = 5 (binary
            // 101) unlocks index 1 and index 3 and leaves index 2 locked.
            data.isUnlock = (GetBitValue (bit2, data.index-1) == 1) ? true : false;
            unlockDataList.Add(data);
        }
        ListToDic ();
    }
    private int GetBitValue(int input, int index) {
        return ((input >> index) & 1);
    }
    public bool AllUnlock() {
        for (int i = 0; i < unlockDataList.Count; i++) {
            if (!unlockDataList[i].isUnlock) return false;
        }
        return true;
    }
    public FucUnlockData GetUnlockDataById(string id) {
        if (unlockDataDic.ContainsKey(id)) return unlockDataDic[id];
        return null;
    }
    public bool IsActOpen(string id, bool needShowLockUI = false) {
        // An unknown id counts as locked. When asked, the lock window opens with the id as its
        // parameter.
        bool ret = unlockDataDic.ContainsKey(id) && unlockDataDic[id].isUnlock;
        if (!ret) {
            if (needShowLockUI) {
                StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIFucUnlock, null, id));
            }
        }
        return ret;
    }
    /// <summary>
    /// Returns false when there is no current entry. Otherwise it compares the stars with the
    /// entry's requirement: 30 stars meet a star value of 30, but 29 do not.
    /// </summary>
    public bool IsCanUnlock() {
        if (curUnlockData == null) return false;
        return (Global.userData.stars >= curUnlockData.star) ? true : false;
    }

    /// <summary>
    /// Serves as the guide task's condition. It holds back the pet entry while the super wheel is
    /// showing.
    /// </summary>
    private bool ShowGuideCondition() {
        return curUnlockData != null && IsCanUnlock() && Global.camera.status == CameraStatus.Play && !Global.busy && !PetUnlockOnSuperWheel ();
    }

    /// <summary>
    /// Signals an icon refresh only while something is still locked.
    /// </summary>
    void StarChange(object obj) {
        if (!AllUnlock()) {
            EventCenter.Invoke("UnlockIconUpdate", null);
        }
    }

    /// <summary>
    /// Completes the guide, then invokes the same task again while locked entries remain, so the
    /// guide can return for the next entry.
    /// </summary>
    public void GuideTaskFinish () {
        if (_guideTask != null) {
            IsGuiding = false;
            _guideTask.Complete();
            if (!AllUnlock ()) _guideTask.Invoke();
        }
    }

    public void ActiveGuide (object obj = null) {
        // The task is created once and reused, so later calls and GuideTaskFinish invoke the same
        // task with the same condition.
        _guideTask = _guideTask ?? new GameTask (() => {
            IsGuiding = true;
            EventCenter.Invoke ("UnlockIconUpdate", null);
            GuideMgr.Instance.ActiveGuide (GuideID.FucUnlock, null);
        }, -10, ShowGuideCondition);
        _guideTask.Invoke ();
    }

    public void GameStartActiveGuide () {
        if (!AllUnlock()) ActiveGuide ();
    }

    public void NextUnlockGuide () {

    }

    /// <summary>
    /// curUnlockData must be non-null here, because its id is posted before the request is sent.
    /// </summary>
    public IEnumerator ReportFucId () {
        var data = new WWWForm ();
        data.AddField ("id", curUnlockData.id);
        IsRequestSucess = false;
        var http = HTTP.Submit ("funcUnlock/set", data);
        // The loading indicator covers only the wait for the response.
        Global.loadingActive = true;
        yield return http;
        Global.loadingActive = false;
        JsonData jsonData = http.GetJsonData ();
        // A non-zero result code counts as a failure. isUnlock is then left unchanged and
        // IsRequestSucess stays false.
        if (JsonUtils.GetRequestRet (jsonData) != 0) NetUtils.BadNetwork ();
        else {
            IsRequestSucess = true;
            // SetCurLockData and UpdateCurLockData keep curUnlockData equal to this list entry, so
            // both change. Position and order come from the response.
            unlockDataList[curUnlockIndex].isUnlock = true;
            curUnlockData.position = (ActivityType)JsonUtils.GetInt (jsonData, "position", 0);
            curUnlockData.order = JsonUtils.GetInt (jsonData, "order", 0);
            var reward = MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForIncrement (JsonUtils.GetJson (jsonData, "unlockMsg"));
            reward.ModifyDirectly ();
        }
    }
    public bool PetUnlockOnSuperWheel () {
        return Wheel.OnSuperWheel && IsCanUnlock () && curUnlockData.id.Equals ("pet");
    }
    public IEnumerator OnUnlockBtnClick () {
        // There are three outcomes. The pet entry on the super wheel only shows a two-second tip,
        // and an unlockable entry plays the unlock animation. Otherwise the lock window opens and
        // the guide task is finished.
        if (PetUnlockOnSuperWheel ()) {
            TopTip.Show (Language.GetText ("FucUnlock.petunlockonsuperwheel"), 2f, null);
            yield break;
        }
        if (IsCanUnlock ()) {
            yield return UIFucUnlockAni.Show (null);
        } else {
            yield return MonoSingleton<UIManager>.Instance.OpenWin (WinID.UIFucUnlock, null, null);
            GuideTaskFinish ();
        }
    }

    public IEnumerator UnlockCurFuc () {
        // The button refresh reads curUnlockData, so it must run before UpdateCurLockData moves
        // on. A failed request leaves everything unchanged.
        yield return ReportFucId ();
        if (IsRequestSucess) {
            yield return ActivityCenter.mInstance.RefreshUnlockBtn (curUnlockData);
            UpdateCurLockData ();
        }
    }

    /// <summary>
    /// Takes the entry right after the current one without checking its isUnlock. For example, with
    /// 3 entries at index 2, curUnlockData becomes null and the index stays at 2.
    /// </summary>
    void UpdateCurLockData () {
        int nextIndex = curUnlockIndex + 1;
        if (nextIndex < unlockDataList.Count) {
            curUnlockIndex = nextIndex;
            curUnlockData = unlockDataList[curUnlockIndex];
        } else {
            curUnlockData = null;
        }
        EventCenter.Invoke ("UnlockIconUpdate", null);
    }
}
