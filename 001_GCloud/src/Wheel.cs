/*
 * Runs the main spinning wheel as a single scene-wide MonoBehaviour. It subscribes to EventCenter
 * game, camera, island and cash-king events, posts each spin to the server, and turns the JSON
 * reply into a 1-based reward index plus the data for the prize animation. A spin goes PlayWheel →
 * PlayRequest → DisposeRequestData, where ParseData and AnalyseType fill rewardIndex, attackData,
 * islandDatas and mEnergy. RotateFinished and _PrizeAni read those fields afterwards. Super-wheel
 * mode holds while Global.wheelData.superWheelData.wheelType is non-empty; during it, wheelRotate
 * points at the super-wheel prefab's rotator and the normal one waits in mWheelRotate. Initialize
 * must prepare the super wheel before the guide and UpdateWheel steps.
 */
using System;
using System.Collections;
using DG.Tweening;
using LitJson;
using UnityEngine;

public class Wheel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; Initialize reads it to decide whether the wheel prefab still has to be
    /// instantiated.
    /// </summary>
    static Wheel mInstance;
    /// <summary>
    /// Set true by PlayWheel; in the shown code it goes back to false only in RotateFinished's
    /// no-reward branch.
    /// </summary>
    public static bool playing = false;

    public WheelRotate wheelRotate;
    /// <summary>
    /// Holds the normal wheel's rotator while wheelRotate points at the super wheel's. The Show and
    /// HideFinish branches copy it back. ResetWheelRotateAngle_OnChangeWheel rotates this one
    /// whenever it is non-null.
    /// </summary>
    WheelRotate mWheelRotate;
    public WheelEffect wheelEffect;
    public WheelBetEffect wheelBetEffect;
    public WheelButton wheelButton;
    public WheelCanvas wheelCanvas;
    public WheelGuideAnimator guideAnimator;
    public Transform buttonContainer;
    public Transform buttonBase;
    public Transform cashKingPanel;
    public Transform rotate;
    public Transform superWheelBody;
    public Transform wheelBody;

    /// <summary>
    /// Written only in ParseData's shield case as new server energy minus current energy; for
    /// example, tili 40 against a current 45 gives -5.
    /// </summary>
    [HideInInspector]
    public int energyDiff = 0;

    [SerializeField] RaycastHelper _superwheelRaycastHelper;
    public GameObject staticDecoration;
    public GameObject rotatebodyCanvas;
    public GameObject decoration;
    public MeshRenderer Ring;
    /// <summary>
    /// Kept by LoadButtonTexture even while the super wheel is up, when the texture is not applied.
    /// </summary>
    Texture mButtonTexture;

    /// <summary>
    /// Shared across instances; InitializeSuperWheel skips loading while it is non-null, and
    /// Unload_superWheelAsset releases it and clears it.
    /// </summary>
    static GameAssetRequest asset_SuperWheel;
    static GameAssetRequest asset_SuperWheelBtn;

    /// <summary>
    /// Instance of the super-wheel prefab parented under superWheelBody; its SuperWheelEffect
    /// supplies the rotator swapped in by the Hide branches.
    /// </summary>
    GameObject superWheelObj;

    /// <summary>
    /// Reply data of the last "fire" reward, forwarded to the prize animation.
    /// </summary>
    JsonData attackData = null;
    /// <summary>
    /// Three steal targets, filled in place by ParseData from data["stealTarget"][0..2].
    /// </summary>
    IslandData[] islandDatas = null;
    /// <summary>
    /// 1-based index into wheelData.items when positive; -1 means no reward or a failed request,
    /// and -4 marks server code -11.
    /// </summary>
    int rewardIndex = -1;
    /// <summary>
    /// Energy reward of the last "tili" spin, sent to the effect as "energy".
    /// </summary>
    int mEnergy;
    /// <summary>
    /// Set when the cash king changed without the animation being allowed yet; the next switch to
    /// CameraStatus.Play plays it.
    /// </summary>
    bool needUpdateCashKing = false;
    /// <summary>
    /// Slots 0, 1 and 2 hold the tili, money and attack configs that Download_SuperWheelConfig
    /// fetches.
    /// </summary>
    static LitJson.JsonData[] superWheelConfigData = new LitJson.JsonData[3];

    public static Wheel Instance { get { return mInstance; } }
    /// <summary>
    /// Super-wheel mode is defined only by a non-empty wheelType, so clearing that string ends the
    /// mode for every reader.
    /// </summary>
    public static bool OnSuperWheel { get { return Global.wheelData.superWheelData.wheelType != string.Empty; } }

    /// <summary>
    /// Starting as active makes a first "WheelActive" true event a no-op instead of moving the
    /// wheel.
    /// </summary>
    public Wheel()
    {
        mWheelActive = true;
    }

    /// <summary>
    /// True only while the super wheel's rotator is in use and the camera is in play mode.
    /// </summary>
    public bool needHideUIForSuperWheel { get { return wheelRotate.isSuperWheel && Global.camera.status == CameraStatus.Play; } }

    /// <summary>
    /// Reads and writes go straight to the global, so assigning here replaces Global.wheelData for
    /// all code.
    /// </summary>
    WheelData wheelData
    {
        get { return Global.wheelData; }
        set { Global.wheelData = value; }
    }

    /// <summary>
    /// Registers the instance, loads config and positions, and hooks the super-wheel tap; it must
    /// run before Initialize touches mInstance.
    /// </summary>
    void Awake()
    {
        mInstance = this.gameObject.GetComponent<Wheel>();

        // All three slots are parsed into the same wheelData.config, in order tili, money, attack.
        for (int i = 0; i < superWheelConfigData.Length; i++)
        {
            Parse_SuperWheelConfig(superWheelConfigData[i]);
        }

        // Exactly three entries, matching the three-target loop in ParseData's steal case.
        islandDatas = new IslandData[3];
        for (int i = 0; i < 3; i++)
        {
            islandDatas[i] = new IslandData();
        }

        // The show position is wherever the container sits in the scene, and the hide position is
        // 5 units lower; a container at y = 2 hides at y = -3.
        buttonHidePosition = buttonShowPosition = buttonContainer.localPosition;
        buttonHidePosition.y -= 5f;

        // A tap on the super-wheel helper calls ShowSuperWheel, which only acts when super-wheel
        // energy is full.
        _superwheelRaycastHelper.AddEvent(ShowSuperWheel);
    }

    /// <summary>
    /// Each of the ten subscriptions has a matching removal in OnDisable, so a disabled wheel
    /// receives none of these events.
    /// </summary>
    void OnEnable()
    {
        EventCenter.AddListener("GameStart", OnGameStart);
        EventCenter.AddListener("CameraStatus", OnCameraChange);
        EventCenter.AddListener("NewIsland", OnNewIsland);
        EventCenter.AddListener("NewIslandEnergy", OnNewIslandEnergy);
        EventCenter.AddListener("CashKingChange", OnCashKingChange);
        EventCenter.AddListener("WheelActive", OnWheelActive);
        EventCenter.AddListener("WheelButtonAnimation", OnButtonAnimation);
        EventCenter.AddListener("WheelGuideAnimation", OnWheelGuideAnimation);
        EventCenter.AddListener("SuperWheelAniStatusChange", Visible_NormalWheel);
        EventCenter.AddListener("WheelAniStatusChangeForSuperWheel", OnWheelAni_ForSuperWheel);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("GameStart", OnGameStart);
        EventCenter.RemoveListener("NewIsland", OnNewIsland);
        EventCenter.RemoveListener("NewIslandEnergy", OnNewIslandEnergy);
        EventCenter.RemoveListener("CameraStatus", OnCameraChange);
        EventCenter.RemoveListener("CashKingChange", OnCashKingChange);
        EventCenter.RemoveListener("WheelActive", OnWheelActive);
        EventCenter.RemoveListener("WheelButtonAnimation", OnButtonAnimation);
        EventCenter.RemoveListener("WheelGuideAnimation", OnWheelGuideAnimation);
        EventCenter.RemoveListener("SuperWheelAniStatusChange", Visible_NormalWheel);
        EventCenter.RemoveListener("WheelAniStatusChangeForSuperWheel", OnWheelAni_ForSuperWheel);
    }

