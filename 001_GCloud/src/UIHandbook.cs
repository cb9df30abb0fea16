/*
 * Runs the handbook window behind a cloud transition: it loads the page assets and handbook data,
 * builds one scroll item per island up to maxIslandId, and then shows the selected island's role,
 * story tabs and action buttons. IslandIndex is the shared selection. Clicking an item changes it
 * and either redraws at once or plays a switch animation, and the Spine "switchRole" event then
 * does the redraw. The unlock button lights the entry and moves to the wheel, and the build button
 * moves to island upgrades. Global.locked is held while these sequences run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHandbook : UIWin
{
    [SerializeField]
    private RectTransform _bgUp;
    [SerializeField]
    private Text _count;
    [SerializeField]
    private Text _nick;
    [SerializeField]
    private Text _story;
    [SerializeField]
    private Text _bottomTip;
    [SerializeField]
    private AttachSpriteToSpine _role;
    [SerializeField]
    private Sprite _lockSprite;

    [SerializeField]
    private TabGroup _tabGroup;
    [SerializeField]
    private GameObject _tabLock;

    [SerializeField]
    private ScrollRect _scrollRect;

    [SerializeField]
    private GameObject _btnUnlock;
    [SerializeField]
    private GameObject _btn2Build;
    [SerializeField]
    private Canvas _unlockWord;
    [SerializeField]
    private Text _buildSchedule;

    [SerializeField]
    private GameObject _itemPre;
    private Dictionary<int, HandbookItem> _items = new Dictionary<int, HandbookItem>();

    private HandbookPage[] pages;

    private int _lastIndex = 0;
    private int _islandIndex = 0;
    /// <summary>
    /// The setter keeps the previous selection in _lastIndex, which OnScrollItemClick uses to
    /// decide whether the switch animation is needed.
    /// </summary>
    private int IslandIndex
    {
        get { return _islandIndex; }
        set { _lastIndex = _islandIndex; _islandIndex = value; }
    }

    protected override void OnInit()
    {
        base.OnInit();
        _tabGroup.onChanged = OnTabChanged;
        Canvas canvas = _nick.GetComponent<Canvas>();
        canvas.sortingLayerName = "UI";
        canvas.sortingOrder = 2;
    }

    protected override void OnStart()
    {
        base.OnStart();
        _role.SetAnimationEventHandler(OnSpineAnimationEvent);
        CheckBgUp();
    }

    /// <summary>
    /// Stretches _bgUp so it covers the space from its bottom anchor to the top of its parent. For
    /// a 1000-high container with anchorMin.y 0.4, bgHeight is 600, so an image whose preferred
    /// height is 500 gets sizeDelta.y set to 600.
    /// </summary>
    private void CheckBgUp()
    {
        RectTransform bgContainer = _bgUp.transform.parent.GetComponent<RectTransform>();
        float h = _bgUp.GetComponent<Image>().preferredHeight;
        float bgHeight = (1 - _bgUp.anchorMin.y) * bgContainer.rect.height;
        if (h < bgHeight)
        {
            Vector2 size = _bgUp.sizeDelta;
            size.y = bgHeight;
            _bgUp.sizeDelta = size;
        }
    }

    /// <summary>
    /// Index -1 is assigned on purpose by Open and ChangeCurDisplay and is ignored here. Tab 1 is
    /// only allowed for a lit island. Otherwise a tip is shown and the selection snaps back to 0,
    /// which runs this handler again and fills in the story for tab 0.
    /// </summary>
    private void OnTabChanged(int index)
    {
        if (index < 0)
            return;
        _tabLock.SetActive(!HandbookMgr.Instance.IsLighten(IslandIndex));
        if (index == 1 && !HandbookMgr.Instance.IsLighten(IslandIndex))
        {
            TopTip.Show(Language.GetText("UI.Handbook.notAwake"), 2f);
            _tabGroup.SelectedIndex = 0;
            return;
        }
        _story.text = Language.GetText(string.Format("UI.Handbook{0}.story{1}", IslandIndex, index));
    }

    protected override void OnOpen(object openParams)
    {
        HandbookMgr.Instance.StopAutoTask();
        // A completed island that is not the user's furthest island closes the window at once,
        // without the cloud transition. Otherwise the window stays hidden until loading finishes.
        if (Global.islandData.isCompleted && Global.userData.maxIslandId != Global.islandData.islandId)
        {
            base.Close(null);
        }
        else
        {
            gameObject.SetActive(false);
            int islandIndex = 0;
            if (openParams != null)
            {
                if (openParams is int)
                    islandIndex = (int)openParams;
            }
            // A missing parameter, a non-int parameter, or one outside 1..maxIslandId falls back
            // to the current island.
            if (islandIndex <= 0 || islandIndex > Global.userData.maxIslandId)
                islandIndex = Global.islandData.islandId;

            IslandIndex = islandIndex;
            CoroutineProxy.Start(Open());
        }
    }

    /// <summary>
    /// Starts the asset load and, if needed, the data load, and lets both run while the cloud
    /// covers the screen. It then polls each frame until the pages are set and the data callback
    /// has fired. If the data still did not arrive, the window closes and the lock is released.
    /// </summary>
    IEnumerator Open()
    {
        Global.locked = true;
        CoroutineProxy.Start(HandbookMgr.Instance.LoadAB((GameObject[] gos) =>
        {
            pages = new HandbookPage[gos.Length];
            for (int i = 0, imax = pages.Length; i < imax; i++)
                pages[i] = gos[i].GetComponent<HandbookPage>();
        }));
        bool _wait_back = false;
        if (!HandbookMgr.Instance.IsDataBack)
        {
            _wait_back = true;
            HandbookMgr.LoadData((bool succ) =>
            {
                _wait_back = false;
            });
        }
        yield return Global.camera.cloud.Show();
        while (pages == null || _wait_back)
            yield return null;
        if (!HandbookMgr.Instance.IsDataBack)
        {
            Close(null);
            Global.camera.cloud.Hide();
            Global.locked = false;
            yield break;
        }
        _unlockWord.gameObject.SetActive(false);
        _role.gameObject.SetActive(false);

        gameObject.SetActive(true);
        yield return InitItems();

        ChangeCurDisplay();
        // OnTabChanged returns early on -1, so the story text is only filled by the later
        // assignment of 0.
        _tabGroup.SelectedIndex = -1;

        MoveScroll2Cur();

        _count.text = string.Format(Language.GetText("UI.Handbook.ownNum"), HandbookMgr.Instance.LightenNum, Global.userData.maxIslandId);

        _tabGroup.SelectedIndex = 0;
        SetBtn();

        GuideMgr.Instance.SetTarget("HandbookRewadBtn", _btnUnlock.transform, Vector2.one * 1.5f);
        GuideMgr.Instance.SetTarget("HandbookRole", _role.transform.parent.FindChild("slider"), Vector2.one * 1.5f, Vector3.zero, default(bool));
        GuideMgr.Instance.SetTarget("HandbookStory", _btn2Build.transform.parent, Vector2.one * 0.5f);

        Global.camera.cloud.Hide();
        // The role appears with its entry animation 0.3 seconds after the cloud starts hiding.
        yield return new WaitForSeconds(0.3f);

        _role.gameObject.SetActive(true);
        // The lock sprite is shown unless the island is lit or can be lit now.
        _role.Attach(CanShowRole(IslandIndex) ? RoleSprite : _lockSprite, "01");
        _role.PlayAnimationList(new List<string>() { "chuxian", "DaiJi" }, true);
        AudioPlayer.Play("HandbookChange.mp3");

        _nick.text = Language.GetText(string.Format("UI.Handbook{0}.nick", IslandIndex));
        Global.locked = false;
    }

    private bool CanShowRole(int islandIndex)
    {
        return HandbookMgr.Instance.IsLighten(islandIndex) || HandbookMgr.Instance.CanLighten(islandIndex);
    }

    /// <summary>
    /// The page is (id-1)/7 and the slot is (id-1)%7. Island 10 reads page 1, slot 2, which matches
    /// the numbering in HandbookPage.
    /// </summary>
    private Sprite RoleSprite
    {
        get
        {
            return pages[(IslandIndex - 1) / 7][(IslandIndex - 1) % 7];
        }
    }

    private Sprite RoleEffectSprite
    {
        get
        {
            return pages[(IslandIndex - 1) / 7].awakeEffect[(IslandIndex - 1) % 7];
        }
    }

    /// <summary>
    /// Items are built only while the dictionary is empty, keyed 1..maxIslandId. The loop yields
    /// after every fourth instantiation to spread the cost over frames. Islands that cannot show
    /// their role get a null sprite.
    /// </summary>
    IEnumerator InitItems()
    {
        if (_items.Count <= 0)
        {
            for (int i = 1; i <= Global.userData.maxIslandId; i++)
            {
                Transform go = Instantiate(_itemPre).transform;
                go.SetParent(_scrollRect.content, false);
                _items[i] = go.GetComponent<HandbookItem>();
                if (i % 4 == 0)
                    yield return null;
            }

            for (int i = 1, imax = _items.Count; i <= imax; i++)
            {
                Sprite sprite = null;
                if (CanShowRole(i))
                    sprite = pages[(i - 1) / 7][(i - 1) % 7];
                _items[i].Init(i, OnScrollItemClick, sprite);
            }
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Scrolls so the selected item sits in the middle of the viewport, treating all items as equal
    /// width. With viewport 400, content 1600, 8 items and island 3, the item centre is at
    /// 2.5/8*1600 = 500, so the position is (500-200)/1200 = 0.25.
    /// </summary>
    private void MoveScroll2Cur()
    {
        float v = _scrollRect.viewport.rect.width;
        float w = _scrollRect.content.rect.width;
        float _i = w - v;

        // The content fits inside the viewport, so there is nothing to scroll.
        if (_i <= 0)
            return;
        float _p = (IslandIndex - 0.5f) / _items.Count;
        _scrollRect.horizontalNormalizedPosition = Mathf.Clamp01((_p * w - v / 2f) / _i);
    }

    /// <summary>
    /// Re-clicking the selected island does nothing. When neither the old nor the new island can
    /// show its role, both use the lock sprite, so the display is redrawn at once. Otherwise the
    /// QieHuan animation plays and OnSpineAnimationEvent redraws mid-animation.
    /// </summary>
    private void OnScrollItemClick(int islandId)
    {
        if (IslandIndex == islandId)
            return;
        IslandIndex = islandId;
        if (!CanShowRole(IslandIndex) && !CanShowRole(_lastIndex))
            ChangeCurDisplay();
        else
        {
            _role.PlayAnimationList(new List<string>() { "QieHuan", "DaiJi" }, true);
            AudioPlayer.Play("HandbookChange.mp3");
        }
    }

    /// <summary>
    /// Moves the focus highlight, refreshes the buttons, resets the tabs to the first story and
    /// updates the nickname for IslandIndex.
    /// </summary>
    private void ChangeCurDisplay()
    {
        var it = _items.Values.GetEnumerator();
        while (it.MoveNext())
        {
            if (it.Current.IslandId == IslandIndex)
                it.Current.ShowFocus();
            else
                it.Current.LoseFocus();
        }
        SetBtn();
        _tabGroup.SelectedIndex = -1;
        _tabGroup.SelectedIndex = 0;

        _nick.text = Language.GetText(string.Format("UI.Handbook{0}.nick", IslandIndex));
    }

    private void OnSpineAnimationEvent(string eventName)
    {
        if (eventName.Equals("switchRole"))
        {
            ChangeCurDisplay();
            _role.Attach(CanShowRole(IslandIndex) ? RoleSprite : _lockSprite, "01");
        }
    }

    /// <summary>
    /// The unlock button shows whenever the island can be lit. The build button shows only for the
    /// current island when it is neither lightable nor lit, and its progress shows the lightBuild
    /// building's level out of 5. When neither button shows, the bottom tip shows the unlock time
    /// for islands up to the current one, or else the unlock message naming the island.
    /// </summary>
    private void SetBtn()
    {
        bool canlighten = HandbookMgr.Instance.CanLighten(IslandIndex);
        _btnUnlock.SetActive(canlighten);
        _btn2Build.SetActive(IslandIndex == Global.islandData.islandId && !canlighten && !HandbookMgr.Instance.IsLighten(IslandIndex));
        if (_btn2Build.activeSelf)
            _buildSchedule.text = string.Format(Language.GetText("UI.Handbook.buildSchedule"), Global.islandData.buildings[HandbookMgr.Instance.lightBuild], 5);
        if (_btn2Build.activeSelf || _btnUnlock.activeSelf)
            _bottomTip.text = string.Empty;
        else
            _bottomTip.text = IslandIndex <= Global.islandData.islandId ? HandbookMgr.Instance.UnlockTime(IslandIndex) : string.Format(Language.GetText("UI.Handbook.unlockIsland"), AssetBundleManager.GetIslandAsset(IslandIndex).islandName);

    }

    public override void Close(object msg)
    {
        // Closing is ignored while the novice guide runs.
        if (GuideMgr.Instance.IsGuideingById(GuideID.Novice))
            return;
        CoroutineProxy.Start(CloseWithCloud());
    }

    IEnumerator CloseWithCloud()
    {
        yield return Global.camera.cloud.Show();
        base.Close(null);
        Global.camera.cloud.Hide();
    }

    public void OnBtnUnlockClick()
    {
        if (!HandbookMgr.Instance.CanLighten(IslandIndex))
            return;

        // A null config from the light request is reported as a bad network. Otherwise the window
        // moves to the wheel.
        HandbookMgr.Instance.LightHandbook(IslandIndex, (conf) =>
        {
            if (conf == null)
                NetUtils.BadNetwork();
            else
                CoroutineProxy.Start(Jump2Upgrade(conf));
        });
    }

    /// <summary>
    /// Unless the novice guide is running, the unlock banner shows for 2.5 seconds first. The cloud
    /// and the camera move to Play run together, and the window closes only after both finish.
    /// WheelChangeItem then receives the role copy and the awake effect sprite.
    /// </summary>
    IEnumerator Jump2Upgrade(HandbookMgr.WheelUpgradeConfig conf)
    {
        Global.locked = true;
        Sprite spRole = null;
        if (!GuideMgr.Instance.IsGuideingById(GuideID.Novice))
        {
            _unlockWord.gameObject.SetActive(true);
            _unlockWord.sortingLayerName = "UI";
            yield return new WaitForSeconds(2.5f);
        }

        // A new centre-pivot sprite is made from the current role's texture and rect before the
        // window closes.
        spRole = Sprite.Create(RoleSprite.texture, RoleSprite.rect, Vector2.one * 0.5f);

        EventCenter.Invoke("WheelBetMultipleReset", null);
        Global.wheelData.SetChangeItem(conf);

        Coroutine cloud = CoroutineProxy.Start(Global.camera.cloud.Show());

        if (Global.camera.status == CameraStatus.Island)
            yield return Global.camera.Play(CameraStatus.Play, 0);


        yield return cloud;
        yield return null;
        _unlockWord.gameObject.SetActive(false);
        Close(null);
        Global.camera.cloud.Hide();
        EventCenter.Invoke("WheelChangeItem", Utils.Hash("role", spRole, "effect", RoleEffectSprite));
        Global.locked = false;
    }

    public void OnBuildClick()
    {
        CoroutineProxy.Start(Jump2Build());
    }

    /// <summary>
    /// Waits for the cloud close, returns the camera to the island view if it is in Play, and then
    /// opens the island upgrade window.
    /// </summary>
    IEnumerator Jump2Build()
    {
        Global.locked = true;
        yield return CloseWithCloud();
        if (Global.camera.status == CameraStatus.Play)
            yield return Global.camera.Play(CameraStatus.Island, 0);
        UIIslandUpgrade.Show();
        Global.locked = false;
    }

    public void OnBtnOpenScrollClick()
    {
        // Passes the current island's page index, (IslandIndex-1)/7, to the scroll window.
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIHandbookScroll, null, (IslandIndex - 1) / 7));
    }

    /// <summary>
    /// Steps to the neighbouring island by simulating that item's click. At island 1 or maxIslandId
    /// there is no neighbour key, so nothing happens.
    /// </summary>
    public void OnRoleChange(bool toNext)
    {
        if (toNext)
        {
            if (_items.ContainsKey(IslandIndex + 1))
                _items[IslandIndex + 1].OnClick();
        }
        else
        {
            if (_items.ContainsKey(IslandIndex - 1))
                _items[IslandIndex - 1].OnClick();
        }
    }

    protected override void OnWinDestroy()
    {
        base.OnWinDestroy();
        // Releases the handbook asset bundle that Open loaded.
        HandbookMgr.Instance.UnloadAB();
    }
}
