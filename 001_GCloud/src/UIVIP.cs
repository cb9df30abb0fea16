/*
 * Shows one shared VIP purchase popup. On first use, the static Show coroutine loads the panel
 * prefab and six benefit rows, relying on Awake to set the shared instance during instantiation.
 * It then opens the popup and waits for "official" payment data before putting the VIP item's
 * price on the buy button. Buy clicks go to PayController only after that data has arrived. Logout
 * clears the shared instance, and HidePanel runs the close callback given to Show once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIVIP : MonoBehaviour
{
    public const int ENERGY_REWARD_BUY = 30;
    public const int ENERGY_REWARD = 10;

    /// <summary>
    /// Shared instance, set in Awake; null means Initialize must load the panel again.
    /// </summary>
    private static UIVIP vip;

    private static GameAssetRequest requestUI_VIP;
    private static GameAssetRequest requestUI_VIPItem;

    private Popup popUp;

    [SerializeField] private GameObject loading;
    [SerializeField] private Transform content;
    [SerializeField] private Button buy;
    [SerializeField] private Text vipLeft;

    private ShopListItem item;

    private System.Action closeCallBack;

    public static bool visible
    {
        get { return vip != null && vip.gameObject.activeInHierarchy; }
    }

    private static IEnumerator Initialize()
    {
        if (vip != null)
        {
            yield break;
        }

        requestUI_VIP = GameAssets.LoadAsync<GameObject>("VIP/UI_VIP");
        yield return requestUI_VIP;
        // Instantiating runs Awake on the panel, which sets vip; the row loop below parents rows
        // to vip.content and depends on that.
        Instantiate(requestUI_VIP.asset);

        requestUI_VIPItem = GameAssets.LoadAsync<GameObject>("VIP/UI_VIPItem");
        yield return requestUI_VIPItem;
        string str;
        UIVIPItem item;
        for (int i = 0; i < 6; i++)
        {
            item = Instantiate(requestUI_VIPItem.asset as GameObject).GetComponent<UIVIPItem>();
            str = Language.GetText($"UI.VIP.item{i}");
            // Only rows 1 and 2 have a placeholder, filled with the energy amounts 30 and 10.
            switch (i)
            {
                case 1:
                    str = string.Format(str, ENERGY_REWARD_BUY);
                    break;
                case 2:
                    str = string.Format(str, ENERGY_REWARD);
                    break;
            }

            yield return item.Init(str);
            item.transform.SetParent(vip.content, false);
        }
    }

    private void Awake()
    {
        vip = this;
        popUp = this.GetComponentInChildren<Popup>();

        buy.onClick.AddListener(OnBtnBuyClick);

        EventCenter.AddListener("Logout", OnLogout);
    }

    // Use this for initialization
    void Start()
    {
        Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform, false);
    }

    private void OnBtnBuyClick()
    {
        if (loading.activeSelf)
        {
            return;
        }

        // item is set only once payment data arrives, which is also when loading is switched off,
        // so the guard above keeps Pay from getting an unset item.
        PayController.Pay(item, "action", string.Empty);
    }

    private void OnLogout(object obj)
    {
        EventCenter.RemoveListener("Logout", OnLogout);
        // With the static cleared, visible reports false and the next Show goes through Initialize
        // again.
        vip = null;
    }

    public static IEnumerator Show(System.Action close = null, float delay = 0f)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        Global.locked = true;
        if (vip == null)
        {
            yield return Initialize();
        }

        vip.closeCallBack = close;
        vip.ShowPanel();
        Global.locked = false;

        vip.loading.SetActive(true);

        // Polls once per frame and stops early if the popup closes or logout clears the instance,
        // leaving the price unset.
        while (PaymentData.IsDataBack("official") == false)
        {
            if (vip == null || !vip.popUp.visible)
            {
                yield break;
            }

            yield return null;
        }

        vip.loading.SetActive(false);
        vip.item = PaymentData.GetPropItem("vip");
        // Players who are already VIP see the price followed by the carry-on text.
        if (Global.userData.Vip.Status == VIPStatus.notVIP)
        {
            vip.buy.GetComponentInChildren<Text>().text = PaymentData.FormatPrice(vip.item);
        }
        else
        {
            vip.buy.GetComponentInChildren<Text>().text = PaymentData.FormatPrice(vip.item) + Language.GetText("UI.VIP.carryOn");
        }
    }

    private void ShowPanel()
    {
        CoroutineProxy.Start(popUp.Show());

        // Button text stays empty until the price is known.
        this.buy.GetComponentInChildren<Text>().text = string.Empty;
        this.vipLeft.gameObject.SetActive(Global.userData.Vip.Status == VIPStatus.vip);
        this.vipLeft.text = string.Format(Language.GetText("UI.shop.vipLeft"), Global.userData.Vip.LeftDays);

        var info = new BackInfo(this.name);
        // The WindowChange listener gets HidePanel as the way to close this window.
        info.close = HidePanel;
        EventCenter.Invoke("WindowChange", info);
    }

    public static void Hide()
    {
        if (vip == null)
        {
            return;
        }

        vip.HidePanel();
    }

    public void HidePanel()
    {
        CoroutineProxy.Start(popUp.Hide());

        var info = new BackInfo(this.name);
        EventCenter.Invoke("CloseWindow", info);

        // The callback runs once; clearing it keeps a later hide from calling it again.
        if (closeCallBack != null)
        {
            closeCallBack();
            closeCallBack = null;
        }
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("Logout", OnLogout);
        requestUI_VIP.Unload();
        requestUI_VIPItem.Unload();
    }
}
