using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pop-up selling bounty items for diamonds. Opened on a target with UseImmediately set, the item
/// bought is used on that target once the reward display ends.
/// </summary>
public class UIWantedBuy : MonoBehaviour
{
    private static UIWantedBuy mInstance;
    private static GameAssetRequest request;

    public static bool UseImmediately { get; set; }

    public Popup popup;
    [SerializeField] private Text _count;
    [SerializeField] private Text _price;
    [SerializeField] private Text _owned;
    [SerializeField] private GameObject _loading;

    private string _uid = string.Empty;
    private string _nick = string.Empty;
    private string _scene = string.Empty;
    private ShopListItem _item;

    public static IEnumerator Show()
    {
        return Show(string.Empty);
    }

    public static IEnumerator Show(string scene)
    {
        // Without a target there is nothing to use the bounty on.
        UseImmediately = false;
        return Show(string.Empty, string.Empty, scene);
    }

    public static IEnumerator Show(string uid, string nick, string scene)
    {
        if (mInstance == null)
        {
            yield return 0;
            request = GameAssets.LoadAsync<GameObject>("Wanted/UI_Wanted_Buy");
            yield return request;
            GameObject gameObject = GameObject.Instantiate(request.asset as GameObject);
            mInstance = gameObject.GetComponent<UIWantedBuy>();
        }
        yield return 0;
        mInstance._uid = uid;
        mInstance._nick = nick;
        mInstance._scene = scene;
        yield return mInstance.ShowInternal();
    }

    private IEnumerator ShowInternal()
    {
        CoroutineProxy.Start(popup.Show());
        BackInfo backInfo = new BackInfo(name);
        backInfo.close = OnCloseClick;
        EventCenter.Invoke("WindowChange", backInfo);
        _owned.text = Global.userData.Wanted.ValueText;
        _loading.SetActive(!PaymentData.IsDataBack());
        while (!PaymentData.IsDataBack())
        {
            yield return 0;
        }
        _loading.SetActive(false);
        _item = PaymentData.GetWanted();
        _count.text = _item.buyNum.ToString();
        _price.text = _item.price;
    }

    public void OnCloseClick()
    {
        StartCoroutine(popup.Hide());
        BackInfo backInfo = new BackInfo(name);
        backInfo.isCleanList = true;
        EventCenter.Invoke("CloseWindow", backInfo);
    }

    public void OnBuyClick()
    {
        // GetWanted gives an empty item when the shop has none.
        if (_item == null || string.IsNullOrEmpty(_item.pid))
        {
            return;
        }
        // Kept so that a top-up started from here reopens this window on the same target.
        PayJumpRecorder.Record(_item, "wanted");
        PayJumpRecorder.SetWantedInfo(_uid, _nick);
        TradeController.TradeGoods(_item, OnCloseClick, "wanted", _scene);
    }

    /// <summary>
    /// Called by the trade once the server accepts the purchase.
    /// </summary>
    public static void BuySucc()
    {
        if (mInstance != null && mInstance.gameObject.activeInHierarchy)
        {
            mInstance.OnCloseClick();
        }
    }

    /// <summary>
    /// Called by the trade after the reward display.
    /// </summary>
    public static void OnGetReward()
    {
        if (!UseImmediately || mInstance == null || string.IsNullOrEmpty(mInstance._uid))
        {
            return;
        }
        UseImmediately = false;
        CoroutineProxy.Start(UIWantedUse.Show(mInstance._uid, mInstance._nick));
    }

    void OnDestroy()
    {
        request.Unload();
    }
}
