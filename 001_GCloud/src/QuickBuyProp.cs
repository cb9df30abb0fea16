/*
 * A popup that sells one property for diamonds, created once and reused. Buy runs Show through
 * CoroutineProxy. The first call loads and instantiates the prefab while Global.locked is set, and
 * every call then runs ShowInternal on the stored instance. ShowInternal sets up the animation,
 * the free-fish shortcut and the popup, then waits in Wait4ShowItem until the "official" payment
 * data has arrived before filling in the item's text. TradeTimes reports price changes back
 * through SetCost. OnBuy passes the chosen item, the report module strings and the selected count
 * to TradeController.TradeGoods.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class QuickBuyProp : MonoBehaviour
{
    /// <summary>
    /// Created by the first Show call and kept for every later Buy, so the prefab is loaded and
    /// instantiated only once.
    /// </summary>
    static QuickBuyProp s_instance;
    static GameAssetRequest s_request;

    [SerializeField] Text content;
    [SerializeField] Text count;
    [SerializeField] Text price;
    [SerializeField] Text _diamondLeft;
    public PropSpineController spine;
    public Button closeButton;
    public Button buyButton;
    public GameObject loading;
    public Popup popup;
    public UpdatePayIcon payIcon;

    ShopListItem _item;

    [SerializeField] GameObject freeFish;

    [SerializeField] TradeTimes tradeTimes;

    string _reportModule = string.Empty;
    string _reportSubModule = string.Empty;

    /// <summary>
    /// Hide checks this first, so calling it before the popup exists, or while it is inactive, does
    /// nothing.
    /// </summary>
    public static bool Active
    {
        get
        { return s_instance != null && s_instance.gameObject.activeInHierarchy; }
    }


    void Awake()
    {
        // The instance starts inactive, and ShowInternal later opens it through popup.Show.
        gameObject.SetActive(false);
        SetLoadingActive(false);
        popup.independent = true;
        closeButton.onClick.AddListener(Hide);
        buyButton.onClick.AddListener(OnBuy);
    }

    void Start()
    {
        // The spinner is parented under the loading object with false, so it keeps its own local
        // position and scale.
        var obj = UnityEngine.Object.Instantiate(Global.assets.loadingPrefab);
        obj.transform.SetParent(loading.transform, false);
    }

    void OnDestroy()
    {
        s_request.Unload();
    }

    public static void Buy(string propertyName, string reportModule, string reportSubModule)
    {
        CoroutineProxy.Start(Show(propertyName, reportModule, reportSubModule));
    }

    static IEnumerator Show(string type, string reportModule, string reportSubModule)
    {

        if (null == s_instance)
        {
            Global.locked = true;
            s_request = GameAssets.LoadAsync<GameObject>("Common/Shop/QuickBuyProp");

            yield return s_request;

            var prefab = s_request.asset as GameObject;
            var go = GameObject.Instantiate(prefab);
            s_instance = go.GetComponent<QuickBuyProp>();
            Global.locked = false;
        }

        yield return s_instance.ShowInternal(type, reportModule, reportSubModule);
    }

    IEnumerator ShowInternal(string type, string reportModule, string reportSubModule)
    {
        if (GuideMgr.Instance.IsGuideing)
        {
            GuideMgr.Instance.StopGuide(GuideID.Pet);
        }

        _reportModule = reportModule;
        _reportSubModule = reportSubModule;

        // The property type string also selects which animation the spine controller plays.
        spine.spineNameOnUnityPrefab = type;

        // Shown only for "fish" when the camera is off the map and no pet guide is running, so
        // opening "fish" while on the map hides it.
        freeFish.SetActive(type.Equals("fish") && Global.camera.status != CameraStatus.Map && !GuideMgr.Instance.IsGuideingById(GuideID.Pet));

        CoroutineProxy.Start(popup.Show());

        var backInfo = new BackInfo(name);
        backInfo.close = Hide;
        EventCenter.Invoke("WindowChange", backInfo);

        payIcon.UpdateIcon();
        // Clears the price text until tradeTimes reports a cost.
        SetCost(0);

        yield return s_instance.StartCoroutine(s_instance.Wait4ShowItem(type));
    }


    IEnumerator Wait4ShowItem(string type)
    {

        // The spinner shows only if the data is still missing, and the loop then yields once per
        // frame until it arrives.
        if (!PaymentData.IsDataBack("official"))
        {
            SetLoadingActive(true);
        }

        while (!PaymentData.IsDataBack("official"))
        {
            yield return 0;
        }

        SetLoadingActive(false);

        _item = PaymentData.GetPropItem(type);
        // SetCost is passed as the callback, so every count change in tradeTimes updates the price
        // text.
        tradeTimes.Init(_item, SetCost);
        count.text = _item.buyNum.ToString();
        content.text = string.Format(Global.userData.GetUserPropertyData(type).PropertyDescription);
        _diamondLeft.text = Utils.FormatNum(Global.userData.Diamond.Value);
    }

    /// <summary>
    /// The spinner and the item widgets are always shown in opposite states, and OnBuy relies on
    /// loading.activeSelf to know the data is not ready.
    /// </summary>
    void SetLoadingActive(bool value)
    {
        loading.SetActive(value);
        price.gameObject.SetActive(!value);
        spine.gameObject.SetActive(!value);
        count.gameObject.SetActive(!value);
        content.gameObject.SetActive(!value);
    }

    void SetCost(int cost)
    {
        // A zero cost shows as empty text rather than "0".
        if (cost == 0)
        {
            price.text = string.Empty;
            return;
        }
        price.text = cost.ToString();
    }

    public static void Hide()
    {
        if (!Active)
            return;

        var backInfo = new BackInfo(s_instance.name);
        EventCenter.Invoke("CloseWindow", backInfo);

        s_instance.StartCoroutine(s_instance.popup.Hide());
    }

    void OnBuy()
    {
        // Purchases are ignored until Wait4ShowItem has hidden the spinner and set _item.
        if (loading.activeSelf || _item == null)
        {
            return;
        }

        Hide();
        // Hide is also passed as the close callback, which TradeGoods calls before sending the
        // player to the top-up screen.
        TradeController.TradeGoods(_item, Hide, _reportModule, _reportSubModule, tradeTimes.times);
    }

    public void OnFreeFishClick()
    {
        UIPet.RecordJump2Map();
        CoroutineProxy.Start(Jump2Map());
    }

    IEnumerator Jump2Map()
    {
        // Global.locked stays set from hiding both panels until map entry finishes.
        Global.locked = true;
        Hide();

        UIPet.Hide(true);

        yield return CSharpSingleton<MapModule>.Instance.EnterMapInCoroutine(ToMapType.Normal);

        Global.locked = false;

        yield return new WaitForSeconds(0.3f);
    }
}
