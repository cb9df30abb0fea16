/*
 * Keeps the message-center and mail state for the session and exchanges it with the server.
 * RequestData fetches both lists and uses IsRequestingData so only one fetch runs at a time.
 * ShowAuto calls it in auto mode and, if messages arrived and hasEverShow is false, loads the
 * window and hands the open to a task gated by AutoShowCondition. ShowByClick starts loading and
 * an optional fetch without waiting, then opens the window. OnWinClose sends the queued read-mail
 * ids and completes the auto task; the remaining coroutines post reward claims and reports.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;

public class MessageCenterMgr : MonoSingleton<MessageCenterMgr>
{    
    public bool hasEverShow;

    public List<MessageData> messageDataList;       // msg center new item log
    public int systemRewardCount;                    // System msg count
    
    public List<MailData> mailDataList;              // mail log
    public int canHandleMailCount;                   // user readed

    /// <summary>
    /// ReportMailStatus empties this queue before its request is sent, so ids from a failed report
    /// are not sent again.
    /// </summary>
    public Queue<int> readMailIdQueue = new Queue<int>();       // need reporting queue

    private GameTask _autoShowTask = null;
    private bool _messageNoticeVisible = false;
    private bool _mailNoticeVisible = false;

    /// <summary>
    /// Write-only: a value is stored and UpdateNoticeNum raised only when it differs from the
    /// current flag, so setting the same value twice raises nothing.
    /// </summary>
    public bool MessageNoticeVisible
    {
        set
        {
            if (value == _messageNoticeVisible) return;
            _messageNoticeVisible = value;
            EventCenter.Invoke("UpdateNoticeNum", null);
        }
    }

    /// <summary>
    /// Same change-only rule as MessageNoticeVisible.
    /// </summary>
    public bool MailNoticeVisible
    {
        set
        {
            if (value == _mailNoticeVisible) return;
            _mailNoticeVisible = value;
            EventCenter.Invoke("UpdateNoticeNum", null);
        }
    }

    private bool mIsRequestingData = false;
    /// <summary>
    /// Private setter: only RequestData and ClearDataAndStatus change it, and it serialises
    /// fetches.
    /// </summary>
    public bool IsRequestingData
    {
        get { return mIsRequestingData; }
        private set { mIsRequestingData = value; }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        ClearDataAndStatus();
        EventCenter.AddListener("OnlineLoss", OnLoss);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventCenter.RemoveListener("OnlineLoss", OnLoss);
    }

    /// <summary>
    /// Both lists end as null, not empty, so null checks elsewhere see no data until the next
    /// successful fetch. The notice flags are reset through their fields, so no UpdateNoticeNum
    /// event is raised here.
    /// </summary>
    public override void ClearDataAndStatus()
    {
        base.ClearDataAndStatus();
        if (messageDataList != null)
        {
            messageDataList.Clear();
            messageDataList = null;
        }
        if (mailDataList != null)
        {
            mailDataList.Clear();
            mailDataList = null;
        }
        _autoShowTask = null;
        hasEverShow = false;
        IsRequestingData = false;

        systemRewardCount = 0;
        canHandleMailCount = 0;
        _messageNoticeVisible = false;
        _mailNoticeVisible = false;
    }

    /// <summary>
    /// Each setter raises UpdateNoticeNum only if its flag was false, so one loss fires zero, one
    /// or two events.
    /// </summary>
    private void OnLoss(object args)
    {
        MessageNoticeVisible = true;
        MailNoticeVisible = true;
    }

    /** Show auto Part **/

    public IEnumerator ShowAuto()
    {
        yield return RequestData(true);

        // Checked after the fetch: a null or empty messageDataList, or an earlier show, skips the
        // automatic open.
        if (!hasEverShow && messageDataList != null && messageDataList.Count > 0)
        {
            yield return MonoSingleton<UIManager>.Instance.LoadWinResources(WinID.UIMessageCenter);
            // An existing task is reused, so repeated ShowAuto calls invoke the same task instead
            // of building another.
            _autoShowTask = _autoShowTask ?? new GameTask(
                () => StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIMessageCenter)),
                100,
                AutoShowCondition
            );
            _autoShowTask.Invoke();
        }
    }

    private bool AutoShowCondition()
    {
        return Global.camera.isPlayOrIsland && !Global.busy;
    }
    
    /** Show By Click Part **/

    public IEnumerator ShowByClick(bool needRequestData)
    {
        // Neither the resource load nor the fetch is awaited, so the window opens while they run;
        // with needRequestData false it uses whatever lists an earlier fetch left.
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.LoadWinResources(WinID.UIMessageCenter));
        if (needRequestData) //没有强制请求的情况下优先使用预加载中的数据
        {
            CoroutineProxy.Start(RequestData(false));
        }
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIMessageCenter);
    }

    /** Handle Show Return Part **/

    public void OnWinClose()
    {
        // mail report
        StartCoroutine(ReportMailStatus());

        // Only ShowAuto sets this field and ClearDataAndStatus nulls it, so after a click-only
        // open just the mail report runs.
        if (_autoShowTask != null)
        {
            _autoShowTask.Complete();
        }
    }

    /** Common Part **/

    IEnumerator RequestData(bool auto)
    {
        while (IsRequestingData) yield return null;
        IsRequestingData = true;

        WWWForm form = new WWWForm();
        // Manual fetches send an empty form; only auto fetches add the type field.
        if (auto)
        {
            form.AddField("type", "auto");
        }
        var operation = HTTP.Submit("msgcenter/get/", form);
        yield return operation;

        // The result is applied before the flag is cleared, so a waiting fetch cannot start until
        // both lists have been replaced.
        OnRequestDataResult(auto, operation.GetJsonData());
        IsRequestingData = false;
    }

    void OnRequestDataResult(bool auto, JsonData json)
    {
        // A null response or non-zero ret leaves both lists and their contents as they were.
        if (null == json) return;
        if (JsonUtils.GetRequestRet(json) != 0) return;

        // Every successful response replaces the list with a new empty one before any parsing.
        messageDataList = new List<MessageData>();
        JsonData tmpData = JsonUtils.GetJson(json, "data");
        if (tmpData != null && tmpData.IsArray && tmpData.Count > 0)
        {
            // In auto mode parsing happens only while hasEverShow is false; manual requests always
            // parse.
            if (auto)
            {
                if (!hasEverShow)
                {
                    MessageData.ParseData(tmpData);
                }
            }
            else
            {
                MessageData.ParseData(tmpData);
            }
        }

        mailDataList = new List<MailData>();
        JsonData tmpMailData = JsonUtils.GetJson(json, "mail");
        if (tmpMailData != null && tmpMailData.IsArray && tmpMailData.Count > 0)
        {
            if (auto)
            {
                if (!hasEverShow)
                {
                    MailData.ParseData(tmpMailData);
                }
            }
            else
            {
                MailData.ParseData(tmpMailData);
            }
        }
    }

    IEnumerator ReportMailStatus()
    {
        if (readMailIdQueue.Count > 0)
        {
            // Example: a queue holding 12, 7, 30 yields "12,7,30"; a comma is added only while
            // items remain, so there is no trailing comma.
            string fid = string.Empty;
            while (readMailIdQueue.Count > 0)
            {
                fid += readMailIdQueue.Dequeue().ToString();
                if (readMailIdQueue.Count > 0)
                {
                    fid += ",";
                }
            }
            //record
            WWWForm form = new WWWForm();
            form.AddField("msgid", fid);
            HTTPOperation op = HTTP.Submit("msgcenter/changeStatus", form);
            yield return op;
            JsonData result = op.GetJsonData();                 // null will be a time out
            int recode = JsonUtils.GetRequestRet(result);       // -1 will be a time out
            // A failure is only logged; the dequeued ids are not put back in the queue.
            if (recode != 0)
            {
                Debug.LogError("Set mail status errer:" + recode);
            }
        }
    }

    public IEnumerator Ask(int id, Action callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        // loadingActive is cleared after the response whichever way the result goes.
        Global.loadingActive = true;
        HTTPOperation operation = HTTP.Submit("msgcenter/report", form);
        yield return operation;

        JsonData json = operation.GetJsonData();
        Global.loadingActive = false;
        if (JsonUtils.GetRequestRet(json) == 0)
        {
            // Decremented only on success, with no lower bound.
            systemRewardCount = systemRewardCount - 1;
            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            NetUtils.BadNetwork();
        }
    }

    public void ReportClickWanted(string wantedType)
    {
        // The request is submitted without being awaited and its result is not checked.
        WWWForm form = new WWWForm();
        form.AddField("type", "tongji");
        form.AddField("subType", "tongji_" + wantedType);
        HTTP.Submit("report/unity/", form);
    }

    public void ReportOpenBuyWanted()
    {
        WWWForm form = new WWWForm();
        form.AddField("type", "tongji");
        HTTP.Submit("report/unity/", form);
    }

    public IEnumerator GetInviteReward(string uid, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("fuid", uid);
        // The form is passed by ref to the helper so it can add fields before submitting.
        TencentRewardHelper.Report(ref form);
        Global.loadingActive = true;
        HTTPOperation operation = HTTP.Submit("userinvite/eachReward/", form);
        yield return operation;

        JsonData json = operation.GetJsonData();
        Global.loadingActive = false;
        if (JsonUtils.GetRequestRet(json) == 0)
        {
            // The callback runs before the reward display and events. On failure it is never
            // called, unlike GetReward.
            callback(true);
            MonoSingleton<RewardMgr>.Instance.ShowRewardForTotalValue(json);
            EventCenter.Invoke("UpdateNoticeNum", null);
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "friendComing"));     // 每日任务 - 欢迎归来；发放奖励邀请统计
        }
        else
        {
            NetUtils.BadNetwork();
        }
    }

    public IEnumerator GetReward(string id, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        TencentRewardHelper.Report(ref form);
        Global.loadingActive = true;
        HTTPOperation operation = HTTP.Submit("msgcenter/reward", form);
        yield return operation;

        JsonData json = operation.GetJsonData();
        Global.loadingActive = false;
        int recode = JsonUtils.GetRequestRet(json);
        // Success needs both ret 0 and a data key; ret 0 without data is treated as a failure with
        // code 0.
        if (recode == 0 && json.Keys.Contains("data"))
        {
            callback(true);
            MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(json["data"])
                .MultipleWithBox(string.Empty, "box3")
                .Display();
            EventCenter.Invoke("UpdateNoticeNum", null);
        }
        else
        {
            // Codes -2 and -1 get their own log lines; every failure path then shows the
            // bad-network notice and reports false.
            switch (recode)
            {
                case -2:
                    Debug.LogError("消息中心，已经领过了,服务器错误:" + -2);
                    break;
                case -1:
                    Debug.LogError("消息中心，没有数据:" + -1);
                    break;
                default:
                    Debug.LogError("消息中心，未知原因:" + recode);
                    break;
            }
            NetUtils.BadNetwork();
            callback(false);
        }
    }
}
