/*
 * Builds the island upgrade panel once from a loaded prefab. Awake registers the single instance,
 * wires each slot button, hides the panel and subscribes to the events that refresh it. Show and
 * Hide are static entry points that check the visible flag, and Refresh redraws every slot from
 * Global.islandData, the player's money and shields. A slot click either picks a building to
 * shield while the select mask is up, or buys the next level through RequestBuilding; a
 * RequestRepair event uses the same coroutine with the repair URL.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The build panel of the player's island: one entry per building slot with its level and the
/// price of the next level. Buying sends URLs.BuyBuilding and the island builds the new level;
/// the mini shield button lets the player pick a building to shield.
/// </summary>
public class UIIslandUpgrade : MonoBehaviour
{
    private static UIIslandUpgrade instance;
    private static GameAssetRequest request;

    /// <summary>
    /// Grey material for buildings not built yet.
    /// </summary>
    public static Material buildSketch;

    /// <summary>
    /// Recomputed by CalculateBuildNum on every Refresh, whether or not the panel is shown.
    /// </summary>
    public static int CanBuildNum { get; private set; }
    /// <summary>
    /// True only while a buy or repair request is in flight; it blocks further building clicks and
    /// repairs.
    /// </summary>
    public static bool IsRequesting { get; private set; }

    public Popup popup;
    public Button closeBtn;
    [SerializeField]
    private Material sketchMaterial;
    // One per building slot.
    [SerializeField]
    private Button[] buildButtons;
    [SerializeField]
    private Image[] buildingImages;
    [SerializeField]
    private Text[] levelTexts;
    [SerializeField]
    private Text[] priceTexts;
    [SerializeField]
    private GameObject[] miniShieldMarks;
    [SerializeField]
    private RectTransform miniShieldButton;
    [SerializeField]
    private Text miniShieldNum;
    // Covers the panel while the player picks the building to shield.
    [SerializeField]
    private RectTransform maskMiniShieldSelect;

    private bool mVisible;

    public static bool Visible
    {
        // False before the prefab is loaded, so callers need no null check.
        get { return instance != null && instance.mVisible; }
    }

    /// <summary>
    /// These accessors read the instance directly, so Initialize must have run first.
    /// </summary>
    public static Transform MaskMiniShieldSelect
    {
        get { return instance.maskMiniShieldSelect; }
    }

    public static Transform miniShieldRect
    {
        get { return instance.miniShieldButton; }
    }

    /// <summary>
    /// The building the mini shield guide points at: the first one built.
    /// </summary>
    public static Transform miniShieldGuideBuilging
    {
        // Mathf.Max keeps the index at 0 when nothing is built, so the guide then points at the
        // first slot.
        get { return instance.buildButtons[Mathf.Max(0, FirstBuiltIndex())].transform; }
    }

    public static bool haveBuildings
    {
        get { return FirstBuiltIndex() >= 0; }
    }

    // The index of the first building built, or -1 when none is.
    static int FirstBuiltIndex()
    {
        // Slots are scanned in order, so the lowest built slot wins; levels {0, 0, 2, 1} give 2.
        for (int i = 0; i < IslandData.buildingCount; i++)
        {
            if (Global.islandData.buildings[i] > 0)
                return i;
        }
        return -1;
    }

    public static IEnumerator Initialize()
    {
        // Initialize only instantiates; the instance registers itself in Awake, which runs during
        // Instantiate.
        if (instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Island/UIIslandUpgrade");
            yield return request;
            Instantiate(request.asset as GameObject);
        }
    }

    /// <summary>
    /// Also an event handler; args is not used.
    /// </summary>
    public static void CalculateBuildNum(object args = null)
    {
        int count = 0;
        IslandData data = Global.islandData;
        // Without prices or buildings the count stays 0.
        if (data.prices != null && data.buildings != null)
        {
            for (int i = 0; i < IslandData.buildingCount; i++)
            {
                // The current level is also the price column of the next level: a slot at level 2
                // costs prices[i, 2] to reach 3. Max-level slots are skipped first, so that column
                // is never read for them.
                if (data.buildings[i] < IslandData.BuildingMaxLevel && data.prices[i, data.buildings[i]] <= Global.userData.Money.realValue)
                    count++;
            }
        }
        CanBuildNum = count;
    }

    public static void Show(object args = null)
    {
        // Show is ignored while the panel is missing or already up, so repeated calls start no
        // second show.
        if (instance != null && !instance.mVisible)
            CoroutineProxy.Start(instance.ShowInternal());
    }

    public static void Hide()
    {
        if (instance != null && instance.mVisible)
            instance.OnClose();
    }

    void Awake()
    {
        instance = this;
        // buildSketch is filled from the prefab here, so it stays null until the panel is loaded.
        buildSketch = sketchMaterial;
        for (int i = 0; i < buildButtons.Length; i++)
        {
            // index copies the loop variable so each listener keeps its own slot.
            int index = i;
            buildButtons[i].onClick.AddListener(() => OnBuildingClick(index));
        }
        closeBtn.onClick.AddListener(OnClose);
        miniShieldButton.GetComponent<Button>().onClick.AddListener(OnMiniShieldClick);
        maskMiniShieldSelect.gameObject.SetActive(false);
        gameObject.SetActive(false);
        // Listeners are added here and removed only in OnDestroy, so Refresh keeps CanBuildNum
        // current while the panel is hidden.
        EventCenter.AddListener("BuildCloseActive", OnBuildCloseActive);
        EventCenter.AddListener("RefreshBuildData", Refresh);
        EventCenter.AddListener("MoneyChanged", Refresh);
        EventCenter.AddListener("MiniShieldViewUpdate", Refresh);
        EventCenter.AddListener("InsetMiniShield", Refresh);
        EventCenter.AddListener("RequestRepair", OnRequestRepair);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("BuildCloseActive", OnBuildCloseActive);
        EventCenter.RemoveListener("RefreshBuildData", Refresh);
        EventCenter.RemoveListener("MoneyChanged", Refresh);
        EventCenter.RemoveListener("MiniShieldViewUpdate", Refresh);
        EventCenter.RemoveListener("InsetMiniShield", Refresh);
        EventCenter.RemoveListener("RequestRepair", OnRequestRepair);
        instance = null;
        if (request != null)
        {
            // The static request is unloaded with the instance and nulled, so Initialize can load
            // it again.
            request.Unload();
            request = null;
        }
    }

    IEnumerator ShowInternal()
    {
        // mVisible is set before Refresh, because Refresh draws nothing while it is false.
        mVisible = true;
        gameObject.SetActive(true);
        Refresh(null);
        BackInfo info = new BackInfo(name);
        info.close = OnClose;
        EventCenter.Invoke("WindowChange", info);
        yield return popup.Show();
    }

    public void OnClose()
    {
        // OnClose is reached from the close button, Hide and the back system, so the flag stops a
        // second close.
        if (!mVisible)
            return;
        mVisible = false;
        // The shield mask is dropped so the next Show opens in buying mode.
        maskMiniShieldSelect.gameObject.SetActive(false);
        StartCoroutine(popup.Hide());
        EventCenter.Invoke("CloseWindow", new BackInfo(name));
    }

    void OnBuildCloseActive(object active)
    {
        // active must be a boxed bool.
        closeBtn.gameObject.SetActive((bool)active);
    }

    void Refresh(object args)
    {
        CalculateBuildNum();
        // A hidden panel only recounts CanBuildNum and skips the drawing.
        if (!mVisible)
            return;
        IslandData data = Global.islandData;
        for (int i = 0; i < buildButtons.Length; i++)
        {
            int level = data.buildings[i];
            // Unbuilt slots at level 0 get the sketch material; built ones fall back to the
            // image's default.
            buildingImages[i].material = level > 0 ? null : buildSketch;
            levelTexts[i].text = level.ToString();
            bool maxed = level >= IslandData.BuildingMaxLevel;
            // No price shows at max level, which also keeps prices[i, level] from being read
            // there.
            priceTexts[i].text = maxed || data.prices == null ? string.Empty : Utils.ShortenMoney(data.prices[i, level]);
            // A maxed slot stays clickable while the mask is up, so a full building can still be
            // picked for a shield.
            buildButtons[i].interactable = !maxed || maskMiniShieldSelect.gameObject.activeSelf;
            // ProtectedBuildings holds server ids, hence i + 1.
            miniShieldMarks[i].SetActive(Global.miniShieldData.ProtectedBuildings.Contains(i + 1));
        }
        miniShieldNum.text = Global.userData.MiniShield.Value.ToString();
        // With no shields the shield button hides, which also removes the way to open the mask.
        miniShieldButton.gameObject.SetActive(Global.userData.MiniShield.Value > 0);
    }

    void OnMiniShieldClick()
    {
        // The button toggles the mask, and Refresh then updates which slots are clickable.
        maskMiniShieldSelect.gameObject.SetActive(!maskMiniShieldSelect.gameObject.activeSelf);
        Refresh(null);
    }

    void OnBuildingClick(int index)
    {
        // While the mask is up a click picks the building to shield.
        if (maskMiniShieldSelect.gameObject.activeSelf)
        {
            // Only built slots can be shielded; a click on an empty one does nothing.
            if (Global.islandData.buildings[index] > 0)
                CoroutineProxy.Start(UIUseMiniShield.Show(index));
            return;
        }
        // A pending request or Global.busy drops the click rather than queuing it.
        if (IsRequesting || Global.busy)
            return;
        IslandData data = Global.islandData;
        int level = data.buildings[index];
        if (level >= IslandData.BuildingMaxLevel || data.prices == null)
            return;
        // The affordability test reads the same price cell that Refresh shows.
        if (data.prices[index, level] > Global.userData.Money.realValue)
        {
            TopTip.Show(Language.GetText("UI.upgrade.moneynotenough"));
            return;
        }
        StartCoroutine(RequestBuilding(URLs.BuyBuilding, index, true));
    }

    void OnRequestRepair(object index)
    {
        // A repair asked for while a request runs is dropped, not queued.
        if (!IsRequesting)
            StartCoroutine(RequestBuilding(URLs.RepairBuilding, (int)index, false));
    }

    /// <summary>
    /// Buys or repairs the building; the reply carries the new island and money. Building ids on
    /// the server start at 1.
    /// </summary>
    IEnumerator RequestBuilding(string url, int index, bool isBuild)
    {
        IsRequesting = true;
        // oldLevel tells whether the reply raised the level, which decides isShowStar.
        int oldLevel = Global.islandData.buildings[index];
        WWWForm form = new WWWForm();
        form.AddField("id", index + 1);
        HTTPOperation op = HTTP.Submit(url, form);
        yield return op;
        // The flag is cleared before the reply is checked, so a failed request also frees the
        // buttons.
        IsRequesting = false;
        LitJson.JsonData json = op.GetJsonData();
        if (JsonUtils.GetRequestRet(json) != 0)
        {
            NetUtils.BadNetwork();
            yield break;
        }
        Global.islandData.ParseBuildings(JsonUtils.GetJson(json, "planet"));
        // Stars and money keep their current values when the reply lacks those fields.
        Global.userData.stars = JsonUtils.GetInt(JsonUtils.GetJson(json, "planet"), "star", Global.userData.stars);
        Global.userData.Money.realValue = JsonUtils.GetLong(json, "money", Global.userData.Money.realValue);
        Global.userData.Money.ResumeValue();
        if (isBuild)
        {
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "building"));
            EventCenter.Invoke("Build", Utils.Hash("index", index, "isShowStar", Global.islandData.buildings[index] > oldLevel, "targetLevel", Global.islandData.buildings[index]));
        }
        else
        {
            // A repair rebuilds the building at the slot directly instead of raising the Build
            // event.
            CoroutineProxy.Start(Global.selfIsland.CreatBuilding(index, true));
        }
        Refresh(null);
        // A finished island offers the next one.
        Global.islandData.TryFindNewIsland(null);
    }
}
