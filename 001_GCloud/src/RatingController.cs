/*
 * Lazily created singleton that gates the iOS rating panel and holds the reward tied to rating.
 * Route arms a one-shot flag, which ShowRating consumes, either directly or after the pet guide
 * finishes. Skip stores the reward JSON, records its type and amount, and opens the store page.
 * GetReward later shows that stored reward once.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class RatingController
{
    private static RatingController _instance;
    public string RewardType;

    public int RewardNum;

    //是否能弹出评星界面
    public bool CanShowRaing;

    private JsonData _reward;
    public int currentSelectStarNum;

    public RatingController()
    {
        // The listener is registered only when the constructor runs, so "PetGuideFinish" is
        // handled only after Instance has been read at least once.
        EventCenter.AddListener("PetGuideFinish", ShowPetGuideRating);
    }

    public static RatingController Instance
    {
        get
        {
            if (_instance == null)
                _instance = new RatingController();
            return _instance;
        }
    }

    public void Route()
    {
        CanShowRaing = true;
    }


    #region Rating

    public void ShowRating()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer) return;
        if (Global.loginType == 0) return;
        if (!CanShowRaing) return;
        // Clearing the flag before showing means each Route call allows at most one panel.
        CanShowRaing = false;
        UIRatingPanel.Show();
    }

    public void ShowPetGuideRating(object obj)
    {
        CoroutineProxy.Start(PetGuideedRating());
    }

    private IEnumerator PetGuideedRating()
    {
        yield return new WaitForEndOfFrame();

        // Polls once per frame until the camera is in Play status and the pet UI is inactive.
        while (Global.camera.status != CameraStatus.Play || UIPet.active)
        {
            yield return 0;
        }
        ShowRating();
    }

    public void Skip(JsonData json, int starNum)
    {
        _reward = json;

        var reward = JsonUtils.GetJson(json, "reward");

        var rewarddict = MonoSingleton<RewardMgr>.Instance
            .GetDisplayParamsForIncrement(reward).commonRewardData.rewardDict;

        // Each pass overwrites the fields, so they end up holding the last entry enumerated. An
        // empty dictionary leaves the previous values unchanged.
        foreach (var item in rewarddict)
        {
            RewardType = item.Key;
            RewardNum = (int) item.Value;
        }

        OpenURl();
    }

    private void OpenURl()
    {
        Utils.ToAppStore();
    }


    public void GetReward()
    {
        if (_reward == null)
            return;
        MonoSingleton<RewardMgr>.Instance.ShowRewardForTotalValue(_reward);
        // Cleared so that repeated calls show nothing until Skip stores a new reward.
        _reward = null;
    }

    public void OpenReward()
    {
        UIRatingReward.Show();
    }

    #endregion
}
