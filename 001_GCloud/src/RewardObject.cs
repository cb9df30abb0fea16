using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// One reward to show in UIDisplayReward: the rewards themselves, how they are shown (box, mask,
/// titles, share) and what happens once the player has seen them. Setters return the object so
/// calls chain, e.g. GetDisplayParamsForTotalValue(json).MultipleWithBox("", "box3").Display().
/// </summary>
public class RewardObject
{
    public RewardData commonRewardData;
    public OptionalRewardData optionalRewardData;

    public bool isComplete;
    public float delay;
    public float maskAlpha = 0.6f;
    public bool showBox;
    public string boxSpineName = string.Empty;
    public string shadowTitle = string.Empty;
    public bool isLoginVipReward;
    public bool isNewIslandReward;
    public RewardSourceType sourceType = RewardSourceType.Default;
    public bool canShare;
    public bool shareDefaultToggle;
    public Action<bool> onShare;
    public Action onDisplayComplete;

    private bool _isModified;

    public RewardObject(JsonData json, bool isTotalValue)
    {
        commonRewardData = new RewardData(json, isTotalValue);
    }

    public RewardObject(string propertyKey, long num)
    {
        commonRewardData = new RewardData(propertyKey, num);
    }

    public bool HasRewardToDisplay()
    {
        return commonRewardData.RewardCount > 0 || optionalRewardData != null;
    }

    /// <summary>
    /// Shows the rewards coming out of the box spine boxSpineName, under shadowTitle.
    /// </summary>
    public RewardObject MultipleWithBox(string shadowTitle, string boxSpineName)
    {
        this.showBox = true;
        this.shadowTitle = shadowTitle;
        this.boxSpineName = boxSpineName;
        return this;
    }

    public RewardObject SetMaskAlpha(float alpha)
    {
        maskAlpha = alpha;
        return this;
    }

    public RewardObject SetDelay(float seconds)
    {
        delay = seconds;
        return this;
    }

    public RewardObject SetSourceType(RewardSourceType type)
    {
        sourceType = type;
        return this;
    }

    public RewardObject SetCompleteCallback(Action callback)
    {
        onDisplayComplete = callback;
        return this;
    }

    public RewardObject PlayLoginVipReward()
    {
        isLoginVipReward = true;
        return this;
    }

    /// <summary>
    /// Adds a choice of rewards shown after the common ones; onRequest claims the picked ones, as
    /// yesterday's when isHistoryReward is set.
    /// </summary>
    public RewardObject SetOptionalReward(JsonData props, Action<OptionalRewardData, HashSet<string>, Action<JsonData>> onRequest, bool isHistoryReward)
    {
        optionalRewardData = new OptionalRewardData(props, onRequest);
        optionalRewardData.isHistoryReward = isHistoryReward;
        return this;
    }

    /// <summary>
    /// Queues the display; without playDiamond the diamonds are applied but not shown.
    /// </summary>
    public RewardObject Display(bool playDiamond = true)
    {
        if (!playDiamond)
            commonRewardData.rewardDict.Remove(PropertyNames.Diamond);
        MonoSingleton<RewardMgr>.Instance.DisplayReward(this);
        return this;
    }

    public IEnumerator WaitForComplete()
    {
        while (!isComplete)
            yield return null;
    }

    /// <summary>
    /// Applies the rewards to the player without showing them.
    /// </summary>
    public void ModifyDirectly()
    {
        ModifyProperty();
        ResumeProperty();
        isComplete = true;
    }

    /// <summary>
    /// Writes the rewards into the player's data once, silently: counters show the new values only
    /// after ResumeProperty, when the display has ended.
    /// </summary>
    public void ModifyProperty()
    {
        if (_isModified)
            return;
        _isModified = true;

        if (commonRewardData.isTotalValue)
        {
            // Vip days are added by the display itself (UserPropertyData_Vip.AddDay).
            foreach (KeyValuePair<string, long> pair in commonRewardData.totalDict)
            {
                if (pair.Key != PropertyNames.Vip)
                    Global.userData.GetUserPropertyData(pair.Key).realValue = pair.Value;
            }
            return;
        }

        foreach (KeyValuePair<string, long> pair in commonRewardData.rewardDict)
        {
            if (pair.Key == PropertyNames.Vip)
                Global.userData.Vip.AddDay(pair.Value);
            else
                Global.userData.GetUserPropertyData(pair.Key).realValue += pair.Value;
        }
    }

    /// <summary>
    /// Announces the changed counters so the HUD shows them.
    /// </summary>
    public void ResumeProperty()
    {
        HashSet<string> keys = new HashSet<string>(commonRewardData.rewardDict.Keys);
        keys.UnionWith(commonRewardData.totalDict.Keys);
        foreach (string key in keys)
        {
            // Vip and pieces announce no counter.
            if (key != PropertyNames.Vip && key != PropertyNames.Piece && Global.userData.userPropertyDict.ContainsKey(key))
                Global.userData.userPropertyDict[key].ResumeValue();
        }
    }

    /// <summary>
    /// Box rewards fly out of the box as stars; others pop in with a light.
    /// </summary>
    public DisplayRewardStrategy GetDisplayCommonRewardStrategy(List<GameObject> itemPrefabList, UIDisplayReward displayWin)
    {
        if (showBox)
            return new DisplayRewardStrategy_FlyIn(itemPrefabList[UIDisplayReward.ItemPrefabIndex_Star], displayWin);
        return new DisplayRewardStrategy_PopIn(itemPrefabList[UIDisplayReward.ItemPrefabIndex_Light], displayWin);
    }
}
