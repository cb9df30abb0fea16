/*
 * Shows a popup for quick-buying pet fish or hearts. BuyFish and BuyHeart start Show, which on
 * first use loads the prefab asynchronously with Global.locked set, instantiates it and keeps the
 * component in a static field that later calls reuse. ShowInternal brings the panel forward,
 * starts the popup and Spine intro, registers with the window stack through "WindowChange", waits
 * for "official" payment data behind a loading indicator, then binds the first prop item of the
 * type to the QuickBuy4PetItem. Closing goes through HidePanel, and QuickBuy4PetItem.HideQuickBuy
 * is pointed at Hide so a purchase can close the panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class QuickBuy4Pet : MonoBehaviour
{
    private static QuickBuy4Pet instance;

    /// <summary>
    /// Static so OnDestroy can unload the asset request the prefab came from.
    /// </summary>
    static private GameAssetRequest request;

    public Text title;
    public Text diamondLeft;
    public Button closeButton;

    public GameObject loading;
    public Popup popup;
    public QuickBuy4PetItem item;

    [SerializeField]private GameObject itemFish;
    [SerializeField]private GameObject itemHeart;

    [SerializeField]
    private SkeletonGraphic spineRole;
    [SerializeField]
    private SkeletonGraphic spineItems;
    [SerializeField]
    private SkeletonDataAsset spineDataFish;
    [SerializeField]
    private SkeletonDataAsset spineDataHeart;
    [SerializeField]
    private Material spineMaterialFish;
    [SerializeField]
    private Material spineMaterialHeart;
    [SerializeField]
    private UIQuickRope rope;
    [SerializeField]
    private Sprite spriteFish;
    [SerializeField]
    private Sprite spriteHeart;

    public UpdatePayIcon payIcon;

    /// <summary>
    /// True only when the panel exists and is visible in the hierarchy.
    /// </summary>
    public static bool active
    {
        get
        {
            return instance != null && instance.gameObject.activeInHierarchy;
        }
    }

    void Awake()
    {
        // Also clears item.data, which hides the item row until payment data is bound.
        SetLoadingActive(false);

        popup.independent = true;

        // Kept current afterwards through the "DiamondChanged" listener added below.
        this.diamondLeft.text = Global.userData.Diamond.Value.ToString();

        EventCenter.AddListener("DiamondChanged", OnChangeDiamond);
        closeButton.onClick.AddListener(Hide);

        rope.Hide();
    }

    void Start()
    {
        // Parented with worldPositionStays false so the spinner takes the loading object's local
        // layout.
        GameObject.Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform, false);
    }

    private static IEnumerator Show(string type)
    {
        if (instance == null)
        {
            Global.locked = true;
            request = GameAssets.LoadAsync<GameObject>("Common/Shop/QuickBuy4Pet");
            yield return request;
            GameObject prefab = request.asset as GameObject;
            GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
            instance = go.GetComponent<QuickBuy4Pet>();
            Global.locked = false;
        }

        // Runs ShowInternal inline, so Show ends only after the item is bound.
        yield return instance.ShowInternal(type);
    }

    public static void BuyFish()
    {
        CoroutineProxy.Start(Show("fish"));
    }

    public static void BuyHeart()
    {
        CoroutineProxy.Start(Show("heart"));
    }

    private void OnChangeDiamond(object obj)
    {
        this.diamondLeft.text = Global.userData.Diamond.Value.ToString();
    }

    void OnDestroy()
    {
        request.Unload();
        EventCenter.RemoveListener("DiamondChanged", OnChangeDiamond);
    }

    private IEnumerator ShowInternal(string type)
    {
        // Last sibling draws above the other UI siblings.
        transform.SetAsLastSibling();
        CoroutineProxy.Start(popup.Show());

        // Static callback shared by every QuickBuy4PetItem.
        QuickBuy4PetItem.HideQuickBuy = QuickBuy4Pet.Hide;

        // Resets the rope before ShowSpine shows it again with the type's sprite.
        rope.HideImmediately();

        // Started on this MonoBehaviour, so the animation runs alongside the data wait and stops
        // if the object is deactivated.
        StartCoroutine(ShowSpine(type));

        // The close delegate lets back handling shut the panel through Hide.
        var info = new BackInfo(name);
        info.close = QuickBuy4Pet.Hide;
        EventCenter.Invoke("WindowChange", info);

        payIcon.UpdateIcon();

        // Polls once per frame until data arrives, with the loading indicator shown and the title
        // hidden meanwhile.
        if (!PaymentData.IsDataBack("official"))
        {
            SetLoadingActive(true);
            while (!PaymentData.IsDataBack("official"))
                yield return 0;

            SetLoadingActive(false);
        }

        // Only the first item of the type is shown.
        var items = PaymentData.GetPropItems(type);
        this.item.data = items[0];

        this.title.text = string.Format(Language.GetText("UI.quickBuyProp.title"), PropertyUtils.PropertyName(type));

        // Only the matching decoration is shown; a type other than fish or heart hides both.
        this.itemFish.SetActive(type.Equals("fish"));
        this.itemHeart.SetActive(type.Equals("heart"));
    }

    /// <summary>
    /// Swaps skeleton data, material and rope sprite per type and reinitializes the item skeleton;
    /// an unlisted type keeps the previous skeleton. After a frame both skeletons play "show" once,
    /// then switch to looping "loop" once the role's "show" completes.
    /// </summary>
    private IEnumerator ShowSpine(string type)
    {
        switch (type)
        {
            case "heart":
                spineItems.skeletonDataAsset = this.spineDataHeart;
                spineItems.material = spineMaterialHeart;
                this.rope.Show(spriteHeart);
                break;
            case "fish":
                this.spineItems.skeletonDataAsset = this.spineDataFish;
                this.spineItems.material = spineMaterialFish;
                this.rope.Show(spriteFish);
                break;
        }

        this.spineItems.Initialize(true);

        yield return new WaitForEndOfFrame();
        spineRole.ChangeAnimation("show", false, 1f);
        spineRole.SetTime();
        spineItems.ChangeAnimation("show", false, 1f);
        spineItems.SetTime();
        yield return spineRole.WaitForCompletion();

        spineRole.ChangeAnimation("loop", true, 1f);
        spineItems.ChangeAnimation("loop", true, 1f);
    }

    private void SetLoadingActive(bool value)
    {
        loading.SetActive(value);
        title.gameObject.SetActive(!value);
        item.data = null;
    }

    /// <summary>
    /// Does nothing when the panel was never created or is hidden, so it can be passed as a
    /// callback at any time.
    /// </summary>
    public static void Hide()
    {
        if (instance == null || !instance.gameObject.activeInHierarchy)
        {
            return;
        }

        instance.HidePanel();
    }

    public void HidePanel()
    {
        BackInfo info = new BackInfo(name);
        // Pairs with the "WindowChange" event raised in ShowInternal.
        EventCenter.Invoke("CloseWindow", info);
        CoroutineProxy.Start(popup.Hide());

        rope.Hide();
    }

    public void More()
    {
        CoroutineProxy.Start(OnBtnMoreClick());
    }

    /// <summary>
    /// Input stays locked while the panel hides, an extra 0.5 s wait if the pet UI is open, shop
    /// tab 3 opens, and a further 0.5 s passes.
    /// </summary>
    IEnumerator OnBtnMoreClick()
    {
        Global.locked = true;

        Hide();

        if (UIPet.active)
        {
            yield return new WaitForSeconds(0.5f);
        }
        UIShop.Show(3);

        yield return new WaitForSeconds(0.5f);

        Global.locked = false;
    }

    public void Jump2Map()
    {
        CoroutineProxy.Start(OnBtnJump2MapClick());
    }

    IEnumerator OnBtnJump2MapClick()
    {
        Global.locked = true;
        yield return MapManager.Instance.InitMapUI();

        // Map UI init is retried once if the first pass left uiMap null, before moving to the map
        // and hiding this panel and the pet UI.
        if (MapManager.Instance.uiMap == null)
        {
            yield return MapManager.Instance.InitMapUI();
        }

        MapManager.Instance.ToMap();

        this.HidePanel();
        UIPet.Hide(true);

        Global.locked = false;
    }
}
