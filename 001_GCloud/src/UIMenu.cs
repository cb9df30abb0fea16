/*
 * Runs the slide-out main menu and its edge button, and keeps the menu's notice badges up to date.
 * The static isShow flag is the requested state. Update compares it with currentVisible and starts
 * Toggle, which plays the popup show or hide, turns the camera and animates the button. Swipes,
 * ToggleMenu and clickDelegate only flip isShow. A menu click stores a target name, and the
 * following hide pass runs ClickEventHandler, which waits for the popup to close before opening
 * that target. Badges are recomputed by UpdateNoticeNum on the "UpdateNoticeNum" event, on each
 * open, and after the button slides in. Initialize must run once to create the prefab and set the
 * static instance.
 */
using DG.Tweening;
using Lean;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class UIMenu : MonoBehaviour
{
    /// <summary>
    /// When false, Update returns at once, so neither a change of isShow nor the button's
    /// visibility is acted on; clickDelegate sets it back to true.
    /// </summary>
    public bool CanSlide = true;
    /// <summary>
    /// Requested menu state, written by ToggleMenu, clickDelegate and HideMenu; currentVisible
    /// below is the state Update last acted on.
    /// </summary>
    public static bool isShow;
    bool currentVisible;
    /// <summary>
    /// True for the whole run of Toggle. It makes ToggleMenu ignore calls and makes Update pin the
    /// button to the menu's edge instead of running its show or hide logic.
    /// </summary>
    bool moving;
    /// <summary>
    /// Starts false, so Start parks the button at x = -115, the same x Update uses for its hidden
    /// position.
    /// </summary>
    bool buttonVisible;
    public GameObject inviteItem, spinsItem, badGuysItem, leaderboardItem, mapItem,_communityItem,_goldItem;
    public GameObject mapNotice, mapCollect,_goldNotice,_goldCollect;

    public GameObject
        buildNotice,
        inviteNotice,
        spinsNotice,
        handbookNotice,
        messageNotice,
        settingsNotice, menuNotice,
        clickArea;

    public Text mapNoticeText, _goldNoticeText, buildNoticeText, inviteNoticeText, spinsNoticeText, handbookNoticeText, settingsNoticeText, messageNoticeText;
    public Text nick, money, diamond, tili, level;
    public HeadImage head;
    public VerticalLayoutGroup layoutGroup;
    public RectTransform menuContainer, buttonWapper;
    public Button button;
    public UIMenuName myName;
    public UIGroupAppear uiAppear;
    public UIMenuFoot _foot;
    public static UIMenu instance { get; private set; }
    Popup popup;
    /// <summary>
    /// Set by clickDelegate, read by Toggle on the next hide pass, and cleared at the end of
    /// Toggle.
    /// </summary>
    string clickTargetName;
    static bool _locked;
    /// <summary>
    /// While true, OnFingerSwipe ignores every swipe.
    /// </summary>
    public static bool Locked { get { return UIMenu._locked; } set { UIMenu._locked = value; } }
    /// <summary>
    /// Creates the menu only while no instance exists, so repeated calls return without doing
    /// anything.
    /// </summary>
    public static void Initialize()
    {
        if (instance == null)
        {
            GameObject go = MonoBehaviour.Instantiate(Global.assets.uiMenuPrefab) as GameObject;
            go.name = "UI_Menu";
            instance = go.GetComponent<UIMenu>();
        }
    }

    void Awake()
    {
        // The popup's show duration is 0.15 s shorter than its hide duration, and both durations
        // come from Config.MainUITweenDuration.
        popup = menuContainer.GetComponent<Popup>();
        popup.showAudioName = popup.hideAudioName = "Meau.mp3";
        popup.hideDuration = Config.MainUITweenDuration;
        popup.showDuration = Config.MainUITweenDuration - 0.15f;
        popup.showEasy = Ease.Linear;
        popup.hideEasy = Ease.OutQuad;
        Color tmp = clickArea.GetComponent<Image>().color;
        // Gives the overlay image a fixed alpha, then hides it; Toggle shows it only while the
        // menu is open.
        tmp.a = 0.47843137f;
        clickArea.GetComponent<Image>().color = tmp;
        clickArea.SetActive(false);
        // Paired with the RemoveListener call in OnDestroy.
        EventCenter.AddListener("UpdateNoticeNum", UpdateNoticeNum);

    }

    IEnumerator Start()
    {
        // buttonVisible is still false at this point, so the button begins off to the left and
        // cannot be clicked until Update slides it in.
        buttonWapper.anchoredPosition = new Vector2(buttonVisible ? 0 : -115, buttonWapper.anchoredPosition.y);
        button.interactable = false;
        inviteItem.SetActive(!Global.IsHideShareEntry);
        spinsItem.SetActive(true);
        mapCollect.SetActive(false);
        _goldCollect.SetActive(false);

        // Polls once per frame until the game is Playing, because the code after this reads user
        // data and registers guide targets.
        while (Global.gameStatus != GameStatus.Playing)
            yield return 0;

        if (!Global.userData.showGiftCode)
            leaderboardItem.SetActive(false);
        _communityItem.SetActive(CommunityViewHelper.CanShow());

        GuideMgr.Instance.SetTarget("MainMenuBtn", button.transform, Vector2.one * 2f);
        GuideMgr.Instance.SetTarget("MainMenuFriendBtn", spinsItem.transform, Vector2.one * 1f);
    }

    void OnEnable()
    {
        LeanTouch.OnFingerSwipe += OnFingerSwipe;
    }

    void OnDisable()
    {
        LeanTouch.OnFingerSwipe -= OnFingerSwipe;
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("UpdateNoticeNum", UpdateNoticeNum);

    }

    void UpdateNoticeNum(object o = null)
    {
        // Uses |= rather than ||, so every check runs and updates its own badge even after an
        // earlier one has returned true.
        bool hasNotice = false;
        hasNotice |= NoticeBuild();
        hasNotice |= NoticeMap();
        hasNotice |= NoticeInvite();
        hasNotice |= NoticeSpines();
        hasNotice |= NoticeHandbook();
        hasNotice |= NoticeMsgCenter();
        hasNotice |= NoticeFeedBack();
        hasNotice |= NoticeGold();

        menuNotice.SetActive(hasNotice);
    }

    bool NoticeBuild()
    {
        // Clamps a negative count to 0, so the badge is hidden and never shows a negative number.
        int _num = UIIslandUpgrade.CanBuildNum <= 0 ? 0 : UIIslandUpgrade.CanBuildNum;
        buildNotice.SetActive(_num > 0);
        buildNoticeText.text = _num.ToString();
        return _num > 0;
    }

    bool NoticeMap()
    {
        bool _canCollect = CSharpSingleton<MapDataManager>.Instance.FishCollectData.CanCollectFish();
        // Set before the early return below, so the collect icon is updated even while ship data
        // has not arrived.
        mapCollect.SetActive(_canCollect && Global.userData.MapIsOpen);

        //若未获取jsonlist，则不显示Notice和数值，则不关心mapList返回
        if (!MapDataManager.Instance.IsShipDataGot())
        {
            mapNotice.SetActive(false);
            mapNoticeText.text = string.Empty;
            return false;
        }


        // Stays 0 while the map is closed, so the badge is hidden even when ship data exists.
        int _num = 0;
        if (Global.userData.MapIsOpen)
        {
            _num = CSharpSingleton<MapDataManager>.Instance.GetUpgradeFulfilShipsCount();
        }
        mapNotice.SetActive(_num > 0);
        mapNoticeText.text = _num.ToString();
        return _num > 0;
    }

    bool NoticeGold()
    {
        // While the "mineShell" activity is closed, the gold entry is hidden and adds nothing to
        // the menu badge.
        if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("mineShell", false))
        {
            _goldItem.SetActive(true);
            bool _canUpgrade = UIMapGold.MapGoldData != null && UIMapGold.MapGoldData.isCanUpgrade;
            // The gold badge can only read 1 or 0.
            int _num = _canUpgrade ? 1 : 0;
            _goldNoticeText.text = _num.ToString();
            _goldNotice.SetActive(_canUpgrade);

            bool isMoneyFull = UIMapGold.MapGoldData != null && UIMapGold.MapGoldData.MoneyIsFull;
            _goldCollect.SetActive(isMoneyFull);
            // Either an upgrade or full money is enough to light the menu badge.
            return _canUpgrade || isMoneyFull;
        }
        else
        {
            _goldItem.SetActive(false);
            return false;
        }
    }
    bool NoticeInvite()
    {
        bool needDailyShare = true;
        // The stored int is keyed per uid and compared with Utils.GetDate() converted to int. A
        // missing key, or a stored value lower than that, sets needDailyShare to false.
        string playedInviteData = string.Format("InviteData{0}", Global.userData.uid);
        if (!UserPrefs.HasKey(playedInviteData) || ((UserPrefs.GetInt(playedInviteData, 0) < Convert.ToInt32(Utils.GetDate()))))
        {
            needDailyShare = false;
        }

        // Because && binds tighter than ||, the badge shows whenever needDailyShare is false.
        // Otherwise it shows only when IsNoTiliTrigger holds and the player is a guest or has not
        // finished inviting.
        bool invite = !needDailyShare || FriendsController.GetInstance().IsNoTiliTrigger && (Global.isGuest || !FriendsController.GetInstance().FinishInvite);

        inviteNotice.SetActive(invite);
        inviteNoticeText.text = "1";
        return invite;
    }

    bool NoticeSpines()
    {
        // Adds claimable spins, new chats and unhandled friend requests. Only the badge's
        // visibility is set; no count text is written.
        int num = FriendSendEnergyMgr.Instance.spinCanClaimNum;
        num += MyChatMgr.instance.newChatCount;
        num += MonoSingleton<FriendMgr>.Instance.GetFriendApplyNotManagedNum();
        spinsNotice.SetActive(num > 0);

        // activeSelf reads the flag set just above, whatever the parent's state.
        return spinsNotice.activeSelf;
    }

    bool NoticeHandbook()
    {
        int _canLighten = HandbookMgr.Instance.CanLightenNum;
        handbookNoticeText.text = _canLighten.ToString();
        handbookNotice.SetActive(_canLighten > 0);
        return _canLighten > 0;
    }

    bool NoticeMsgCenter()
    {
        // Adds system rewards and mail that can be handled. For example, 150 shows "99+" at font
        // size 15, while 5 shows "5" at size 22.
        int _num = MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount + MonoSingleton<MessageCenterMgr>.Instance.canHandleMailCount;
        if (_num > 0)
        {
            messageNotice.SetActive(true);
            if (_num > 99)
            {
                messageNoticeText.text = "99+";
                messageNoticeText.fontSize = 15;
            }
            else
            {
                messageNoticeText.fontSize = 22;
                messageNoticeText.text = Mathf.Max(1, _num).ToString();
            }
        }
        else
        {
            messageNotice.SetActive(false);
        }
        return _num > 0;
    }

    bool NoticeFeedBack()
    {
        // Only Brarolia and Oasis can show the feedback badge. Tencent hides it, and any other
        // platform returns false without touching it.
        switch (Global.platform)
        {
            case Platform.Brarolia:
            case Platform.Oasis:
                bool _show2 = SettingsPanel.feedbackNoticeVisible;
                settingsNotice.SetActive(_show2);
                settingsNoticeText.text = "1";
                return _show2;
            case Platform.Tencent:
                settingsNotice.SetActive(false);
                return false;
        }
        return false;
    }


    public void OnFingerSwipe(LeanFinger finger)
    {
        // Swipes are ignored during the guide, while the menu is locked, while the room chat panel
        // is open, or when BetRotateModel.EnableSwipe is false.
        if (Global.userData.guide > 0 || GuideMgr.Instance.IsGuideing || Locked || MonoSingleton<RoomChatMgr>.Instance.isShowingChatPanel || !BetRotateModel.EnableSwipe)
            return;

        var swipe = finger.Direction;
        // A left swipe closes an open menu. A right swipe opens it only when the game is not busy
        // and the camera is in Play.
        if (isShow && swipe == SwipeDirection.Left)
            ToggleMenu();
        else if (!isShow && !Global.busy && Global.camera.status == CameraStatus.Play && swipe == SwipeDirection.Right)
            ToggleMenu();
    }


    public void ToggleMenu()
    {
        // Ignored while the wheel spins or a Toggle is running. The slide itself happens on
        // Update's next frame, when isShow no longer matches currentVisible.
        if (Wheel.playing || moving)
            return;

        isShow = !isShow;
        _foot.RotateCompass();
        if (!isShow)
        {
            // Closing asks listeners to close windows and clear their list; opening only starts
            // the staged item reveal.
            BackInfo info = new BackInfo(name);
            info.isCleanList = true;
            EventCenter.Invoke("CloseWindow", info);
        }
        else
        {
            StartCoroutine(ShowItems());
        }

    }

    IEnumerator ShowItems()
    {
        // Each child of uiAppear must have a first child that itself has two children; both are
        // hidden before the menu finishes sliding in.
        for (int i = 0; i < uiAppear.transform.childCount; i++)
        {
            uiAppear.transform.GetChild(i).GetChild(0).GetChild(0).gameObject.SetActive(false);
            uiAppear.transform.GetChild(i).GetChild(0).GetChild(1).gameObject.SetActive(false);
        }
        // Reveals items one after another, 0.025 s apart within each item. For example, 8 items
        // finish about 0.3 + 8 × 0.025 = 0.5 s after the call.
        yield return new WaitForSeconds(0.3f);
        for (int i = 0; i < uiAppear.transform.childCount; i++)
        {
            uiAppear.transform.GetChild(i).GetChild(0).GetChild(0).gameObject.SetActive(true);
            yield return new WaitForSeconds(0.025f);
            uiAppear.transform.GetChild(i).GetChild(0).GetChild(1).gameObject.SetActive(true);


        }
    }

    //处理ui菜单点击
    public void clickDelegate(System.Collections.Hashtable ht)
    {
        // Needs both "type" and "targetName" keys, and only the "menuEvt" type is handled. Setting
        // isShow to false lets the next Update hide the menu, and that hide pass runs the stored
        // target.
        if (null != ht)
        {
            if (ht.ContainsKey("type") && ht.ContainsKey("targetName"))
            {
                string type = (string)ht["type"];
                if (type == "menuEvt")
                {
                    isShow = false;
                    string targetName = string.Empty;
                    if (ht.ContainsKey("param"))
                    {
                        targetName = (string)ht["param"];
                    }
                    // A non-empty "param" takes priority over "targetName".
                    if (targetName.Length > 0)
                        clickTargetName = targetName;
                    else
                        clickTargetName = (string)ht["targetName"];
                    CanSlide = true;
                }
            }
        }
    }

    IEnumerator ClickEventHandler(string target)
    {
        // Global.locked stays true across every yield until the last line of this coroutine.
        Global.locked = true;
        yield return 0;
        // The first switch preloads a panel's resources while the popup is still hiding. Play,
        // Island, Build, Handbook and Invite need no preload.
        switch (target)
        {
            case "Edit": yield return UIProfile.Initialize(); break;
            case "Shop": yield return UIShop.Initialize(); break;
            case "Map": break;
            case "FreeSpins": yield return UIMyFriends.Initialize(); break;
            case "Leaderboards": yield return LeaderboardPanel.Initialize(); break;
            case "BadGuys": yield return UIBadman.Initialize(); break;
            case "Community": yield return CommunityView.Init(); break;
            case "News": yield return MonoSingleton<UIManager>.Instance.LoadWinResources(WinID.UIMessageCenter); break;
            case "Settings": yield return SettingsPanel.Initialize(); break;
            case "Gold":
                break;
        }

        // The second step waits until the popup object is inactive, so the target never opens
        // under a menu that is still sliding.
        while (popup.gameObject.activeSelf)
            yield return 0;

        BackInfo info = new BackInfo(name);
        info.isCleanList = true;
        EventCenter.Invoke("CloseWindow", info);

        switch (target)
        {
            // Play and Island start a camera move only from the opposite resting state; in any
            // other state nothing happens.
            case "Play":
                {
                    if (Global.camera.status == CameraStatus.Island)
                        StartCoroutine(Global.camera.Play(CameraStatus.Play));
                }
                break;
            case "Island":
                {
                    if (Global.camera.status == CameraStatus.Play)
                        StartCoroutine(Global.camera.Play(CameraStatus.Island));
                }
                break;
            case "Build":
                {
                    // If the camera is in or moving to Play, this waits for the move to Island. If
                    // it is already moving to Island, it polls until it arrives. The upgrade panel
                    // opens only if the camera ends up in Island.
                    if (Global.camera.status == CameraStatus.Play || Global.camera.status == CameraStatus.ToPlay)
                        yield return Global.camera.Play(CameraStatus.Island);
                    else if (Global.camera.status == CameraStatus.ToIsland)
                    {
                        while (Global.camera.status != CameraStatus.Island)
                            yield return 0;
                    }

					if (Global.camera.status == CameraStatus.Island)
						UIIslandUpgrade.Show();
                }
                break;
            case "Edit":
                yield return UIProfile.Show();
                break;
            case "Shop":
                UIShop.Show(3);
                break;
            case "Map":
                {
                    CSharpSingleton<MapModule>.Instance.EnterMap(ToMapType.Normal);
                }
                break;
            case "FreeSpins":
                StartCoroutine(UIMyFriends.Show(UIMyFriends.showType.freeSpins));
                GuideAudioPlayer.Instance.PlayActAudio("SendTili.mp3");
                break;
            case "Handbook":
                StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIHandbook));
                break;
            case "Leaderboards":
                // The second argument is 1 for guests and 2 otherwise.
                yield return LeaderboardPanel.Show(0, Global.isGuest ? 1 : 2);
                break;
            case "Invite":
                FriendsController.GetInstance().Route();
                break;
            case "BadGuys":
                yield return UIBadman.Show();
                break;
            case "Community":
                CommunityView.Show();
                break;
            case "News":
                yield return MonoSingleton<MessageCenterMgr>.Instance.ShowByClick(true);
                break;
            case "Settings":
                yield return SettingsPanel.Show();
                break;
            case "Gold":
                PearlController.Instance.ToGoldByDefault();
                break;
        }
        Global.locked = false;
    }

    void Update()
    {
        if (CanSlide == false) { return; }
        // Acts once per change of isShow. On opening it refreshes the profile data and badges, and
        // registers OnBtnBackHide through "WindowChange" so the back action can close the menu.
        if (isShow != currentVisible)
        {
            currentVisible = isShow;
            StartCoroutine(Toggle());
            if (isShow)
            {
                UpdateData();
                UpdateNoticeNum();

                BackInfo info = new BackInfo(name);
                info.close = OnBtnBackHide;
                EventCenter.Invoke("WindowChange", info);
            }

            // Broadcast on both opening and closing, carrying the new state.
            EventCenter.Invoke("UIMenuActive", (object)currentVisible);
        }

        if (moving)
        {
            // 只考虑x轴的移动缩放
            buttonWapper.anchoredPosition = (menuContainer.anchoredPosition + Vector2.right * menuContainer.sizeDelta.x) * menuContainer.localScale.x + Vector2.up * buttonWapper.anchoredPosition.y;
            if (buttonWapper.anchoredPosition.x < 0)
            {
                buttonWapper.anchoredPosition = new Vector2(0, buttonWapper.anchoredPosition.y);
            }

        }
        else if (!isShow)
        {
            // While the menu is closed and still, the button is shown only when all these
            // conditions hold.
            bool toggle = Global.mainUIVisible
                && Global.camera != null
                && !Global.camera.focusing
                && Global.camera.status == CameraStatus.Play
                && Global.userData.guide == 0
                && !Popup.popupVisible
                && !MonoSingleton<RoomChatMgr>.Instance.isShowingChatPanel;
            if (toggle != buttonVisible)
            {
                buttonVisible = toggle;
                var target = buttonWapper.anchoredPosition;
                target.x = buttonVisible ? 0 : -115;
                // Stops any earlier slide first, so quick changes do not leave two tweens fighting
                // over the position.
                DOTween.Kill(buttonWapper, false);
                buttonWapper.DOAnchorPos(target, Config.MainUITweenDuration).OnComplete(() =>
                {
                    // Badges refresh only once the button has fully slid in.
                    if (buttonVisible)
                        EventCenter.Invoke("UpdateNoticeNum");
                });

                button.interactable = buttonVisible;
            }
        }
    }

    /// <summary>
    /// Copies nickname, stars, currencies, energy and avatar from Global.userData into the menu
    /// header.
    /// </summary>
    void UpdateData()
    {

        nick.text = Utils.ShortenNick(Global.userData.nick);
        level.text = Global.userData.stars.ToString();
        money.text = Global.userData.Money.ValueText;
        diamond.text = Global.userData.Diamond.ValueText;
        tili.text = Global.userData.Energy.ValueText;
        head.SetHead(Global.userData.head, Global.userData.headUrl, null);
        myName.UpdateStatus();
    }


    IEnumerator Toggle()
    {
        // Input is turned off for the whole transition, and the camera turn runs alongside it.
        StartCoroutine(MoveWheelOrIslandToRight(isShow));
        moving = true;
        clickArea.SetActive(isShow);
        Global.interactable = false;
        // Expects the button wrapper's first child to have a first child, and that child to have a
        // child of its own; the two scale tweens below use it.
        RectTransform rt = buttonWapper.GetChild(0).GetChild(0).GetComponent<RectTransform>();
        // The handler starts before popup.Hide, so its preload runs during the hide and its wait
        // on the popup covers the rest.
        if (!isShow && !string.IsNullOrEmpty(clickTargetName))
        {
            StartCoroutine(ClickEventHandler(clickTargetName));
        }

        yield return isShow ? popup.Show() : popup.Hide();
        if (isShow)
        {
            // After the popup opens, the menu and the inner button stretch to 1.08 and 1.2 over
            // 0.15 s, then settle back to 1 over 0.25 s with an OutBack overshoot.
            Tween tween = menuContainer.DOScaleX(1.08f, 0.15f).SetEase(Ease.OutSine);
            rt.GetChild(0).DOScaleX(1.2f, 0.15f).SetEase(Ease.OutSine);
            yield return tween.WaitForCompletion();

            tween = menuContainer.DOScaleX(1f, 0.25f).SetEase(Ease.OutBack);
            rt.GetChild(0).DOScaleX(1f, 0.25f).SetEase(Ease.OutBack);
            yield return tween.WaitForCompletion();
        }
        Global.interactable = true;
        // Clearing the target here means a later hide by swipe or back does not repeat the last
        // click.
        clickTargetName = string.Empty;
        moving = false;
    }

    void OnBtnBackHide()
    {
        // Used as the back-action handler registered in Update; the menu actually slides closed on
        // the next Update.
        HideMenu();
        BackInfo info = new BackInfo(name);
        info.isCleanList = true;
        EventCenter.Invoke("CloseWindow", info);
    }

    void HideMenu()
    {
        isShow = false;
    }

    /// <summary>
    /// The parameter hides the static isShow. Opening waits for any camera move to finish, turns
    /// off the animator if the camera is in Play, and turns the camera 15° the other way over 0.3
    /// s. Closing turns it back by 15° and turns the animator on again only if the camera is in
    /// Play when the turn ends.
    /// </summary>
    IEnumerator MoveWheelOrIslandToRight(bool isShow)
    {
        if (isShow)
        {
            while (Global.camera.status == CameraStatus.ToIsland || Global.camera.status == CameraStatus.ToPlay)
                yield return 0;

            if (Global.camera.status == CameraStatus.Play)
                yield return Global.camera.EnableAnimator(false);
            Global.camera.transform.DOLocalRotate(Global.camera.transform.localEulerAngles - new Vector3(0, 15f, 0), 0.3f);
        }
        else
        {
            Global.camera.transform.DOLocalRotate(Global.camera.transform.localEulerAngles + new Vector3(0, 15f, 0), 0.3f).OnComplete(() =>
            {
                if (Global.camera.status == CameraStatus.Play)
                {
                    StartCoroutine(Global.camera.EnableAnimator(true));
                }
            });
        }

    }

    /// <summary>
    /// Each true call adds one more subscription and each false call removes one, on top of the
    /// pair made by OnEnable and OnDisable.
    /// </summary>
    public void EnableSwipe(bool active)
    {
        if (active)
        {
            LeanTouch.OnFingerSwipe += OnFingerSwipe;
        }
        else
        {
            LeanTouch.OnFingerSwipe -= OnFingerSwipe;
        }
    }

}
