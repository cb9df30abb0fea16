using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIPayVerify : MonoBehaviour
{
    private static UIPayVerify s_verify;

    [SerializeField]
    private Popup _popup;
    [SerializeField]
    private Text _count;
    [SerializeField]
    private Text _price;
    private ShopListItem _diamond;

    private string _autoTrade;
    private string _reportModule;
    private string _reportSubModule;

    private int _tradeTimes;

#if XLUA
    public UIPayVerify()
        : base()
    {
    }
#endif

    private void Awake()
    {
        s_verify = this;
    }

    public static void Show(ShopListItem item,int times,string reportModule,string reportSubModule)
    {
        CoroutineProxy.Start(LoadAndShow(int.Parse(item.price)*times, reportModule, reportSubModule, item.pid, times));
    }

    public static void Show(int diamondNum,string reportModule,string reportSubModule)
    {
        CoroutineProxy.Start(LoadAndShow(diamondNum, reportModule, reportSubModule));
    }

    private static GameAssetRequest s_request;
    private static IEnumerator LoadAndShow(int diamondValue,string reportModule,string reportSubModule,string autoTrade = null,int tradeTimes = 1)
    {
        Global.locked = true;
        if (s_verify == null)
        {
            s_request = GameAssets.LoadAsync<GameObject>("Common/Shop/UIPayVerify");
            yield return s_request;
            Instantiate(s_request.asset as GameObject);
        }
        s_verify._diamond = PaymentData.GetItemByDiamond4Quick((diamondValue - Global.userData.Diamond.ValueInt));
        s_verify._autoTrade = autoTrade;
        s_verify._tradeTimes = tradeTimes;
        s_verify._reportModule = reportModule;
        s_verify._reportSubModule = reportSubModule;
        s_verify.ShowPanel();
        Global.locked = false;
    }

    private void ShowPanel()
    {
        CoroutineProxy.Start(_popup.Show());
        _count.text = Utils.FormatNum(_diamond.buyNum);
        _price.text = PaymentData.FormatPrice(_diamond);
        EventCenter.Invoke("WindowChange", new BackInfo(name) { close = HidePanel });
    }

    public static void Hide()
    {
        if (s_verify == null)
            return;
        s_verify.HidePanel();
    }

    public void HidePanel()
    {
        if (!_popup.gameObject.activeInHierarchy)
            return;
        StartCoroutine(_popup.Hide());
        EventCenter.Invoke("CloseWindow", new BackInfo(name));
    }

    public void OnBtnBuyCLick()
    {
        PayController.Pay(_diamond, _reportModule, _reportSubModule, _autoTrade, _tradeTimes);
    }
}
