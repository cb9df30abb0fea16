/*
 * Runs a three-island steal round. A "StealInitialize" event loads the shared steal prefab, builds
 * the panels and one money display per island. A "Steal" event carrying three IslandData moves the
 * camera, then loads and shows the islands. An "IslandButtonClick" selection posts the choice to
 * the server and plays the result. The reply fills stealDatas, the remaining and total steal
 * counts, and nextStealInfo, which decide after confirmation whether StealAgain restarts with new
 * islands or Back returns to play and tears everything down. Progress is tracked by status, which
 * coroutines poll, and the shared busy flag makes island decompression and creation run one at a
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class StealController : MonoBehaviour
{
    /// <summary>
    /// The three scene islands, indexed 0 to 2; Awake caches their local positions and every loop
    /// in this class assumes exactly three entries.
    /// </summary>
    [SerializeField]
    public Island[] islands = new Island[3];
    /// <summary>
    /// This panel, cashKingPanel and islandLoading are instantiated by Initialize from the
    /// StealAssets prefabs and destroyed again in Deactivate.
    /// </summary>
    private StealUserPanel stealUserPanel = null;
    public CashKingPanel cashKingPanel { get; private set; }
    private StealIslandLoading islandLoading = null;
    /// <summary>
    /// Created anew by PlayTargetEffects for each non-cash-king result, replacing any previous
    /// instance; destroyed in Deactivate.
    /// </summary>
    private GameObject notCashkingEffect = null;
    private StealAssets assets = null;
    /// <summary>
    /// Non-null once the steal prefab was requested; Initialize only loads when it is null, and
    /// Deactivate unloads and clears it so the next initialization loads again.
    /// </summary>
    private GameAssetRequest request = null;
    /// <summary>
    /// One slot per island, set by CreatIsland when that island's bundle must be loaded; Deactivate
    /// unloads each non-null bundle and clears its slot.
    /// </summary>
    private AssetBundleOperation[] assetBundleOperations = new AssetBundleOperation[3];
    private StealMoney[] stealMoneys = null;
    /// <summary>
    /// One StealData per island from the reply's "stealInfo", indexed like islands; read through
    /// targetIslandIndex by the playback, share and confirm code, and cleared in Deactivate.
    /// </summary>
    private StealData[] stealDatas = null;
    /// <summary>
    /// Home positions are restored by IslandBack; disperse positions are the tween targets of
    /// IslandDisperse, e.g. an island 1 at (0,0,0) moves to (-4,0,-4).
    /// </summary>
    private Vector3[] islandPositions = new Vector3[3];
    private Vector3[] islandDispersePositions = new Vector3[3];
    /// <summary>
    /// -1 means nothing selected; OnSelect only takes the clicked index while it is negative, and
    /// StealAgain and Deactivate reset it.
    /// </summary>
    private int targetIslandIndex = -1;
    /// <summary>
    /// The reply's "siteuid", passed to sharing and to the quiet "Police" and "Steal" messages.
    /// </summary>
    private string targetPlatformUid = string.Empty;
    /// <summary>
    /// Guards RequestSteal so a second call while a submission is in flight does nothing.
    /// </summary>
    private bool requesting = false;
    /// <summary>
    /// Duration in seconds of the DOTween moves in IslandDisperse and IslandBack.
    /// </summary>
    private float islandDisperseTime = 0.75f;
    /// <summary>
    /// Shared lock between the CreatIsland coroutines and SetBusy; each waits while it is true
    /// before taking it.
    /// </summary>
    private bool busy = false;
    private bool isInitialized = false;
    /// <summary>
    /// True while the selected island is index 0; LateUpdate then keeps that island facing the
    /// camera's yaw.
    /// </summary>
    private bool stealingFirstIsland = false;
    /// <summary>
    /// The setter raises "StealStatus" only when the value actually changes, so assigning the
    /// current status again fires no event.
    /// </summary>
    private StealStatus status
    {
        get { return mStatus; }
        set
        {
            if (value != mStatus)
            {
                mStatus = value;
                EventCenter.Invoke("StealStatus", mStatus);
            }
        }
    }
    private StealStatus mStatus = StealStatus.Inactive;
    /// <summary>
    /// Both counts default to 1 and are overwritten by OnInitialize and by the reply's
    /// "remainSteal" and "maxSteal".
    /// </summary>
    private int remainStealTime = 1;
    private int totalStealTime = 1;
    /// <summary>
    /// The reply's "stealTarget"; when non-null and steals remain, StealAgain parses its first
    /// three entries into the next round's islands.
    /// </summary>
    private LitJson.JsonData nextStealInfo = null;
    /// <summary>
    /// Emoji attached to the selected user in the non-cash-king effect; StealAgain and Back destroy
    /// it before anything else.
    /// </summary>
    GameObject _emojiItemGO = null;

    /// <summary>
    /// Publishes this controller and the islands through Global, and caches positions before any
    /// tween moves the islands so IslandBack can restore the scene layout.
    /// </summary>
    private void Awake()
    {
        Global.stealController = this;
        Global.stealIslands = islands;
        stealDatas = new StealData[3];

        for (int i = 0; i < 3; i++) islandPositions[i] = islands[i].transform.localPosition;
        islandDispersePositions[0] = islandPositions[0] + new Vector3(-6f, 0f, 0f);
        islandDispersePositions[1] = islandPositions[1] + new Vector3(-4f, 0f, -4f);
        islandDispersePositions[2] = islandPositions[2] + new Vector3(6f, 0f, 0f);
    }
    private void Start()
    {
        // Starts each island's Hide coroutine with false, the same call Deactivate uses when
        // resetting.
        for (int i = 0; i < 3; i++) StartCoroutine(islands[i].Hide(false));
    }
    private void Update()
    {
        // Recomputed every frame: true in any status other than Inactive.
        for (int i = 0; i < 3; i++) islands[i].hideEffectActive = status != StealStatus.Inactive;
    }
    private void OnEnable()
    {
        // OnDisable removes these same four listeners, so a disabled controller ignores steal
        // events.
        EventCenter.AddListener("StealInitialize", OnInitialize);
        EventCenter.AddListener("Steal", OnSteal);
        EventCenter.AddListener("IslandButtonClick", OnSelect);
        EventCenter.AddListener("StealCopyHead", OnCopyHead);
        
    }
    private void OnDisable()
    {
        EventCenter.RemoveListener("StealInitialize", OnInitialize);
        EventCenter.RemoveListener("Steal", OnSteal);
        EventCenter.RemoveListener("IslandButtonClick", OnSelect);
        EventCenter.RemoveListener("StealCopyHead", OnCopyHead);
    }
    private void LateUpdate()
    {
        // LateUpdate runs after all Update calls, and only the Y angle is copied, so island 0
        // turns with the camera without tilting.
        if (status != StealStatus.Inactive && stealingFirstIsland) islands[0].transform.eulerAngles = new Vector3(0f, Global.camera.transform.eulerAngles.y, 0f);
    }
    private void OnDestroy()
    {
        // Releases the panels, bundles and prefab even if a steal is still in progress.
        Deactivate();
    }

    private void OnInitialize(object stealCount)
    {
        // Without a Hashtable both counts come from BetData.Multiple; with one, each missing key
        // falls back to 1, e.g. only "remainStealCount"=2 gives remain 2 and total 1. Present
        // values must be boxed ints for the casts.
        remainStealTime = BetData.Multiple;
        totalStealTime = BetData.Multiple;

        if (stealCount != null)
        {
            Hashtable result = (Hashtable)stealCount;

            remainStealTime = !result.ContainsKey("remainStealCount") ? 1 : (int)result["remainStealCount"];
            totalStealTime = !result.ContainsKey("totalStealCount") ? 1 : (int)result["totalStealCount"];
        }

        StartCoroutine(Initialize());
        UISkillSelector.CleanUsing();
    }

    /// <summary>
    /// logic Initialization for Steal
    /// </summary>
    /// <returns></returns>
    private IEnumerator Initialize()
    {
        if (request == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Steal/Steal");
            yield return request;
            GameObject origin = Instantiate(request.asset as GameObject);
            assets = origin.GetComponent<StealAssets>();
            origin = Instantiate(assets.cashKingPanel);
            cashKingPanel = origin.GetComponent<CashKingPanel>();
            origin = Instantiate(assets.userPanel);
            stealUserPanel = origin.GetComponent<StealUserPanel>();
            origin = Instantiate(assets.islandLoading);
            islandLoading = origin.GetComponent<StealIslandLoading>();
            // Loading indicators start hidden; CreatIsland shows one only while its island's
            // bundle is loading and status is Ready.
            for (int i = 0; i < 3; i++) islandLoading.loadings[i].gameObject.SetActive(false);
            stealMoneys = new StealMoney[3];
            for (int i = 0; i < 3; i++)
            {
                origin = Instantiate(assets.stealMoney);
                // Parenting with worldPositionStays false keeps the prefab's local offset relative
                // to each island.
                origin.transform.SetParent(islands[i].transform, false);
                stealMoneys[i] = origin.GetComponent<StealMoney>();
            }
            isInitialized = true;
        }
    }

    /// <summary>
    /// 进入偷渔界面
    /// </summary>
    /// <param name="args"></param>
    private void OnSteal(object args)
    {
        // Refuses a steal that is already active or a camera outside Play and Steal; StealAgain
        // sets Inactive with the camera in Steal before re-raising "Steal", which this check
        // accepts.
        if (status != StealStatus.Inactive || (Global.camera.status != CameraStatus.Play && Global.camera.status != CameraStatus.Steal))
        {
            Debug.LogError("Steal at error status. StealStatus:" + status + " CameraStatus:" + Global.camera.status);
            return;
        }
        StartCoroutine(Steal(args));
    }
    public void OnUseOctopus()
    {
        // Selects island 0 directly; OnSelect still ignores it unless status is Ready.
        OnSelect(0);
    }
    /// <summary>
    /// 选中某个岛屿
    /// </summary>
    /// <param name="args"></param>
    private void OnSelect(object args)
    {
        // The first accepted click wins: status becomes Stealing at once so later clicks return
        // here, and targetIslandIndex keeps any earlier value, which RequestSteal then posts.
        if (status != StealStatus.Ready) return;
        int islandIndex = (int)args;
        status = StealStatus.Stealing;
        if (targetIslandIndex < 0) targetIslandIndex = islandIndex;
        StealSelect.Hide();
        cashKingPanel.OnSelect();

        StartCoroutine(RequestSteal());
        UISkillSelector.Hide();
    }
    private void OnConfirm()
    {
        // Acts only once a result was shown. With no steals left or no next target it goes Back,
        // e.g. remainSteal 0 ends the run even when "stealTarget" was sent.
        if (status != StealStatus.Stole) return;
        if (remainStealTime <= 0 || nextStealInfo == null)
        {
            status = StealStatus.Backing;
            StartCoroutine(Back());
            return;
        }
        StartCoroutine(StealAgain());
    }

    /// <summary>
    /// 再偷渔
    /// </summary>
    /// <returns></returns>
    private IEnumerator StealAgain()
    {
        // Parses the next round from nextStealInfo first, then pulls dispersed islands home;
        // IslandBack still skips the old target, which never moved.
        yield return EmojiHelper.DestroyItem(_emojiItemGO);
        {
            UIMainContext.Instance.SetActive(false, UIMainActiveChannel.Steal);
            StealSelect.Hide();
            IslandData[] islandDatas = new IslandData[3];
            for (int i = 0; i < 3; i++)
            {
                islandDatas[i] = new IslandData();
                islandDatas[i].Parse(nextStealInfo[i]);

            }

            IslandBack();
            StealSelect.Hide();
            UISkillSelector.CleanUsing();
            UISkillSelector.Hide();
            stealUserPanel.selectedUser.Hide();

            // Must run before targetIslandIndex is reset below, because it reads the old target's
            // data.
            if (CashKingEffect.instance != null && stealDatas[targetIslandIndex].cashKing)
            {
                CashKingEffect.instance.Hide();
            }
            targetIslandIndex = -1;
            // After the camera returns to Steal, all islands hide, then status goes to Inactive so
            // the re-raised "Steal" passes OnSteal's check.
            yield return Global.camera.Play(CameraStatus.Steal);
            stealingFirstIsland = false;
            for (int i = 0; i < islands.Length; i++)
            {
                // Only the last island's hide is awaited; islands 0 and 1 hide alongside it.
                if (i == 2)
                    yield return islands[i].Hide(true);
                else
                    StartCoroutine(islands[i].Hide(true));
                stealMoneys[i].gameObject.SetActive(false);
            }
            cashKingPanel.OnStealSelectShow();
            status = StealStatus.Inactive;
            cashKingPanel.Show(0f, true, remainStealTime, totalStealTime);
            EventCenter.Invoke("Steal", islandDatas);
        }
    }
    private void OnShare()
    {
        // The share type follows whether the target was the cash king; Platform.Tencent gets the
        // StealData, other platforms the target uid. Both callbacks end in OnConfirm, so sharing
        // also advances the round.
        if (status != StealStatus.Stole) return;
        if (Global.platform == Platform.Tencent)
            FriendsController.GetInstance().ShareFriendPanel(stealDatas[targetIslandIndex].cashKing ? TencentShareType.StealCK : TencentShareType.StealNoCk, TencentCallBack, stealDatas[targetIslandIndex]);
        else
            FriendsController.GetInstance().ShareFriendPanel(stealDatas[targetIslandIndex].cashKing ? TencentShareType.StealCK : TencentShareType.StealNoCk, FBCallBack, targetPlatformUid);
    }
    private void TencentCallBack(FriendShareResult result)
    {
        if (result.IsSucc)
        {
            // OnConfirm below runs whether or not the share succeeded.
            TopTip.Show(Language.GetText("Tencent.share.Succ"), 2);
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "stealShare"));
        }
        OnConfirm();
    }
    private void FBCallBack(FriendShareResult result)
    {
        if (result.IsSucc)
        {
            // Same as the Tencent callback without the tip; only a successful share counts toward
            // the daily task.
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "stealShare"));
        }
        OnConfirm();
    }
    private void OnCopyHead(object args)
    {
        // The `as` cast passes null when args is not a GameObject.
        StartCoroutine(cashKingPanel.CopyHead(args as GameObject, remainStealTime, totalStealTime));
    }

    /// <summary>
    /// manage Steal
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    private IEnumerator Steal(object args)
    {
        // Yields one frame, then polls isInitialized, so a "Steal" arriving before the prefab load
        // finishes only logs a warning and waits. Data that is not exactly three IslandData exits
        // with status left Inactive.
        yield return 0;
        if (!isInitialized)
        {
            Debug.LogWarning("Steal initialize is too slow.");
        }
        while (!isInitialized) yield return 0;
        var islandDatas = args as IslandData[];
        if (islandDatas == null || islandDatas.Length != 3)
        {
            yield break;
        }

        status = StealStatus.Prepare;
        // Prepare and CreatIslands run concurrently; CreatIslands holds the selection UI back
        // until Prepare sets Ready after the camera move.
        StartCoroutine(Prepare());

        StartCoroutine(CreatIslands(islandDatas));
        cashKingPanel.OnSteal();
    }

    /// <summary>
    /// asyn way for SetBusy true and then set to false
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    private IEnumerator SetBusy(float time)
    {
        // Holds busy for a fixed span; CreatIslands uses 3.8 s, so island decompression and
        // creation wait through the opening.
        busy = true;
        yield return new WaitForSeconds(time);
        busy = false;
    }
    private IEnumerator CreatIslands(IslandData[] islandDatas)
    {
        StartCoroutine(SetBusy(3.8f));
        var corous = new Coroutine[3];
        for (int i = 0; i < 3; i++)
        {
            // All three start together; awaiting them in index order afterwards ends only when
            // every one has finished.
            corous[i] = StartCoroutine(CreatIsland(i, islandDatas[i]));
        }

        for (int i = 0; i < 3; i++)
        {
            yield return corous[i];
        }

        while (status != StealStatus.Ready) yield return null;

        StartCoroutine(StealSelect.Show());
        // The skill selector is offered the pets in Pet.stealShows; the network-failure path in
        // RequestSteal shows it without that list.
        CoroutineProxy.Start(UISkillSelector.Show(Pet.stealShows.ToArray()));
        cashKingPanel.OnStealSelectShow();
    }

    /// <summary>
    /// Creat one island when it is finished. 
    /// </summary>
    /// <param name="index"></param>
    /// <param name="islandData"></param>
    /// <returns></returns>
    private IEnumerator CreatIsland(int index, IslandData islandData)
    {
        // If the island's assets are not loaded, its bundle is loaded first. Islands needing
        // decompression take busy for the whole load: with DecompressBeforeReady they only wait
        // for the lock, otherwise also for Ready. Creation then takes busy again, so islands are
        // built one at a time, while Show runs without the lock and can overlap.
        islands[index].data = islandData;
        int islandID = islandData.islandId;
        if (!Island.IsIslandLoaded(islandID))
        {
            string islandAssetBundle = AssetBundleManager.GetIslandAsset(islandID).islandAssetBundle;
            bool decompress = Island.IsNeedDecompress(islandID);
            bool showLoading = Island.ShouldShowLoading(islandID);

            if (decompress)
            {
                if (Island.DecompressBeforeReady)
                {
                    while (busy) yield return 0;
                }
                else
                { // Wait for ready.
                    while (busy || status != StealStatus.Ready) yield return 0;
                }
                busy = true;
            }

            assetBundleOperations[index] = AssetBundleManager.Load(islandAssetBundle);
            while (!Island.IsIslandLoaded(islandID))
            {
                // Progress display and failure handling both run only once status is Ready; before
                // that the loop just waits for the load.
                if (status == StealStatus.Ready)
                {
                    if (showLoading)
                    {
                        islandLoading.loadings[index].gameObject.SetActive(true);
                        islandLoading.loadings[index].progress = assetBundleOperations[index].progress;
                    }
                    // A load that finished with an error waits three seconds, unloads the bundle
                    // without its loaded objects (false) and starts a new load.
                    if (assetBundleOperations[index].isDone && !string.IsNullOrEmpty(assetBundleOperations[index].error))
                    {
                        yield return new WaitForSeconds(3);
                        AssetBundleManager.Unload(islandAssetBundle, false);
                        assetBundleOperations[index] = AssetBundleManager.Load(islandAssetBundle);
                    }
                }
                yield return null;
            }
            // Reached only when the island was not loaded, so the busy taken for decompression is
            // released here.
            islandLoading.loadings[index].gameObject.SetActive(false);
            if (decompress) busy = false;
        }
        while (busy) yield return null;
        busy = true;
        yield return islands[index].CreatIsland();
        busy = false;
        yield return islands[index].Show(true);
    }

    /// <summary>
    /// Moves the two non-selected islands out over islandDisperseTime while the target stays;
    /// IslandBack reverses it. Both skip only targetIslandIndex, so with -1 all three move.
    /// </summary>
    private void IslandDisperse()
    {
        for (int i = 0; i < 3; i++)
        {
            if (i == targetIslandIndex) continue;
            islands[i].transform.DOLocalMove(islandDispersePositions[i], islandDisperseTime);
        }
    }
    private void IslandBack()
    {
        for (int i = 0; i < 3; i++)
        {
            if (i == targetIslandIndex) continue;
            islands[i].transform.DOLocalMove(islandPositions[i], islandDisperseTime);
        }
    }

    /// <summary>
    /// Hide main context and buy button, then play steal camera
    /// </summary>
    /// <returns></returns>
    private IEnumerator Prepare()
    {
        // Ready is set only after the camera reaches the steal view, which opens selection and the
        // island loading indicators.
        UIMainContext.Instance.SetActive(false, UIMainActiveChannel.Steal);
        UIMainContext.Instance.SetBuyActive(false);
        yield return Global.camera.Play(CameraStatus.Steal);
        status = StealStatus.Ready;
    }

    /// <summary>
    /// 请求数据
    /// </summary>
    /// <returns></returns>
    private IEnumerator RequestSteal()
    {
        // Posts the island index, plus "pid" for the goldfish or "pid" and "petLv" for the
        // octopus. On ret Ok the reply fills the three StealData, next targets, uid, counts and
        // money, then ChangeCashKing and RecordTask, which starts the playback.
        if (!requesting)
        {
            requesting = true;
            WWWForm form = new WWWForm();
            form.AddField("id", targetIslandIndex);
            if (UISkillSelector.isUsingGoldFish)
            {
                form.AddField("pid", (int)PetType.CoinPush);
            }
            if (UISkillSelector.isUsingOctopus)
            {
                form.AddField("pid", (int)PetType.KylaWithMoney);
                form.AddField("petLv", Pet.GetData(PetType.KylaWithMoney).level);
            }

            var httpReq = HTTP.Submit("userweapon/steal/", form);
            yield return httpReq;
            LitJson.JsonData json = httpReq.GetJsonData();
            // Cleared right after the response arrives, before any parsing, so a later request is
            // allowed even if parsing stops here.
            requesting = false;

            if (json != null && json.Keys.Contains("ret"))
            {
                int ret = JsonUtils.GetRequestRet(json);
                if (ret == (int)Ret.Ok)
                {
                    {
                        json = json["data"];
                        for (int i = 0; i < 3; i++)
                        {
                            stealDatas[i] = new StealData();
                            stealDatas[i].Parse(json["stealInfo"][i]);
                        }
                        nextStealInfo = JsonUtils.GetJson(json, "stealTarget");
                        targetPlatformUid = JsonUtils.GetString(json, "siteuid", string.Empty);
                        // Missing keys give 0, so OnConfirm would end the round.
                        totalStealTime = JsonUtils.GetInt(json, "maxSteal", 0);
                        remainStealTime = JsonUtils.GetInt(json, "remainSteal", 0);
                        if (JsonUtils.GetBool(json, "king", false))
                        {
                            MonoSingleton<RoomChatMgr>.Instance.SendSystemMessage(GlobalChatMsg.MatchMsgType.cashKing);
                        }

                        ChangeCashKing(json);
                        // realValue is set from the reply here; the playback calls
                        // Money.ResumeValue once the camera reaches the selected island.
                        Global.userData.Money.realValue = JsonUtils.GetLong(json, "money", 0);

                        RecordTask(json);
                    }
                }
                else
                {
                    // A non-Ok ret ends the steal through FatalError, which starts Back.
                    NetUtils.BadNetwork();
                    FatalError("Error Callback on Steal. ret:" + ret);
                }
            }
            else
            {
                // A missing or ret-less reply waits until the cash king panel is hidden, shows it
                // again and returns to Ready with the selection UI, so the player can pick again.
                NetUtils.BadNetwork();
                while (cashKingPanel.gameObject.activeSelf) yield return 0;
                cashKingPanel.Show(0, false, 1, 1);
                cashKingPanel.OnStealSelectShow();
                status = StealStatus.Ready;
                StartCoroutine(StealSelect.Show());
                CoroutineProxy.Start(UISkillSelector.Show());
                // Show StealSelectPanel again
            }
        }
    }

    /// <summary>
    /// 更换提示者
    /// </summary>
    /// <param name="json"></param>
    private void ChangeCashKing(LitJson.JsonData json)
    {
        // Acts when the reply has "king" true or "isChanged" equal to 1. It copies "nextTarget"
        // into a new BasicInfo on Global.wheelData.cashKing and raises "CashKingChange" with
        // false; without "nextTarget" nothing changes.
        if (!JsonUtils.GetBool(json, "king", false) && JsonUtils.GetInt(json, "isChanged", 0) != 1) return;
        LitJson.JsonData cashKing = JsonUtils.GetJson(json, "nextTarget");
        if (cashKing != null)
        {
            BasicInfo bi = new BasicInfo();
            bi.name = JsonUtils.GetString(cashKing, "name", string.Empty);
            bi.cur_pic = JsonUtils.GetInt(cashKing, "cur_pic", 0);
            bi.fbpic = JsonUtils.GetString(cashKing, "fbpic", string.Empty);
            bi.money = JsonUtils.GetLong(cashKing, "money", 0);
            bi.union_flag = JsonUtils.GetInt(cashKing, "icon", 0);
            bi.union_name = JsonUtils.GetString(cashKing, "familyName", string.Empty);
            Global.wheelData.cashKing = bi;
            EventCenter.Invoke("CashKingChange", false);
        }
    }

    /// <summary>
    /// 除章师的记录
    /// </summary>
    /// <param name="json"></param>
    private void RecordTask(LitJson.JsonData json)
    {
        // Octopus records use the target's money cast to int; the "steal" record always fires, and
        // "cashKing" only when the reply has "king" true.
        if (UISkillSelector.isUsingOctopus)
        {
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "octopusSkill"));
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "octpusAddMoney", "record", (int)stealDatas[targetIslandIndex].money));
        }

        if (UISkillSelector.isUsingGoldFish)
        {
            // The goldfish and standard playbacks are exclusive; the goldfish skill is also spent
            // with the reply's "pet" data.
            StartCoroutine(PlayStealWithGoldFish(json));
            Pet.GetData(PetType.CoinPush).UseSkill(JsonUtils.GetJson(json, "pet"));
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "goldfishSkill"));
        }
        else
        {
            StartCoroutine(PlaySteal(json));
        }
        EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "steal", "record", (int)stealDatas[targetIslandIndex].money));
        if (JsonUtils.GetBool(json, "king", false))
        {
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "cashKing"));
        }
    }

    /// <summary>
    /// 成功偷走的效果
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    private IEnumerator PlaySteal(LitJson.JsonData json)
    {
        // With the octopus in use on a cash-king result, its special motion plays with audio
        // delayed 0.144 s, and a 2 s wait follows before the user reveal.
        if (UISkillSelector.petModel != null && UISkillSelector.isUsingOctopus && JsonUtils.GetBool(json, "king", false))
        {
            (UISkillSelector.petModel as Octopus).MoveAndScaleWithStealCamera();

            AudioParms audioParms = new AudioParms("PetOctopusSkill2.mp3");
            //由于播放模型造型调整滞后 添加等待
            audioParms.delay = 0.144f;
            AudioPlayer.Instance.Play(audioParms);
            UISkillSelector.petModel.PlaySpecialMotion();
            yield return new WaitForSeconds(2);
        }
        yield return PlayStealUser();
        // Set before the camera move so LateUpdate aligns island 0 during the StealSelected
        // transition.
        stealingFirstIsland = targetIslandIndex == 0;
        yield return Global.camera.Play(CameraStatus.StealSelected);
        Global.userData.Money.ResumeValue();
        {
            // The money animation is started, not awaited; status Stole comes right after, from
            // which OnConfirm and OnShare are accepted.
            StartCoroutine(stealMoneys[targetIslandIndex].Play(true, stealDatas[targetIslandIndex].cashKing));
            status = StealStatus.Stole;
            // A police result first plays the police card, then sends a quiet "Police" message to
            // the target uid; the confirm panel follows one second later.
            bool police = JsonUtils.GetInt(json, "police", 0) == (int)UserInfo.Police.Yes;
            ConfirmParms parms;
            if (police)
            {
                yield return PlayPoliceCardAni();

                FriendsController.GetInstance().SendQuietMessage("Police", new List<string> { targetPlatformUid }, "police", null);
            }
            
            yield return new WaitForSeconds(1);
            parms = new ConfirmParms();
            parms.SetInfoForSteal(json);
            parms.OnConfirm = OnConfirm;
            parms.OnShare = OnShare;
            ShowConfirmPanel(parms, 0, police);

            if (UISkillSelector.petModel != null && UISkillSelector.isUsingOctopus)
            {
                // The octopus model is destroyed 3.4 s later (1.4 + 2) on a cash-king result,
                // otherwise with no delay.
                var delay = JsonUtils.GetBool(json, "king", false) ? (1.4f + 2f) : 0f;
                Destroy(UISkillSelector.petModel.gameObject, delay);
            }
        }
    }

    /// <summary>
    /// 使用小金鱼的展示
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    private IEnumerator PlayStealWithGoldFish(LitJson.JsonData json)
    {
        // Expects a GoldFish under the camera, found with GetComponentInChildren.
        var goldfish = Global.camera.GetComponentInChildren<GoldFish>();

        yield return PlayStealUser();
        goldfish.PlaySwimMotion();
        stealingFirstIsland = targetIslandIndex == 0;
        yield return Global.camera.Play(CameraStatus.StealSelected);
        goldfish.PlayIdleMotion();
        Global.userData.Money.ResumeValue();
        {
            ConfirmParms parms = new ConfirmParms();
            parms.SetInfoForSteal(json);
            parms.OnConfirm = OnConfirm;
            parms.OnShare = OnShare;

            // The record adds the pet bonus to the target's money, e.g. extraMoney 50 and money
            // 200 record 250.
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "goldfishMoney", "record", parms.extraMoney + (int)stealDatas[targetIslandIndex].money)); // 带宠物金额记录
            
            // 宠物的额外奖励数值
            stealMoneys[targetIslandIndex].SetExtraMoney(parms.extraMoney);
            // Unlike PlaySteal, the money animation and the coin drip are awaited, so status
            // reaches Stole only after both finish.
            yield return stealMoneys[targetIslandIndex].Play(true, stealDatas[targetIslandIndex].cashKing);
            yield return goldfish.DripCoins();

            status = StealStatus.Stole;
            bool police = JsonUtils.GetInt(json, "police", 0) == (int)UserInfo.Police.Yes;
            if (police)
            {
                yield return PlayPoliceCardAni();
                FriendsController.GetInstance().SendQuietMessage("Police", new List<string> { targetPlatformUid }, "police", null);
            }
            yield return new WaitForSeconds(1f);

            ShowConfirmPanel(parms, parms.extraMoney, police);
        }
    }

    /// <summary>
    /// 展示玩家头像
    /// </summary>
    /// <returns></returns>
    private IEnumerator PlayStealUser()
    {
        // The target effect is timed from this call with a 3.7 s delay. With two non-targets the
        // waits below total 0.5 + 0.4 + 1 + 0.4 + 1 = 3.3 s before dispersal, so the effect fires
        // about 0.4 s later.
        StartCoroutine(PlayTargetEffects(3.7f));
        yield return new WaitForSeconds(0.5f);
        status = StealStatus.Stealing;
        stealUserPanel.gameObject.SetActive(true);
        for (int i = 0; i < 3; i++)
        {
            // Non-targets go into users[i] and the target into selectedUser; all three money
            // displays get their amount.
            if (i != targetIslandIndex) stealUserPanel.users[i].data = stealDatas[i];
            else stealUserPanel.selectedUser.data = stealDatas[i];
            stealMoneys[i].SetMoney(stealDatas[i].money);
        }

        for (int i = 0; i < 3; i++)
        {
            if (i != targetIslandIndex)
            {
                stealUserPanel.users[i].Show();
                AudioPlayer.Play("AvatarShow.mp3");
                yield return new WaitForSeconds(0.2f);
            }
        }
        yield return new WaitForSeconds(1);

        for (int i = 0; i < 3; i++)
        {
            if (i != targetIslandIndex)
            {
                StartCoroutine(stealMoneys[i].Play(false, false));
                yield return new WaitForSeconds(0.2f);
            }
        }
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < 3; i++)
        {
            if (i != targetIslandIndex) stealUserPanel.users[i].Hide();
        }
        // After the other users are hidden, the islands spread out, the camera is told the target
        // index and the main UI returns.
        IslandDisperse();
        Global.camera.SetStealIndex(targetIslandIndex);
        UIMainContext.Instance.SetActive(true, UIMainActiveChannel.Steal);
    }
    private IEnumerator PlayPoliceCardAni()
    {
        // Waits three seconds, then plays the Police spine animation and waits for it.
        yield return new WaitForSeconds(3.0f);
        yield return FunPropSpine.Play(FunPropType.Police.ToString(), true);
    }

    private string GetPoliceCardContent(LitJson.JsonData json)
    {
        string result = string.Empty;

        return result;
    }

    /// <summary>
    /// 提示者的效果
    /// </summary>
    /// <returns></returns>
    private IEnumerator PlayTargetEffects(float delay)
    {
        // The wait below subtracts time already spent, e.g. setting up CashKingEffect, so the
        // trumpet lands about delay seconds after this start; with delay 3.7 and a 1.2 s setup it
        // waits about 2.5 s.
        float offset = Time.time + Time.deltaTime;
        StealData stealData = stealDatas[targetIslandIndex];
        if (stealData.cashKing)
        {
            // The cash-king effect gets the target's head and stays hidden until the trumpet.
            yield return CashKingEffect.Initialize();
            CashKingEffect.instance.attacher.SetHead(stealData.head, stealData.platformHeadUrl);
            CashKingEffect.instance.gameObject.SetActive(false);
            yield return new WaitForSeconds(delay - (Time.time + Time.deltaTime - offset));
            // SE_09
            AudioPlayer.Play("StealTrumpetsPositive.mp3");

            CashKingEffect.instance.gameObject.SetActive(true);
            CashKingEffect.instance.Play();
        }
        else
        {
            // Any earlier effect instance is destroyed before a new one is instantiated hidden.
            if (notCashkingEffect != null) Destroy(notCashkingEffect);
            notCashkingEffect = Instantiate(assets.notCashKingEffect);
            notCashkingEffect.gameObject.SetActive(false);
            yield return new WaitForSeconds(delay - (Time.time + Time.deltaTime - offset));
            // SE_10
            AudioPlayer.Play("StealTrumpetsBroken.mp3");
            // Half a second after the trumpet, the selected user and the effect appear and the
            // emoji attaches to the user.
            yield return new WaitForSeconds(0.5f);

            stealUserPanel.selectedUser.Show();
            notCashkingEffect.gameObject.SetActive(true);

            //流程完成后应该销毁
            _emojiItemGO = EmojiHelper.LoadItem(stealUserPanel.selectedUser.transform, Vector3.zero, EmojiStatus.Steal);
        }
    }

    /// <summary>
    /// 展示确认面板
    /// </summary>
    /// <param name="parms"></param>
    private void ShowConfirmPanel(ConfirmParms parms, int extraMoney = 0, bool hasPoliceCard = false)
    {
        string content;
        // A police result replaces the success text and sets no shareType; otherwise the text
        // follows cashKing.
        if (hasPoliceCard)
        {
            content = Language.GetText("Island.stealFail.police");
            parms.content = content;// 设置确认面板的文本内容
        }
        else
        {
            content = Language.GetText(stealDatas[targetIslandIndex].cashKing ? "Island.stealSucc" : "Island.stealFail");
            parms.shareType = stealDatas[targetIslandIndex].cashKing ? TencentShareType.StealCK : TencentShareType.StealNoCk;

            // {MONEY} becomes "[$" plus the formatted amount plus "]", and a pet bonus above zero
            // appends a second line in the same format.
            content = content.Replace("{MONEY}", string.Format("[${0}]", Utils.FormatNum(stealDatas[targetIslandIndex].money)));

            //如果用宠物抓到鱼->拼接上多出来的钱
            if (extraMoney > 0)
            {
                content += "\n" + Language.GetText("UI.Confirm.Pet1").Replace("{0}", string.Format("[${0}]", Utils.FormatNum(extraMoney)));
            }

            parms.content = content;// 设置确认面板的文本内容

            // Sent only on Platform.Tencent with the guide complete and a uid that is neither
            // empty nor "0".
            if (!string.IsNullOrEmpty(targetPlatformUid) && !targetPlatformUid.Equals("0") && Global.userData.guide == (int)UserInfo.Guide.Complete && Global.platform == Platform.Tencent)
            {
                FriendsController.GetInstance().SendQuietMessage("Steal", targetPlatformUid, "steal", null);
            }
        }

        StartCoroutine(ConfirmPanel.Show(parms));
    }
    
    /// <summary>
    /// 退出偷渔抛出退出的Event让拍再网络景区
    /// </summary>
    /// <returns></returns>
    private IEnumerator Back()
    {
        // Removes the emoji, any PetModel under the camera, the cash-king effect and the steal UI,
        // waits 0.3 s, then pulls islands home. It reads stealDatas[targetIslandIndex], so a
        // target must still be set.
        yield return EmojiHelper.DestroyItem(_emojiItemGO);
        { 
            PetModel petModel = Global.camera.GetComponentInChildren<PetModel>();
            if (petModel != null) Destroy(petModel.gameObject);
            if (CashKingEffect.instance != null && stealDatas[targetIslandIndex].cashKing)
            {
                CashKingEffect.instance.Hide();
            }
            StealSelect.Hide();
            UISkillSelector.Hide();
            stealUserPanel.selectedUser.Hide();
            yield return new WaitForSeconds(0.3f);
            IslandBack();
            // Goes through the Steal camera before Play; only then do the main UI and buy button
            // return, status goes Inactive and Deactivate tears down.
            yield return Global.camera.Play(CameraStatus.Steal);
            stealingFirstIsland = false;
            UIMainContext.Instance.SetActive(true, UIMainActiveChannel.Steal);
            yield return Global.camera.Play(CameraStatus.Play);
            UIMainContext.Instance.SetBuyActive(true);
            status = StealStatus.Inactive;
            Deactivate();
        }
    }

    /// <summary>
    /// 除章岛屿(销毁)
    /// </summary>
    private void Deactivate()
    {
        // Destroys everything Initialize and the playback created and resets the flags, so the
        // next "StealInitialize" loads from scratch. OnDestroy also calls it, hence each reference
        // is null-checked.
        StealSelect.Destroy();
        UISkillSelector.Destroy();
        if (stealUserPanel != null) Destroy(stealUserPanel.gameObject);
        if (cashKingPanel != null) Destroy(cashKingPanel.gameObject);
        if (islandLoading != null) Destroy(islandLoading.gameObject);
        if (notCashkingEffect != null) Destroy(notCashkingEffect);
        if (assets != null) Destroy(assets.gameObject);
        if (CashKingEffect.instance != null) Destroy(CashKingEffect.instance.gameObject);

        isInitialized = false;
        targetIslandIndex = -1;
        targetPlatformUid = string.Empty;
        requesting = false;
        for (int i = 0; i < 3; i++)
        {
            // Unity cannot start a coroutine on an inactive GameObject, so the hide is skipped
            // then while data is still cleared.
            if (gameObject.activeSelf) { StartCoroutine(islands[i].Hide(false)); }
            islands[i].data = null;
            stealDatas[i] = null;

            if (stealMoneys != null && stealMoneys[i] != null)
                Destroy(stealMoneys[i].gameObject);
            if (assetBundleOperations[i] != null)
            {
                // Unloads with true, so objects loaded from the island bundles go as well.
                AssetBundleManager.Unload(assetBundleOperations[i].assetBundleName, true);
                assetBundleOperations[i] = null;
            }
        }
        if (request != null) request.Unload();
        request = null;
    }
    private void FatalError(string message = "")
    {
        Debug.LogError(message);
        // Starts Back unless already backing or inactive, so repeated errors start at most one
        // Back.
        if (status != StealStatus.Backing && status != StealStatus.Inactive) StartCoroutine(Back());
    }
}
