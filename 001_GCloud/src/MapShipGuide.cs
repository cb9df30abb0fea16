/*
 * Runs a step-by-step tutorial overlay for the map and ship screens, in which each step is started
 * by assigning CurrentMapShipGuideStatus. The setter hides the overlay, destroys it, or shows a
 * pointing finger, a cut-out mask, a welcome text and voice audio for the chosen step. Init loads
 * the prefab asynchronously, creates one instance and registers it on MapManager. Steps are
 * triggered by EventCenter events and by coroutines that set the next status themselves, as the
 * ToMap move does when it ends by choosing SeaArea. The steps set and clear the shared
 * Global.locked flag. The static flags needInit, isGuiding and canRaycast are reset by
 * DestroySelf.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;
using XLua;

public class MapShipGuide : MonoBehaviour
{
    MapModel mMapModel;
    Map mMap;
    /// <summary>
    /// Shared two-slot array: slot 0 holds the guide prefab loaded by Init and slot 1 holds the
    /// sea-area hand prefab loaded by the SeaArea step; OnDestroy unloads each slot that is not
    /// null.
    /// </summary>
    static GameAssetRequest[] request;
    public static IEnumerator Init(MapModel mapModel, Map map)
    {
        // Creates the guide only when none is registered and needInit is still true; DestroySelf
        // sets needInit to false, so later calls do nothing.
        if (MapManager.Instance.mapshipguide == null && needInit)
        {
            request = new GameAssetRequest[2];
            request[0] = GameAssets.LoadAsync<GameObject>("Guide/MapGuide");
            yield return request[0];
            GameObject obj = request[0].asset as GameObject;
            var MapShipGuide = GameObject.Instantiate(obj).GetComponent<MapShipGuide>();
            MapShipGuide.SetModel(mapModel, map);
            MapManager.Instance.mapshipguide = MapShipGuide;
            // Assigning through the setter runs the full check path, so a freshly created guide
            // may destroy itself here at once.
            MapShipGuide.CurrentMapShipGuideStatus = MapShipGuideStatus.Hide;
        }
    }

    [SerializeField]
    GameObject clickfinger;
    [SerializeField]
    GameObject Welcome;
    [SerializeField]
    Text WelComeText;
    [SerializeField]
    GuideMask mask;
    [SerializeField]
    GameObject role;

    GuideClickTarget gct;
    MapShipGuideStatus mMapShipGuideStatus;
    public static bool needInit = true;
    public static bool canRaycast = true;
    #region 输出状态

    public MapShipGuideStatus CurrentMapShipGuideStatus
    {
        get
        {
            return mMapShipGuideStatus;
        }
        set
        {
            mMapShipGuideStatus = value;
            // A running pet guide takes priority: the status is still stored, but the overlay is
            // only hidden.
            if (PetGuide.isGuiding)
            {
                Hide();
                return;
            }
            // Unless the status is PetEntrance, the guide deletes itself once fish collection has
            // nothing to collect and the map is unlocked. This check runs before the switch, so
            // every status except PetEntrance can end here.
            if (!MapManager.Instance.collectFishController.CanCollect() && Global.userData.MapIsOpen && mMapShipGuideStatus != MapShipGuideStatus.PetEntrance)
            {
                DestroySelf();
                return;
            }
            // Any voice line from the previous step is stopped before the new step starts.
            GuideAudioPlayer.Instance.StopAudio();
            switch (mMapShipGuideStatus)
            {                
                case MapShipGuideStatus.Hide:
                    Hide();
                    break;
                case MapShipGuideStatus.UIMenu:
                    UIGuide();
                    break;                
                case MapShipGuideStatus.ToMap:
                    MapGuide();
                    break;
                case MapShipGuideStatus.SeaArea:
                    MapSeaAreaGuide();
                    break;
                case MapShipGuideStatus.UIShip:
                    ShipUIGuide();
                    break;
                case MapShipGuideStatus.FishCollect:
                    FishCollect();
                    break;
                case MapShipGuideStatus.PetEntrance:
                    ShowUIPetEntrance();
                    break;
                case MapShipGuideStatus.Destroy:
                    DestroySelf();
                    break;
                default:
                    break;
            }
        }
    }
    #endregion


    void Awake()
    {
        // Sets the field directly so the setter's checks and side effects do not run before Start
        // has registered the listeners.
        mMapShipGuideStatus = MapShipGuideStatus.Hide;
    }

    // Use this for initialization
    void Start()
    {
        EventCenter.AddListener("CameraStatus", new UnityAction<object>(changeStatus));
        EventCenter.AddListener("UIMenuActive", new UnityAction<object>(UIMenuActive));
        EventCenter.AddListener("MapGuideHideText", new UnityAction<object>(HideText));
        mask.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // Unregisters the three listeners added in Start, then releases the loaded assets.
        EventCenter.RemoveListener("CameraStatus", new UnityAction<object>(changeStatus));
        EventCenter.RemoveListener("UIMenuActive", new UnityAction<object>(UIMenuActive));
        EventCenter.RemoveListener("MapGuideHideText", new UnityAction<object>(HideText));
        for (int i = 0; i < request.Length; i++)
        {
            if (request[i] != null)
            {
                request[i].Unload();
            }
        }
    }

    void Hide()
    {
        // Hides the finger, stops a running move-to-sea coroutine and hides the mask, so assigning
        // Hide always clears whatever step was showing.
        if (clickfinger != null)
        {
            clickfinger.GetComponent<GuideClick>().Hide();
        }
        if (moveToSea != null)
        {
            CoroutineProxy.Stop(moveToSea);
            moveToSea = null;
            // Frees the lock only once the move has taken it.
            if (moveToSeaLocked)
                Global.locked = moveToSeaLocked = false;
        }
        mask.Hide(true);
    }
    public bool CanGuide
    {
        get
        {
            // The guide runs only after the map guide data is ready and while the map is unlocked.
            return MapModel.GuideIsInit && Global.userData.MapIsOpen;
        }
    }
    #region 功能引导函数
    /// <summary>
    /// UI引导
    /// </summary>
    void UIGuide(object o = null)
    {        
        if (!CanGuide)
        {
            return;
        }
        if (UIMenu.instance.mapItem == null)
        {
            Debug.LogError("地图新手引导主场景：找不到UIMenu的Map对象");
            CurrentMapShipGuideStatus = MapShipGuideStatus.Destroy;
            return;
        }
        // Points at the map button in the UI menu at scale 1 with a 50-unit offset to the left;
        // delayForShowGuide stays 0 in this class.
        gct = new GuideClickTarget(UIMenu.instance.mapItem.transform, 1.0f, Vector3.right * -50);
        clickfinger.GetComponent<GuideClick>().Show(gct, delayForShowGuide);        
    }


    void changeStatus(object o)
    {
        // The event payload is a boxed int, so it is unboxed to int before the cast to the enum;
        // casting the object straight to CameraStatus would fail.
        CameraStatus status = (CameraStatus)(int)o;
        // Only entering the Map camera starts the ToMap step, and only while no new island is
        // being found.
        if (status == CameraStatus.Map && !Global.isFindingNewIsland)
        {
            CurrentMapShipGuideStatus = MapShipGuideStatus.ToMap;
        }
    }

    Coroutine moveToSea;
    bool moveToSeaLocked;
    float delayForShowGuide = 0;

    void MapGuide()
    {
        // Kept in moveToSea so that Hide can stop the move part-way.
        moveToSea = CoroutineProxy.Start(NewBieGuideMove());
    }

    public IEnumerator NewBieGuideMove()
    {
        // Waits one frame before taking Global.locked.
        yield return 0;
        Global.locked = moveToSeaLocked = true;
        // Releases the lock right away when guiding is not allowed, so the flag never stays set.
        if (!CanGuide)
        {
            Global.locked = moveToSeaLocked = false;
            moveToSea = null;
            yield break;
        }
        mMapModel.canMove = false;
        // Polls each frame until the island list is filled, because the move needs at least one
        // island.
        while (mMapModel.IslandInfos.Length <= 0)
        {
            yield return 0;
        }
        yield return mMap.MoveToIsLandSlowly(1, 1.0f);
        // The lock is released before SeaArea is assigned, because the SeaArea step takes
        // Global.locked again itself.
        Global.locked = moveToSeaLocked = false;
        moveToSea = null;
        CurrentMapShipGuideStatus = MapShipGuideStatus.SeaArea;
        if (Welcome != null)
        {
            // The camera may have left the map during the move, so the welcome text is shown only
            // if it is still on the map.
            if (Global.camera.status == CameraStatus.Map)
            {
                ShowText();
            }
            else
            {
                HideText();
            }
        }
    }
    GameObject currentObj;
    void ShowText()
    {
        Welcome.transform.localScale = Vector3.one;
        Animator an = Welcome.GetComponent<Animator>();
        if (an.enabled)
        {
            an.SetTrigger("chuxian");
        }
        role.SetActive(true);
        // Records the shown object so HideText knows what to hide; until ShowText has run once,
        // HideText does nothing.
        currentObj = Welcome;
    }
    public void HideText(object obj = null)
    {
        if (currentObj != null)
        {
            Animator animator = currentObj.GetComponent<Animator>();
            if (animator.enabled)
            {
                animator.SetTrigger("xiaoshi");
            }
            role.SetActive(false);
        }
    }
    /// <summary>
    /// 地图上的海区引导函数
    /// </summary>
    void MapSeaAreaGuide()
    {
        // Started on this component instead of CoroutineProxy, so destroying the guide also stops
        // this coroutine.
        StartCoroutine(MapSeaAreaSetTarget());
    }

    IEnumerator MapSeaAreaSetTarget()
    {
        Global.locked = true;
        MapShipGuide.isGuiding = true;
        // Waits for island 1 to be current and for the map to provide its sea-area object before
        // pointing at it.
        while (mMapModel.CurrentIslandNum != 1)
        {
            yield return 0;
        }
        clickfinger.SetActive(true);
        while (mMap.SeaAreaForNewbieGuide == null)
        {
            yield return 0;
        }
        gct = new GuideClickTarget(mMap.SeaAreaForNewbieGuide.transform, 1.5f, Vector3.zero);
        WelComeText.text = Language.GetText("MapGuide.Welcome");
        request[1] = GameAssets.LoadAsync<GameObject>("Map/SeaAreaUIForNewbieGuide");
        yield return request[1];
        mask.Show(true);
        // Leaves half a second between showing the mask and showing the finger.
        yield return new WaitForSeconds(0.5f);
        clickfinger.GetComponent<GuideClick>().Show(gct, 0f);
        GameObject hand = GameObject.Instantiate(request[1].asset as GameObject);
        hand.transform.SetParent(mMap.SeaAreaForNewbieGuide.transform.parent,false);
        hand.transform.eulerAngles = Vector3.zero;
        // The mask hole is placed over the hand instance's first child at scale (1,1), shifted 50
        // units left.
        mask.target = new GuideMaskTarget(hand.transform.GetChild(0).GetComponent<RectTransform>(), Vector2.right * 1
            + Vector2.up * 1, Vector2.left * 50);
        Global.locked = false;
        PlayAudio("MapGuide_welcome.mp3");
        // Takes the lock again for one second while the welcome audio starts.
        yield return KeepLock(1.0f);
    }
    /// <summary>
    /// Sets Global.locked, waits the given seconds, then clears it; callers that yield on it wait
    /// the full time.
    /// </summary>
    IEnumerator KeepLock(float time)
    {
        Global.locked = true;
        yield return new WaitForSeconds(time);
        Global.locked = false;
    }

    void PlayAudio(string audioName)
    {
        GuideAudioPlayer.Instance.PlayAudio(audioName);
    }

    void ShipUIGuide()
    {
        CoroutineProxy.Start(ShipUISetTarget());
    }

    IEnumerator ShipUISetTarget()
    {
        Global.locked = true;        
        // Hides the previous step's finger and mask first; this assignment can also destroy the
        // guide through the setter's check.
        CurrentMapShipGuideStatus = MapShipGuideStatus.Hide;
        canRaycast = false;
        HideText();
        // Waits each frame until the ship level-up view is ready.
        while (!mMap.ShipLevelUpIsInit())
        {
            yield return 0;
        }
        clickfinger.SetActive(true);
        // The fish-value hint is shown only on island 1, pointing 20 units above LevelZero with
        // the mask scaled 2.5 times.
        if (mMapModel.CurrentIslandNum == 1)
        {
            WelComeText.text = Language.GetText("MapGuide.FishValue");
            // Keeps the lock for 0.5 seconds before the text appears.
            yield return KeepLock(0.5f);
            ShowText();
            gct = new GuideClickTarget(mMap.LevelZero.transform, 1.0f, Vector3.up * 20);
            clickfinger.GetComponent<GuideClick>().Show(gct, delayForShowGuide);
            mask.Show(true);
            mask.target = new GuideMaskTarget(mMap.LevelZero.transform.GetComponent<RectTransform>(), Vector2.one * 2.5f, Vector2.up * 20);
            PlayAudio("MapGuide_fishValue.mp3");
        }
        else
        {
            CurrentMapShipGuideStatus = MapShipGuideStatus.Hide;
        }
        Global.locked = false;
        yield return 0;
    }

    void FishCollect()
    {
        CoroutineProxy.Start(FishCollectSetTarget());
    }

    public IEnumerator FishCollectSetTarget()
    {
        while (MapManager.Instance.mapModel.CurrentIslandNum != 1)
        {
            yield return 0;
        }
        clickfinger.SetActive(true);
        // Logs a warning and stops when the map scene is missing, leaving the finger object
        // active.
        if (mMap.mapScene == null)
        {
            Debug.LogWarning("大地图初始化失败 call mapdev");
            yield break;
        }
        ShowText();
        // Moves the welcome box back to the centre of its parent.
        Welcome.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        WelComeText.text = Language.GetText("MapGuide.CollectFish");
        var FishCollectReady = MapManager.Instance.uiMap.MapShipGuide_FishCollect;
        gct = new GuideClickTarget(FishCollectReady, 1.5f, Vector3.zero);
        clickfinger.GetComponent<GuideClick>().Show(gct, 0f);
        mask.Show(true);
        mask.target = new GuideMaskTarget(FishCollectReady, Vector2.right * 1.7f + Vector2.up * 2.2f, Vector2.up * 5 + Vector2.left * 5);
        yield return 0;
        PlayAudio("MapGuide_collectFish.mp3");
    }

    public void DestroySelf()
    {
        // Resets the static flags so other code sees guiding as finished; needInit set to false
        // stops Init from creating the guide again.
        isGuiding = false;
        canRaycast = true;
        needInit = false;
        HideText();
        Destroy(gameObject);
    }

    bool needNewbieGuide()
    {
        // Returns true only when islands exist and their levels add up to zero. For example,
        // levels {0,0,0} give true, while {0,1} give a total of 1 and so false.
        if (MapManager.Instance.mapModel == null || MapManager.Instance.mapModel.IslandInfos == null)
        {
            return false;
        }
        if (MapManager.Instance.mapModel.IslandInfos.Length == 0)
        {
            return false;
        }
        int totalLevel = 0;
        for (int i = MapManager.Instance.mapModel.IslandInfos.Length - 1; i >= 0; i--)
        {
            totalLevel += MapManager.Instance.mapModel.IslandInfos[i].CurrentlLevel;
        }
        if (totalLevel == 0)
        {
            return true;
        }
        return false;
    }


    #endregion
    #region UI事件

    void UIMenuActive(object args)
    {
        // Forces Hide when guiding is not allowed, a pet guide is running or another step holds
        // the lock.
        if (!CanGuide || PetGuide.isGuiding || Global.locked)
        {
            CurrentMapShipGuideStatus = MapShipGuideStatus.Hide;
            return;
        }

        // The payload is a boxed bool telling whether the UI menu became active.
        bool active = (bool)args;
        if (active)
        {
            CurrentMapShipGuideStatus = MapShipGuideStatus.UIMenu;
        }
        else
        {
            CurrentMapShipGuideStatus = MapShipGuideStatus.Hide;
        }
    }

    #endregion
    public static bool isGuiding = false;

    public void SetModel(MapModel mapModel, Map map)
    {
        mMapModel = mapModel;
        mMap = map;
    }

    void ShowUIPetEntrance()
    {
        // This status is exempt from the setter's self-destroy check, so it can still run after
        // fish collection is done; if the pet cannot level up, the guide is destroyed.
        if (Pet.PetCanLevelUp())
        {
            clickfinger.SetActive(true);
            WelComeText.text = Language.GetText("MapGuide.PetEntrance");
            gct = new GuideClickTarget(MapManager.Instance.uiMap.Btn4MapToPetEntrance().transform, 1.5f, Vector3.zero);
            clickfinger.GetComponent<GuideClick>().Show(gct, 0f);
            PlayAudio("MapGuide_petEntrance.mp3");
        }
        else
        {
            CurrentMapShipGuideStatus = MapShipGuideStatus.Destroy;
        }
    }

}
