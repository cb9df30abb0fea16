/*
 * Runs a map screen where gold accrues over time, can be claimed, and whose mine level can be
 * upgraded. A static singleton is loaded asynchronously by Initialize. It shares the static
 * MapGoldData with the TimeCount coroutine, which adds a per-second share of the daily output up
 * to the cap. Each frame, Update shows or hides the popup based on camera status and the global
 * popup flag. While the screen is visible, Update also refreshes the gold text, the progress bar
 * and the button states, throttled by frame counts. Claim and level-up go through MapGoldData
 * requests, and the flags onRequestClaim, onRequestLevelUp and onClaim block repeats and grey the
 * buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMapGold : MonoBehaviour
{
    /// <summary>
    /// Set by Initialize; the static button getters below read it.
    /// </summary>
    public static UIMapGold uiMapGold;
    public Popup popup;
    /// <summary>
    /// Stays null until InitData runs, so InitData must come before Awake, CurGold or TimeCount
    /// touch it.
    /// </summary>
    public static MapGoldData MapGoldData;

    public GameObject maxGoldContainer;
    public RectTransform CoinPos;
    public GameObject loading;
    public GameObject schedule;

    public Button claim;
    public Language claimText;

    // -----UI-----
    public Button levelUpgrade;
    public Button levelUpgrade_ensure;
    public Button closeEnsureBtn;
    public Language levelUpgradeText;
    public Text nextLevelCost;
    public Text btnLevelUpText1;
    public Text btnLevelUpText2;
    public Popup levelDetail;

    public Text GoldCanClaim;
    public Text curLevel, maxLevel;
    public Text curOutput, nextOutput;
    public Text outputOneday;
    public Text curMaxGold, nextMaxGold;
    public Text maxGold;

    public GameObject StarAni;
    [HideInInspector] public bool onClaim = false;
    [HideInInspector] public bool onRequestLevelUp = false;
    [HideInInspector] public bool onRequestClaim = false;

    /// <summary>
    /// The bar's RectTransform and its full width are captured in Awake before any resize.
    /// </summary>
    RectTransform _scheduleLength;
    float _maxLength;
    [HideInInspector]
    private bool isShow = false;
    /// <summary>
    /// The claim button is enabled only when curMoney is strictly greater than this, so exactly 100
    /// is not enough.
    /// </summary>
    private int _fewestGoldCanClaim = 100;
    /// <summary>
    /// Minimum bar width once the gold passes the small-fill threshold in SetScheduleLength.
    /// </summary>
    private float _fewestLength = 11f;

    /// <summary>
    /// Starts at -1, outside the 0..3 range of computed codes, so the first
    /// LevelUpBtnTextStatusChange always refreshes.
    /// </summary>
    int mLevelUpbtn_conditions = -1;
    int levelUpbtn_conditions;
    Vector2 scheduleLengthSize = new Vector2();
    /// <summary>
    /// Starts at -1 so the first GoldTextChange pass never matches and always writes the text.
    /// </summary>
    float mNumber = -1;

    /// <summary>
    /// Loads the prefab only once. The request is kept in s_requestList so OnDestroy can unload it,
    /// and reading index 0 relies on that list having been cleared.
    /// </summary>
    public static IEnumerator Initialize()
    {
        if (uiMapGold == null)
        {
            s_requestList.Add(GameAssets.LoadAsync<GameObject>("Mapgold/UI_MapGold"));
            yield return s_requestList[0];
            uiMapGold = GameObject.Instantiate(s_requestList[0].asset as GameObject).GetComponent<UIMapGold>();
        }
    }

    //获取关闭升级详情界面按钮
    public static Button CloseEnsurePanelBtn
    {
        get
        {
            // Logs the missing instance; the dereference below still runs.
            if (uiMapGold == null)
            {
                Debug.LogError("nullReference");
            }
            return uiMapGold.closeEnsureBtn;
        }
    }
    //获取金币领取按钮
    public static Button ClaimBtn
    {
        get
        {
            if (uiMapGold == null)
            {
                Debug.LogError("nullReference");
            }
            return uiMapGold.claim;
        }
    }
    //获取升级按钮
    public static Button UpgradeLevelBtn
    {
        get
        {
            if (uiMapGold == null)
            {
                Debug.LogError("nullReference");
            }
            return uiMapGold.levelUpgrade;
        }
    }
    //获取升级确定按钮
    public static Button UpgradeEnsureBtn
    {
        get
        {
            if (uiMapGold == null)
            {
                Debug.LogError("nullReference :" + uiMapGold);
            }
            return uiMapGold.levelUpgrade_ensure;
        }
    }

    //获取升级详情界面是否显示
    public static bool LevelDetailIsShow
    {
        get
        {
            // Unlike the button getters, this returns false instead of dereferencing a missing
            // instance.
            if (uiMapGold == null)
            {
                return false;
            }
            return uiMapGold.levelDetail.gameObject.activeSelf;
        }
    }

    public bool IsShow
    {
        set
        {
            isShow = value;
        }
        get
        {
            return isShow;
        }
    }

    public bool PopVisible
    {
        get
        {
            if (popup == null)
            {
                return false;
            }
            return popup.gameObject.activeSelf;
        }
    }
    
    public float CurGold
    {
        get
        {
            return MapGoldData.curMoney;
        }
    }

    void Awake()
    {
        levelDetail.independent = true;
        levelDetail.isPopup = false;
        loading.SetActive(false);
        // Reads MapGoldData through ClaimBtnEnable, so the data must already exist when the prefab
        // is instantiated.
        SetClaimBtnStatus();

        _scheduleLength = schedule.GetComponent<RectTransform>();
        _maxLength = _scheduleLength.sizeDelta.x;
        // Places the star animation on the upgrade button.
        StarAni.transform.position = levelUpgrade.transform.position;
    }

    void Start()
    {
        popup.isPopup = false;
        // The loading indicator is parented under the loading object that Awake has already
        // hidden.
        var loadingCtrl = Instantiate(Global.assets.loadingPrefab);
        loadingCtrl.transform.SetParent(loading.transform, false);
    }

    void OnEnable()
    {
        // Currency formatting of the truncated value drops the decimals in any culture.
        GoldCanClaim.text = Math.Truncate(CurGold).ToString("c0");
        // Resizes the bar at once instead of waiting for the 100-frame tick.
        SetScheduleLength();
    }

    void Update()
    {
        if (popup == null)
        {
            return;
        }

        // Show and Hide fire only on a transition, because both popup.visible and IsShow must
        // disagree with cond1; they are not re-run every frame.
        var cond1 = Global.camera.status == CameraStatus.MapGold  && !Global.isPopup;
        if (cond1 && !popup.visible && !IsShow)
        {
            Show();
        }
        else if (!cond1 && popup.visible && IsShow)
        {
            Hide();
        }

        // The indicator tracks the level-up request on this camera even while another popup blocks
        // the screen.
        loading.SetActive(Global.camera.status == CameraStatus.MapGold && onRequestLevelUp);

        // The refreshes below run only while the screen should be showing.
        if (!cond1)
            return;

        GoldTextChange();
        GoldScheduleChange();
        ClaimTextStatusChange();
        LevelUpBtnTextStatusChange();
    }

    void ClaimTextStatusChange()
    {
        // Resets the button only when the wanted state differs, so the grey status is not
        // reapplied every frame.
        if (ClaimBtnEnable != claim.enabled)
        {
            SetClaimBtnStatus();
        }
    }

    bool ClaimBtnEnable
    {
        get
        {
            return MapGoldData.curMoney > _fewestGoldCanClaim && !onRequestClaim && !onClaim;
        }
    }

    void SetClaimBtnStatus()
    {
        claim.enabled = ClaimBtnEnable;
        Utils.SetImageGreyStatus(claim.gameObject, ClaimBtnEnable);
    }

    void LevelUpBtnTextStatusChange()
    {
        // Packs two facts into 0..3: +1 when money is strictly above the cost, +2 at max level.
        // For example, money 500 with cost 500 below max gives 0, and max level with money 1000
        // gives 3. A change in onRequestLevelUp alone does not change the code or trigger a
        // refresh.
        levelUpbtn_conditions = (Global.userData.Money.Value <= MapGoldData.levelupCost ? 0 : 1) + (MapGoldData.levelNow != MapGoldData.levelMax ? 0 : 2);

        if (levelUpbtn_conditions == mLevelUpbtn_conditions)
        {
            return;
        }
        mLevelUpbtn_conditions = levelUpbtn_conditions;

        bool isMax = MapGoldData.levelNow == MapGoldData.levelMax;
        
        nextLevelCost.gameObject.SetActive(!isMax);
        bool levelUpBtnStatus = !onRequestLevelUp && !isMax;
        Utils.SetImageGreyStatus(levelUpgrade.gameObject, levelUpBtnStatus);
    }

    void GoldScheduleChange()
    {
        // Runs once every 100 frames.
        if (Time.frameCount % 100 != 0)
            return;

        SetScheduleLength();
    }

    void SetScheduleLength()
    {
        if (MapGoldData.output > 0 || MapGoldData.curMoney <= MapGoldData.maxGold)
        {
            if (MapGoldData.isDataBack)
            {
                // Below maxGold/2000 the width grows linearly from 0.1 toward about
                // 0.1+_fewestLength. For example, maxGold 200000 and curMoney 50 give
                // 0.1+50*2000/200000*11 = 5.6.
                if (MapGoldData.curMoney < MapGoldData.maxGold / 2000f)
                {
                    scheduleLengthSize.Set(0.1f + MapGoldData.curMoney * 2000f / MapGoldData.maxGold * _fewestLength, _scheduleLength.sizeDelta.y);
                }
                else
                {
                    // Otherwise width = 11 + (full-11)*cur/max. For example, a full width of 300
                    // at half capacity gives 11+289*0.5 = 155.5.
                    scheduleLengthSize.Set(_fewestLength + (_maxLength - _fewestLength) * MapGoldData.curMoney / MapGoldData.maxGold, _scheduleLength.sizeDelta.y);
                }
                _scheduleLength.sizeDelta = scheduleLengthSize;
            }
        }
    }

    /// <summary>
    /// output is a daily figure, so each second adds output/86400; an output of 86400 adds 1 per
    /// second. The loop ends once isDataBack turns false.
    /// </summary>
    public static IEnumerator TimeCount()
    {
        while (MapGoldData.isDataBack)
        {
            MapGoldData.curMoney += MapGoldData.output / 24 / 60 / 60;

            if (MapGoldData.curMoney >= MapGoldData.maxGold)
            {
                // Clamps to the cap so the gold never exceeds maxGold.
                MapGoldData.curMoney = MapGoldData.maxGold;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    public static void InitData()
    {
        MapGoldData = new MapGoldData();
    }

    void Show()
    {
        ViewUpdate();
        IsShow = true;

        // Registers this window with backToisland as its close callback for the WindowChange
        // event.
        BackInfo info = new BackInfo(name);
        info.close = backToisland;
        EventCenter.Invoke("WindowChange", info);

        CoroutineProxy.Start(popup.Show());
    }
    public void Hide()
    {
        IsShow = false;

        BackInfo info = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", info);

        CoroutineProxy.Start(popup.Hide());
    }

    public void HideLevelDetail()
    {
        // One coroutine hides the panel; the other waits for it to become inactive before
        // announcing the confirm step as false.
        StartCoroutine(levelDetail.Hide());
        StartCoroutine(HideLevelDetailIE());
    }

    IEnumerator HideLevelDetailIE()
    {
        while (LevelDetailIsShow)
        {
            yield return 0;
        }
        EventCenter.Invoke("UIMapGoldClickUpgradeEnsure", false);
    }

    public void LevelUp()
    {
        // The button works in stages: at max it shows a tip, the first press opens the detail
        // panel, and a press while the panel is open confirms.
        if (MapGoldData.isDataBack && MapGoldData.levelNow == MapGoldData.levelMax)
        {
            TopTip.Show(Language.GetText("UI.MapGold.levelMax"), 2f, null);
        }
        else if (!levelDetail.gameObject.activeSelf)
        {
            StartCoroutine(levelDetail.Show());
            EventCenter.Invoke("UIMapGoldClickUpgrade", null);
        }
        else
        {
            CoroutineProxy.Start(OnLevelUp());
            EventCenter.Invoke("UIMapGoldClickUpgradeEnsure", true);
        }
    }

    IEnumerator OnLevelUp()
    {
        // A request already in flight makes repeated confirms do nothing.
        if (onRequestLevelUp)
            yield break;

        // Level-up goes ahead when money equals the cost; with less, the shop opens for the
        // missing amount and this popup hides.
        if (Global.userData.Money.Value < MapGoldData.levelupCost)
        {
            ShortCutManager.QuickPayMoeny = MapGoldData.levelupCost;
            ShortCutManager.Show(ShopType.Money, "mineShell", string.Empty);
            yield return popup.Hide();
            IsShow = false;
        }
        else
        {
            // Piece display is turned off for the whole request and turned back on at the end
            // whether or not the level rose.
            PieceFlyIntoActivityCenter.PieceShowEnable(false);

            // The level is saved so a successful upgrade can be detected by comparing it after the
            // response.
            var preLevel = MapGoldData.levelNow;
            onRequestLevelUp = true;

            yield return MapGoldData.RequestLevelup();

            onRequestLevelUp = false;

            if (MapGoldData.isDataBack && preLevel < MapGoldData.levelNow)
            {
                ViewUpdate();
                HideLevelDetail();

                // Waits 0.3 s before the level-up effect, then 1 s more before piece display
                // returns.
                yield return new WaitForSeconds(0.3f);
                PearlController.Instance.PlayMinersLevelUp();
                yield return new WaitForSeconds(1f);
            }

            PieceFlyIntoActivityCenter.PieceShowEnable(true);
        }
    }

    void ViewUpdate()
    {
        // Font size depends on the next cap, not the current one.
        SetFontSize(MapGoldData.nextMaxGold);

        // A zero cost shows the Free text instead of a price.
        nextLevelCost.text = string.Format(MapGoldData.levelupCost != 0 ? Language.GetText("UI.MapGold.nextLevelCost") : Language.GetText("UI.MapGold.Free"), Utils.FormatNum(MapGoldData.levelupCost));
        maxGold.text = string.Format(Language.GetText("UI.MapGold.maxGold"), Utils.FormatNum(MapGoldData.maxGold));
        outputOneday.text = string.Format(Language.GetText("UI.MapGold.outputOneday"), Utils.FormatNum((int)MapGoldData.output));
        curLevel.text = MapGoldData.levelNow.ToString();
        // This label shows the next level number, levelNow+1.
        maxLevel.text = (MapGoldData.levelNow + 1).ToString();

        // Reuses the already formatted maxGold and outputOneday texts, so those two must be set
        // above first.
        curMaxGold.text = Language.GetText("UI.MapGold.maxGoldDesc") + maxGold.text;
        nextMaxGold.text = string.Format(Language.GetText("UI.MapGold.maxGold"), Utils.FormatNum(MapGoldData.nextMaxGold));
        curOutput.text = Language.GetText("UI.MapGold.outputDesc") + outputOneday.text;
        nextOutput.text = string.Format(Language.GetText("UI.MapGold.outputOneday"), Utils.FormatNum((int)(MapGoldData.output + MapGoldData.outputAdd)));

        // The cap row is shown only when the next level raises maxGold.
        maxGoldContainer.SetActive(MapGoldData.maxGold < MapGoldData.nextMaxGold);
    }

    public void Claim()
    {
        // While the no-earning state is on, a tip is shown instead of claiming.
        if (UINoEarningEntrance.isNoEarning)
        {
            UINoEarningEntrance.ShowTip();
        }
        else if (!onRequestClaim)
        {
            CoroutineProxy.Start(OnClaim());
        }
    }

    IEnumerator OnClaim()
    {
        // The flag makes ClaimBtnEnable false, so the button greys out during the request.
        onRequestClaim = true;
        yield return MapGoldData.Claim();
        onRequestClaim = false;
    }

    /// <summary>
    /// Over 1 s, animates the bar to 0.1 and curMoney down to remain. onClaim blocks overlapping
    /// runs and silences the digging sound until the tween completes.
    /// </summary>
    public void ClaimAni(long remain)
    {
        if (onClaim)
        {
            return;
        }
        // Expects the claim button's second child to carry a ParticleSystem.
        claim.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
        EventCenter.Invoke("GoldClaim", CoinPos);
        onClaim = true;
        Vector2 remainLengthSize = _scheduleLength.sizeDelta;
        remainLengthSize.x = 0.1f;
        _scheduleLength.DOSizeDelta(remainLengthSize, 1f).SetEase(Ease.Linear);
        DOTween.To(() => MapGoldData.curMoney, x => MapGoldData.curMoney = x, remain, 1f).OnComplete(delegate
        {
            onClaim = false;
        });
    }

    void GoldTextChange()
    {
        // Checks every 40th frame and updates only when the gold value has changed.
        if (Time.frameCount % 40 != 0 || uiMapGold == null || mNumber == uiMapGold.CurGold)
            return;

        mNumber = uiMapGold.CurGold;
        if (!onClaim)
        {
            AudioPlayer.Play("Digging.mp3");
        }

        // Truncated before formatting so no decimals appear.
        uiMapGold.GoldCanClaim.text = Math.Truncate(mNumber).ToString("c0");
    }

    public void backToisland()
    {
        StartCoroutine(PearlController.Instance.BackToIslandInCoroutine());
    }

    public static bool opened
    {
        get
        {
            // Always reports the screen as opened.
            return true;
        }
    }

    /// <summary>
    /// Static, so it is shared by Initialize and OnDestroy across instances.
    /// </summary>
    static List<GameAssetRequest> s_requestList = new List<GameAssetRequest>();

    void OnDestroy()
    {
        // Unloading and clearing lets a later Initialize add its request at index 0 again.
        foreach (var request in s_requestList)
        {
            request.Unload();
        }
        s_requestList.Clear();
    }

    public static void SetLevelBtnText(bool isGuiding)
    {
        if (uiMapGold != null)
        {
            // Both button labels get the same text, buy while guiding and level up otherwise.
            uiMapGold.btnLevelUpText2.text = uiMapGold.btnLevelUpText1.text = isGuiding ? Language.GetText("UI.MapGold.buy") : Language.GetText("UI.MapGold.levelup");
        }
    }

    void SetFontSize(long money)
    {
        // Caps under 400000 use size 27 for the four detail texts; larger caps use 22 so long
        // numbers fit.
        if (money < 400000)
        {
            curOutput.fontSize = 27;
            nextOutput.fontSize = 27;
            curMaxGold.fontSize = 27;
            nextMaxGold.fontSize = 27;
        }
        else
        {
            curOutput.fontSize = 22;
            nextOutput.fontSize = 22;
            curMaxGold.fontSize = 22;
            nextMaxGold.fontSize = 22;
        }
    }
}
