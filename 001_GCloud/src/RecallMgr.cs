/*
 * Tracks the player's recall-friends state, drives the recall red point and sends recall requests
 * batch by batch. The properties read either the instance field recallData or the static
 * RecallFriendsData.data, and the red-point methods broadcast an "ActivitiesUpdate" event. A
 * recall drains two parallel queues one comma-separated batch at a time. Each batch first goes to
 * FriendsController for the platform share, and only inside that callback is the server ReCall
 * coroutine started and the next batch dequeued, so batches never overlap.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using LitJson;
using UnityEngine.Events;
public class RecallMgr : MonoSingleton<RecallMgr>
{
    /// <summary>
    /// Set back to true on awake and whenever ClearDataAndStatus runs.
    /// </summary>
    public bool needRequestData = true;
    public RecallFriendsData recallData;
    #region 获取召回好友的数据
    /// <summary>
    /// True only when recallData is set and at least one friend is still left to recall.
    /// </summary>
    public bool CanRecall
    {
        get
        {
            return (null != recallData && recallData.notRecallCount > 0);
        }
    }
    /// <summary>
    /// Reads the shared static data rather than recallData, so it reports whether the friend list
    /// has arrived whatever this instance holds.
    /// </summary>
    public bool IsRequested
    {
        get
        {
            return (null != RecallFriendsData.data && null != RecallFriendsData.data.friendList);
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        ClearDataAndStatus();
    }

    public override void ClearDataAndStatus()
    {
        base.ClearDataAndStatus();
        needRequestData = true;
    }
    #endregion
    #region 红点提示控制
    //是否显示红点
    public void SetRedPoint(bool redNotice, bool done = false)
    {
        // Broadcasts under the id "callBack"; listeners read the notice and done flags from the
        // hash.
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "callBack", "notice", redNotice, "done", done));
    }

    //是否显示红点
    public bool IsShowRedPoint()
    {
        if (null == RecallFriendsData.data)
            return false;
        if (null != RecallFriendsData.data.recallStageRewards)
        {
            // Expects recallStageRewards to hold at least three stages, since indexing past its
            // end throws.
            if (RecallFriendsData.data.recallStageRewards[0].canReward == 1 ||
                RecallFriendsData.data.recallStageRewards[1].canReward == 1 ||
                RecallFriendsData.data.recallStageRewards[2].canReward == 1)
                return true;
        }
        // Any pending entry in recallRewardsList lights the red point even when no stage reward is
        // claimable.
        if (null != RecallFriendsData.data.recallRewardsList && RecallFriendsData.data.recallRewardsList.Count > 0)
            return true;
        return false;
    }

    //领取了体力之后
    public void OnEnergyLack()
    {
        //打开过一次召回界面之后不再显示
        if (RecallFriendsData.HasOpened)
            return;
        if (null == RecallFriendsData.data || null == RecallFriendsData.data.recallStageRewards)
            return;
        // Lights the red point once, when a stage reward is claimable or isCall is still false;
        // setting HasOpened stops later calls from repeating it.
        if (RecallFriendsData.data.recallStageRewards[0].canReward == 1 ||
            RecallFriendsData.data.recallStageRewards[1].canReward == 1 ||
            RecallFriendsData.data.recallStageRewards[2].canReward == 1 ||
            !RecallFriendsData.data.isCall)
        {
            SetRedPoint(true);
            RecallFriendsData.HasOpened = true;
        }
    }
    #endregion

    #region 召回好友
    /// <summary>
    /// Routes every request through TencentRecall; both queues must hold the same number of batches
    /// in matching order, since each step dequeues one from each.
    /// </summary>
    public void RequestRecall(bool isSelectAll, Queue<string> uidQueue, Queue<string> fuidQueue, System.Action<bool, string> resultCallback)
    {
        TencentRecall(isSelectAll, uidQueue, fuidQueue, resultCallback);
    }

    private void TencentRecall(bool isSelectAll, Queue<string> uidQueue, Queue<string> fuidQueue, System.Action<bool, string> resultCallback)
    {
        // Dequeue throws InvalidOperationException on an empty queue, so each call needs at least
        // one batch in both queues.
        string[] uidArray = uidQueue.Dequeue().Split(',');
        string[] selectedFuidArray = fuidQueue.Dequeue().Split(',');
        // The loading indicator stays on until the platform share callback returns.
        Global.loadingActive = true;
        FriendsController.GetInstance().RecallFriend(
         new List<string>(selectedFuidArray),
         result =>
         {
             // Reports the share as type 11 to "report/share" before clearing the loading flag,
             // whatever the share result was.
             WWWForm form = new WWWForm();
             form.AddField("type", 11);
             HTTP.Submit("report/share", form);
             Global.loadingActive = false;
             // Rejoins the split uids with commas, so the batch "a,b" comes back as "a,b" and
             // requestNum counts 2.
             int requestNum = 0;
             string uids = string.Empty;
             ArrayList requestUids = new ArrayList();
             for (int i = 0; i < uidArray.Length; i++)
             {
                 if (uids.Length == 0)
                 {
                     uids = uidArray[i];
                 }
                 else
                 {
                     uids += "," + uidArray[i];
                 }
                 requestNum++;
             }
             if (requestNum > 0)
             {
                 for (int i = 0, length = uidArray.Length; i < length; i++)
                     requestUids.Add(uidArray[i]);
                 // The server recall for this batch starts only after the platform share has
                 // answered; isSelectAll is sent as 1 or 0.
                 CoroutineProxy.Start(recallData.ReCall(uids, isSelectAll ? 1 : 0, resultCallback, null));
             }
             //这边保证发送数据请求的发送分享请求保持一致性
             if (uidQueue.Count > 0)
                 TencentRecall(isSelectAll, uidQueue, fuidQueue, resultCallback);
         });

    }

    /// <summary>
    /// Same batch loop as TencentRecall, but the server recall and the next batch run only if the
    /// share result parsed as JSON and result.To is set, so a failed share stops all remaining
    /// batches.
    /// </summary>
    private void FacebookRecall(bool isSelectAll, Queue<string> uidQueue, Queue<string> fuidQueue, System.Action<bool, string> resultCallback)
    {
        string[] uidArray = uidQueue.Dequeue().Split(',');
        string[] selectedFuidArray = fuidQueue.Dequeue().Split(',');
        Global.loadingActive = true;
        FriendsController.GetInstance().RecallFriend(
         new List<string>(selectedFuidArray),
         result =>
         {
             Global.loadingActive = false;
             JsonData jd = null;
             int requestNum = 0;

             // An empty result or a parse error leaves jd null; the exception is logged, not
             // rethrown.
             if (!string.IsNullOrEmpty(result.Result))
             {
                 try
                 {
                     jd = JsonMapper.ToObject(result.Result);
                 }
                 catch (Exception e)
                 {
                     Debug.LogError(e.StackTrace);
                     Debug.LogError("Facebook recall result error:" + result);
                 }
             }

             if (null != jd && null != result.To)
             {
                 string uids = string.Empty;
                 ArrayList requestUids = new ArrayList();

                 for (int i = 0; i < uidArray.Length; i++)
                 {
                     if (uids.Length == 0)
                     {
                         uids = uidArray[i];
                     }
                     else
                     {
                         uids += "," + uidArray[i];
                     }
                     requestNum++;
                 }
                 if (requestNum > 0)
                 {
                     for (int i = 0, length = uidArray.Length; i < length; i++)
                         requestUids.Add(uidArray[i]);
                     CoroutineProxy.Start(recallData.ReCall(uids, (isSelectAll ? 1 : 0), resultCallback, null));
                 }
                 if (uidQueue.Count > 0)
                     FacebookRecall(isSelectAll, uidQueue, fuidQueue, resultCallback);
             }
         });

    }

    /// <summary>
    /// Skips the platform share and sends the head batch straight to ReCall; it neither dequeues
    /// fuidQueue nor recurses, so later batches stay queued.
    /// </summary>
    private void EditorRecall(bool isSelectAll, Queue<string> uidQueue, Queue<string> fuidQueue, System.Action<bool, string> resultCallback)
    {
        string[] uidArray = uidQueue.Dequeue().Split(',');
        string uids = string.Empty;
        for (int i = 0, length = uidArray.Length; i < length; i++)
        {
            if (i == 0)
            {
                uids = uidArray[i];
            }
            else
            {
                uids += "," + uidArray[i];
            }
        }
        CoroutineProxy.Start(recallData.ReCall(uids, (isSelectAll ? 1 : 0), resultCallback, null));
    }
    #endregion
}
