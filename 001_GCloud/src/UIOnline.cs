/*
 * Runs a daily online-time lottery popup: a focus highlight steps around prize slots and stops on
 * the index the server returns. Show lazily loads and instantiates one shared instance, then
 * ShowInternal waits for OnlineData before filling each slot under "Container/box" with a prize
 * item. Lottery starts Request and FocusMove together, and _target stays -1 until the server
 * replies, so the spin keeps going at constant speed until a result exists. _isFocusMoving blocks
 * closing and new draws until the spin and its closing pause end, and ChangeTextAndBtnStatus
 * re-derives the button and tips from OnlineData after each change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using LitJson;


public class UIOnline : MonoBehaviour
{
    #region Inspector

    [SerializeField]
    private Language _lotteryText;

    [SerializeField]
    private GameObject _itemPrefab;

    [SerializeField]
    private Text _minTip;
    [SerializeField]
    private Text _leftCount;

    [SerializeField]
    private Image _todayReward;

    [SerializeField]
    private Image _congratulations;

    [SerializeField]
    private Text _timeDesc;

    [SerializeField]
    private Button _lotteryBtn;
    [SerializeField]
    private Button _closeBtn;

    [SerializeField]
    private GameObject _leftCountBg;

    public GameObject _loading;

    #endregion

    private Popup _popUp;
    /// <summary>
    /// Holds one child per prize slot, and its child order decides each slot's index.
    /// </summary>
    private RectTransform _box;

    /// <summary>
    /// 奖品位置，用于添加元素
    /// </summary>
    private Transform[] _itemPos;

    private UIOnlineItem[] _items;

    private bool _isItemsCreated;

    /// <summary>
    /// 当前正在输出奖励的元素下标
    /// </summary>
    private int _index = 1;
    private bool _isFocusMoving;

    private static UIOnline s_instance;

    private static GameAssetRequest s_request;

    /// <summary>
    /// Reward index from the server, or -1 while no result is known.
    /// </summary>
    private int _target;

    public UIOnline()
    {
        _target = -1;
    }

    void Awake()
    {
        _popUp = GetComponent<Popup>();
        // Caches every child of the box as a slot, and sizes _items to match so CreatItems can
        // fill one item per slot.
        _box = transform.FindChild("Container/box").GetComponent<RectTransform>();
        _itemPos = new Transform[_box.childCount];
        for (int i = 0; i < _itemPos.Length; i++)
        {
            _itemPos[i] = _box.GetChild(i);
        }
        _items = new UIOnlineItem[_itemPos.Length];

        _loading.SetActive(false);
        _lotteryBtn.onClick.AddListener(Lottery);
        _closeBtn.onClick.AddListener(HideInternal);
        EventCenter.AddListener("Logout", OnLogout);
    }

    private void OnLogout(object obj)
    {
        // Unsubscribes itself first so later logouts don't clear the data through this listener
        // again.
        EventCenter.RemoveListener("Logout", OnLogout);
        OnlineData.CleanData();
    }

    void Start()
    {
        ChangeTextAndBtnStatus();

        GameObject objLoading = GameObject.Instantiate(Global.assets.loadingPrefab) as GameObject;
        objLoading.transform.SetParent(_loading.transform, false);
    }

    void OnEnable()
    {
        EventCenter.AddListener("NewDays", OnNewDay);
    }

    void OnDisable()
    {
        ChangeTextAndBtnStatus();
        EventCenter.RemoveListener("NewDays", OnNewDay);
    }

    //主入口
    public static IEnumerator Show()
    {
        Global.locked = true;
        // The first call loads the prefab asynchronously and keeps the instance in s_instance, so
        // later calls only show it. Global.locked stays true while it loads.
        if (s_instance == null)
        {
            yield return Initialize();
        }
        s_instance.ShowInternal();
        Global.locked = false;
        GuideAudioPlayer.Instance.PlayActAudio("olTime.mp3", 0f);
    }

    private static IEnumerator Initialize()
    {
        s_request = GameAssets.LoadAsync<GameObject>("Online/UI_Online");
        yield return s_request;
        var go = GameObject.Instantiate(s_request.asset as GameObject);
        s_instance = go.GetComponent<UIOnline>();
    }

    private void ShowInternal()
    {
        BackInfo bi = new BackInfo(name);
        bi.close = HideInternal;
        EventCenter.Invoke("WindowChange", bi);
        if (!_isItemsCreated)
        {
            // Items are built only once. Later openings only refresh the texts and the button.
            CoroutineProxy.Start(CreatItems());
        }
        else
        {
            ChangeTextAndBtnStatus();
        }

        CoroutineProxy.Start(_popUp.Show());
        StartCoroutine(ShowTime());
    }

    /// <summary>
    /// 关闭窗口用户体验中的关闭
    /// </summary>
    public void HideInternal()
    {
        HideWithoutRecordTime();
    }

    /// <summary>
    /// 关闭窗口不记录时间
    /// </summary>
    void HideWithoutRecordTime()
    {
        // Closing is ignored while the focus is spinning, so the reward always gets shown.
        if (_isFocusMoving)
        {
            return;
        }
        BackInfo bi = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", bi);
        StartCoroutine(_popUp.Hide());
        GuideAudioPlayer.Instance.StopActAudio();
        // Tells the activity list to flag this activity while draws remain, and to mark it done
        // once the server reported today's end and no draws are left.
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "olTime", "notice", (OnlineData.leftCount > 0), "done", (OnlineData.endGain && OnlineData.leftCount == 0)));
    }

    IEnumerator ShowTime()
    {
        // Refreshes the time text once a second for as long as the popup is active.
        while (_popUp != null && _popUp.gameObject.activeSelf)
        {
            if (OnlineData.timeRemain == null)
            {
                _timeDesc.text = string.Format(Language.GetText("UI.Online.timecontent").Replace("\n", " "), OnlineData.onlineTime);
            }
            else
            {
                _timeDesc.text = string.Format(Language.GetText("UI.Online.timeRemain"), OnlineData.timeRemain);
            }
            yield return new WaitForSeconds(1);
        }
    }

    private IEnumerator CreatItems()
    {
        _loading.SetActive(true);

        // Asks for fresh data only if none has arrived, then polls each frame until it does.
        if (!OnlineData.isDataBack)
        {
            OnlineData.Init();
        }

        // 等待最新服务器数据
        while (!OnlineData.isDataBack)
        {
            yield return 0;
        }

        // Stops if the shared instance is gone by the time the data arrives.
        if (s_instance == null)
        {
            yield break;
        }

        for (int i = 0; i < _items.Length; i++)
        {
            UIOnlineItem item = _items[i];
            if (item == null)
            {
                GameObject t_obj = GameObject.Instantiate(_itemPrefab);
                _items[i] = item = t_obj.GetComponent<UIOnlineItem>();
            }
            if (i == OnlineData.bestWorthReward)
            {
                item.SetWorthReward(true);
            }
            // Slot i takes the data entry with the same index, so Data needs at least as many
            // entries as there are slots.
            item.Parse(OnlineData.Data[i]);
            item.transform.SetParent(_box.GetChild(i), false);
            item.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            item.GetComponent<RectTransform>().localScale = Vector3.one;
        }
        _isItemsCreated = true;
        ChangeTextAndBtnStatus();
        _loading.SetActive(false);
    }

    private void ChangeTextAndBtnStatus()
    {
        //防止在界面关闭的情况下单独调用该函数
        if (!OnlineData.isDataBack)
        {
            _minTip.gameObject.SetActive(false);
            _leftCountBg.gameObject.SetActive(false);
            Utils.SetImageGreyStatus(_lotteryBtn.gameObject, false);
            return;
        }
        bool t_bool = OnlineData.leftCount > 0;
        // Passes whether any draw remains.
        Utils.SetImageGreyStatus(_lotteryBtn.gameObject, t_bool);

        // The branches are tried in order: remaining draws first, then an amount still needed,
        // then no draws left. A negative count with nothing needed changes nothing more.
        if (OnlineData.leftCount > 0)
        {
            _minTip.gameObject.SetActive(false);
            _leftCountBg.gameObject.SetActive(true);
            _leftCount.text = string.Format(Language.GetText("UI.Online.leftTimes"), OnlineData.leftCount, OnlineData.MaxPlayCount);
        }
        else if (OnlineData.needTili > 0)
        {
            _minTip.gameObject.SetActive(true);
            _minTip.text = string.Format(Language.GetText("UI.Online.needspin"), OnlineData.needTili);
            _leftCountBg.gameObject.SetActive(false);

        }
        else if (OnlineData.leftCount == 0)
        {
            _congratulations.gameObject.SetActive(true);
            _todayReward.gameObject.SetActive(false);
            _minTip.gameObject.SetActive(true);
            _minTip.text = Language.GetText("UI.Online.OutOfChance");
            _leftCountBg.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// 抽奖按钮回调
    /// </summary>
    public void Lottery()
    {
        // Also rejects a press while a spin is running, with the same tip as for zero draws.
        if (OnlineData.leftCount <= 0
            || _isFocusMoving)
        {
            TopTip.Show(Language.GetText("UI.Online.Toptip.NoLottery"), 2f, null); //免费次数为 0 
            return;
        }
        _isFocusMoving = true;

        // Both run side by side: the animation starts at once and reads _target when the reply
        // sets it.
        StartCoroutine(Request());
        StartCoroutine(FocusMove());
    }

    private IEnumerator Request()
    {
        // The count drops before the server replies so the UI updates at once. On failure it is
        // put back.
        OnlineData.leftCount--;
        _target = -1;
        ChangeTextAndBtnStatus();

        var form = new WWWForm();
        TencentRewardHelper.Report(ref form);
        form.AddField("id", "olTime");
        var operation = HTTP.Submit("action/reward/", form);
        yield return operation;
        var jsonData = operation.GetJsonData();

        if (JsonUtils.GetRequestRet(jsonData) != 0)
        {
            NetUtils.BadNetwork();
            OnlineData.leftCount++;
            ChangeTextAndBtnStatus();
            _leftCount.text = OnlineData.leftCount.ToString();

            _isFocusMoving = false;
            // Ends the running FocusMove and clears the highlight on every slot through a "Focus"
            // message.
            StopAllCoroutines();
            _box.BroadcastMessage("Focus", false);
        }
        else
        {
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "act_oltime"));
            // Setting _target lets FocusMove leave its constant-speed phase. If the reply has no
            // "rewardIndex", 1 is used.
            _target = JsonUtils.GetInt(jsonData, "rewardIndex", 1);
            OnlineData.endGain = JsonUtils.GetInt(jsonData, "todayEnd", 0) == 1;
            if (OnlineData.endGain && OnlineData.leftCount <= 0)
            {
                EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "olTime", "done", true));
            }
            OnlineData.SetReward(_target, jsonData);
        }
    }

    private IEnumerator FocusMove()
    {
        // The spin has three phases. It speeds up with the wait multiplied by 0.7 each step (0.52,
        // 0.364, 0.255 and so on, down to the 0.04 floor). It then runs at constant speed. Finally
        // it slows down with the wait multiplied by 1.17 each step, capped at 1 second.
        float t_intervalTime = Time.time;
        const float RUNNING_TIME = 0.52f;
        const float END_TIME = 0.04f;
        float t_waitTime = RUNNING_TIME;
        EventCenter.Invoke("OnlineItemEffect", Utils.Hash("index", _index, "isEnd", false));
        while (t_waitTime > END_TIME)
        {
            yield return WaitAndMove2Next(t_waitTime);
            t_waitTime = t_waitTime > END_TIME ? Mathf.Clamp(t_waitTime * 0.7f, END_TIME, RUNNING_TIME) : END_TIME;
        }

        // 匀速转动，直到结果返回且转满时长
        do
        {
            yield return WaitAndMove2Next(t_waitTime);
        }
        while (!(Time.time - t_intervalTime >= 3.5f && _target != -1 && _index - 1 == (_target + 6) % _itemPos.Length));

        // 减速
        while (_index != _target || t_waitTime < 0.3f)
        {
            yield return WaitAndMove2Next(t_waitTime);
            t_waitTime = Mathf.Clamp(t_waitTime * 1.17f, END_TIME, 1f);
        }
        // The final effect marks the current slot as the end without moving the focus further.
        StartCoroutine(WaitAndMove2Next(0, true));
        _target = -1;
        // The window stays locked for a random 1 to 1.5 s pause before the reward appears.
        yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 1.5f));
        _isFocusMoving = false;
        OnMoveEnd();
    }

    private IEnumerator WaitAndMove2Next(float waitTime, bool isEnd = false)
    {
        yield return new WaitForSeconds(waitTime);
        if (!isEnd)
        {
            _index = _index != _itemPos.Length ? _index + 1 : 1;
        }
        EventCenter.Invoke("OnlineItemEffect", Utils.Hash("index", _index, "isEnd", isEnd
            ));
    }

    private void OnMoveEnd()
    {
        ChangeTextAndBtnStatus();
        // Shows the reward stored by OnlineData.SetReward during Request.
        MonoSingleton<RewardMgr>.Instance.ShowRewardForTotalValue(OnlineData.rewardPHP);
    }

    void OnDestroy()
    {
        // Frees the asset loaded by Initialize once the instance is destroyed.
        s_request.Unload();
    }
    #region 跨午夜

    void OnNewDay(object msg)
    {
        StartCoroutine(NewDayRefreshStatus());
    }

    IEnumerator NewDayRefreshStatus()
    {
        // Zeroing the count right away blocks draws until the new day's data arrives. Any spin in
        // progress is allowed to finish before the data is refreshed.
        OnlineData.leftCount = 0;
        ChangeTextAndBtnStatus();

        while (_isFocusMoving)
        {
            yield return null;
        }

        _loading.SetActive(true);
        yield return OnlineData.RefreshData();
        ChangeTextAndBtnStatus();
        _loading.SetActive(false);
    }

    #endregion
}
