/*
 * Keeps the online reward box state in one shared instance: SetData loads it from server JSON,
 * GetReward posts a claim and passes the reply to UpdateBoxTime, and OnGuideFinish applies fresh
 * data once the guide ends. A claim needs both IsCanGetBox and _isOpenBox. SetData and
 * UpdateBoxTime hide the box with the same three-part test.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;

public class OnlineBoxData
{
    private static OnlineBoxData _mInstance;

    private int _done;
    private int _step;
    private int _maxStep;

    private int _boxDownTime;

    private DataCDTime _mDataCDtime;

    bool _isOpenBox;

    bool m_IsShow;

    public static OnlineBoxData Instance
    {
        get
        {
            // Created on first access and never reset.
            return _mInstance ?? (_mInstance = new OnlineBoxData());
        }
    }

    public int RemaineTime
    {
        get
        {
            return _mDataCDtime.RemainTime;
        }
    }

    public bool IsShow
    {
        get
        {
            return m_IsShow;
        }

        private set
        {
            m_IsShow = value;
        }
    }

    /// <summary>
    /// 用于显示是否可以点击的
    /// </summary>
    public bool IsCanGetBox
    {
        get
        {
            if (_mDataCDtime == null)
            {
                return false;
            }

            // 引导未完成
            if (Global.userData.guide != 0)
            {
                return false;
            }

            // Example: step 2, maxStep 3 and a countdown at 0 gives true; step 4 with maxStep 3
            // gives false whatever the timer.
            return _step <= _maxStep && _mDataCDtime.RemainTime <= 0;
        }
    }

    private OnlineBoxData()
    {
        _mDataCDtime = new DataCDTime();
        IsShow = false;
    }

    public void SetData(JsonData json)
    {
        _done = JsonUtils.GetInt(json, "done", 0);
        _step = JsonUtils.GetInt(json, "step", 0);
        _maxStep = JsonUtils.GetInt(json, "maxStep", 0);
        _boxDownTime = JsonUtils.GetInt(json, "boxDownTime", 0);

        //新手期没有CD时间
        if (Global.userData.guide == 0)
        {
            // While the guide value is non-zero the timer keeps its previous value, and
            // IsCanGetBox stays false through the guide check.
            this._mDataCDtime = new DataCDTime
            {
                RemainTime = _boxDownTime

            };
        }

        //// 如果没发礼包,或者当前是冷却中,隐藏宝箱
        IsShow = !((_step >= _maxStep && this._mDataCDtime.RemainTime == 0) || _boxDownTime < 0 || _done == 1);

        _isOpenBox = Global.userData.guide == 0;
    }

    /// <summary>
    /// 引导完成后打开宝箱时间
    /// </summary>
    public void OnGuideFinish(JsonData data)
    {
        _isOpenBox = true;
        UpdateBoxTime(data, true);
    }

    public IEnumerator GetReward()
    {
        yield return null;

        if (!IsCanGetBox || !_isOpenBox)
        {
            TopTip.Show(Language.GetText("UI.OnlineBox.tips"));
            yield break;
        }

        Global.activityVisible = false;

        var wwwForm = new UnityEngine.WWWForm();
        wwwForm.AddField("id", "box");
        wwwForm.AddField("step", _step);

        Global.loadingActive = true;

        // The callback clears the loading flag in both branches; Global.locked is cleared only on
        // failure.
        HTTP.Submit("action/reward/", wwwForm, delegate (JsonData json)
        {
            if (JsonUtils.GetRequestRet(json) == 0)
            {
                UpdateBoxTime(json);

                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "boxReward"));
            }
            else
            {
                NetUtils.BadNetwork();
                Global.locked = false;
            }
            Global.loadingActive = false;
        });

    }

    private void UpdateBoxTime(JsonData json, bool isInit = false)
    {
        _done = JsonUtils.GetInt(json, "done", 0);
        _step = JsonUtils.GetInt(json, "step", 0);
        _boxDownTime = JsonUtils.GetInt(json, "boxDownTime", 0);
        _maxStep = JsonUtils.GetInt(json, "maxStep", 0);
        bool overMid = JsonUtils.GetBool(json, "overMidnight", false);

        // A negative boxDownTime leaves the previous timer in place and hides the box further
        // down.
        if (_boxDownTime >= 0)
        {
            this._mDataCDtime = new DataCDTime
            {
                RemainTime = _boxDownTime
            };
        }

        // The guide-finish path stops here, refreshing timers without a reward, tip or hide event.
        if (isInit) return;

        JsonData reward = JsonUtils.GetJson(json, "reward");
        // After midnight the reward is shown only if done is 1; otherwise, or with no reward
        // object, a tip is shown instead.
        if ((!overMid || (overMid && this._done == 1)) && reward != null)
        {
            MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForIncrement(reward)
                .MultipleWithBox(string.Empty, "box3").Display();
        }
        else
        {
            TopTip.Show(Language.GetText("UI.OnlineBox.tips1"));
        }

        if ((_step >= _maxStep && this._mDataCDtime.RemainTime == 0) ||
            _boxDownTime < 0 || _done == 1)
        {
            Hashtable ht = Utils.Hash("id", "box",
                "show", false,
                "notice", false);
            EventCenter.Invoke("ActivitiesUpdate", ht);
        }
    }
}
