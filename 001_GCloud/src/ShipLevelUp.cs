/*
 * Drives the ship upgrade panel on the big map: it shows each island's ship slots with a buy
 * state, fades the panel in and out, and runs the purchase. A tap goes through click, which takes
 * the static isBuying flag and the global lock. BuyShip then checks the price locally, posts the
 * purchase to the server and, on success, updates money, fish collection, the ship model and the
 * slot states before hiding the panel through GoBackToMapByBuy. Status(bool) refreshes slot states
 * from the current island level on every call and reports to the ShipClick given by SetModel.
 * isBuying and isHiding are static, so all instances share them.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Holoville.HOTween;

public class ShipLevelUp : MonoBehaviour
{
    /// <summary>
    /// Slot objects, one per ship level; index i shows islandInfo.Ships[i] and is bought at level i
    /// + 1, and setLevel addresses indices 0 to 2.
    /// </summary>
    [SerializeField]
    private GameObject[] uiShipelements;

    /// <summary>
    /// UI 层级 左—右
    /// </summary>
    public GameObject background;

    [SerializeField]
    private GameObject shipLevels;

    [SerializeField]
    private GameObject notice;

    /// <summary>
    /// 购买船只流程是否可用
    /// </summary>
    public static bool isBuying = false;

    private ShipClick mShipClick;
    public static bool isHiding;

    /// <summary>
    /// 船等级
    /// </summary>
    private enum Level
    {
        Zero,
        One,
        Two,
        Three,
    }

    /// <summary>
    /// Transform of the first slot, the one bought at level 1.
    /// </summary>
    public Transform LevelZero {
        get { return uiShipelements [0].transform; }
    }

    /// <summary>
    /// Panel parts start inactive until Status(true) turns them on.
    /// </summary>
    private void Awake()
    {
        
        shipLevels.SetActive(false);
        background.SetActive(false);
        notice.SetActive(false);
    }

    private CanvasGroup cg;

    // Use this for initialization
    void Start()
    {
        // The panel starts fully transparent, and Status fades this alpha between 0 and 1, so
        // Start must run before Status.
        cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        isHiding = false;
    }

    /// <summary>
    /// Tears down the slots, the background, level and notice objects and the CanvasGroup together
    /// with this component.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < uiShipelements.Length; i++)
        {
            Destroy(uiShipelements [i]);
        }
        uiShipelements = null;
        Destroy(background);
        background = null;
        Destroy(shipLevels);
        shipLevels = null;
        Destroy(notice);
        notice = null;
        Destroy(cg);
        cg = null;
    }

    private IEnumerator OnShow()
    {
        // Scales each slot to full size over 0.5 s, starting them 0.1 s apart; with n slots the
        // last starts after (n - 1) × 0.1 s.
        for (int i = 0; i < uiShipelements.Length; i++)
        {
            HOTween.To(uiShipelements[i].transform.localScale, 0.5f, new TweenParms().Prop("localScale", Vector3.one));
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// 根据等级显示状态
    /// </summary>
    /// <param name="level"></param>
    private void setLevel(Level level)
    {
        // Slots below the level get gou, the slot at index level is the next purchase, and slots
        // above it are lackOfLevel. Example: level One marks slot 0 gou, slot 1 canBuy if Money is
        // at least GetMoneyForUpgradeShip(current island) and canNotBuy otherwise, and slot 2
        // lackOfLevel.
        switch (level)
        {
            case Level.Zero:
                // On island 1 the first ship is freeBuy with no money check; other islands compare
                // money with the upgrade price.
                if (MapManager.Instance.mapModel.CurrentIslandNum != 1)
                {
                    if (Global.userData.Money.Value >= MapManager.Instance.mapModel.GetMoneyForUpgradeShip(MapManager.Instance.mapModel.CurrentIslandNum))
                    {
                        uiShipelements[0].GetComponent<UIShipElement>().SetStatus(ChooseStatus.canBuy);
                    }
                    else
                    {
                        uiShipelements[0].GetComponent<UIShipElement>().SetStatus(ChooseStatus.canNotBuy);
                    }
                }
                else
                {
                    uiShipelements[0].GetComponent<UIShipElement>().SetStatus(ChooseStatus.freeBuy);
                }

                uiShipelements[1].GetComponent<UIShipElement>().SetStatus(ChooseStatus.lackOfLevel);
                uiShipelements[2].GetComponent<UIShipElement>().SetStatus(ChooseStatus.lackOfLevel);
                break;
            case Level.One:
                uiShipelements[0].GetComponent<UIShipElement>().SetStatus(ChooseStatus.gou);

                if (Global.userData.Money.Value >= MapManager.Instance.mapModel.GetMoneyForUpgradeShip(MapManager.Instance.mapModel.CurrentIslandNum))
                {
                    uiShipelements[1].GetComponent<UIShipElement>().SetStatus(ChooseStatus.canBuy);
                }
                else
                {
                    uiShipelements[1].GetComponent<UIShipElement>().SetStatus(ChooseStatus.canNotBuy);
                }

                uiShipelements[2].GetComponent<UIShipElement>().SetStatus(ChooseStatus.lackOfLevel);
                break;
            case Level.Two:
                uiShipelements[0].GetComponent<UIShipElement>().SetStatus(ChooseStatus.gou);
                uiShipelements[1].GetComponent<UIShipElement>().SetStatus(ChooseStatus.gou);
                if (Global.userData.Money.Value >= MapManager.Instance.mapModel.GetMoneyForUpgradeShip(MapManager.Instance.mapModel.CurrentIslandNum))
                {
                    uiShipelements[2].GetComponent<UIShipElement>().SetStatus(ChooseStatus.canBuy);
                }
                else
                {
                    uiShipelements[2].GetComponent<UIShipElement>().SetStatus(ChooseStatus.canNotBuy);
                }
              
                break;
            // All three ships bought, so no slot is left to buy.
            case Level.Three:
                uiShipelements[0].GetComponent<UIShipElement>().SetStatus(ChooseStatus.gou);
                uiShipelements[1].GetComponent<UIShipElement>().SetStatus(ChooseStatus.gou);
                uiShipelements[2].GetComponent<UIShipElement>().SetStatus(ChooseStatus.gou);
                break;
            default:

                break;
        }

    }

    public void click()
    {
        // Ignores taps while a purchase runs; BuyShip or GoBackToMapByBuy clears the flag.
        if (isBuying) {
            return;
        } else {
            Global.locked = true; // 渔船购买流程开始，加锁
            isBuying = true;
            // Hides the guide during the purchase; BuyShip may move it to FishCollect at the end.
            if (MapShipGuide.isGuiding && MapManager.Instance.mapshipguide != null) {
                MapManager.Instance.mapshipguide.CurrentMapShipGuideStatus = MapShipGuideStatus.Hide;
            }
            // Buys the next level. CurrentIslandNum is 1-based, so island 3 at level 1 calls
            // BuyShip(3, 2) and reads IslandInfos[2].
            StartCoroutine (BuyShip (MapManager.Instance.mapModel.CurrentIslandNum, 
				MapManager.Instance.mapModel.IslandInfos [MapManager.Instance.mapModel.CurrentIslandNum - 1].CurrentlLevel + 1));
        }
    }

    public void GoBackToMapByBuy()
    {
        // Both branches fade the panel out and let the map move again; only the buying branch also
        // clears isBuying.
        if (isBuying)
        {
            isBuying = false;
            Status(false);

            MapManager.Instance.mapModel.canMove = true;
        }
        //在没有购买的情况下点击回退按钮
        else
        {
            Status(false);

            MapManager.Instance.mapModel.canMove = true;
        }
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="islandInfo"></param>
    /// <param name="islandNO"></param>
    public IEnumerator initData(IslandInfo islandInfo, int islandNO, bool needReverse = false)
    {
        // Each slot takes the ship with the same index, so islandInfo.Ships needs at least as many
        // entries as there are slots.
        for (int i = 0; i < uiShipelements.Length; i++)
        {
            uiShipelements[i].GetComponent<UIShipElement>().InitData(islandInfo.Ships[i]);
        }

        // A 180° turn about Y mirrors the background.
        if (needReverse)
        {
            background.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 180, 0);
        }else
        {
            background.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, 0);
        }
        // Waits one frame before the caller resumes.
        yield return 0;
    }

    /// <summary>
    /// 购买
    /// </summary>
    /// <param name="buyLevel">购买等级</param>
    public IEnumerator BuyShip(int currentPlanet, int buyLevel)
    {
        // Out-of-range levels end the purchase at once and release both locks, for example
        // buyLevel 4 with three slots, or 0.
        if (uiShipelements == null || uiShipelements.Length < buyLevel || buyLevel <= 0 || uiShipelements[buyLevel - 1] == null)
        {
            isBuying = false; // 渔船购买流程不可用
            Global.locked = false; // 渔船购买完成后解锁
            yield break;
        }
        EventCenter.Invoke("MapGuideHideText", null);
        // The slot's click animation runs alongside the request and is awaited only on success,
        // after the ship model upgrade.
        Coroutine c = StartCoroutine(UIShipShopingAnimation(buyLevel));
        // Checks the price locally before any request: money 300 against a 500 ship gives -200,
        // which goes to the quick pay shop as the shortfall, and no request is sent.
        long temp = Global.userData.Money.Value - MapManager.Instance.mapModel.IslandInfos[currentPlanet - 1]
                .Ships[buyLevel - 1].Money;
        if (temp < 0)
        {
            ShortCutManager.QuickPayMoeny = temp;
            ShortCutManager.Show(ShopType.Money, "bigMap", string.Empty);
            isBuying = false;
            Status(false);
        }
        else {
            Global.loadingActive = true;
            // Posts the 1-based island number and the target level to bigMap/buy; the loading flag
            // stays on while the request is awaited.
            UnityEngine.WWWForm form = new UnityEngine.WWWForm ();
            form.AddField ("planet", currentPlanet);
            form.AddField ("level", buyLevel);
            HTTPOperation operation = HTTP.Submit ("bigMap/buy", form);
            yield return operation;
            Global.loadingActive = false;
            JsonData data = operation.GetJsonData ();
            // A missing ret reads as int.MinValue and so takes the failure branch.
            if (JsonUtils.GetInt (data, "ret", int.MinValue) == 0) { // 扣除用户码
                Status (false);
                int AddCollectFish = JsonUtils.GetInt (data, "collectFish", 0);
                int money = JsonUtils.GetInt (data, "money", 0);
                int level = JsonUtils.GetInt (data, "level", 0);
                float RecoverTime = JsonUtils.GetFloat (data, "recoverTime", 0);
                float IndicatorTime = JsonUtils.GetFloat (data, "indicatorTime", 0);
                int star = JsonUtils.GetInt (data, "star", 0);
                // Stars, money, fish collection and timing all come from the response; only
                // MoneyHaveCost adds the locally known price.
                Global.userData.__stars = star;
                Global.userData.MoneyHaveCost += MapManager.Instance.mapModel.IslandInfos [currentPlanet - 1].Ships [buyLevel - 1].Money;
                Global.userData.Money.Value = money;
                MapManager.Instance.collectFishController.fishCollect = AddCollectFish;
                MapManager.Instance.collectFishController.recoverTime = RecoverTime;
                MapManager.Instance.collectFishController.indicatorTime = IndicatorTime;
                // Working is cleared before a new StartCalculation coroutine is started through
                // CoroutineProxy and stored as CalculationCoroutine.
                MapManager.Instance.collectFishController.Working = false;
                MapManager.Instance.collectFishController.CalculationCoroutine = CoroutineProxy.Start (MapManager.Instance.collectFishController.StartCalculation ());//实时收益
                AudioPlayer.Play ("MapShipLevelUp.mp3");
                yield return MapManager.Instance.map.SetShipModelLevel (currentPlanet - 1, buyLevel, 1); // 新船在Level等待指定时间后开始出海动画
                yield return c; // UI船片必须先播动画，再修改等级
                MapManager.Instance.map.mapScene.StartOrRestartFishFlyLogic(); //开始循环
                StarFly4Map.Play ();
                // Slot states follow the level sent by the server, not buyLevel.
                setLevel ((Level)level);

                // Pauses 0.5 s after the update before the panel hides.
                yield return new WaitForSeconds (0.5f);
                GoBackToMapByBuy ();

                // Friend rank data records the daily task and, outside the guide, opens the panel
                // with the whole response.
                if (data.Keys.Contains ("friendRank") && JsonUtils.ToArray (JsonUtils.GetJson (data, "friendRank")).Length != 0) { // 有好友排名数据
                    EventCenter.Invoke ("DailyTaskRecord", Utils.Hash ("id", "rankBeyondFri", "record", 1));
                    if (MapShipGuide.isGuiding == false) { // 新手引导中不会播放
                        BeyondFriendController.Instance.ShowBeyondFriendPanel (data);
                    }
                }

            } else { // 异常处理
                // Each failure code is only logged; the bad network handling, flag reset and hide
                // that follow are the same for every code.
                switch(JsonUtils.GetInt(data, "ret", int.MinValue)) {
                case -5:
                    Debug.LogError ("购买大地图渔船,客户端参数不合法:" + -5, null);
                    break;
                case -40:
                    Debug.LogError ("购买大地图渔船,数据更新失败:" + -40, null);
                    break;
                case -41:
                    Debug.LogError ("购买大地图渔船,参数不符合购买要求或金币数量不够:" + -41, null);
                    break;
                case -500:
                    Debug.LogError ("购买大地图渔船,服务器错误:" + -500, null);
                    break;
                default:
                    Debug.LogError ("购买大地图渔船失败:" + JsonUtils.GetInt (data, "ret", int.MinValue), null);
                    break;
                }
                NetUtils.BadNetwork ();
                isBuying = false;
                MapManager.Instance.mapModel.canMove = true;
                Status (false);
            }
        }

        // Runs after every branch, the shortfall path included: during the guide it moves on to
        // fish collection once fish can be collected.
        if (MapShipGuide.isGuiding && MapManager.Instance.collectFishController.CanCollect () && MapManager.Instance.mapshipguide != null) {
            MapManager.Instance.mapshipguide.CurrentMapShipGuideStatus = MapShipGuideStatus.FishCollect;
        }

        Global.locked = false; // 渔船购买完成后解锁
    }

    /// <summary>
    /// level is 1-based like buyLevel; the last yield waits one more frame after the animation.
    /// </summary>
    private IEnumerator UIShipShopingAnimation(int level){
        UIShipElement ShipElement =  uiShipelements[level - 1].GetComponent<UIShipElement> ();
        if (ShipElement != null) {
            yield return ShipElement.ClickAnimation ();
        }
        yield return 0;
    }

    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="show"></param>
    public void Status(bool show)
    {
        // Slot states refresh on every call, show or hide, from the current island's level.
        setLevel((Level)MapManager.Instance.mapModel.IslandInfos[MapManager.Instance.mapModel.CurrentIslandNum - 1]
            .CurrentlLevel);
        // Stops any alpha tween still running, so an earlier fade-out cannot finish after a later
        // show and switch the panel off.
        HOTween.Kill(cg);
        if (show)
        {
            // Objects go active before the 0.2 s fade-in; on hide they stay active until the
            // fade-out ends.
            background.SetActive(show);
            shipLevels.SetActive(show);
            notice.SetActive(show);
            
            HOTween.To(cg, 0.2f, new TweenParms().Prop("alpha", 1).Ease(EaseType.Linear).OnComplete(()=>{
                // mShipClick must be set through SetModel before Status runs, since both
                // completion callbacks use it.
                mShipClick.ClickUIFinish = true;
            }));
        }
        else
        {
            // isHiding stays true for the 0.2 s fade-out and clears in the completion callback.
            isHiding = true;
            HOTween.To(cg, 0.2f, new TweenParms().Prop("alpha", 0).Ease(EaseType.Linear).OnComplete(()=>{
                background.SetActive(show);
                shipLevels.SetActive(show);
                notice.SetActive(show);
                
                isHiding = false;
                mShipClick.ClickUIFinish = true;
            }));
        }
    }

    public bool Status()
    {
        // Reports the panel as open while the fade-out still runs, since shipLevels is turned off
        // only when it ends.
        return shipLevels.activeInHierarchy;
    }

    /// <summary>
    /// Links the ShipClick that Status notifies when a fade ends.
    /// </summary>
    public void SetModel(ShipClick shipClick)
    {
        mShipClick = shipClick;
    }
}
