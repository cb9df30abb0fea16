using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIQuickPayment : MonoBehaviour
{
    private static GameObject s_root;
    private static GameAssetRequest s_request;
    private static Popup s_popup;
    private static bool s_isShow;
    private static ShopType s_type;

    [SerializeField]
    private Text _diamondNum;

    private bool _btnCanClick = true;
    [SerializeField]
    private GameObject _loading;
    [SerializeField]
    private GameObject _leftDiamondObj;
    [SerializeField]
    private Text _title;
    [SerializeField]
    private UpdatePayIcon _updatePayIcon;
    [SerializeField]
    private GameObject _itemContainer;
    [SerializeField]
    private UIQuickPaymentItem[] _listItems;
    private ShopListItem _item0;
    private ShopListItem _item1;
    private ShopListItem _itemVip;

    private static long s_num;
    static bool s_updateData = true;

    private string _reportModule = string.Empty;
    private string _reportSubModule = string.Empty;

    public static bool isActive
    {
        get { return s_isShow; }
    }

    private static UnityAction _onClose;
    private Coroutine _updateCoroutine;


#if XLUA
    public UIQuickPayment()
        : base()
    {
    }
#endif
    void Awake()
    {
        _leftDiamondObj.gameObject.SetActive(Global.platform == Platform.Tencent);
        _diamondNum.text = Global.userData.Diamond.ValueText;
        EventCenter.AddListener<object>("DiamondChanged", OnChangeDiamond);
    }

    void Start()
    {
        Instantiate(Global.assets.loadingPrefab).transform.SetParent(_loading.transform, false);
    }

    void Update()
    {
        if (s_updateData && s_popup != null && s_popup.gameObject.activeSelf)
        {
            _btnCanClick = false;
            _updateCoroutine = StartCoroutine(UpdateDisplayInfo());
            s_updateData = false;
        }
    }

    private void OnChangeDiamond(object obj)
    {
        _diamondNum.text = Global.userData.Diamond.ValueText;
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener<object>("HideQuickPayment", _Hide);
        EventCenter.RemoveListener<object>("DiamondChanged", OnChangeDiamond);
        EventCenter.RemoveListener<object>("Logout", OnLogout);
        s_request.Unload();
    }
    public static void Show(ShopType type, string reportModule , string reportSubModule ,UnityAction onClose = null, long money = 0)
    {
        CoroutineProxy.Start(InitAndShow(type, reportModule, reportSubModule, onClose, money));
    }

    private static bool s_isIniting;
    private static IEnumerator InitAndShow(ShopType type, string reportModule, string reportSubModule, UnityAction onClose = null, long money = 0)
    {
        if (s_root == null && !s_isIniting)
        {
            s_isIniting = true;
            Global.locked = true;
            yield return Initialize();
            Global.locked = false;
        }
        else if (s_root == null) yield break;

        if (UIFirstPay.model.needShow)
        {
            CoroutineProxy.Start(UIFirstPay.Show(type, false, onClose));
            FirstPayReport();
            yield break;
        }

        s_popup.independent = false;

        s_type = type;
        _onClose = onClose;
        s_num = money;
        s_root.GetComponent<UIQuickPayment>()._Show(reportModule, reportSubModule);
    }

    private static void FirstPayReport()
    {
        var form = new WWWForm();
        form.AddField("type", "firstPay");
        form.AddField("subType", "quick");
        TencentRewardHelper.Report(ref form);
        HTTP.Submit("report/unity/", form);
    }

    public static void CloseWithClean()
    {
        _onClose = null;
        EventCenter.Invoke("HideQuickPayment", null);
    }

    private static void ReportOpen()
    {
        var form = new WWWForm();
        form.AddField("type", "openQuickPay");
        form.AddField("subType", s_type == ShopType.Money?"build":"wheel");
        HTTP.Submit("report/unity/", form);
    }

    public static IEnumerator Initialize()
    {
        if (s_root == null)
        {
            s_request = GameAssets.LoadAsync<GameObject>("Common/Shop/UI_QuickPayment");
            yield return s_request;
            s_root = Instantiate(s_request.asset as GameObject);
            s_root.name = "UI_QuickPayment";
            s_popup = s_root.GetComponent<Popup>();

            var rt = s_root.GetComponent<RectTransform>();
            rt.localScale = Vector3.one;
            rt.anchoredPosition = Vector2.zero;
        }
        s_isIniting = false;
        EventCenter.AddListener<object>("Logout", OnLogout);
    }

    private static void OnLogout(object o)
    {
        s_root = null;
        s_popup = null;
        _onClose = null;
        s_num = 0;
    }

    private IEnumerator UpdateDisplayInfo()
    {
        if (!PaymentData.IsDataBack("official"))
        {
            _loading.SetActive(true);
            _itemContainer.SetActive(false);
            while (!PaymentData.IsDataBack("official"))
            {
                yield return null;
            }
            _loading.SetActive(false);
            _itemContainer.SetActive(true);
        }
        SetShopItem();
        _itemVip = PaymentData.GetPropItem("vip");
        _listItems[0].Init(_item0);
        _listItems[1].Init(_item1);
        _listItems[2].Init(_itemVip);
        _updatePayIcon.UpdateIcon();
        _btnCanClick = true;
    }

    private void SetShopItem()
    {
        if (s_type == ShopType.Money)
        {
            _item0 = PaymentData.GetItemByMoney4QuickPay(s_num);
            var list = PaymentData.GetItemList("money");
            int index = list.IndexOf(_item0);
            index = Mathf.Clamp(index, 0, list.Count - 2);
            _item1 = list[index + 1];
        }
        else
        {
            _item0 = PaymentData.GetItemByTili();
            var list = PaymentData.GetItemList("tili");
            int index = list.IndexOf(_item0);
            index = Mathf.Clamp(index, 0, list.Count - 2);
            if (Global.userData.nextili != 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].buyNum >= Global.userData.nextili)
                    {
                        _item1 = list[i];
                        break;
                    }
                }
            }
            else
            {
                _item1 = list[index + 1];
            }
        }
    }

    public void Hide()
    {
        _Hide();
        if (_onClose != null)
            _onClose();
        _onClose = null;
    }

    private void _Hide()
    {
        _Hide(null);
    }

    private void _Hide(object o)
    {
        if (_updateCoroutine != null)
        {
            StopCoroutine(_updateCoroutine);
            _updateCoroutine = null;
        }
        s_isShow = false;
        CoroutineProxy.Start(s_popup.Hide());
        EventCenter.RemoveListener<object>("HideQuickPayment", _Hide);
        EventCenter.Invoke("CloseWindow", new BackInfo(name));
    }

    private void _Show(string reportModule, string reportSubModule)
    {
        _reportModule = reportModule;
        _reportSubModule = reportSubModule;
        EventCenter.AddListener<object>("HideQuickPayment", _Hide);
        s_updateData = true;
        _title.text = Language.GetText(s_type == ShopType.Money ? "UI.shop.quickTitle.money" : "UI.shop.quickTitle.energy");
        s_isShow = true;
        CoroutineProxy.Start(s_popup.Show());
        EventCenter.Invoke("WindowChange", new BackInfo(name) { close = Hide });
        ReportOpen();
    }

    public void Buy(int index)
    {
        if (_loading.activeSelf || !_btnCanClick)
        {
            return;
        }

        switch (index)
        {
            case 1:
                TradeController.TradeGoods(_item0, _Hide, _reportModule, _reportSubModule);
                break;
            case 2:
                TradeController.TradeGoods(_item1, _Hide, _reportModule, _reportSubModule);
                break;
            case 3:
                PayController.Pay(_itemVip, "action", string.Empty);
                break;
            default:
                TopTip.Show(Language.GetText("UI.shop.payFail"));
                break;
        }
    }

    public void More()
    {
        s_popup.independent = false;
        _Hide();
        UIShop.Show(s_type == ShopType.Money ? 1 : 0);
    }

    public void ShowVip()
    {
        _Hide();
        VIPMgr.ShowPanel(s_type == ShopType.Money ? VIPMgr.Source.quickMoney : VIPMgr.Source.quickEnergy);
    }

    public void OnVIPDetailClick()
    {
        _onClose = null;
        Hide();
        VIPMgr.ShowPanel(s_type == ShopType.Money ? VIPMgr.Source.quickMoney : VIPMgr.Source.quickEnergy);
    }
}
