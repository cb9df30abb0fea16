/*
 * A popup for trading a shop item for diamonds at a chosen quantity. Show runs a coroutine that
 * loads and instantiates the prefab once into a static instance, setting Global.locked during the
 * load. It then stores the item and callback, connects TradeTimes to SetCost, announces
 * "WindowChange" with a close handler, and plays the popup. Trading first closes the popup. If the
 * user lacks diamonds it opens the shop; otherwise it calls the callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIShopTrade : MonoBehaviour
{
    [SerializeField]
    private Popup popUp;
    [SerializeField]
    private TradeTimes tradeTimes;
    [SerializeField]
    private Text price;
    [SerializeField]
    private PropSpineController _icon;
    /// <summary>
    /// Set when a trade lacks diamonds. UIShopListItem clears it when a diamond-priced item is
    /// clicked.
    /// </summary>
    public static bool NeedAutoShowShop = false;

    private static UIShopTrade s_instance;
    private static GameAssetRequest s_request;

    private ShopListItem _item;
    private UnityAction<string, string, string, int> _tradeCallBack;

    public static void Show(ShopListItem item, UnityAction<string, string, string, int> tradeVerify)
    {
        CoroutineProxy.Start(ShowInternal(item, tradeVerify));
    }

    private static IEnumerator ShowInternal(ShopListItem item, UnityAction<string, string, string, int> tradeVerify)
    {
        yield return Initialize();
        s_instance.gameObject.SetActive(false);
        s_instance._item = item;
        s_instance._tradeCallBack = tradeVerify;
        s_instance.tradeTimes.Init(item, s_instance.SetCost);
        s_instance._icon.spineNameOnUnityPrefab = item.subItem;
        BackInfo binfo = new BackInfo(s_instance.name);
        binfo.close = s_instance.OnBtnCloseClick;
        EventCenter.Invoke("WindowChange", binfo);
        yield return s_instance.popUp.Show();
    }

    private static IEnumerator Initialize()
    {
        // Only the first call loads the prefab. Later calls reuse the same instance, so fields
        // left over from an earlier trade are overwritten in ShowInternal.
        if (s_instance == null)
        {
            Global.locked = true;
            s_request = GameAssets.LoadAsync<GameObject>("Common/Shop/UI_ShopTrade");
            yield return s_request;
            GameObject assets = s_request.asset as GameObject;
            GameObject obj = Instantiate(assets);
            s_instance = obj.GetComponent<UIShopTrade>();
            Global.locked = false;
        }
    }

    private void SetCost(int cost)
    {
        // A cost of zero leaves the price blank, and OnBtnTradeClick reads a blank price as 0
        // diamonds.
        if (cost == 0)
        {
            price.text = string.Empty;
            return;
        }
        price.text = cost.ToString();
    }

    public void OnBtnCloseClick()
    {
        BackInfo binfo = new BackInfo(s_instance.name);
        EventCenter.Invoke("CloseWindow", binfo);
        CoroutineProxy.Start(popUp.Hide());
    }

    public void OnBtnTradeClick()
    {
        OnBtnCloseClick();
        // The check reads the displayed price text, so the cost SetCost wrote last is what gets
        // compared.
        if ((string.IsNullOrEmpty(price.text) ? 0 : int.Parse(price.text)) > Global.userData.Diamond.Value)
        {
            NeedAutoShowShop = true;
            UIShop.Show(3);
            TopTip.Show(Language.GetText("UI.shop.noDiamond"), 2f);
            return;
        }
        if (_tradeCallBack != null)
        {
            // The last argument is the quantity the user picked in TradeTimes.
            _tradeCallBack(_item.pid, "pay", string.Empty, tradeTimes.times);
        }
    }
}
