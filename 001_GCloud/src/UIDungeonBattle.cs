/*
 * Drives the in-battle dungeon screen: a damage ranking list, the shell count and a countdown.
 * Enter runs Init, which loads both prefabs into a single static instance. It then either asks the
 * server (join) or enters directly, and EnterBattle waits for battle resources before setting
 * show. Update turns show into slide-in or slide-out tweens and refreshes the timer every tenth
 * frame. The DungeonBattleViewUpdate and ShellChanged events rebuild the list through ViewUpdate.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// 猎船战斗中的界面
/// </summary>
[XLua.Hotfix]
public class UIDungeonBattle : MonoBehaviour
{
    /// <summary>
    /// Set by Init and cleared in OnDestroy; Init does nothing while it is non-null.
    /// </summary>
    public static UIDungeonBattle mInstance;
    public Transform list;
    public Text timeRemainText;
    public Text shellNum;
    public bool inBattle = false;
    public bool show;

    private static GameObject item;
    /// <summary>
    /// Shared handles for the two loaded prefabs; Init reads them by index 0 and 1, and OnDestroy
    /// unloads and clears all of them.
    /// </summary>
    private static List<GameAssetRequest> request = new List<GameAssetRequest>();
    private bool visible = false;
    private bool visibleNpc = false;
    public RectTransform listUI;
    /// <summary>
    /// Lazily caches the first child, the panel that Hide switches off once its slide-out tween
    /// ends.
    /// </summary>
    private GameObject container { get { if (mContainer == null) mContainer = transform.GetChild(0).gameObject; return mContainer; } }
    private GameObject mContainer;
    public GameObject inviteBtn;

    private Vector2 listVisiblePos;
    private Vector2 listHidePos;
    private Vector2 shellUIVisiblePos;
    private Vector2 shellUIHidePos;
    public long remainTime;//剩余时间
    /// <summary>
    /// Local timestamp at which the countdown ends; Update derives remainTime from it, and the
    /// timeRemain getter sets it to 0 when time runs out.
    /// </summary>
    private long timeOver;
	
	static IEnumerator Init()
    {
        if (mInstance == null)
        {
            // Global.locked stays true across both asynchronous loads and is reset after the
            // instance is created.
            Global.locked = true;

            request.Add(GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonDamageItem"));
            yield return request[0];
            item = request[0].asset as GameObject;

            request.Add(GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonBattle"));
            yield return request[1];

            // The instantiated UI prefab's UIDungeonBattle becomes mInstance, and its asset handle
            // is recorded with the scene manager together with that object.
            mInstance = (Instantiate(request[1].asset as GameObject) as GameObject).GetComponent<UIDungeonBattle>();
            DungeonSceneManager.MarkAsset(DungeonSceneManager.AssetName.DungeonBattle, request[1], mInstance.gameObject);//记录场景资源
            //Asset资源开始热更并初始化界面数据
            DungeonSceneManager.mInstance.StartCoroutine(DungeonSceneManager.mInstance.InitBattleResource());

            Global.locked = false;
        }
    }

    void Awake()
    {
        //记录初始本地坐标
        listVisiblePos = listUI.anchoredPosition;
        // Hidden positions are offsets from the laid-out ones: the list 350 units up and the shell
        // panel 110 units right, e.g. a list at (0, -40) hides at (0, 310).
        listHidePos = listUI.anchoredPosition + Vector2.up * 350;
        shellUIVisiblePos = transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition;
        shellUIHidePos = shellUIVisiblePos + Vector2.right * 110;

        //初始为隐藏状态
        listUI.anchoredPosition = listHidePos;
        transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = shellUIHidePos;

        EventCenter.AddListener("DungeonBattleViewUpdate", ViewUpdate);
        EventCenter.AddListener("ShellChanged", ViewUpdate);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("DungeonBattleViewUpdate", ViewUpdate);
        EventCenter.RemoveListener("ShellChanged", ViewUpdate);

        mInstance = null;

        foreach (GameAssetRequest f in request)
            f.Unload();
        request.Clear();
    }

    void Show()
    {
        // Update calls Show or Hide every frame, so the visible flag makes repeated calls return
        // at once and tweens start only on a change of state.
        if (visible) return;
        // The invite button appears only when joinId equals the player's own id and no guide is
        // running.
        visible = true;
        //只有房间创建者才显示按钮
        inviteBtn.SetActive(DungeonData.dataBase.joinId == DungeonData.dataBase.id && !DungeonData.dataBase.isGuiding);
        timeRemainText.gameObject.SetActive(true);

        RectTransform shellUI = transform.GetChild(0).GetChild(0).GetComponent<RectTransform>();
        container.SetActive(true);//打开容器
        // Running tweens are killed first so a half-finished slide in the other direction does not
        // fight the new one.
        DOTween.Kill(listUI);
        DOTween.Kill(shellUI);
        listUI.DOAnchorPos(listVisiblePos, 0.4f);
        shellUI.DOAnchorPos(shellUIVisiblePos, 0.4f);

        ViewUpdate();

        // Registers the screen with the window system, with Exit as its close callback.
        BackInfo backInfo = new BackInfo(mInstance.name);
        backInfo.close = mInstance.Exit;
        EventCenter.Invoke("WindowChange", backInfo);
    }

    void Hide()
    {
        if (!visible) return;
        visible = false;
        timeRemainText.gameObject.SetActive(false);

        RectTransform shellUI = transform.GetChild(0).GetChild(0).GetComponent<RectTransform>();
        DOTween.Kill(listUI);
        DOTween.Kill(shellUI);
        // The container is switched off only after the list finishes sliding out, so the animation
        // stays visible.
        listUI.DOAnchorPos(listHidePos, 0.4f).OnComplete(() => container.SetActive(false));
        shellUI.DOAnchorPos(shellUIHidePos, 0.4f);
    }

    public static IEnumerator Enter(DungeonData.Classify type, Hashtable parms)
    {
        yield return Init();

        // The uid comes from parms["uid"] when parms is given, otherwise from the local user.
        DungeonData.dataBase.uid = parms != null ? (int)parms["uid"] : Global.userData.uid;
        // Joining waits for a server reply with the cloud cover shown; any other type enters at
        // once with ret 0.
        if (type == DungeonData.Classify.join)
        {
            DungeonSceneManager.Request(type, parms, mInstance.RequestCallback_EnterBattle);
            yield return Global.camera.cloud.Show();
        }
        else
            mInstance.RequestCallback_EnterBattle(0, type);
    }

    void RequestCallback_EnterBattle(int ret, DungeonData.Classify type)
    {
        StartCoroutine(EnterBattle(ret, type));
    }

    IEnumerator EnterBattle(int ret, DungeonData.Classify type)
    {
        // Set before the view event fires because ViewUpdate returns early while inBattle is
        // false; it is set even on failure, and RequestFail clears it.
        inBattle = true; 
        if (ret != 0)
            RequestFail(ret);
        else
        {
            EventCenter.Invoke("DungeonBattleViewUpdate");

            if (type == DungeonData.Classify.join)
                EventCenter.Invoke("JoinDungeon", type);

            // Polls once per frame until battle resources are loaded and the cloud's opening
            // animation has ended; only a join hides the cloud here.
            while (true)
            {
                //等待资源下载初始化完毕，云才可以关
                if (DungeonSceneManager.mInstance.BattleResourceLoadFinish && !Global.camera.cloud.isPlayOpenAni)
                {
                    if (type == DungeonData.Classify.join)
                    {
                        Global.camera.cloud.Hide();
                        // With a timestamp of 1000 and remainTime 600, timeOver is 1600 and the
                        // timer first shows 00:10:00.
                        timeOver = NewDays.LocalTimeStamp + DungeonData.dataBase.remainTime;//计算剩余猎船时间
                    }
                    else
                        timeOver = NewDays.LocalTimeStamp + DungeonData.dataBase.remainTimeSelf;//计算剩余猎船时间

                    //引导玩家加载完成后开始引导并等待结束
                    if (DungeonGuide.guide != null && DungeonGuide.guide.inGuide)
                        yield return DungeonGuide.guide.Show();
                    //引导结束后再开始相机缩进动画
                    break;
                }
                yield return null;
            }

            // show makes Update slide the screen in, and EnterDungeonBattle lets listeners such as
            // DungeonShadow react.
            show = true;
            EventCenter.Invoke("EnterDungeonBattle");
        }
    }

    void RequestFail(int ret)
    {
        NetUtils.BadNetwork();
        inBattle = false;
        Global.camera.cloud.Hide();

        if (ret == -4)//外层猎船主不在战斗状态
        {
            TopTip.Show(Language.GetText("UI.Dungeon.Battle.Complete"));
        }
    }

    public string timeRemain
    {
        get
        {
            // When the countdown reaches exactly 0 during battle, timeOver is zeroed and
            // DungeonTimeout fires; for any positive timestamp, the check in Update then stops
            // passing and the timer stops refreshing.
            if (remainTime == 0 && inBattle)
            {
                timeOver = 0;//在引导时已经计算完了，在播放动画的过程中，返回时会先计算为0时，此时关闭
                EventCenter.Invoke("DungeonTimeout");
            }

            // Negative values clamp to 0; 3725 formats as 01:02:05.
            TimeSpan t = new TimeSpan(0, 0, Mathf.Max(0, (int)remainTime));

            string time = t.Hours.ToString().PadLeft(2, '0') + ":" + t.Minutes.ToString().PadLeft(2, '0') + ":" + t.Seconds.ToString().PadLeft(2, '0');

            return time;
        }
    }

    void Update()
    {
        if (show && !Global.isPopup)
        {
            Show();
        }
        else
        {
            Hide();
        }

        // The timer refreshes every tenth frame, and only while the end time has not passed and
        // the joined target still has hp.
        if (Time.frameCount % 10 == 0 && timeOver >= NewDays.LocalTimeStamp && DungeonData.dataBase.joinRemainHp > 0)
        {
            remainTime = timeOver - NewDays.LocalTimeStamp;
            timeRemainText.text = timeRemain;
        }
    }

    void ViewUpdate(object obj = null)
    {
        if (!inBattle) return;

        //更新list内容
        int listCount = list.childCount;
        // Rows are added at the end or removed from the front until their count equals
        // damageList.Count; new rows have no data yet.
        while (DungeonData.dataBase.damageList.Count != listCount)
        {
            if (DungeonData.dataBase.damageList.Count > listCount)
            {
                GameObject g = Instantiate(item);
                g.transform.SetParent(list);
                g.transform.localScale = Vector3.one;
                g.transform.localPosition = Vector3.zero;
                listCount++;
            }
            else
            {
                Transform t = list.GetChild(0);
                // Destroy is deferred to the end of the frame, so detaching first keeps the dying
                // row out of the GetChild calls below.
                t.parent = null;
                Destroy(t.gameObject);
                listCount--;
            }
        }

        // For each rank j, the row already showing that uid moves to index j, then row j gets
        // entry j; rows [B, A] for list [A, B] become [A, B] after j = 0. Rows without data are
        // skipped in the search.
        for (int j = 0; j < DungeonData.dataBase.damageList.Count; j++)
        {
            for (int i = 0; i < listCount; i++)
            {
                UIDungeonDamageItem item = list.GetChild(i).GetComponent<UIDungeonDamageItem>();
                if (item.data == null) continue;
                if (item.data.uid == DungeonData.dataBase.damageList[j].uid)
                {
                    GameObject g = list.GetChild(i).gameObject;
                    g.transform.SetSiblingIndex(j);
                    break;
                }
            }

            UIDungeonDamageItem itemlist = list.GetChild(j).GetComponent<UIDungeonDamageItem>();
            itemlist.data = DungeonData.dataBase.damageList[j];
            // hasChange plays the cannon icon animation once and is then cleared, so the next
            // update does not replay it.
            if (DungeonData.dataBase.damageList[j].hasChange)
                itemlist.isPlayCannonIconAni = true;
            else
                itemlist.isPlayCannonIconAni = false;
            DungeonData.dataBase.damageList[j].hasChange = false;
        }

        // Shown as remaining over daily total, e.g. 3/10.
        shellNum.text = DungeonData.dataBase.shellNum + "/" + DungeonData.dataBase.shellNumEveryDay;
    }

    /// <summary>
    /// 邀请好友上船
    /// </summary>
    public void InviteFriend()
    {
        // Only the room creator can invite, and not once the target's hp is gone.
        if (DungeonData.dataBase.joinId != DungeonData.dataBase.id) return;
        if (DungeonData.dataBase.joinRemainHp <= 0)
        {
            TopTip.Show(Language.GetText("UI.Dungeon.Battle.Complete"));
            return;
        }
        StartCoroutine(ShowList());
    }

    IEnumerator ShowList()
    {
        yield return UIDungeonInvite.Init();
    }


    /// <summary>
    /// 购买弹头
    /// </summary>
    public void QuickPay()
    {
        QuickBuyProp.Buy("dungeongun", "dungeon", String.Empty);
    }

    public void Exit()
    {
        // Exit is ignored while a shell is being fired.
        if (DungeonSceneManager.mInstance.isShooting)//正在发射炮弹时不允许退出猎船
            return;

        CoroutineProxy.Start(_Exit());
    }

    IEnumerator _Exit()
    {
        BackInfo back = new BackInfo(mInstance.name);
        back.isCleanList = false;
        EventCenter.Invoke("CloseWindow", back);
        yield return CoroutineProxy.Start(DungeonSceneManager.mInstance.ExitBattle());
    }
}
