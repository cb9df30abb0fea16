/*
 * Runs the side panel of activity buttons as a singleton. Initialize loads the panel, an icon
 * cache and the button prefab; InitData then fills the act, ext and pay-server lists with one
 * button per shown activity. After InitData sets isInitialized, LateUpdate slides the panel in or
 * out each frame based on global game, guide, camera and popup state. EventCenter events repaint
 * the red-point badges on every button in btnList, and a piece sprite can be flown into the panel.
 * Initialize must finish before InitData, because button creation reads mInstance and actBtnPre.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ActivityCenter : MonoBehaviour
{
    /// <summary>
    /// Set by Initialize from the instantiated prefab; InitData and every list builder go through
    /// it.
    /// </summary>
    public static ActivityCenter mInstance;

    public Transform container;

    [SerializeField]
    private Transform actList;
    [SerializeField]
    private Transform extList;
    /// <summary>
    /// Button prefab kept uninstantiated by Initialize; every button creator clones it, so no
    /// button can be made before Initialize completes.
    /// </summary>
    private GameObject actBtnPre;
    public RuntimeAnimatorController controller;
    [SerializeField]
    private ActiveSpread spread;
    [SerializeField]
    private GameObject particle;
    [SerializeField]
    private Canvas canvas;
    [SerializeField]
    private Image flyImg;
    

    [SerializeField]
    public Transform flyEndPosition;

    
    /// <summary>
    /// Holds the target of the last Show or Hide, not the tween's progress: Hide sets it false at
    /// once while the slide-out is still running.
    /// </summary>
    private bool mVisible = false;
    public bool Visible { get { return mVisible; } }

    public bool btnDungeonVisible { get { return Visible && btnDungeon != null && btnDungeon.localScale.x > 0; } }
    public bool VisibleOfActList { get { return spread.VisibleOfActList; } }
    public RectTransform SwitchRect { get { return spread.transform as RectTransform; } }

    public bool isInitialized = false;

    /// <summary>
    /// Buttons whose red points are repainted by OnNumUpdate and OnNewIsland; InitData adds the
    /// spread toggler last so it is repainted too.
    /// </summary>
    private List<ActBtnRedPointUpdate> btnList = new List<ActBtnRedPointUpdate>();
    /// <summary>
    /// Maps activity id to the button's RectTransform for GetActButton; creating a second button
    /// with the same id overwrites the earlier entry.
    /// </summary>
    private Dictionary<string, RectTransform> allActbtns = new Dictionary<string, RectTransform>();
    private ActBtnBase unlockBtn;
    private ActPermanentButton taskBtn;
    private Transform taskRedTrans;

    public GameObject leftBtnTrans;
    private Transform btnDungeon;

    /// <summary>
    /// The first Show plays InitAni instead of the slide; InitAni clears this so later Shows only
    /// slide.
    /// </summary>
    bool playInitAni = true;

    public bool isPlayingInit = false;

    void Awake()
    {
        flyImg.gameObject.SetActive(false);
        // Starts the panel sliding off-screen with mVisible false, so LateUpdate's first passing
        // check calls Show.
        Hide();

        EventCenter.AddListener("ActivitiesUpdate", OnNumUpdate);
        EventCenter.AddListener("MyFriendNewMsg", OnChatNewMsg);
        EventCenter.AddListener("Logout", OnLogOut);

        EventCenter.AddListener("FlyImage4Piece", FlyImage4Piece);

        EventCenter.AddListener("NewIsland", OnNewIsland);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("ActivitiesUpdate", OnNumUpdate);
        EventCenter.RemoveListener("Logout", OnLogOut);

        EventCenter.RemoveListener("FlyImage4Piece", FlyImage4Piece);

        EventCenter.RemoveListener("NewIsland", OnNewIsland);

        EventCenter.RemoveListener("DungeonBeInvite", ShowInvite);
    }

    void Start()
    {
        transform.SetAsLastSibling();
    }

    void OnLogOut(object obj)
    {
        FirstPayModel.canShow = false;
        ActivityModule.instance.ClearData();
    }

    public void ShowInvite(object data)
    {
        DungeonInvite.Show((DungeonInviteData)data);
    }

    /// <summary>
    /// The module updates its counts before any badge is repainted, so each button and the task
    /// badge read the new data.
    /// </summary>
    void OnNumUpdate(object obj)
    {
        ActivityModule.instance.OnNumUpdate(obj);
        for (int i = 0; i < btnList.Count; i++)
        {
            btnList[i].UpdateRedPoint();
        }
        UpdateTaskPoint();
    }

    void OnChatNewMsg(object obj)
    {
        if (UIMyFriends.Active)
        {
            return;
        }
        // Only payloads carrying a "uid" key mark the chat activity; nothing is marked while the
        // friends UI is open.
        Hashtable data = (Hashtable)obj;
        if (!data.ContainsKey("uid"))
        {
            return;
        }
        if (ActivityModule.instance.HaveActivity("chat"))
        {
            ActivityModule.instance.GetActivityData("chat").notice = true;
            // Null is passed on to the module's update while the chat activity's notice flag is
            // already set.
            OnNumUpdate(null);
        }
    }

    void OnNewIsland(object obj)
    {
        // Statuses are reset before the badges repaint, so the badges reflect the new island.
        ActivityModule.instance.ResetActStatus();
        for (int i = 0; i < btnList.Count; i++)
        {
            btnList[i].UpdateRedPoint();
        }
        UpdateTaskPoint();

        spread.ReHideActList();
    }

    void LateUpdate()
    {
        if (!isInitialized)
        {
            return;
        }

        if (Global.gameStatus != GameStatus.Playing)
        {
            return;
        }

        if (Global.userData.guide != 0)
        {
            return;
        }

        // The first three guards leave the panel as it is; from here on, a hidden activity or main
        // UI forces it out. Show and Hide are only called when mVisible must change, so a running
        // tween is not restarted every frame.
        if (!Global.activityVisible || !Global.mainUIVisible)
        {
            if (mVisible)
            {
                Hide();
            }
            return;
        }
        if (Global.camera.status != CameraStatus.Play || Global.camera.focusing || Global.isPopup)
        {
            if (mVisible)
            {
                Hide();
            }
        }
        else
        {
            if (!mVisible)
            {
                Show();
            }
        }
    }

    public void Show()
    {
        // Until the module's data is back, Show returns with mVisible still false, so LateUpdate
        // tries again next frame.
        if (!ActivityModule.isDataBack)
        {
            return;
        }

        canvas.enabled = true;

        var rtrans = container as RectTransform;
        if (playInitAni)
        {
            // On the first show the container snaps to x 0 and InitAni pops the icon instead of
            // sliding.
            rtrans.anchoredPosition = new Vector2(0, 0);
            StartCoroutine(InitAni());
        }
        else
        {
            // Killing a half-done Hide slide keeps its OnComplete from disabling the canvas after
            // the panel has been shown again.
            rtrans.DOKill();
            rtrans.DOAnchorPos(new Vector2(0, 0), Config.MainUITweenDuration);
        }
        mVisible = true;
        EventCenter.Invoke("OnActivityCenterVisiableChange", mVisible);
    }

    public void Hide()
    {
        RectTransform rtrans = container as RectTransform;
        rtrans.DOKill();
        // Slides 130 units right; the canvas is disabled and the list collapsed only once the
        // slide ends, so the movement stays visible.
        rtrans.DOAnchorPos(new Vector2(130, 0), Config.MainUITweenDuration).OnComplete(()=> {
            canvas.enabled = false;
            spread.HideListAndShowExtIcon();
        });
        mVisible = false;
        EventCenter.Invoke("OnActivityCenterVisiableChange", mVisible);
    }

    public static IEnumerator Initialize()
    {
        // Three loads run one after another: the panel becomes mInstance, the asset cache is
        // parented under Global.assets.container as activeIcon, and the button prefab is only
        // stored.
        var task = GameAssets.LoadAsync<GameObject>("Common/ActCenter/ActivityCenter");
        yield return task;
        var act = task.asset as GameObject;
        var newAct = Object.Instantiate(act);
        mInstance = newAct.GetComponent<ActivityCenter>();

        task = GameAssets.LoadAsync<GameObject>("Common/ActCenter/ActivityAssets");
        yield return task;
        act = task.asset as GameObject;
        newAct = Object.Instantiate(act);
        newAct.transform.SetParent(Global.assets.container);
        Global.assets.activeIcon = newAct.GetComponent<ObjectCache>();

        task = GameAssets.LoadAsync<GameObject>("Common/ActCenter/ActButton");
        yield return task;
        mInstance.actBtnPre = task.asset as GameObject;
	}

    public static IEnumerator InitData(bool isLoadData = true)
    {
        // Passing false skips loading and builds buttons from data the module already holds.
        if (isLoadData)
        {
            yield return ActivityModule.LoadDatas();
        }
        yield return mInstance.InitActList();
        yield return mInstance.InitExtList();
        yield return mInstance.InitPayServerList();
        // Lists are built act, ext, then pay-server; an empty-Hashtable update paints every badge
        // before isInitialized lets LateUpdate take over.
        mInstance.btnList.Add(mInstance.spread);
        mInstance.OnNumUpdate(new Hashtable());

        mInstance.isInitialized = true;
	}

    // The game start asks for the challenge activity's info, but this version has no challenge
    // activity, so there is nothing to fetch.
    public static IEnumerator GetChallengeActivityInfo()
    {
        yield break;
    }

    IEnumerator InitActList()
    {
        List<ActivityData> dataList = ActivityModule.instance.GetActDataList();
        foreach (var item in dataList)
        {
            if (item.isShow)
            {
                CreateActBtn(item);
            }
        }
        // Each builder waits to the end of the frame before InitData moves to the next list.
        yield return new WaitForEndOfFrame();
    }

    void UpdateTaskPoint()
    {
        // The badge lights when any task item is both notice and isShow; nothing is touched while
        // the task button has not been created.
        bool isNotice = false;
        List<ActivityData> dataLit = ActivityModule.instance.GetTaskDataList();
        for (int i = 0; i < dataLit.Count; i++)
        {
            if (dataLit[i].notice && dataLit[i].isShow)
            {
                isNotice = true;
                break;
            }
        }

        if (taskRedTrans != null)
        {
            taskRedTrans.gameObject.SetActive(isNotice);
        }
    }

    void CreateTaskBtn()
    {
        ActivityData data = new ActivityData();
        data.id = "task";
        // int.MinValue makes the task button sort before any activity in OederToIndex; like the
        // unlock button it is parked in the ext list at scale zero.
        data.order = int.MinValue;

        taskBtn = Object.Instantiate(actBtnPre).gameObject.AddComponent<ActPermanentButton>();
        if (!btnList.Contains(taskBtn))
        {
            btnList.Add(taskBtn);
        }
        allActbtns[data.id] = taskBtn.transform as RectTransform;
        taskBtn.transform.SetParent(extList, false);
        taskBtn.Init(data);
        taskBtn.transform.localScale = Vector3.zero;

        // Found by path in the prefab; a null result makes UpdateTaskPoint skip the badge.
        taskRedTrans = taskBtn.transform.FindChild("content/redPoint");
    }

    void CreateUnlockBtn()
    {
        ActivityData data = new ActivityData();
        data.id = "unlock";
        // int.MaxValue makes every ext-list activity sort ahead of the unlock button.
        data.order = int.MaxValue;
        data.fucUnlockData = MonoSingleton<FucUnlockMgr>.Instance.curUnlockData;

        unlockBtn = Object.Instantiate(actBtnPre).gameObject.AddComponent<ActPermanentButton>();
        if (!btnList.Contains(unlockBtn))
        {
            btnList.Add(unlockBtn);
        }
        allActbtns[data.id] = unlockBtn.transform as RectTransform;
        unlockBtn.transform.SetParent(extList, false);
        unlockBtn.Init(data);
        unlockBtn.transform.localScale = Vector3.zero;
    }

    Transform ActIdToTransform(ActivityType position)
    {
        // Positions other than ActList and ExtList yield null.
        Transform t = null;
        switch (position)
        {
            case ActivityType.ActList:
                t = actList;
                break;
            case ActivityType.ExtList:
                t = extList;
                break;
        }
        return t;
    }

    public IEnumerator RefreshUnlockBtn(FucUnlockData unlockData)
    {
        
        // The unlocked feature is registered with the module as activity data; a button is made
        // only for the two list positions.
        ActivityData _unlocksData = new ActivityData(unlockData.id, unlockData.position, unlockData.order);
            ActivityModule.instance.RefreshUnlockData(_unlocksData);
            if (_unlocksData.position == ActivityType.ActList || _unlocksData.position == ActivityType.ExtList)
            {
                CreateActBtn(_unlocksData);
            }
            yield return null;
    }

    public void CreateActBtn(ActivityData data)
    {
        ActBtnBase btnScript = null;
        // Ext-list items get a permanent button, all others an ActButton.
        if (data.position == ActivityType.ExtList)
        {
            btnScript = Object.Instantiate(actBtnPre).gameObject.AddComponent<ActPermanentButton>();
        }
        else
        {
            btnScript = Object.Instantiate(actBtnPre).gameObject.AddComponent<ActButton>();
        }
        if (!btnList.Contains(btnScript))
        {
            btnList.Add(btnScript);
        }
        allActbtns[data.id] = btnScript.transform as RectTransform;
        btnScript.transform.SetParent(ActIdToTransform(data.position), false);
        bool autoHide = data.position == ActivityType.ActList;
        btnScript.Init(data);
        // Each container is kept sorted by order, so position follows data.order and not creation
        // sequence.
        btnScript.transform.SetSiblingIndex(OederToIndex(data));
        btnScript.transform.localPosition = Vector3.zero;
        // Act-list buttons start at scale zero and stay hidden until the list is spread; other
        // buttons are shown at once.
        if (autoHide)
        {
            btnScript.transform.localScale = Vector3.zero;
        }
        else
        {
            btnScript.Show();
        }
        // Repaints all badges so the new button's red point is correct right away.
        OnNumUpdate(null);
    }

    int OederToIndex(ActivityData data)
    {
        Transform tContainer = ActIdToTransform(data.position);
        ActBtnBase btn;
        // Children without an ActBtnBase are skipped but still count toward the index.
        for (int i = 0, count = tContainer.childCount; i < count; ++i)
        {
            btn = tContainer.GetChild(i).GetComponent<ActBtnBase>();
            if (btn == null)
            {
                continue;
            }
            // Returns the first index whose order is at least data.order, so ties go before the
            // existing button: with child orders 1, 5, 9 and data.order 5 the result is 1. When no
            // child qualifies, int.MaxValue is returned.
            if (data.order <= btn.Order)
            {
                return i;
            }
        }
        return int.MaxValue;
    }

    IEnumerator InitExtList()
    {
        CreateTaskBtn();
        CreateUnlockBtn();

        List<ActivityData> datas = ActivityModule.instance.GetExtDataList();
        foreach (var item in datas)
        {
            if (item.isShow)
            {
                CreateActBtn(item);
            }
        }
        yield return new WaitForEndOfFrame();
    }

    IEnumerator InitPayServerList()
    {
        List<ActivityData> datas = ActivityModule.instance.GetPayServerDataList();
        foreach (var item in datas)
        {
            if (item.isShow)
            {
                CreateActBtn(item);
            }
        }
        yield return new WaitForEndOfFrame();
    }
    IEnumerator InitAni()
    {
        isPlayingInit = true;
        // The ext list and the icon stay hidden, and isPlayingInit stays true, until the pop-in
        // ends.
        spread.SetExtListActive(false);
        playInitAni = false;
        Transform icon = container.FindChild("Icon");
        icon.GetComponent<UIShaker>().enabled = false;
        icon.localScale = Vector3.zero;
        // Waits for the camera to reach Play or Island before any effect starts.
        while (Global.camera.status != CameraStatus.Play && Global.camera.status != CameraStatus.Island)
        {
            yield return null;
        }
        particle.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        container.GetChild(2).gameObject.SetActive(true);
        // The icon pops from zero to full scale over 0.2 s with an OutBack overshoot, after which
        // its shaker resumes.
        var pop = icon.DOScale(1, 0.2f).SetEase(Ease.OutBack);
        yield return pop.WaitForCompletion();
        icon.GetComponent<UIShaker>().enabled = true;
        spread.SetExtListActive(true);
        icon.localScale = Vector3.one;
        isPlayingInit = false;
    }
    void FlyImage4Piece(object obj)
    {
        flyImg.gameObject.SetActive(false);
        // Expects a Hashtable holding a "sprite" and a "startTransform".
        Hashtable data = (Hashtable)obj;
        var sprite = (Sprite)data["sprite"];
        var startTransform = (Transform)data["startTransform"];
        // Converts world position to Global.canvas local space, back to world through its content,
        // then to the fly image's parent space, so the image starts over the source on a different
        // canvas.
        Vector3 starPos = Global.canvas.transform.InverseTransformPoint(startTransform.position);
        starPos = Global.canvas.content.transform.TransformPoint(starPos);
        starPos = flyImg.transform.parent.InverseTransformPoint(starPos);
        Vector3 endScale = Vector3.one * 0.25f;
        flyImg.sprite = sprite;
        flyImg.transform.localPosition = starPos;
        flyImg.transform.localScale = Vector3.one * 0.56f;
        flyImg.gameObject.SetActive(true);

        var time = 0.5f;
        CoroutineProxy.Start(Utils.KeepLocked(time));
        // A scale tween to 1 on the panel serves as a 0.4 s timer, so spread.GetPiece fires 0.1 s
        // before the image lands.
        transform.DOScale(1f, time - 0.1f).OnComplete(() =>
        {
            spread.GetPiece();
        }); 
        // Over 0.5 s the image shrinks from 0.56 to 0.25 scale while moving to flyEndPosition.
        flyImg.transform.DOScale(endScale, time);
        flyImg.transform.DOLocalMove(flyEndPosition.localPosition, time).SetEase(Ease.InOutCirc).OnComplete(() =>
        {
            // The sound plays only if the panel's canvas is still enabled when the image lands.
            if (canvas.enabled)
            {
                AudioPlayer.Play("PieceGet.mp3");
            }
            flyImg.gameObject.SetActive(false);
        });
    }

    public RectTransform GetActButton(string id)
    {
        // Unknown ids return null.
        if (allActbtns.ContainsKey(id))
        {
            return allActbtns[id];
        }

        return null;
    }

    public ActiveSpread GetActivityTogglerScript()
    {
        return spread;
    }

}
