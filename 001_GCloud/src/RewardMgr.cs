/*
 * Singleton that turns reward data into RewardObject display parameters and shows them in the
 * UIDisplayReward window one at a time. DisplayReward waits for any delay, then opens the window
 * if it is not already showing, or otherwise queues the parameters. GetNextDisplayRewardParams
 * hands out queued parameters in arrival order.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RewardMgr : MonoSingleton<RewardMgr>
{
    private Queue<RewardObject> _rewardDisplayQueue = new Queue<RewardObject>();

    public RewardObject GetDisplayParamsForTotalValue(JsonData json)
    {
        // The boolean is the only difference from the increment variant: true here, false there.
        return new RewardObject(json, true);
    }

    public void ShowRewardForTotalValue(JsonData json)
    {
        DisplayReward(GetDisplayParamsForTotalValue(json));
    }

    public RewardObject GetDisplayParamsForIncrement(JsonData json)
    {
        return new RewardObject(json, false);
    }

    public void ShowRewardForIncrement(JsonData json)
    {
        DisplayReward(GetDisplayParamsForIncrement(json));
    }

    public RewardObject GetDisplayParamsForDiamond(int diamond)
    {
        return new RewardObject("diamond", (long)diamond);
    }

    public RewardObject GetDisplayParamsForVip(int vipDays)
    {
        return new RewardObject("vip", (long)vipDays);
    }

    public void DisplayReward(RewardObject displayParams)
    {
        // When there is nothing to show, the parameters are marked complete and no window opens.
        if (!displayParams.HasRewardToDisplay())
        {
            Debug.LogError("Reward display params has no reward to display !");
            displayParams.isComplete = true;
            return;
        }

        StartCoroutine(DisplayRewardCoroutine(displayParams));
    }

    private IEnumerator DisplayRewardCoroutine(RewardObject displayParams)
    {
        if (displayParams.delay > 0)
        {
            yield return new WaitForSeconds(displayParams.delay);
        }

        // The showing check happens after the delay, so the window's state at that moment decides
        // between opening and queueing.
        if (IsDisplayingReward())
        {
            _rewardDisplayQueue.Enqueue(displayParams);
        }
        else
        {
            StartCoroutine(UIManager.Instance.OpenWin(WinID.UIDisplayReward, null, displayParams));
        }
    }

    public RewardObject GetNextDisplayRewardParams()
    {
        // Returns null when the queue is empty.
        return _rewardDisplayQueue.Count > 0 ? _rewardDisplayQueue.Dequeue() : null;
    }

    public bool IsDisplayingReward()
    {
        return UIManager.Instance.IsWinShowing(WinID.UIDisplayReward);
    }
}
