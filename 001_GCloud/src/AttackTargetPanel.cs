/*
 * Drives the attack-target panel: a popup with the selected target's head and nick, a
 * remaining-attacks counter, an extra-reward flag, and two tabs that slide out a virtualised list
 * of targets. Show loads the prefab once, instantiates it, waits out what remains of the delay and
 * calls ShowInternal; Hide, Destroy and the other static helpers act on the shared Instance.
 * Selecting a tab runs ChangeTab, which rebuilds the VirtualList. The list then calls RequestItem
 * and ReleaseItem to map row indices onto data rows, the invite row, the second-degree title and
 * second-degree rows. The "AttackSwitchTarget" event runs SwitchTarget, and _previousTargetUser
 * lets an interrupted switch be reverted.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AttackTargetPanel : MonoBehaviour
{
    /// <summary>
    /// -1 means no tab is selected and the slider list is closed; 0 and 1 index both
    /// _tabGroup.Buttons and the cases in SetupCurrentDataList.
    /// </summary>
    private const int InvalidPageIndex = -1;
    private const int RevengePageIndex = 0;
    private const int FriendPageIndex = 1;

    /// <summary>
    /// Set only when Show has to load the prefab, and unloaded in OnDestroy.
    /// </summary>
    private static GameAssetRequest s_request = null;

    /// <summary>
    /// Background sprite for the extra-reward flag when wanted targets exist; _friendSprite is used
    /// when only a friend bonus exists.
    /// </summary>
    [SerializeField]
    private Sprite _wantedSprite;

    [SerializeField]
    private Sprite _friendSprite;

    /// <summary>
    /// Template for the pooled list rows; Awake creates the pool with 20 of them.
    /// </summary>
    [SerializeField]
    private GameObject _itemPrefab;

    /// <summary>
    /// 自身transform
    /// </summary>
    private Transform _transform;

    /// <summary>
    /// 二度好友标题
    /// </summary>
    private Transform _secondDegreeFriendTitleTrans;

    /// <summary>
    /// CanvasGroup
    /// </summary>
    private CanvasGroup _canvasGroup;

    /// <summary>
    /// Popup
    /// </summary>
    private Popup _popup;

    /// <summary>
    /// SliderPanel
    /// </summary>
    private SliderPanel _sliderPanel;

    /// <summary>
    /// VirtualList
    /// </summary>
    private VirtualList _virtualList;

    /// <summary>
    /// TabGroup
    /// </summary>
    private TabGroup _tabGroup;

    /// <summary>
    /// 引导提示
    /// </summary>
    private GameObject _tipsGO;

    /// <summary>
    /// 额外奖励标记
    /// </summary>
    private GameObject _extraRewardFlagGO;

    /// <summary>
    /// 额外奖励文本
    /// </summary>
    private Text _extraRewardText;

    /// <summary>
    /// 引导提示文本
    /// </summary>
    private Text _guideTipText;

    /// <summary>
    /// 头部装饰UI
    /// </summary>
    private AttackLoadAnim _headLoading;

    /// <summary>
    /// 头像
    /// </summary>
    private HeadImage _head;

    /// <summary>
    /// 名称图标集
    /// </summary>
    private NickAndIconsUtil _nick;

    /// <summary>
    /// 次数
    /// </summary>
    private GameObject _betCountGO;

    /// <summary>
    /// 次数文本
    /// </summary>
    private Text _betCountText;

    /// <summary>
    /// 次数弹框文本
    /// </summary>
    private Text _betPopText;

    /// <summary>
    /// 次数弹框
    /// </summary>
    private Popup _betPopup;

    /// <summary>
    /// 社交Item
    /// </summary>
    private SocialListItem _socialItem;

    /// <summary>
    /// 悬赏引导Item
    /// </summary>
    private AttackTargetListItem _wantedGuideItem;

    /// <summary>
    /// 对象池
    /// </summary>
    private ObjectPool _itemPool;

    /// <summary>
    /// 切换对象协程
    /// </summary>
    private Coroutine _switchCoroutine;

    /// <summary>
    /// tab切换协程
    /// </summary>
    private Coroutine _tabCoroutine;

    /// <summary>
    /// 上一个攻击目标
    /// </summary>
    private AttackTargetData _previousTargetUser;

    /// <summary>
    /// 数据中心
    /// </summary>
    private AttackInfoData _attackInfoData;

    /// <summary>
    /// 当前数据列表
    /// </summary>
    private List<AttackTargetData> _currentDataList;

    /// <summary>
    /// 当前tab
    /// </summary>
    private int _currentTabIndex;

    /// <summary>
    /// 是否可见
    /// </summary>
    private bool _visible;

    /// <summary>
    /// 是否显示遮罩
    /// </summary>
    private bool _showMask;

    /// <summary>
    /// Makes the list non-null, so SetupCurrentDataList can Clear it without a check, and starts
    /// with no tab recorded.
    /// </summary>
    public AttackTargetPanel()
    {
        _currentDataList = new List<AttackTargetData>();
        _currentTabIndex = InvalidPageIndex;
    }

    #region Public
    /// <summary>
    /// 实例
    /// </summary>
    public static AttackTargetPanel Instance { get; private set; }

    /// <summary>
    /// 当前目标玩家
    /// </summary>
    public AttackTargetData currentTargetUser { get; private set; }

    /// <summary>
    /// 是否显示遮罩
    /// </summary>
    private bool ShowMask
    {
        get { return _showMask; }
        set
        {
            // Returns early on an unchanged value, so BlackMask.Active is called only on real
            // transitions.
            if (_showMask == value) { return; }
            _showMask = value;
            BlackMask.Active(_showMask);
        }
    }

    /// <summary>
    /// UnityEngine回调
    /// </summary>
    private void Awake()
    {
        // Show also assigns Instance after instantiating, so either path leaves the static
        // pointing at this panel.
        Instance = this;

        // Must run first, because the social item is parented to _transform and the guide targets
        // read _tabGroup.Buttons, both set up by InitUI.
        InitUI();

        _itemPool = new ObjectPool(_itemPrefab, 20, false);

        _socialItem = Global.assets.CreatSocialListItem();
        _socialItem.transform.SetParent(_transform, false);
        _socialItem.gameObject.SetActive(false);
        // Guests get no OnInvite handler, although IsShowInviteItem still adds the invite row for
        // them.
        if (!Global.isGuest)
        {
            _socialItem.OnButtonClick += OnInvite;
        }
        // Registers transforms under guide keys so the guide manager can point at them; the
        // revenge tab also gets a Vector2 argument of (1.5, 1.5).
        GuideMgr.Instance.SetTarget("RevengeTab", _tabGroup.Buttons[RevengePageIndex].button.transform, Vector2.one * 1.5f);
        GuideMgr.Instance.SetTarget("AttackFriendsTab", _tabGroup.Buttons[FriendPageIndex].button.transform);
        GuideMgr.Instance.SetTarget("InviteFriendButton", _socialItem.Button.transform);
    }

    /// <summary>
    /// 初始化UI
    /// </summary>
    private void InitUI()
    {
        // Child lookups are by fixed path; if a path is missing, Find returns null and the
        // following GetComponent or Find call throws NullReferenceException.
        _transform = transform;
        _secondDegreeFriendTitleTrans = _transform.Find("SecondDegreeFriendTitle");
        _popup = GetComponent<Popup>();
        _popup.independent = true;
        _canvasGroup = GetComponent<CanvasGroup>();
        var containerTrans = _transform.Find("Container");
        InitBetUI(containerTrans.Find("BetTime"));
        InitSliderPanelUI(containerTrans.Find("Panel"));
        InitHeadUI(containerTrans.Find("Head"));
    }

    /// <summary>
    /// 初始化攻击次数UI
    /// </summary>
    private void InitBetUI(Transform parent)
    {
        _betCountGO = parent.gameObject;
        _betCountText = parent.Find("Count/Text").GetComponent<Text>();
        var popTrans = parent.Find("PopTips/Container");
        _betPopup = popTrans.GetComponent<Popup>();
        _betPopText = popTrans.Find("Content/Text").GetComponent<Text>();
    }

    /// <summary>
    /// 滑动列表UI
    /// </summary>
    private void InitSliderPanelUI(Transform parent)
    {
        _sliderPanel = parent.GetComponent<SliderPanel>();
        _virtualList = parent.Find("InnerBg/ScrollRect").GetComponent<VirtualList>();
        // The list gets its rows through RequestItem and gives them back through ReleaseItem, so
        // row creation and recycling live in this class.
        _virtualList.requestItem = RequestItem;
        _virtualList.releaseItem = ReleaseItem;

        var button = parent.Find("Button").GetComponent<Button>();
        // Clears the tab selection; ChangeTab treats a negative selection as closing the slider.
        button.onClick.AddListener(OnCloseSliderPanel);
    }

    /// <summary>
    /// 头部UI
    /// </summary>
    private void InitHeadUI(Transform parent)
    {
        _headLoading = parent.GetComponent<AttackLoadAnim>();
        // Walks only the direct children and matches them by exact name; unmatched names are
        // ignored, and a missing child leaves its field null.
        for (int j = 0, max = parent.childCount; j < max; j++)
        {
            Transform child = parent.GetChild(j);
            switch (child.name)
            {
                case "HeadBg":
                    //头像
                    _head = child.GetComponentInChildren<HeadImage>();
                    break;

                case "Tab":
                    _tipsGO = child.Find("Tips").gameObject;
                    _tabGroup = child.Find("TabGroup").GetComponent<TabGroup>();
                    _tabGroup.onChanged += OnTabChange;
                    //额外奖励标记
                    var extraTrans = child.Find("TabGroup/TabButton_1/Flag");
                    _extraRewardFlagGO = extraTrans.gameObject;
                    _extraRewardText = extraTrans.Find("Text").GetComponent<Text>();
                    break;
                case "GuideTips":
                    _guideTipText = child.GetComponent<Text>();
                    break;
                case "NickBg":
                    _nick = child.GetComponentInChildren<NickAndIconsUtil>();
                    break;
            }
        }
    }

    /// <summary>
    /// 激活事件
    /// </summary>
    private void OnEnable()
    {
        //引导提示
        _tipsGO.SetActive(Global.userData.guide == 10);
        //Tab按钮隐藏
        _tabGroup.Buttons[RevengePageIndex].gameObject.SetActive(true);
        // The revenge tab is always shown and the friend tab only when guide is 0; the tips object
        // shows only when guide is 10. Because the revenge button was just activated, the guide
        // tip text's condition (tips and both buttons inactive) evaluates false at this point.
        _tabGroup.Buttons[FriendPageIndex].gameObject.SetActive(Global.userData.guide == 0);
        //提示文本
        _guideTipText.gameObject.SetActive(!_tipsGO.activeSelf && !_tabGroup.Buttons[RevengePageIndex].gameObject.activeSelf && !_tabGroup.Buttons[FriendPageIndex].gameObject.activeSelf);
        //面板可点击状态
        _canvasGroup.blocksRaycasts = CameraStatus.Attack == Global.camera.status;
        //文本刷新
        _guideTipText.text = Language.GetText("NewbieGuide.attackTip");
        //监听事件
        EventCenter.AddListener("CameraStatus", OnCameraChanged);
        // Listeners are added on enable and removed in OnDisable, so a disabled panel gets no
        // camera or switch callbacks.
        EventCenter.AddListener("AttackSwitchTarget", OnSwitchTarget);
    }

    /// <summary>
    /// 关闭事件
    /// </summary>
    private void OnDisable()
    {
        //反监听
        EventCenter.RemoveListener("CameraStatus", OnCameraChanged);
        EventCenter.RemoveListener("AttackSwitchTarget", OnSwitchTarget);
    }

    /// <summary>
    /// 销毁事件
    /// </summary>
    private void OnDestroy()
    {
        // Releases the prefab load request made by Show when the panel is destroyed.
        s_request.Unload();
    }

    /// <summary>
    /// 关闭滑动列表事件
    /// </summary>
    private void OnCloseSliderPanel()
    {
        SelectTabIndex(InvalidPageIndex);
    }

    /// <summary>
    /// 邀请事件
    /// </summary>
    private void OnInvite()
    {
        // Only raises the guide event; it is wired in Awake for non-guest users only.
        GuideMgr.Instance.InvokeEvent(GuideEvent.AttackInvite);
    }

    /// <summary>
    /// 切换镜头事件
    /// </summary>
    private void OnCameraChanged(object args)
    {
        // The panel takes raycasts only while the camera is in Attack status, the same rule
        // OnEnable applies.
        _canvasGroup.blocksRaycasts = CameraStatus.Attack == Global.camera.status;
    }

    /// <summary>
    /// 接口
    /// </summary>
    /// <param name="showTarget">显示时选中的目标</param>
    /// <param name="showBetPop">显示时是否演示次数弹框(可则右侧)</param>
    public static IEnumerator Show(float delay, AttackTargetData showTarget = null, bool showBetPop = false)
    {
        // Time is taken before loading, so load time counts against the delay: with delay 0.5 and
        // a 0.3 s load it waits 0.2 s; with a 0.8 s load Mathf.Max makes the wait 0.
        var startTime = Time.time;
        if (null == Instance)
        {
            // Loads and instantiates only when there is no live instance; later calls reuse the
            // existing panel.
            s_request = GameAssets.LoadAsync<GameObject>("Common/AttackUI/AttackTargetPanel");
            yield return s_request;

            var panelGo = Object.Instantiate(s_request.asset as GameObject);
            panelGo.name = "AttackTargetPanel";
            Instance = panelGo.GetComponent<AttackTargetPanel>();
        }
        yield return new WaitForSeconds(Mathf.Max(0f, delay - (Time.time - startTime)));
        // Runs after the delay on whichever instance exists, new or reused.
        Instance.ShowInternal(showTarget, showBetPop);
    }

    /// <summary>
    /// 显示内部
    /// </summary>
    private void ShowInternal(AttackTargetData showTarget, bool showBetPop)
    {
        if (_visible) { return; }
        // Set before any work, so a second Show while visible is ignored and PopShow is not
        // replayed.
        _visible = true;
        //缓存数据
        _attackInfoData = AttackController.Instance.attackInfoData;
        //次数显示
        SetBetInfo();
        //演示
        CoroutineProxy.Start(PopShow(showBetPop));
        //关闭详情
        SelectTabIndex(InvalidPageIndex);
        //显示额外标记
        SetExtraRewardFlag();

        // A null target keeps whatever head and nick were shown before.
        if (null != showTarget)
        {
            //设置选中对象
            SetTargetUser(showTarget);
        }
        //InGame手动开启(不暂停游戏，考虑服务器新UI显示时间)
        GuideMgr.Instance.ActiveGuide(GuideID.AttackFriend);
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    public static void Hide()
    {
        // Does nothing when no panel exists; otherwise HideInternal runs through CoroutineProxy
        // rather than through this component's StartCoroutine.
        if (null != Instance)
        {
            CoroutineProxy.Start(Instance.HideInternal());
        }
    }

    /// <summary>
    /// 隐藏内部
    /// </summary>
    private IEnumerator HideInternal()
    {
        // Guard mirrors ShowInternal's, so hiding twice does not replay the popup hide or send
        // "CloseWindow" twice.
        if (!_visible) { yield break; }
        _visible = false;
        //转盘处于切换过程中突然退出的情况
        if (null != _switchCoroutine)
        {
            // Stops an in-flight switch but leaves _previousTargetUser set, so the next
            // OnSwitchTarget restores that target first.
            StopCoroutine(_switchCoroutine);
            _switchCoroutine = null;
        }
        //关闭详情
        SelectTabIndex(InvalidPageIndex);
        //隐藏次数弹框
        _betCountGO.SetActive(false);
        // "CloseWindow" is raised only after the popup hide animation has finished.
        yield return _popup.Hide();
        //事件通知
        var backInfo = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", backInfo);
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public static void Destroy()
    {
        if (null != Instance)
        {
            // Instance is not cleared here; Unity's overloaded null comparison treats the
            // destroyed object as null, so the later null checks in Show and Hide see the panel as
            // gone. OnDestroy then unloads s_request.
            Object.Destroy(Instance.gameObject);
        }
    }

    /// <summary>
    /// 设置选中对象
    /// </summary>
    /// <param name="targetUser"></param>
    private void SetTargetUser(AttackTargetData targetUser)
    {
        // currentTargetUser changes at once; the popup is forced active while the nick and head
        // are set, then put back to its earlier active state so a hidden panel stays hidden.
        currentTargetUser = targetUser;
        bool originalState = _popup.gameObject.activeSelf;
        _popup.gameObject.SetActive(true);
        //名称设置
        var nickInfo = new NickAndIconsUtil.NickInfo(targetUser.nick, 5);
        _nick.Init(nickInfo);
        //头像设置
        _head.SetHead(targetUser.head, targetUser.headUrl, null);
        _popup.gameObject.SetActive(originalState);
    }

    /// <summary>
    /// 设置次数信息
    /// </summary>
    private void SetBetInfo()
    {
        // Example: remain 3 of total 5 gives "3/5" and formats the tip with 5 − 2 = 3 and 2; with
        // remain 0, Mathf.Max clamps to give total and 0.
        var remainTime = AttackController.Instance.remainAttackTime;
        var totalTime = AttackController.Instance.totalAttackTime;
        _betCountText.text = remainTime + "/" + totalTime;
        _betPopText.text = string.Format(Language.GetText("Wheel.bet.tip.attack"), totalTime - Mathf.Max(0, remainTime - 1), Mathf.Max(0, remainTime - 1));
    }

    /// <summary>
    /// 显示额外标记
    /// </summary>
    private void SetExtraRewardFlag()
    {
        // Wanted targets take precedence: if both conditions hold, the flag shows the wanted
        // sprite and attackWantedExtraMoney, and the friend bonus is not shown.
        bool showFriendFlag = _attackInfoData.attackFriendExtraMoney > 0;
        bool showWantedFlag = _attackInfoData.wantedTargetList.Count > 0;
        _extraRewardFlagGO.SetActive(showFriendFlag || showWantedFlag);
        if (!_extraRewardFlagGO.activeSelf) { return; }
        if (showWantedFlag)
        {
            _extraRewardText.GetComponentInParent<Image>().sprite = _wantedSprite;
            _extraRewardText.text = string.Format("+{0}", Utils.ShortenMoney(_attackInfoData.attackWantedExtraMoney));
            _extraRewardText.GetComponent<Outline>().effectColor = new Color(193f / 255f, 82f / 255f, 0);
        }
        else if (showFriendFlag)
        {
            _extraRewardText.GetComponentInParent<Image>().sprite = _friendSprite;
            _extraRewardText.text = string.Format("+{0}", Utils.ShortenMoney(_attackInfoData.attackFriendExtraMoney));
            _extraRewardText.GetComponent<Outline>().effectColor = new Color(189f / 255f, 40f / 255f, 68f / 255f);
        }
    }

    /// <summary>
    /// 弹出演示
    /// </summary>
    private IEnumerator PopShow(bool showBetPop)
    {
        // The counter stays hidden until the popup has finished showing; the bet popup, when
        // requested, shows for one second and then hides.
        _betCountGO.SetActive(false);
        yield return _popup.Show();
        if (IsShowBet)
        {
            _betCountGO.SetActive(true);
            if (showBetPop)
            {
                yield return _betPopup.Show();
                yield return new WaitForSeconds(1f);
                yield return _betPopup.Hide();
            }
        }
    }

    private bool IsShowBet
    {
        get
        {
            int remainTime = AttackController.Instance.remainAttackTime;
            int totalTime = AttackController.Instance.totalAttackTime;
            // Examples: remain 2 gives true; remain 1 of total 1 gives false; remain 1 of total 3
            // gives true; remain 0 always gives false.
            return remainTime > 1 || (remainTime > 0 && totalTime > 1);
        }
    }

    /// <summary>
    /// 切换对象事件
    /// </summary>
    private void OnSwitchTarget(object args)
    {
        // If the previous switch was interrupted, its earlier target is restored before the new
        // switch starts.
        if (null != _previousTargetUser)//处理动画未执行结束就切换目标的情况
        {
            SetTargetUser(_previousTargetUser);
            _previousTargetUser = null;
        }
        if (null != _switchCoroutine)
        {
            // The stopped coroutine's handle is overwritten below unless the switch returns early.
            StopCoroutine(_switchCoroutine);
        }
        var targetData = args as AttackTargetData;
        // Must be read before the tab is cleared on the next line: -1, 0 and 1 become 0, 1 and 2,
        // and the result is passed to RequestIslandInfo.
        var tabIndex = _tabGroup.SelectedIndex + 1;
        SelectTabIndex(InvalidPageIndex);//关闭详情
        // args is expected to be an AttackTargetData; choosing the target already shown only
        // closes the list and starts no switch.
        if (null != currentTargetUser && targetData.uid == currentTargetUser.uid)
        {
            return;
        }
        // The handle is kept so HideInternal and the next switch can stop this run.
        _switchCoroutine = StartCoroutine(SwitchTarget(targetData, tabIndex));
    }

    /// <summary>
    /// 切换目标
    /// </summary>
    /// <param name="targetData"></param>
    private IEnumerator SwitchTarget(AttackTargetData targetData, int tab)
    {
        // The outgoing target is saved first so ResetTargetUser or an interrupting switch can
        // revert the head and nick.
        _previousTargetUser = currentTargetUser;
        SetTargetUser(targetData);
        //预隐藏岛基
        MonoSingleton<AttackActionMgr>.Instance.HideIsland();
        // The random island and the wanted-guide island are already held in _attackInfoData and
        // are shown directly when the uid matches; any other target's island is requested from
        // AttackMgr with the tab value.
        if (null != _attackInfoData.randomIslandData && _attackInfoData.randomIslandData.uid == targetData.uid)
        {
            MonoSingleton<AttackActionMgr>.Instance.ShowIsland(_attackInfoData.randomIslandData);
        }
        else if (null != _attackInfoData.wantedGuideIslandData && _attackInfoData.wantedGuideIslandData.uid == targetData.uid)
        {
            MonoSingleton<AttackActionMgr>.Instance.ShowIsland(_attackInfoData.wantedGuideIslandData);
        }
        else
        {
            //请求对象岛基
            yield return MonoSingleton<AttackMgr>.Instance.RequestIslandInfo(targetData, tab);
        }
        // Cleared only after completion, so a finished switch leaves nothing for ResetTargetUser
        // to restore.
        _previousTargetUser = null;
        _switchCoroutine = null;
    }

    #endregion

    #region Tab

    /// <summary>
    /// 设置Tab选择项
    /// </summary>
    private void SelectTabIndex(int tabIndex = InvalidPageIndex)
    {
        // With no argument this clears the selection, which ChangeTab handles as closing the list.
        _tabGroup.SelectedIndex = tabIndex;
    }

    /// <summary>
    /// 切换Tab事件
    /// </summary>
    private void OnTabChange(int tabIndex)
    {
        // Stops any running tab coroutine so only the latest ChangeTab drives the slider.
        if (null != _tabCoroutine)
        {
            StopCoroutine(_tabCoroutine);
        }
        _tabCoroutine = StartCoroutine(ChangeTab());
        // The skill selector is hidden while a tab is open and shown again when the selection is
        // cleared.
        if (tabIndex >= 0)
        {
            UISkillSelector.Hide();
        }
        else
        {
            CoroutineProxy.Start(UISkillSelector.Show());
        }
    }

    /// <summary>
    /// 切换Tab
    /// </summary>
    private IEnumerator ChangeTab()
    {
        // Every tab change first sends "CloseWindow" with isCleanList set and clears the attack
        // selection, whichever way the tab moves.
        var backInfo = new BackInfo(name);
        backInfo.isCleanList = true;
        EventCenter.Invoke("CloseWindow", backInfo);
        EventCenter.Invoke("AttackSelect", null);
        // The list is refreshed before the slider animates in, so its rows already exist; the
        // close callback lets the window system close the slider.
        if (_tabGroup.SelectedIndex >= 0)
        {
            backInfo.close = OnCloseSliderPanel;
            EventCenter.Invoke("WindowChange", backInfo);
            ShowMask = true;
            RefreshSliderList();
            GuideMgr.Instance.InvokeEvent(GuideEvent.AttackTabChanging, true);
            yield return _sliderPanel.Show();
        }
        else
        {
            // Resetting _currentTabIndex makes a later SetupCurrentDataList produce an empty list.
            _currentTabIndex = InvalidPageIndex;
            ShowMask = false;
            GuideMgr.Instance.InvokeEvent(GuideEvent.AttackTabChanging, false);
            yield return _sliderPanel.Hide();
        }
        _tabCoroutine = null;
    }

    #endregion

    #region Slider List

    /// <summary>
    /// 请求Item
    /// </summary>
    private Transform RequestItem(int index)
    {
        //邀请按钮
        if (index == _currentDataList.Count && IsShowInviteItem)
        {
            // Row layout, with N data rows and S second-degree rows: for N = 3 on the friend tab
            // with the invite row and S = 2, rows 0–2 are data, 3 is invite, 4 is the title and
            // 5–6 are second-degree rows; without the invite row, the title is at 3 and the rows
            // at 4–5.
            _socialItem.gameObject.SetActive(true);
            _socialItem.SetItemGapStyle(IsShowSecondDegreesFriend());
            return _socialItem.transform;
        }
        //常规Item
        if (_tabGroup.SelectedIndex >= 0 && index < _currentDataList.Count)
        {
            // Data rows come from the pool and are named by their index.
            var tempGO = _itemPool.Retrive();
            var item = tempGO.GetComponent<AttackTargetListItem>();
            item.SetItem(_currentDataList[index]);
            tempGO.name = index.ToString();
            // During the wanted guide, the first friend-tab row is stored for GetWantedGuideItem.
            if (WantedGuide.inGuide && _tabGroup.SelectedIndex == FriendPageIndex && index == 0)
            {
                _wantedGuideItem = item;
            }
            // Only the last data row gets the gap style, and only when no invite row follows and a
            // second-degree section does.
            bool showItemGap = index == _currentDataList.Count - 1 && !IsShowInviteItem && IsShowSecondDegreesFriend();
            item.SetItemGapStyle(showItemGap);
            return tempGO.transform;
        }
        //二度好友Item
        if (IsShowSecondDegreesFriend())
        {
            //二度好友标题
            if (index == _currentDataList.Count + GetShowExtraItemCount(false))
            {
                // The title is a single reused transform, activated on request.
                _secondDegreeFriendTitleTrans.gameObject.SetActive(true);
                return _secondDegreeFriendTitleTrans;
            }
            //二度好友Item
            if (index > _currentDataList.Count + GetShowExtraItemCount(false) && index < _currentDataList.Count + ShowSecondDegreesFriendCount + GetShowExtraItemCount(true))
            {
                var tempGO = _itemPool.Retrive();
                var item = tempGO.GetComponent<AttackTargetListItem>();
                // Example: with N = 3, invite and S = 2, row 5 reads secondDegreeFriendList[5 − 3
                // − 2] = [0].
                item.SetItem(_attackInfoData.secondDegreeFriendList[index - _currentDataList.Count - GetShowExtraItemCount(true)]);
                item.SetItemGapStyle(false);
                tempGO.name = index.ToString();
                return tempGO.transform;
            }
        }
        // Any index outside the layout returns null.
        return null;
    }

    /// <summary>
    /// 释放Item
    /// </summary>
    private void ReleaseItem(Transform item, int index)
    {
        // The invite row and the title are reused, not pooled: they are deactivated and reparented
        // to the panel; all other rows go back to the pool.
        if (item == _socialItem.transform || item == _secondDegreeFriendTitleTrans)
        {
            item.gameObject.SetActive(false);
            item.SetParent(transform);
        }
        else
        {
            _itemPool.Recycle(item.gameObject);
        }
    }

    /// <summary>
    /// 刷新滑动列表
    /// </summary>
    private void RefreshSliderList()
    {
        //记录Tab值
        _currentTabIndex = _tabGroup.SelectedIndex;
        //数据设置
        SetupCurrentDataList();
        // Scrolls to the top before the rebuild, so each tab opens at its first row.
        _virtualList.scrollRect.verticalNormalizedPosition = 1f;
        // Count = N + invite row + title + S; for N = 3 with invite and S = 2 that is 3 + 2 + 2 =
        // 7.
        _virtualList.Rebuild(_currentDataList.Count + GetShowExtraItemCount(true) + ShowSecondDegreesFriendCount);
    }

    /// <summary>
    /// 设置当前数据列表
    /// </summary>
    private void SetupCurrentDataList()
    {
        // Reads the controller's data directly rather than the cached _attackInfoData; the revenge
        // tab puts the random target first, and an invalid tab leaves the list empty.
        _currentDataList.Clear();
        var attackInfoData = AttackController.Instance.attackInfoData;
        switch (_currentTabIndex)
        {
            case RevengePageIndex:
                _currentDataList.Add(attackInfoData.randomTargetData);
                _currentDataList.AddRange(attackInfoData.revengeTargetList);
                break;
            case FriendPageIndex:
                _currentDataList.AddRange(attackInfoData.wantedTargetList);
                _currentDataList.AddRange(attackInfoData.friendList);
                break;
        }
    }

    /// <summary>
    /// 获取额外的显示Item数量
    /// </summary>
    private int GetShowExtraItemCount(bool contantSecondDegreeFriend)
    {
        // Example: with the invite row and second-degree rows shown, false gives 1 and true gives
        // 2; the extra 1 counts the title row.
        return (IsShowInviteItem ? 1 : 0) + (contantSecondDegreeFriend && IsShowSecondDegreesFriend() ? 1 : 0);
    }

    /// <summary>
    /// 是否显示邀请Item
    /// </summary>
    private bool IsShowInviteItem
    {
        get
        {
            // Only the friend tab has an invite row, shown when invites are allowed or the user is
            // a guest.
            return _tabGroup.SelectedIndex == FriendPageIndex && (FriendsController.GetInstance().CanInviteFriends || Global.isGuest);
        }
    }

    /// <summary>
    /// 显示二度好友数量
    /// </summary>
    private int ShowSecondDegreesFriendCount
    {
        get
        {
            // Second-degree rows, and the title with them, exist only on the friend tab.
            if (_tabGroup.SelectedIndex != FriendPageIndex)
            {
                return 0;
            }
            return _attackInfoData.secondDegreeFriendList.Count;
        }
    }

    /// <summary>
    /// 是否显示二度好友
    /// </summary>
    private bool IsShowSecondDegreesFriend()
    {
        return ShowSecondDegreesFriendCount > 0;
    }

    #endregion

    #region Interface

    /// <summary>
    /// 显示保护提示
    /// </summary>
    public void ShowProtectTips(bool show)
    {
        // The protect tip replaces both tab buttons (indices 0 and 1); the target name is
        // shortened with a length of 7.
        _tabGroup.Buttons[0].gameObject.SetActive(!show);
        _tabGroup.Buttons[1].gameObject.SetActive(!show);
        _guideTipText.gameObject.SetActive(show);
        if (show)
        {
            _guideTipText.text = string.Format(Language.GetText("FunProp.Protect.Tips.AttackTitle"), Utils.ShortenNick(MonoSingleton<AttackMgr>.Instance.preTargetName, 7));
        }
    }

    /// <summary>
    /// 重置目标玩家
    /// </summary>
    public void ResetTargetUser()
    {
        // Reverts the head and nick to the saved target without clearing it, so a later switch
        // restores it again.
        if (null != _previousTargetUser)
        {
            SetTargetUser(_previousTargetUser);
        }
    }
    #endregion

    /// <summary>
    /// 有无显示
    /// </summary>
    public bool Visible
    {
        get { return _visible; }
    }

    public static bool IshaveFriends()
    {
        // Delegates to the controller; it does not depend on the panel existing.
        return AttackController.Instance.HasFriendToAttack();
    }

    /// <summary>
    /// 获取Tab-朋友按钮
    /// </summary>
    public TabButton GetFriendBtn()
    {
        return _tabGroup.Buttons[FriendPageIndex];
    }

    /// <summary>
    /// 获取悬赏引导Item
    /// </summary>
    public AttackTargetListItem GetWantedGuideItem()
    {
        // Null until a friend-tab first row has been built while the wanted guide is active.
        return _wantedGuideItem;
    }

    public void SetScrollRectEnable(bool enable)
    {
        // Turns scrolling of the target list on or off.
        _virtualList.scrollRect.enabled = enable;
    }

    /// <summary>
    /// 显示战镜头后面板
    /// </summary>
    public static void ShowPlayerInfo()
    {
        if (Instance != null)
        {
            // Like HidePlayerInfo, does nothing when no panel exists and otherwise forwards to the
            // head loading animation.
            Instance._headLoading.OnShowInfo();
        }
    }
    /// <summary>
    /// 显示攻击镜头后面板
    /// </summary>
    public static void HidePlayerInfo()
    {
        if (Instance != null)
        {
            Instance._headLoading.OnHideInfo();
        }
    }
}
