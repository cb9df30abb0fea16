/*
 * Shows the popup for passing a friend, as a queued GameTask. Once the predicate allows it, Show
 * loads the prefab one time into a static instance, reads the friend data and builds the window.
 * It also plays the audio and the intro Spine animations. The player can claim a reward through an
 * HTTP call and a reward display, or simply close the window. Either path calls Task.Complete so
 * the task queue can move on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Spine;
using Spine.Unity;
using DG.Tweening;
using UnityEngine.Events;

public class BeyondFriendReward : MonoBehaviour
{
    static BeyondFriendReward mInstance;

    public BeyondRewardItem[] rewardList;

    public Popup popup;

    public HeadImage head;

    public Text level;

    public Text content;

    public Button OkButton;

    public Button RewardButton;
    public SkeletonGraphic Topskeleton;
    public SkeletonGraphic TopsBgkeleton;

    public Sprite moneyIcon;
    public Sprite diamondIcon;



    BeyondFriendData _rewardData;

    static GameAssetRequest request;

    static GameTask _mTask;
    public static GameTask Task
    {
        // Created lazily on first access, and the same task object is reused for later shows and
        // completions.
        get { return _mTask ?? (_mTask = new GameTask(ShowAction, TaskPriority.BeyondFriendReward, ShowPredicate)); }
    }

    static bool ShowPredicate()
    {
        // The task runs only on the play or island camera and while the game is not busy.
        return Global.camera.isPlayOrIsland && !Global.busy;
    }

    static void ShowAction()
    {
        CoroutineProxy.Start(Show());
    }

    static IEnumerator Show()
    {
        if (mInstance == null)
        {
            // Input stays locked while the prefab loads asynchronously, then unlocks after the
            // instance exists.
            Global.locked = true;
            request = GameAssets.LoadAsync<GameObject>("Common/BeyondFriendReward");
            yield return request;
            GameObject go = Instantiate(request.asset as GameObject);
            mInstance = go.GetComponent<BeyondFriendReward>();
            Global.locked = false;
        }

        // Friend data is read on each show, so a later show has the friend passed then.
        mInstance.SetData();
        // SetData has to come first because SetText and SetReward read _rewardData.
        mInstance.ShowInternal();
    }

    void ShowTopBgSkeleton()
    {
        StartCoroutine(mInstance.ShowBgSkeleton(TopsBgkeleton));
    }


    void ShowTopSkeleton()
    {
        StartCoroutine(mInstance.ShowTopSkeleton(Topskeleton));
    }

    IEnumerator ShowTopSkeleton(SkeletonGraphic skeleton)
    {
        // Plays the intro once, waits for it to finish, then switches to a looping animation. The
        // background coroutine below does the same.
        skeleton.ChangeAnimation("BeyondFriendReward", false);
        skeleton.SetTime();
        yield return skeleton.WaitForCompletion();
        skeleton.ChangeAnimation("BeyondFriend_loop2", true);
    }

    IEnumerator ShowBgSkeleton(SkeletonGraphic skeleton)
    {
        skeleton.ChangeAnimation("animation", false);
        skeleton.SetTime();
        yield return skeleton.WaitForCompletion();
        skeleton.ChangeAnimation("animation_loop", true);
    }
    void ShowInternal()
    {
        SetText();
        SetReward();
        BackInfo back = new BackInfo(mInstance.name);
        // Back navigation closes through Hide, so the task still completes.
        back.close = Hide;
        EventCenter.Invoke("WindowChange", back);

        CoroutineProxy.Start(popup.Show());
        GuideAudioPlayer.Instance.PlayActAudio("Beyondfriend.mp3");
        ShowTopSkeleton();
        ShowTopBgSkeleton();
    }

    void SetText()
    {
        // CanReward decides both the visible button and the text key, so either claim or confirm
        // appears, never both.
        RewardButton.gameObject.SetActive(BeyondFriendController.Instance.CanReward);
        OkButton.gameObject.SetActive(!BeyondFriendController.Instance.CanReward);
        if (BeyondFriendController.Instance.CanReward)
            content.text = string.Format(Language.GetText("BeyondFriend.conent_beyond"), string.Format("<color=#F86B04>{0}</color>", Utils.ShortenNick(_rewardData.nick,5)));
        else
            content.text = string.Format(Language.GetText("BeyondFriend.conent"), string.Format("<color=#F86B04>{0}</color>", Utils.ShortenNick(_rewardData.nick, 5)));
    }

    public void SetReward()
    {
        // Only the first three rewards get slots. For example, five rewards fill slots 0 to 2 and
        // the rest are skipped. Two rewards with four slots leave slots 2 and 3 hidden by the loop
        // below. rewardList needs at least three entries when three or more rewards arrive.
        int rewardCount = 0;
        foreach (var item in _rewardData.rewards)
        {
            if (rewardCount < 3)
            {
                var temp = rewardList[rewardCount];
                temp.gameObject.SetActive(true);
                temp.SetData(this, item);
                rewardCount++;
            }
        }

        for (int i = rewardCount; i < rewardList.Length; i++)
        {
            rewardList[i].gameObject.SetActive(false);
        }
    }

    void SetData()
    {
        _rewardData = BeyondFriendController.Instance.GetBeyondFriendData();
        head.SetHead(_rewardData.head, _rewardData.headUrl);
        level.text = _rewardData.level.ToString();
    }

    public void OnClick()
    {
        if (BeyondFriendController.Instance.CanReward)
        {
            CoroutineProxy.Start(GetReward());
        }
        else
        {
            Hide();
        }
    }

    IEnumerator GetReward()
    {
        Global.loadingActive = true;

        HTTPOperation operation = HTTP.Submit("userfriend/beyond/");
        yield return operation;

        Global.loadingActive = false;

        JsonData result = operation.GetJsonData();
        // A ret of 0 means the claim succeeded.
        if (JsonUtils.GetRequestRet(result) == 0)
        {
            // HideInternal runs without a callback here, so the task completes only once, after
            // the reward display below ends.
            yield return HideInternal();

            yield return MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(result).MultipleWithBox(string.Empty, "box3").Display().WaitForComplete();
        }
        else
        {
            // On failure the popup stays open, but the task is still completed below.
            NetUtils.BadNetwork();
        }
        Task.Complete();
    }

    public void Hide()
    {
        // Task.Complete runs after the popup's hide animation has finished.
        CoroutineProxy.Start(HideInternal(Task.Complete));
    }

    IEnumerator HideInternal(UnityAction callback = null)
    {
        BackInfo back = new BackInfo(name);
        // The close request asks for the window list to be cleaned.
        back.isCleanList = true;
        EventCenter.Invoke("CloseWindow", back);
        GuideAudioPlayer.Instance.StopActAudio();

        yield return popup.Hide();

        if (callback != null)
        {
            callback();
        }
    }

    void OnDestroy()
    {
        // Unloads the asset request that loaded the prefab.
        request.Unload();
    }
}