/// <summary>
/// Fetches the three super-wheel configs one after another through CacheFile. The path is
/// Global.CdnUrl + "config/" + the config name from userData, and the cache key is the same config
/// name. Awake parses whatever this has already stored in superWheelConfigData.
/// </summary>
public static System.Collections.IEnumerator Download_SuperWheelConfig()
    {
        var fileName = "superWheel_tiliConfig.json";
        var dataPath = string.Format("{0}config/{1}", Global.CdnUrl, Global.userData.magicTiliConfig);
        var getConfig = new CacheFile();
        yield return getConfig.Request(fileName, Global.userData.magicTiliConfig, dataPath);
        // Reading Data is wrapped so that a failure is only logged, the slot keeps its previous
        // value, and the next download still runs.
        try
        {
            superWheelConfigData[0] = getConfig.Data;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
        }

        getConfig = new CacheFile();
        dataPath = string.Format("{0}config/{1}", Global.CdnUrl, Global.userData.magicMoneyConfig);
        yield return getConfig.Request("superWheel_moneyConfig.json", Global.userData.magicMoneyConfig, dataPath);
        try
        {
            superWheelConfigData[1] = getConfig.Data;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
        }

        getConfig = new CacheFile();
        dataPath = string.Format("{0}config/{1}", Global.CdnUrl, Global.userData.magicAttackConfig);
        yield return getConfig.Request("superWheel_attackConfig.json", Global.userData.magicAttackConfig, dataPath);
        try
        {
            superWheelConfigData[2] = getConfig.Data;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
        }
    }

    void Parse_SuperWheelConfig(JsonData configJson)
    {
        wheelData.config.Parse(configJson);
    }

    /// <summary>
    /// The argument is a bool. False defers the update through needUpdateCashKing. True updates
    /// now: the super wheel without animation, the normal wheel with the drop animation and no
    /// delay.
    /// </summary>
    void OnCashKingChange(object args)
    {
        bool hasChangeKing = (bool)args;

        needUpdateCashKing = !hasChangeKing;
        if (!hasChangeKing)
        {
            return;
        }

        if (OnSuperWheel)
        {
            wheelCanvas.UpdateCashKing();
        }
        else
        {
            UpdateCashKing_WithAni(0);
        }
    }

    /// <summary>
    /// Switches the active rotator as the normal wheel's animation reports progress. Hide saves the
    /// normal rotator and points wheelRotate at the super wheel's; Show reverses it.
    /// </summary>
    void OnWheelAni_ForSuperWheel(object status)
    {
        WheelAnimator.WheelAniTypeForSuperWheel type = (WheelAnimator.WheelAniTypeForSuperWheel)((int)status);
        switch (type)
        {
            case WheelAnimator.WheelAniTypeForSuperWheel.Show:
                wheelRotate = mWheelRotate;

                Horn.canShow = true;
                break;
            case WheelAnimator.WheelAniTypeForSuperWheel.HideUI:
                ActiveUI_ForSuperWheel(false);
                break;
            case WheelAnimator.WheelAniTypeForSuperWheel.Hide:
                mWheelRotate = wheelRotate;

                wheelRotate = superWheelObj.GetComponent<SuperWheelEffect>().wheelRotate;
                break;
            // The no-animation entry used when the game starts inside the super wheel: it also
            // shows the body at once and starts the button texture load.
            case WheelAnimator.WheelAniTypeForSuperWheel.HideImmediate:
                mWheelRotate = wheelRotate;

                wheelRotate = superWheelObj.GetComponent<SuperWheelEffect>().wheelRotate;

                superWheelBody.gameObject.SetActive(true);

                StartCoroutine(LoadSuperWheelBtnTexture());
                break;
        }
    }

    /// <summary>
    /// Reacts to the super wheel's own animation states. ShowFinish restores the UI and releases
    /// the Global.locked flag. HideFinish leaves super mode entirely.
    /// </summary>
    void Visible_NormalWheel(object status)
    {
        SuperWheelAniController.SuperWheelAniStatus newStatus = (SuperWheelAniController.SuperWheelAniStatus)((int)status);
        switch (newStatus)
        {
            case SuperWheelAniController.SuperWheelAniStatus.Show:
                StartCoroutine(Coroutine_PrepareSuperWheel());
                break;
            case SuperWheelAniController.SuperWheelAniStatus.ShowFinish:
                EventCenter.Invoke("UnionShowGetFoodReward");
                ActiveUI_ForSuperWheel(true);

                Global.locked = false;
                break;
            case SuperWheelAniController.SuperWheelAniStatus.HideFinish:
                // Cleared first so OnSuperWheel is already false for the handlers triggered by the
                // event below.
                wheelData.superWheelData.wheelType = string.Empty;

                wheelRotate = mWheelRotate;
                EventCenter.Invoke("WheelAniStatusChangeForSuperWheel", WheelAnimator.WheelAniTypeForSuperWheel.Show);

                // Must follow the rotator restore, because it destroys superWheelObj, whose
                // rotator wheelRotate pointed at.
                Unload_superWheelAsset();

                superWheelBody.gameObject.SetActive(false);

                UIMainContext.Instance.SetActive(true, UIMainActiveChannel.SuperWheel);
                break;
            case SuperWheelAniController.SuperWheelAniStatus.Hide:
                Horn.canShow = false;
                break;
        }
    }

    /// <summary>
    /// Shows the body, then yields one frame before the coroutine ends.
    /// </summary>
    IEnumerator Coroutine_PrepareSuperWheel()
    {
        superWheelBody.gameObject.SetActive(true);
        yield return null;
    }

    IEnumerator LoadSuperWheelBtnTexture()
    {
        // Uses the same "SuperWheel/Super_<wheelType>" folder as the wheel prefab, so it depends
        // on wheelType still being set.
        asset_SuperWheelBtn = GameAssets.LoadAsync<Texture>("SuperWheel/Super_" + Global.wheelData.superWheelData.wheelType + "/Button");
        yield return asset_SuperWheelBtn;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount stays the same while this loop
    /// walks the children by index.
    /// </summary>
    void Unload_superWheelAsset()
    {
        for (int i = 0; i < superWheelBody.childCount; i++)
        {
            Destroy(superWheelBody.GetChild(i).gameObject);
        }

        if (asset_SuperWheel != null)
        {
            asset_SuperWheel.Unload();
            asset_SuperWheel = null;
        }

        if (asset_SuperWheelBtn != null)
        {
            asset_SuperWheelBtn.Unload();
        }
    }

    /// <summary>
    /// Both decorations are hidden whatever the argument is; the guide animation is then played or
    /// stopped if it still exists.
    /// </summary>
    void OnWheelGuideAnimation(object args)
    {
        bool go = (bool)args;
        decoration.SetActive(false);
        staticDecoration.SetActive(false);

        if (guideAnimator == null)
        {
            return;
        }
        if (go)
        {
            guideAnimator.Play();
        }
        else
        {
            guideAnimator.Stop();
        }
    }

    /// <summary>
    /// Play applies a deferred cash-king change after 0.5 s. Attack, during a guide, brings the
    /// decorations back and removes the guide animator for good.
    /// </summary>
    void OnCameraChange(object s)
    {
        switch ((CameraStatus)s)
        {
            case CameraStatus.Play:
                if (needUpdateCashKing)
                {
                    needUpdateCashKing = false;
                    UpdateCashKing_WithAni(0.5f);
                }
                break;
            case CameraStatus.Attack:
                if (Global.userData.guide != 0 && guideAnimator != null)
                {
                    decoration.SetActive(true);
                    staticDecoration.SetActive(true);
                    // Destroys only the component; the null assignment keeps the later
                    // guideAnimator null checks working.
                    Destroy(guideAnimator);
                    guideAnimator = null;
                }
                break;
        }
    }

    /// <summary>
    /// Builds the effect table for a new-island energy reward from the server message; missing keys
    /// fall back to 0, and missing money falls back to the player's current money.
    /// </summary>
    void OnNewIslandEnergy(object args)
    {
        var msg = (LitJson.JsonData)args;

        var nextReward = JsonUtils.GetJson(msg, "next_reward");

        Hashtable retDic = new Hashtable();
        retDic["stype"] = "tili";
        retDic["newIslandEnergy"] = true;

        retDic["energy"] = JsonUtils.GetInt(msg, "tili", 0);
        retDic["totalMoney"] = JsonUtils.GetLong(msg, "money", Global.userData.Money.Value);

        //  下一个岛的奖励
        retDic["tmpEnergy"] = JsonUtils.GetInt(nextReward, "tili", 0);
        retDic["tmpMoney"] = JsonUtils.GetLong(nextReward, "money", 0);

        retDic["showRate"] = JsonUtils.GetBool(msg, "ismark", false);
        wheelEffect.PlayEffect(retDic);
    }

    /// <summary>
    /// The instance is used right after Instantiate, so this relies on Awake having set mInstance
    /// while the prefab was instantiated.
    /// </summary>
    public static IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            var wheelGO = Instantiate(Global.assets.wheelPrefab) as GameObject;
            wheelGO.name = "Wheel";
        }

        // Entering the game already in super mode loads the super wheel with playAni false, so it
        // appears without the transition.
        if (OnSuperWheel)
        {
            yield return mInstance.InitializeSuperWheel(false);
        }

        //  在初始化Wheel部分方法中需要SuperWheel中的数据，请勿调换initializeSuperWheel和InitializeWheel的顺序

        yield return mInstance.InitializeWheelGuide();

        yield return mInstance.UpdateWheel();
    }

    /// <summary>
    /// Needs the super-wheel state already set, because ResetWheelRotateAngle_OnChangeWheel picks a
    /// rotator from mWheelRotate.
    /// </summary>
    IEnumerator UpdateWheel()
    {
        var islandAsset = AssetBundleManager.GetIslandAsset(Global.islandData.islandId);

        yield return LoadRingTexture();

        ResetWheelRotateAngle_OnChangeWheel();

        wheelCanvas.UpdateCashKing();
        wheelCanvas.SetCashKingNameColor(islandAsset.GetConfig(IslandAssetConfig.WheelColor));
    }

    public IEnumerator LoadRingTexture()
    {
        // The ring texture is chosen by the highest unlocked bet; an unlocked multiple of 5 loads
        // "Bet/5".
        GameAssetRequest asset_ring = GameAssets.LoadAsync<Texture>("Bet/" + BetData.UnlockedMultiple);
        yield return asset_ring;
        Ring.material.mainTexture = asset_ring.asset as Texture;
    }

    /// <summary>
    /// Loads the "Decoration" prefab from the bundle and replaces any existing decoration under
    /// wheelBody. The false flag keeps the prefab's local transform.
    /// </summary>
    IEnumerator LoadDecoration(AssetBundle bundle)
    {
        AssetBundleRequest bundleReq = bundle.LoadAssetAsync("Decoration");
        yield return bundleReq;
        var perfab = bundleReq.asset as GameObject;
        perfab = AssetBundleManager.SimulateLoadAsset<GameObject>(perfab, bundle.name, "Decoration");

        if (decoration != null)
        {
            UnityEngine.Object.Destroy(decoration);
        }

        decoration = Instantiate(perfab) as GameObject;
        decoration.name = "Decoration";
        decoration.transform.SetParent(wheelBody, false);
    }

    /// <summary>
    /// Loads the bundle's "Texture" asset and spreads it over every wheel mesh through
    /// SetWheelTexture.
    /// </summary>
    IEnumerator LoadWheelTexture(AssetBundle bundle)
    {
        AssetBundleRequest bundleReq = bundle.LoadAssetAsync("Texture");
        yield return bundleReq;

        var texture = bundleReq.asset as Texture;
        texture = AssetBundleManager.SimulateLoadAsset<Texture>(texture, bundle.name, "Texture");

        SetWheelTexture(texture);
    }

    IEnumerator LoadButtonTexture(AssetBundle bundle)
    {
        AssetBundleRequest bundleReq = bundle.LoadAssetAsync("Button");
        yield return bundleReq;
        var texture = bundleReq.asset as Texture;
        texture = AssetBundleManager.SimulateLoadAsset<Texture>(texture, bundle.name, "Button");
        // While the super wheel is up the normal button is not re-skinned, but the texture is
        // still kept in mButtonTexture.
        if (!OnSuperWheel)
        {
            SetButtonTexture(texture);
        }
        mButtonTexture = texture;
    }

    //  改变转盘时重置转盘角度
    public void ResetWheelRotateAngle_OnChangeWheel()
    {
        // The angle always comes from the current wheelRotate's GetAngle for ChangedItemIndex. It
        // is applied to the saved normal rotator whenever one has been stored.
        if (mWheelRotate != null)
        {
            mWheelRotate.transform.localEulerAngles = new Vector3(0, 0, wheelRotate.GetAngle(wheelData.ChangedItemIndex));
        }
        else
        {
            wheelRotate.transform.localEulerAngles = new Vector3(0, 0, wheelRotate.GetAngle(wheelData.ChangedItemIndex));
        }
    }

    /// <summary>
    /// Guide values 1 to 4 load the guide animation. Any other value destroys the component, so
    /// every later guideAnimator check sees null.
    /// </summary>
    IEnumerator InitializeWheelGuide()
    {
        //  超级转盘不会有引导所以分开加载
        if (Global.userData.guide != 0 && Global.userData.guide < 5)
        {
            yield return guideAnimator.LoadAssets();
        }
        else
        {
            Destroy(guideAnimator);
            guideAnimator = null;
        }
    }

    /// <summary>
    /// One texture skins the cash-king panel, the rotating body, the static decoration, the bundle
    /// decoration if one exists, and the guide animation.
    /// </summary>
    void SetWheelTexture(Texture texture)
    {
        var m = Utils.GetSharedMaterial(cashKingPanel.GetComponent<MeshRenderer>());
        m.mainTexture = texture;

        m = Utils.GetSharedMaterial(rotate.GetComponent<MeshRenderer>());
        m.mainTexture = texture;

        m = Utils.GetSharedMaterial(staticDecoration.GetComponent<MeshRenderer>());
        m.mainTexture = texture;

        //  非引导阶段是没有bundle的
        if (decoration != null)
        {
            m = Utils.GetSharedMaterial(decoration.GetComponentInChildren<MeshRenderer>());
            m.mainTexture = texture;
        }

        //  如果是引导阶段此时引导动画一定存在
        if (guideAnimator != null)
        {
            guideAnimator.SetTexture(texture);
        }
    }

    void SetButtonTexture(Texture texture)
    {
        var m = Utils.GetSharedMaterial(buttonBase.GetComponent<MeshRenderer>());
        m.mainTexture = texture;
    }

    bool mWheelActive;

    /// <summary>
    /// Writes that match the current state return early; otherwise the wheel moves 200 units on x
    /// and its scale switches between one and zero.
    /// </summary>
    bool active
    {
        get { return mWheelActive; }
        set
        {
            //  active状态一样不做操作
            if (mWheelActive == value)
            {
                return;
            }

            mWheelActive = value;
            var offset = new Vector3(200, 0, 0);
            // Hiding adds 200 and showing subtracts 200, so a hide/show pair cancels out: x = 0
            // becomes 200, then 0 again.
            transform.position += offset * (mWheelActive ? -1 : 1);
            if (mWheelActive)
            {
                // Turning each canvas off and on again runs its disable and enable callbacks once
                // the wheel is back in place.
                rotatebodyCanvas.SetActive(false);
                rotatebodyCanvas.SetActive(true);

                wheelCanvas.gameObject.SetActive(false);
                wheelCanvas.gameObject.SetActive(true);
            }

            transform.localScale = mWheelActive ? Vector3.one : Vector3.zero;
        }
    }

    void OnWheelActive(object args)
    {
        active = (bool)args;
    }

    Vector3 buttonShowPosition;

    Vector3 buttonHidePosition;

    /// <summary>
    /// Flipped on every failed request, so the bad-network notice appears only on every second
    /// failure: the first sets it true silently, the second shows the notice and resets it.
    /// </summary>
    bool isShowNoInternet = false;

    void OnButtonAnimation(object args)
    {
        bool show = (bool)args;
        // Kills any running tween first so a show and a hide never move the container at once;
        // showing takes 0.6 s and hiding 0.3 s.
        buttonContainer.DOKill();
        if (show)
        {
            buttonContainer.DOLocalMove(buttonShowPosition, 0.6f);
        }
        else
        {
            buttonContainer.DOLocalMove(buttonHidePosition, 0.3f);
        }
    }

    /// <summary>
    /// Moving to a new island while in super mode ends it through the same HideFinish path as a
    /// finished super wheel.
    /// </summary>
    void OnNewIsland(object arg)
    {
        if (OnSuperWheel)
        {
            EventCenter.Invoke("SuperWheelAniStatusChange", SuperWheelAniController.SuperWheelAniStatus.HideFinish);
        }
    }

    void OnGameStart(object arg)
    {
        wheelCanvas.UpdateCashKing();
        wheelEffect.SetValueText();
        // Starts the super-wheel guide only when superWheelData reports NeedGuide.
        if (wheelData.superWheelData.NeedGuide)
        {
            SuperWheelGuide.StartGuide();
        }

        EventCenter.Invoke("RefreshWheelPower");
    }

    /// <summary>
    /// Builds a name/money/head table and sends "updateData" to this object and its children, with
    /// no receiver required. A non-zero cur_pic such as 7 gives "head/7"; zero uses fbpic.
    /// </summary>
    public void UpdateCashKing(object obj = null)
    {
        Hashtable data = new Hashtable();
        data["name"] = wheelData.cashKing.name;
        data["money"] = Utils.FormatNum(wheelData.cashKing.money);
        if (wheelData.cashKing.cur_pic != 0)
        {
            data["head"] = "head/" + wheelData.cashKing.cur_pic;
        }
        else
        {
            data["head"] = wheelData.cashKing.fbpic;
        }

        BroadcastMessage("updateData", data, SendMessageOptions.DontRequireReceiver);
    }

	/// <summary>
	/// Drops the crown canvas 145 units and the 3D cash-king panel 0.14 units, with the same delay
	/// and duration. While both are down the text is swapped and the effect plays; then both rise
	/// back.
	/// </summary>
	void UpdateCashKing_WithAni(float delay)
    {
        {
            Transform crownTCanvas = transform.FindChild("WheelBody/WheelContainer/Canvas/Container/CashKing");
            Vector3 position = crownTCanvas.localPosition;
            position.y -= 145;
            crownTCanvas.DOLocalMove(position, 0.6f).SetDelay(delay).SetEase(Ease.InOutExpo).OnComplete(() =>
            {
                wheelCanvas.UpdateCashKing();

                // position is the lambda's captured copy, so adding 145 back returns the canvas
                // exactly to where it started.
                position.y += 145;

                StartCoroutine(PlayUpdateCashKingAniEffect());

                crownTCanvas.DOLocalMove(position, 0.8f).SetEase(Ease.OutCubic);
            });
        }

        {
            Transform crownT = cashKingPanel;
            Vector3 crownPosition = crownT.localPosition;
            crownPosition.y -= 0.14f;

            crownT.DOLocalMove(crownPosition, 0.6f).SetDelay(delay).SetEase(Ease.InOutExpo).OnComplete(() =>
            {
                crownPosition.y += 0.14f;

                crownT.DOLocalMove(crownPosition, 0.8f).SetEase(Ease.OutCubic);
            });
        }
    }

    /// <summary>
    /// Plays the bar-change sound and shows the change effect for 2 seconds.
    /// </summary>
    IEnumerator PlayUpdateCashKingAniEffect()
    {
        AudioPlayer.Play("CashKingBarChange.mp3");

        var crownTCanvasBg = transform.FindChild("Effect/CashkingChange").gameObject;
        crownTCanvasBg.SetActive(true);

        yield return new WaitForSeconds(2);

        crownTCanvasBg.SetActive(false);
    }

    public float mBackgroundLoud_Superwheel;
    /// <summary>
    /// The setter passes the value straight to the music volume and does not write
    /// mBackgroundLoud_Superwheel, which is all the getter returns.
    /// </summary>
    public float backgroundLoud_Superwheel
    {
        get { return mBackgroundLoud_Superwheel; }
        set
        {
            AudioPlayer.Instance.ChangeMusicVolume(value);
        }
    }

    /// <summary>
    /// The spin starts before the server answers. The reply reaches the rotation later through
    /// HttpRequestBack in DisposeRequestData.
    /// </summary>
    public void PlayWheel()
    {
        playing = true;

        wheelRotate.Play();

        GuideMgr.Instance.InvokeEvent(GuideEvent.WheelRotating, true);

        EventCenter.Invoke("ClickWheelButton");

        StartCoroutine(PlayRequest());
    }

    public void EnergyNotEnough()
    {
        BroadcastMessage("NotEnoughtEffect");
    }

    /// <summary>
    /// Positive rewardIndex values are 1-based, so 3 reads items[2]. The normal wheel posts a chat
    /// message for fire, steal and the biggest gold item. A smallest-gold win outside the guide
    /// goes through the share flow, with MinLoweGoldCallBack as its callback; everything else plays
    /// _PrizeAni.
    /// </summary>
    void RotateFinished()
    {
        GuideMgr.Instance.InvokeEvent(GuideEvent.WheelRotating, false);
        if (rewardIndex > 0)
        {
            var item = wheelData.items[rewardIndex - 1];
            if (!OnSuperWheel)
            {
                switch (item.type)
                {
                    case "fire": MonoSingleton<RoomChatMgr>.Instance.SendSystemMessage(GlobalChatMsg.MatchMsgType.rollAttack); break; //铁锤 攻打
                    case "steal": MonoSingleton<RoomChatMgr>.Instance.SendSystemMessage(GlobalChatMsg.MatchMsgType.rollSteal); break; //猪刀 窃取
                    case "money":
                        bool isMaxGoldItem = item.value == wheelData.GetMaxGoldItem().value;

                        if (isMaxGoldItem) 
                        { 
                            MonoSingleton<RoomChatMgr>.Instance.SendSystemMessage(GlobalChatMsg.MatchMsgType.maxMoney); 
                        } 
                        break;
                }
            }

            var isMinGoldItem = item.value == wheelData.GetMinGoldItem().value;
            if (isMinGoldItem && Global.userData.guide == 0 && !OnSuperWheel)
            {
                FriendsController.GetInstance().MiniGoldShare(wheelData.items[rewardIndex - 1].value, MinLoweGoldCallBack);
            }
            else
            {
                _PrizeAni();
            }
        }
        else
        {
            playing = false;
        }

        EventCenter.Invoke("RefreshWheelPower");

        if (OnSuperWheel)
        {
            // -4 is set in DisposeRequestData when the server returns -11, and it closes the super
            // wheel the same way running out of spins does.
            if (wheelData.superWheelData.remainSpinCount <= 0 || rewardIndex == -4)
            {
                EventCenter.Invoke("SuperWheelAniStatusChange", SuperWheelAniController.SuperWheelAniStatus.Hide);
            }
        }
    }


    /// <summary>
    /// Builds the table for the prize effect. The super wheel uses a fixed typeId of 10 and takes
    /// type and value from superWheelData and the parsed config. Steal, fire and tili rewards add
    /// their extra payload, and bets above 1 go to wheelBetEffect.
    /// </summary>
    void _PrizeAni()
    {
        var retD = new Hashtable();

        string type;
        long value;
        int id;
        if (OnSuperWheel)
        {
            id = 10;
            type = wheelData.superWheelData.rewardType;
            value = wheelData.config.GetItemFromIndex(rewardIndex - 1).value;
        }
        else
        {
            id = wheelData.items[rewardIndex - 1].id;
            type = wheelData.items[rewardIndex - 1].type;
            value = wheelData.items[rewardIndex - 1].value;
        }

        retD["rewardIndex"] = rewardIndex;
        retD["stype"] = type;
        retD["energy"] = mEnergy;
        retD["typeId"] = id;
        retD["value"] = value;

        if (type == "steal")
        {
            retD["islandDatas"] = islandDatas;
        }
        else if (type == "fire")
        {
            retD["attackData"] = attackData;
        }
        else if (type == "tili")
        {
            retD["tmpEnergy"] = (int)value;
        }


        if (BetData.Multiple > 1)
        {
            Debug.Log("Bet reward multiple: " + BetData.Multiple);
            wheelBetEffect.PlayEffect(retD);
        }
        else
        {
            wheelEffect.PlayEffect(retD);
        }
    }

    /// <summary>
    /// CoroutineProxy runs the energy check outside this behaviour.
    /// </summary>
    void PrizeAniFinished()
    {
        CoroutineProxy.Start(ShortCutManager.CheckEnergy());
    }

    /// <summary>
    /// The endpoint depends on the mode at request time, and the form carries only the current bet
    /// multiple.
    /// </summary>
    IEnumerator PlayRequest()
    {
        var path = OnSuperWheel ? "magicWheel/play/" : "zhuanpan/play/";

        var form = new WWWForm();
        form.AddField("multiple", BetData.Multiple);

        HTTPOperation request = HTTP.Submit(path, form);
        yield return request;

        JsonData json = request.GetJsonData();

        yield return DisposeRequestData(json);
    }

    /// <summary>
    /// Code 0 parses the reply and records the spin. Any other code sets rewardIndex to -1, or -4
    /// for -11. The result then reaches the rotation and the pet guide.
    /// </summary>
    public IEnumerator DisposeRequestData(JsonData json)
    {
        bool special = false;

        int callback = JsonUtils.GetRequestRet(json);

        if (callback == 0)
        {
            ParseData(json, ref special);
            PlayRequestSuccessCallBack();
            DailyTaskModule.RecordMainMission("consumeEnergy", BetData.Multiple, "zhuanpan");
        }
        else
        {
            rewardIndex = -1;
            rewardIndex = callback == -11 ? -4 : rewardIndex;
        }

        if (callback == -10002)
        {
            UINoEarningEntrance.ShowTip();
        }

        wheelRotate.HttpRequestBack(rewardIndex, special);

        PetGuide.NotifyWheelPlay(callback, rewardIndex <= 0 ? string.Empty : wheelData.items[rewardIndex - 1].type);

        // No-reward outcomes return energy. A success that parsed to no reward calls EnergyRecover
        // with the default 0. A failure other than -10002 passes the server's tili to
        // RequestFailed. -10002 returns nothing and only shows its tip.
        if (rewardIndex == -1 || rewardIndex == -4)
        {
            if (callback == 0)
            {
                yield return EnergyRecover();
            }
            else if (callback != -10002)
            {
                var energy = JsonUtils.GetInt(json, "tili", 0);
                yield return RequestFailed(energy);
            }
        }
    }

    /// <summary>
    /// Task records and the needTili decrease happen only when guide is 0 or less. Outside the
    /// super wheel, each normal spin adds the bet multiple to super-wheel energy if that activity
    /// is open.
    /// </summary>
    void PlayRequestSuccessCallBack()
    {
        if (Global.userData.guide <= 0)
        {
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "cosumeEnergy", "record", BetData.Multiple));
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "zhuanPanPlay", "record", BetData.Multiple));

            //  下注消耗为1时，不记录下注转动
            if (BetData.Multiple > 1)
            {
                DailyTaskModule.RecordMainMission("useBetPlay", 1, BetData.Multiple.ToString());
                if (BetData.Multiple == BetData.UnlockedMultiple)
                {
                    EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "useBetPlay"));
                }
            }

            OnlineData.needTili -= BetData.Multiple;
            EventCenter.Invoke("SpinTheWheel");
        }

        if (OnSuperWheel)
        {
            DailyTaskModule.RecordMainMission("playMagicWheel", 1, string.Empty);
        }
        else
        {
            if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("superWheel", false))
            {
                SetSuperWheelEnergy(wheelData.superWheelData.currentEnergy + BetData.Multiple);
            }

            SuperWheelGuide.GuideClick();
        }

        EventCenter.Invoke("UnionShowGetFoodReward");
    }

    /// <summary>
    /// Caps at maxEnergy: 98 plus a bet of 5 with a maximum of 100 stores 100, which lets
    /// ShowSuperWheel's equality test match.
    /// </summary>
    void SetSuperWheelEnergy(int currentEnergy)
    {
        wheelData.superWheelData.currentEnergy = Mathf.Min(currentEnergy, wheelData.superWheelData.maxEnergy);
    }

    /// <summary>
    /// AnalyseType sets rewardIndex and returns the reward type, and the switch stores the per-type
    /// data. A missing "time" keeps the old nextEnergyTime, and "fire", "steal", "shield" and
    /// "tili" set special for the rotation.
    /// </summary>
    void ParseData(JsonData json, ref bool special)
    {
        JsonData data = JsonUtils.GetJson(json, "data");

        wheelData.nextEnergyTime = JsonUtils.GetInt(data, "time", wheelData.nextEnergyTime);

        var stype = AnalyseType(data);

        var energy = JsonUtils.GetInt(data, "tili", 0);
        switch (stype)
        {
            case "fire":
                AttackController.Instance.Initialize(data, BetData.Multiple, BetData.Multiple);
                attackData = data;
                special = true;
                break;
            case "steal":
                EventCenter.Invoke("StealInitialize");

                // Expects exactly three entries in stealTarget, filled into the slots made in
                // Awake.
                for (int i = 0; i < 3; i++)
                {
                    islandDatas[i].Parse(data["stealTarget"][i]);
                }
                special = true;
                break;
            case "money":
            case "starMutiple":
                Global.userData.Money.realValue = JsonUtils.GetLong(data, "money", 0);
                break;
            case "shield":
                special = true;

                Global.islandData.preShield = JsonUtils.GetInt(data, "preShield", 0);
                Global.islandData.shield = JsonUtils.GetInt(data, "shield", 0);
                Global.islandData.fullShield = JsonUtils.GetInt(data, "fullShield", 0);

                var newTiLi = JsonUtils.GetInt(data, "tili", 0);
                energyDiff = newTiLi - Global.userData.Energy.ValueInt;

                // Energy is overwritten from the reply only when it carries fullShield.
                if (data.Keys.Contains("fullShield"))
                {
                    Global.userData.Energy.Value = JsonUtils.GetInt(data, "tili", Global.userData.Energy.ValueInt);
                }

                break;
            case "tili":
                special = true;
                mEnergy = energy;
                break;
        }

        if (stype != "tili")
        {
            // The server's tili goes out as "AddEnergy" except for tili rewards. For shields it
            // goes out only if preShield is not 3 and preShield plus the bet is at most 3:
            // preShield 1 with a bet of 2 sends, with a bet of 3 it does not.
            if (stype != "shield" || (Global.islandData.preShield != 3 && Global.islandData.preShield + BetData.Multiple <= 3))
            {
                EventCenter.Invoke("AddEnergy", Utils.Hash("energy", energy));
            }
        }
        EnergyChangeEvnt(energy);
    }

    /// <summary>
    /// A failed share falls back to the ordinary prize animation. On success, money is set to the
    /// returned total and the min-gold effect plays with the share multiple.
    /// </summary>
    void MinLoweGoldCallBack(bool isSucc, int multiple, long totalMoney)
    {
        if (!isSucc)
        {
            _PrizeAni();
        }
        else
        {
            Global.userData.Money.realValue = totalMoney;
            StartCoroutine(wheelEffect.MinGoldPrize(multiple, wheelData.items[rewardIndex - 1].value));
        }
    }

    /// <summary>
    /// Reads rewardId, default 0, into rewardIndex. Super mode parses superWheelData and takes
    /// rewardType without checking the index. The normal wheel rejects ids below 1, sets -1 and
    /// returns an empty type, which matches no case in ParseData.
    /// </summary>
    private string AnalyseType(JsonData retD)
    {
        this.rewardIndex = JsonUtils.GetInt(retD, "rewardId", 0);
        string type;
        if (OnSuperWheel)
        {
            wheelData.superWheelData.Parse(retD);

            type = JsonUtils.GetString(retD, "rewardType", string.Empty);
        }
        else
        {
            if (this.rewardIndex < 1)
            {
                Debug.LogError("Error rewardIndex:" + this.rewardIndex);
                this.rewardIndex = -1;
                return string.Empty;
            }
            type = wheelData.items[this.rewardIndex - 1].type;
        }

        return type;
    }

    public void ShowSuperWheel()
    {
        // Acts only when energy exactly equals the maximum, which SetSuperWheelEnergy's cap makes
        // reachable.
        if (wheelData.superWheelData.currentEnergy == wheelData.superWheelData.maxEnergy)
        {
            StartCoroutine(RequestSuperWheelTrigger());
        }
    }

    public IEnumerator RequestSuperWheelTrigger()
    {
        // Global.locked is set for the whole trigger request; InitSuperWheel is handed to
        // RequestTrigger as its callback.
        Global.locked = true;
        yield return wheelData.superWheelData.RequestTrigger(InitSuperWheel);
        Global.locked = false;
    }

    public void InitSuperWheel()
    {
        EventCenter.Invoke("RefreshWheelPower");
        AudioPlayer.Play("Superwheel_on_normalwheelRotateFinish.mp3");
        StartCoroutine(InitializeSuperWheel(true));
    }

    /// <summary>
    /// Locks while the prefab loads, reusing an already loaded asset. If the load yields nothing,
    /// no super wheel is built and no event fires. playAni picks the animated Hide or the instant
    /// HideImmediate plus Loop.
    /// </summary>
    IEnumerator InitializeSuperWheel(bool playAni)
    {
        Global.locked = true;
        if (asset_SuperWheel == null)
        {
            asset_SuperWheel = GameAssets.LoadAsync<GameObject>("SuperWheel/Super_" + Global.wheelData.superWheelData.wheelType + "/Wheel");
            yield return asset_SuperWheel;
        }
        Global.locked = false;
        if (asset_SuperWheel != null && asset_SuperWheel.asset != null)
        {
            superWheelObj = Instantiate(asset_SuperWheel.asset as GameObject) as GameObject;
            superWheelObj.transform.SetParent(superWheelBody, false);

            if (playAni)
            {
                EventCenter.Invoke("WheelAniStatusChangeForSuperWheel", WheelAnimator.WheelAniTypeForSuperWheel.Hide);
            }
            else
            {
                EventCenter.Invoke("WheelAniStatusChangeForSuperWheel", WheelAnimator.WheelAniTypeForSuperWheel.HideImmediate);
                EventCenter.Invoke("SuperWheelAniStatusChange", SuperWheelAniController.SuperWheelAniStatus.Loop);
            }
        }

    }

    /// <summary>
    /// Shows or hides the main UI on the SuperWheel channel, together with the horn and the
    /// activity center.
    /// </summary>
    void ActiveUI_ForSuperWheel(bool active)
    {
        UIMainContext.Instance.SetActive(active, UIMainActiveChannel.SuperWheel);

        if (active)
        {
            Horn.canShow = true;

            ActivityCenter.mInstance.Show();
        }
        else
        {
            Horn.canShow = false;

            ActivityCenter.mInstance.Hide();
        }
    }

    /// <summary>
    /// A tili of 0 outside the guide runs both blocks, so "UpdateNoticeNum" fires twice; values
    /// from 1 to 10 outside the guide trigger only the low-energy path.
    /// </summary>
    void EnergyChangeEvnt(int tili)
    {
        if (tili == 0)
        {
            EventCenter.Invoke("NoEnergy");
            EventCenter.Invoke("UpdateNoticeNum");
        }

        if (tili <= 10 && Global.userData.guide == 0)
        {
            FriendsController.GetInstance().IsNoTiliTrigger = true;
            EventCenter.Invoke("UpdateNoticeNum");
            MonoSingleton<RecallMgr>.Instance.OnEnergyLack();
        }
    }

    /// <summary>
    /// Adds a new WheelRewardEffect on each call and plays it for the pet only after both it and
    /// the new-pet UI have initialized.
    /// </summary>
    IEnumerator LoadPetRewardAsset(int petId)
    {
        var effect = gameObject.AddComponent<WheelRewardEffect>();
        yield return effect.Initialize();

        yield return UINewPet.Initialize();

        effect.Play(petId);
    }

    IEnumerator RequestFailed(int energy = 0)
    {
        if (isShowNoInternet)
        {
            NetUtils.BadNetwork();
        }
        isShowNoInternet = !isShowNoInternet;

        yield return EnergyRecover(energy);
    }

    /// <summary>
    /// After a 0.6 s pause, a non-zero energy is sent as is. Zero sends current energy plus the
    /// bet, so 20 with a bet of 3 sends 23, and animates the text. The remaining super-wheel spins
    /// are then broadcast.
    /// </summary>
    IEnumerator EnergyRecover(int energy = 0)
    {
        yield return new WaitForSeconds(0.6f);

        if (energy != 0)
        {
            EventCenter.Invoke("AddEnergy", Utils.Hash("energy", energy));
        }
        else
        {
            EventCenter.Invoke("AddEnergy", Utils.Hash("energy", Global.userData.Energy.ValueInt + BetData.Multiple));
            yield return wheelEffect.EnergyTextAni(BetData.Multiple);
        }

        EventCenter.Invoke("SuperWheelEnergyChange", Global.wheelData.superWheelData.remainSpinCount);
    }
}
