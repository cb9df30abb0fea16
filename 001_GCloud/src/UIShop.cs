/*
 * Loads, opens and fills the shop popup, which has four tabs of purchasable rows. Initialize loads
 * two prefabs asynchronously and creates one shared instance. Show picks a starting tab and runs
 * ShowInternal through CoroutineProxy, which opens the popup, registers a back handler and then
 * selects the tab. Selecting a tab calls OnTabChange, which parks the current rows, waits for the
 * "official" payment data and then shows that tab's cached rows one at a time. Global.locked is
 * held while the instance is loaded and while the popup opens.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 商城·入口界面
/// </summary>
public class UIShop : MonoBehaviour
{
    /// <summary>
    /// 界面是否显示中
    /// </summary>
    public static bool active { get { return s_uiShop != null && s_uiShop.transform.GetChild(0).gameObject.activeInHierarchy; } }

    /// <summary>
    /// Single shared instance, created once by Initialize and reused by every later Show.
    /// </summary>
    private static UIShop s_uiShop;

    /// <summary>
    /// Both requests are kept so that OnDestroy can unload their assets.
    /// </summary>
    private static GameAssetRequest s_requestUI_Shop;

    private static GameAssetRequest s_requestUI_ShopListItem;

    [SerializeField]
    private UIShopAssetsShower _assets;

    [SerializeField]
    private Animator _head;

    [SerializeField]
    private Transform _listContent;

    [SerializeField]
    private TabGroup _tabGroup;

    [SerializeField]
    private ScrollRect _scrollRect;

    [SerializeField]
    private GameObject _loading;

    [SerializeField]
    private Text _assetMoney;

    [SerializeField]
    private Text _assetDiamond;

    private Popup popup;
    /// <summary>
    /// Stays -1 until a tab is first selected; after that it keeps the last tab, even across
    /// closing and reopening.
    /// </summary>
    private int tabIndex = -1;

    private GameObject itemPre;
    /// <summary>
    /// One cached row array per tab (0 tili, 1 money, 2 item, 3 diamond), built on the first visit
    /// to a tab and reused after that.
    /// </summary>
    private UIShopListItem[][] items = new UIShopListItem[4][];

    private void Awake()
    {
        popup = GetComponent<Popup>();
        // Awake runs during Instantiate in Initialize, so the list-item request must already be
        // complete at this point.
        itemPre = s_requestUI_ShopListItem.asset as GameObject;
        _tabGroup.onChanged = OnTabChange;
        _loading.SetActive(false);
    }

    private void Start()
    {
        GameObject obj = Instantiate<GameObject>(Global.assets.loadingPrefab);
        obj.transform.SetParent(_loading.transform, false);
    }

    private void OnTabChange(int index)
    {
        if(index < 0) return;
        tabIndex = index;
        // Cancels a fill still running for the previous tab so rows from two tabs are not
        // activated together.
        StopAllCoroutines();
        StartCoroutine(HideAndShowPande());
        UIShopItemDesc.Hide();
    }

    IEnumerator HideAndShowPande()
    {
        HideAllInList();
        _loading.SetActive(true);
        // Polls once per frame with the loading indicator visible until the payment data has
        // arrived.
        while(!PaymentData.IsDataBack("official"))
        {
            yield return 0;
        }
        _loading.SetActive(false);
        yield return AddItems2List();
    }

    private void HideAllInList()
    {
        UIShopListItem[] currentItem = _listContent.GetComponentsInChildren<UIShopListItem>();
        for (int i = 0; i < currentItem.Length; i++)
        {
            currentItem[i].gameObject.SetActive(false);
            // Rows are parked under the loading object instead of destroyed, so the next visit to
            // their tab can reuse them.
            currentItem[i].transform.SetParent(_loading.transform, false);
        }
    }

    IEnumerator AddItems2List()
    {
        string type = null;
        switch(tabIndex)
        {
            case 0:
                type = "tili";
                break;
            case 1:
                type = "money";
                break;
            case 2:
                type = "item";
                break;
            case 3:
                type = "diamond";
                break;
            default:
                yield break;
        }
        List<ShopListItem> pays = PaymentData.GetItemList(type);
        // Rows are created only on the first visit to a tab, with one row per entry in that list.
        if(items[tabIndex] == null || items[tabIndex].Length <= 0)
        {
            items[tabIndex] = new UIShopListItem[pays.Count];
            for (int i = 0, imax = pays.Count; i < imax; i++)
            {
                items[tabIndex][i] = Instantiate<GameObject>(itemPre).GetComponent<UIShopListItem>();
                items[tabIndex][i].gameObject.SetActive(false);
                items[tabIndex][i].transform.SetParent(_loading.transform, false);
            }
        }

        //让滚动条处于最上方
        _scrollRect.verticalNormalizedPosition = 1;

        // A single WaitForSeconds is reused, so rows appear one every 0.05 s; e.g. six rows take
        // about 0.3 s.
        WaitForSeconds delay = new WaitForSeconds(0.05f);
        for (int i = 0, imax = pays.Count; i < imax; i++)
        {
            items[tabIndex][i].gameObject.SetActive(true);
            items[tabIndex][i].transform.SetParent(_listContent, false);
            items[tabIndex][i].InitData(pays[i]);
            yield return delay;
        }
    }

    public static IEnumerator Initialize()
    {
        // Input stays locked until both prefabs are loaded and the instance exists.
        Global.locked = true;
        if(s_uiShop == null)
        {
            // The list-item prefab is loaded before the shop prefab because Awake reads it as soon
            // as the shop is instantiated.
            s_requestUI_ShopListItem = GameAssets.LoadAsync<GameObject>("Common/Shop/UI_ShopListItem");
            yield return s_requestUI_ShopListItem;
            s_requestUI_Shop = GameAssets.LoadAsync<GameObject>("Common/Shop/UI_Shop");
            yield return s_requestUI_Shop;
            GameObject obj = Instantiate<GameObject>(s_requestUI_Shop.asset as GameObject);
            s_uiShop = obj.GetComponent<UIShop>();
        }
        Global.locked = false;
    }

    public static void Show(int pType = -1)
    {
        if(Wheel.playing || GuideMgr.Instance.IsGuideingById(GuideID.Pet)) return; //正在玩转盘的时候 不能点击
        UIIslandUpgrade.Hide();

        pType = HandleShowType(pType);
        CoroutineProxy.Start(ShowInternal(pType));
    }

    private static int HandleShowType(int pType)
    {
        if(pType == -1)
        {
            // Falls back to 120 when the payment data has not arrived or the tili list is empty.
            int numTili = 120;

            if(PaymentData.IsDataBack("official"))
            {
                List<ShopListItem> pays = PaymentData.GetItemList("tili");
                if(pays.Count > 0)
                {
                    numTili = pays[0].buyNum;
                }
            }

            // E.g. 100 diamonds against a first tili item of 120 opens tab 3; 200 diamonds opens
            // tab 0.
            pType = Global.userData.Diamond.Value < numTili ? 3 : 0; //钻石数量 小于 体力数量 时 直接打开钻石页面  否则 购买体力
        }

        // Explicit values are forced into the four tabs; e.g. 7 becomes 3 and -5 becomes 0.
        return Mathf.Clamp(pType, 0, 3);
    }

    static IEnumerator ShowInternal(int pType)
    {
        Global.locked = true;
        if (s_uiShop == null)
        {
            yield return Initialize();
        }

        if (!PaymentData.IsDataBack("official"))
        {
            PaymentData.Init();
        }

        // Resetting to -1 lets the later assignment of pType count as a new selection, even when
        // that tab was open last time. OnTabChange ignores the -1.
        s_uiShop._tabGroup.SelectedIndex = -1; //初始化的时候 设置页签为-1
        // Runs before the new tab is selected, so the report carries the tab from the previous
        // opening (0 on the first opening).
        ReportOpen();
        // Clears rows left from the previous opening before the popup appears.
        s_uiShop.HideAllInList();
        s_uiShop._assets.Hide(true);
        s_uiShop._head.enabled = true;
        UIShopTabShower tabShower = s_uiShop._tabGroup.GetComponent<UIShopTabShower>();
        CoroutineProxy.Start(tabShower.Show(pType));
        s_uiShop._assets.Show();
        // Waits for the popup's show animation; the tab is selected only after it finishes.
        yield return s_uiShop.popup.Show();

        BackInfo back = new BackInfo(s_uiShop.name);
        back.close = Hide;
        // Registers Hide as the close action for this window.
        EventCenter.Invoke("WindowChange", back);

        s_uiShop._tabGroup.SelectedIndex = pType; //默认显示哪个页签 

        // Keeps the head animator running for 1.2 s in total; e.g. a showDuration of 0.4 s means a
        // further 0.8 s.
        yield return new WaitForSeconds(1.2f - s_uiShop.popup.showDuration);
        s_uiShop._head.enabled = false;

        Global.locked = false;
    }

    private static void ReportOpen()
    {
        WWWForm form = new WWWForm();
        form.AddField("type", "openPay");
        form.AddField("_Tab", s_uiShop.tabIndex + 1);
        // Fire-and-forget report; the response is ignored.
        HTTP.Submit("report/unity/", form, ret =>
        {
        }); 
    }

    public void OnClose()
    {
        // Only the close button clears this flag; other callers of Hide leave it as it is.
        UIShopTrade.NeedAutoShowShop = false;
        Hide();
    }

    public static void Hide()
    {
        // Does nothing if the shop was never created.
        if (s_uiShop == null) return;

        s_uiShop._assets.Hide(false);
        // The popup's hide coroutine goes through CoroutineProxy because this method is static.
        CoroutineProxy.Start(s_uiShop.popup.Hide());

        BackInfo back = new BackInfo(s_uiShop.name);
        EventCenter.Invoke("CloseWindow", back);
        PaymentData.hasNewIslandRate = false;
    }

    public void OnBtnAssetClick(int page)
    {
        // Reselecting the current page is skipped so the list is not rebuilt.
        if(page == _tabGroup.SelectedIndex)return;
        _tabGroup.SelectedIndex = page;
    }

    private void OnDestroy()
    {
        s_requestUI_Shop.Unload();
        s_requestUI_ShopListItem.Unload();
    }
}
