/*
 * Builds one row of the daily task list from a DailyTaskData and handles its single button. Init
 * fills the texts, the progress bar, the reward icon and the button state, and is called again
 * after a reward is claimed to redraw the row. OnBtnClick either claims the reward through an HTTP
 * request when the task is done, or calls Jump, which sends the player to the screen for that task
 * id and usually closes the task center afterwards. The row keeps the last data passed to Init and
 * changes its hasReward flag after a successful claim.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public class UIDailyTaskItem : MonoBehaviour
{
	[SerializeField]
    private RectTransform schedule;
	[SerializeField]
    private Image icon;
	[SerializeField]
    private Text title;
	[SerializeField]
    private Text desc;
	[SerializeField]
    private Text proportion;
	[SerializeField]
    private Text reward;
	[SerializeField]
    private Text btnText;
    [SerializeField]
    private Language btnLanguage;
	[SerializeField]
    private GameObject btn;
	[SerializeField]
    private GameObject done;
	[SerializeField]
    private Sprite btnGreen;
	[SerializeField]
    private Sprite btnYellow;

	/// <summary>
	/// Set by Init and read by every later method, so Init must run before OnBtnClick or Jump.
	/// </summary>
	private DailyTaskData data;

    /// <summary>
    /// Can be called again on the same row. GetReward does this after a claim so that the now-set
    /// hasReward flag hides the button and shows the done mark.
    /// </summary>
    public void Init(DailyTaskData data)
    {
        this.data = data;
        // Only the first key of the rewards dictionary is shown, because the loop breaks after one
        // pass. If rewards is empty, the icon and reward text keep whatever they showed before.
        foreach (var key in data.rewards.Keys)
        {
            StartCoroutine(SetRewardIcon(key));
            reward.text = Utils.ShortenMoney(data.rewards[key], true);
            break;
        }
        title.text = Language.GetText("UI.DailyTask.title." + data.id);
        // The localized description is a format string whose placeholder receives the formatted
        // target count max.
        desc.text = string.Format(Language.GetText("UI.DailyTask.desc." + data.id), Utils.FormatNum(data.max));
        proportion.text = Utils.ShortenMoney(data.cur, false) + "/" + Utils.ShortenMoney(data.max, false);
        // Mathf.Lerp clamps its fraction to 0..1, so the bar width runs from 13 to 220. For
        // example, a schedule of 0.5 gives 116.5. With no progress the bar gets width 0 instead of
        // the 13-wide minimum.
        if (data.cur > 0)
        {
            schedule.sizeDelta = new Vector2(Mathf.Lerp(13, 220, data.schedule), 13);
        }
        else
        {
            schedule.sizeDelta = new Vector2(0, 13);
        }

        //严谨的话, 不能普遍用cur<max作为显示按钮的条件, 比如vip, 只可能完成一次, cur:1, max:1, hasReward:false
        //之后不能再显示按钮, 正确的应该是用hasReward作为显示条件, 衍生出done为已完成已领奖, 按钮只有可领奖和可跳转两个状态
        switch (data.id)
        {
            case "friend_call":
            case "vip":
            case "invite":
                btn.SetActive(data.cur < data.max);
                break;
        }

        // The button's visibility is decided by hasReward alone: once the reward is claimed, only
        // the done mark shows.
        btn.SetActive(!data.hasReward);
        if (!btn.activeSelf)
        {
            done.SetActive(true);
        }
        else
        {
            done.SetActive(false);
            // isDone picks between two looks: a yellow claim button when the reward is ready and a
            // green go button otherwise. OnBtnClick uses the same flag to pick its action.
            btn.GetComponent<Image>().sprite = data.isDone ? btnYellow : btnGreen;
            btnLanguage.SetEffectType(data.isDone ? Language.TextEffectType.ShadowYellow : Language.TextEffectType.OutlineGreen);
            btnText.text = data.isDone ? Language.GetText("UI.DailyTask.claim") : Language.GetText("UI.DailyTask.btnGo");
        }
    }
	
	/// <summary>
	/// Init calls this without pieceIndex, so a piece reward always shows sprite 0. The puzzle
	/// assets are loaded on first use, and the sprite is set only after that load finishes.
	/// </summary>
	IEnumerator SetRewardIcon(string propertyKey, int pieceIndex = 0)
    {
        if (propertyKey.Equals("piece"))
        {
            if (Global.assets.puzzle == null)
                yield return PuzzleAssets.LoadPuzzleAssets();
            icon.sprite = Global.assets.puzzle.Sprites[pieceIndex];
        }
        else
            icon.sprite = Global.assets.rewardAssets.get(propertyKey);
        icon.SetNativeSize();
    }

	/// <summary>
	/// A button that shows go calls Jump. A button that shows claim sends the task id to the
	/// server.
	/// </summary>
	public void OnBtnClick()
    {
        //点击的是跳转按钮
        if (!data.isDone)
        {
            Jump();
            return;
        }

        //点击的是领取按钮
		WWWForm form = new WWWForm();
		form.AddField("id" , data.id);
        Global.loadingActive = true;
		// The loading flag is cleared in the callback for both success and failure. A return code
		// of 0 counts as success, and any other code shows the bad network message.
		HTTP.Submit("task/reward/", form, json =>
        {
            Global.loadingActive = false;
            if (JsonUtils.GetRequestRet(json) == 0)
            {
                // A missing finish field falls back to int.MinValue, which counts as not all tasks
                // finished.
                DailyTaskModule.HasFinishAllTask = JsonUtils.GetInt(json, "finish", int.MinValue) == 1;
                // hasReward is set before GetReward starts, because its call to Init reads this
                // flag to switch the row to done.
                data.hasReward = true;
                DailyTaskModule.SetupRedPoint();
                // This is started through CoroutineProxy rather than this component. GetReward
                // later checks whether the row's object is still active before refreshing.
                CoroutineProxy.Start(GetReward(json));
                if (DailyTaskModule.HasFinishAllTask)
                    EventCenter.Invoke("RefreshTaskPanel");
            }
            else
                NetUtils.BadNetwork();
        });
    }

    /// <summary>
    /// Redraws the row first, then waits until the reward popup built from the response's data
    /// field has finished before raising the follow-up events.
    /// </summary>
    IEnumerator GetReward(JsonData json)
	{
        Init(data);

		yield return MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(JsonUtils.GetJson(json, "data")).SetMaskAlpha(0.8f).Display().WaitForComplete();
        EventCenter.Invoke("UnionShowGetFoodReward", null);
        if (gameObject.activeSelf)
            EventCenter.Invoke("RefreshTaskPanel");
	}

    /// <summary>
    /// hideTaskPanel starts true, so every branch closes the task center at the end. The exceptions
    /// are the branches that set it to false because they open a tab of the task center itself, and
    /// the locked pet branch, which returns early.
    /// </summary>
    private void Jump()
    {
        bool hideTaskPanel = true;
        switch (data.id)
        {
            case "friend_call":
            case "friendBack":
                hideTaskPanel = false;
                CoroutineProxy.Start(UIManager.Instance.OpenWin(WinID.UITaskCenter, null, new TaskCenterOpenParam(UITaskCenter.TabType.Recall)));
                break;
            case "vip":
                VIPMgr.ShowPanel(VIPMgr.Source.none);
                break;
            case "invite":
                CoroutineProxy.Start(Go2Invite());
                break;
				
            case "friend_gift":
            case "freeEnergy":
                CoroutineProxy.Start(UIMyFriends.Show(UIMyFriends.showType.freeSpins));
                break;
            case "collectMine":
            case "buyShell":
                PearlController.Instance.ToGoldByDefault();
                break;
            case "drawShare":
                CoroutineProxy.Start(Go2HandbookScroll());
                break;
            case "collectFish":
            case "takePicShare":
            case "buyFisher":
                CoroutineProxy.Start(Go2Map());
                break;

            case "dungeon":
            case "finishSelfiDun":
            case "helpFriDun":
            case "inviteAllDun":
            case "attackFriDun":
            case "createDun":
            case "dunShare":
            case "finishDun":
            case "assistDun":
            case "attackSelfDun":
                // When dungeons are locked, the unlock window opens instead and the task center
                // still closes.
                if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("dungeon"))
                {
                    CoroutineProxy.Start(DungeonSceneManager.EnterDungeon(0));
                }
                else
                {
                    StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIFucUnlock, null, "dungeon"));
                }
                break;
            case "act_oltime":
                CoroutineProxy.Start(UIOnline.Show());
                break;
			
            case "cost_money":
            case "building":
            case "starUp":
            case "useMiniShield":
                CoroutineProxy.Start(Go2Build());
                break;
            
            case "petFeedExp":
            case "useHeart":
                if (!MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("pet"))
                {
                    StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIFucUnlock, null, "pet"));
                    // Returning here skips the close at the end, so the task center stays open
                    // behind the unlock window.
                    return;
                }
                else
                    UIPet.Show();
                break;

            case "steal":
            case "attack":
            case "attackShare":
            case "cosumeEnergy":
            case "decShield":
            case "eleDestroy":
            case "goldfishMoney":
            case "sharkAddMoney":
            case "stealShare":
            case "boxReward":
            case "octpusAddMoney":
            case "zhuanPanPlay":
            case "wantShare":
            case "useBetPlay":
            case "cashKing":
                // Camera-based tasks move the camera to Play only from the Island state. In any
                // other state nothing moves, but the panel still closes.
                if (Global.camera.status == CameraStatus.Island)
                    CoroutineProxy.Start(Global.camera.Play(CameraStatus.Play));
                break;
            case "had_pay":
                UIShop.Show(-1);
                break;
            case "rankBeyondFri":
                CoroutineProxy.Start(LeaderboardPanel.Show());
                break;
            case "viewFriLand":
                CoroutineProxy.Start(LeaderboardPanel.Show());
                ShowToptip();
                break;
            case "bind":
                CoroutineProxy.Start(SettingsPanel.Show());
                break;
            case "friendComing":
                if (FriendsController.GetInstance().FinishInvite)
                    ShowToptip();
                else
                    FriendsController.GetInstance().Route(null);
                break;
            case "addFriend":
                CoroutineProxy.Start(UIMyFriends.Show(UIMyFriends.showType.stranger));
                break;
            case "worldChat":
                CoroutineProxy.Start(UIManager.Instance.OpenWin(WinID.GlobalChat));
                break;
            case "share":
                // Sharing opens the share panel only on the Tencent platform. Other platforms get
                // the task's tip text.
                if (Global.platform == Platform.Tencent)
                    FriendsController.GetInstance().ShareOutPanel(TencentShareType.Common);
                else
                    ShowToptip();
                break;
            case "daiyBouns":
                hideTaskPanel = false;
                CoroutineProxy.Start(UIManager.Instance.OpenWin(WinID.UITaskCenter, null, new TaskCenterOpenParam(UITaskCenter.TabType.Sign)));
                break;

            case "picShare":
            case "sendPic":
            case "usePowPic":
                ActivityData pictureData = ActivityModule.instance.GetActivityData("pic");
                if (pictureData != null && !MonoSingleton<FucUnlockMgr>.Instance.IsActOpen(pictureData.id))
                    CoroutineProxy.Start(UIPuzzle.Show());
                break;
            case "ranKFriShare":
                CoroutineProxy.Start(LeaderboardPanel.Show(-1));
                break;
            case "upIslandShare":
                if (Global.camera.status == CameraStatus.Play)
                    CoroutineProxy.Start(Global.camera.Play(CameraStatus.Island));
                break;
            case "useWanted":
                CoroutineProxy.Start(UIBadman.Show());
                break;
            case "sendUmbrella":
            case "useUmbrella":
                // The two umbrella ids, police and mercy each check whether their prop type is
                // open first. If it is not, they show that prop's not-open tips instead of the
                // prop screen.
                if (!MonoSingleton<FunPropMgr>.Instance.IsFunPropOpen(FunPropType.Protect))
                    MonoSingleton<FunPropMgr>.Instance.ShowFunPropNotOpenTips(FunPropType.Protect);
                else
                    CoroutineProxy.Start(MonoSingleton<FunPropMgr>.Instance.RequestProtectPropFriendList(true));
                break;
            case "usePolice":
                if (!MonoSingleton<FunPropMgr>.Instance.IsFunPropOpen(FunPropType.Police))
                    MonoSingleton<FunPropMgr>.Instance.ShowFunPropNotOpenTips(FunPropType.Police);
                else
                    UIFunPropDetail.Show(MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Police));
                break;
            case "useMercy":
                if (!MonoSingleton<FunPropMgr>.Instance.IsFunPropOpen(FunPropType.Mercy))
                    MonoSingleton<FunPropMgr>.Instance.ShowFunPropNotOpenTips(FunPropType.Mercy);
                else
                    UIFunPropDetail.Show(MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Mercy));
                break;
            case "sendSlingShot":
                EventCenter.Invoke("AngryBirdEnter");
                break;
            case "octopusSkill":
                // When the pet feature is open, only the tip text is shown. When it is not, the
                // unlock window opens.
                if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("pet"))
                    ShowToptip();
                else
                    StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIFucUnlock, null, "pet"));
                break;
            // Any id not listed above just shows its tip.
            default:
                ShowToptip();
                break;
        }
        if (hideTaskPanel)
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UITaskCenter);
    }

    /// <summary>
    /// The tip text is looked up under a key built from the task id, so every id that reaches here
    /// needs a matching localization entry.
    /// </summary>
    private void ShowToptip()
    {
        TopTip.Show(Language.GetText("UI.DailyTask.Toptip." + data.id));
    }

    /// <summary>
    /// Waits one frame before routing to the friend invite flow.
    /// </summary>
    IEnumerator Go2Invite()
    {
        yield return null;
        FriendsController.GetInstance().Route(null);
    }

    /// <summary>
    /// The scroll opens only after the handbook window has opened and the camera cloud is no longer
    /// visible.
    /// </summary>
    IEnumerator Go2HandbookScroll()
    {
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIHandbook);
        while (Global.camera.cloud.visible)
            yield return null;
        // Integer division groups islands in sevens: islands 1 to 7 give 0, and islands 8 to 14
        // give 1. For example, island 9 gives (9 - 1) / 7 = 1.
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIHandbookScroll, null, (Global.islandData.islandId - 1) / 7);
    }

    IEnumerator Go2Map()
    {
        yield return CSharpSingleton<MapModule>.Instance.EnterMapInCoroutine(ToMapType.Normal);
    }

    /// <summary>
    /// When the camera is in Play or heading there, it is first sent back to the island before the
    /// upgrade window is considered.
    /// </summary>
    IEnumerator Go2Build()
    {
        if (Global.camera.status == CameraStatus.Play || Global.camera.status == CameraStatus.ToPlay)
            yield return Global.camera.Play(CameraStatus.Island);
        // Waits for the camera to reach the island; it loops forever if the camera never
        // arrives there.
        while (Global.camera.status != CameraStatus.Island)
            yield return 0;
        // The upgrade window opens only once the camera has fully arrived.
        if (Global.camera.status == CameraStatus.Island)
            UIIslandUpgrade.Show();
    }

}
