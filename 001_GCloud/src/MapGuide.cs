/*
 * Runs a step-by-step tutorial for the map feature. Static Init and GuideByForce create one hidden
 * instance and raise the guide flags. The "UIMenuActive" event then points a finger and a mask at
 * the menu's map button. When the "CameraStatus" event reports the Map view, GuideInMap runs a
 * fixed chain of coroutines: move to an island, sea area, ship upgrade panel, fish collection and
 * pet entrance. Each step waits for the player's action before the next begins. The static flags
 * and Global.locked are shared with other code, and DestroySelf restores all of them before the
 * object is removed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MapGuide : MonoBehaviour
{
    /// <summary>
    /// Set by GuideByForce and GuideInMenu, and cleared only in DestroySelf.
    /// </summary>
    public static bool IsGuiding;
    /// <summary>
    /// When true, GuideInMenu also locks UIMenu and masks the map button; OnMapMove forces it on
    /// for the in-map steps.
    /// </summary>
    public static bool IsForceGuiding;
    /// <summary>
    /// Turned off once the ship upgrade step starts and turned back on only in DestroySelf.
    /// </summary>
    public static bool CanRaycast = true;

    private GameObject _mapItem;
    private Transform _firstPort;
    private UIMapShipUpgrade _shipClick;
    /// <summary>
    /// Slot 0 holds the guide prefab request and slot 1 the sea area prefab request from OnSeaArea;
    /// OnDestroy unloads whichever slots are non-null.
    /// </summary>
    private static GameAssetRequest[] _request;

    [SerializeField]
    private GameObject _clickFinger;
    [SerializeField]
    private GameObject _welcomeRoot;
    [SerializeField]
    private Text _welComeText;
    [SerializeField]
    private GuideMask _mask;
    [SerializeField]
    private GameObject _role;
    [SerializeField]
    private GameObject _nextBtnRoot;

    private GuideClickTarget _guideClickTarget;
    /// <summary>
    /// Private and not serialized, and never assigned here, so it stays 0 and the finger shows
    /// without delay.
    /// </summary>
    private float _delayForShowGuide;
    /// <summary>
    /// Non-null only while the welcome text shown by ShowTextWithAni is up, which lets
    /// HideTextWithAni run once per showing.
    /// </summary>
    private GameObject _currentObj;
    private static MapGuide _instance;

    /// <summary>
    /// Does nothing while the map is closed, so _instance can stay null; otherwise it instantiates
    /// the prefab on the first call only.
    /// </summary>
    public static IEnumerator Init()
    {
        if (!Global.userData.MapIsOpen)
        {
            yield break;
        }
        if (_instance == null)
        {
            // Allocated only when the instance is first created, so a later Init keeps the same
            // requests.
            _request = new GameAssetRequest[2];
            _request[0] = GameAssets.LoadAsync<GameObject>("Guide/MapGuide");
            yield return _request[0];
            GameObject prefab = _request[0].asset as GameObject;
            GameObject guideObject = Instantiate<GameObject>(prefab);
            guideObject.name = "MapGuide";
            _instance = guideObject.GetComponent<MapGuide>();
        }
        // Runs for a new or an existing instance, resetting finger, text and mask to hidden.
        _instance.Hide();
    }

    /// <summary>
    /// Returns without effect until ship data has arrived; after Init it waits for any open popup
    /// to close before setting the menu and guide flags.
    /// </summary>
    public static IEnumerator GuideByForce()
    {
        if (!CSharpSingleton<MapDataManager>.Instance.IsShipDataGot())
        {
            yield break;
        }
        if (Global.userData.MapIsOpen)
        {
            IsForceGuiding = true;
        }
        yield return Utils.KeepLocked(Init());
        while (Popup.popupActive)
        {
            yield return null;
        }
        if (Global.userData.MapIsOpen)
        {
            UIMenu.isShow = true;
            IsGuiding = true;
        }
    }

    private void Awake()
    {
        // Hides everything before Start registers listeners, so nothing shows until an event
        // arrives.
        Hide();
        _welcomeRoot.SetActive(false);
        _nextBtnRoot.SetActive(false);
    }

    private void Start()
    {
        EventCenter.AddListener("CameraStatus", new UnityAction<object>(OnCameraChangeStatus));
        EventCenter.AddListener("UIMenuActive", new UnityAction<object>(UIMenuActive));
        EventCenter.AddListener("MapGuideHideText", new UnityAction<object>(HideTextWithAni));
        _mask.gameObject.SetActive(false);
    }

    /// <summary>
    /// Undoes every input restriction applied by the map steps before destroying the object;
    /// OnDestroy then unregisters events and unloads assets.
    /// </summary>
    private void DestroySelf()
    {
        IsGuiding = false;
        IsForceGuiding = false;
        CanRaycast = true;
        HideTextWithAni(null);
        SetMapUIOperation(true);
        CSharpSingleton<MapModule>.Instance.SetGobackEnabled(true);
        CSharpSingleton<MapModule>.Instance.UiMapMain.SetGobackEnabled(true);
        CSharpSingleton<MapModule>.Instance.MapWorldScript.GetMapSwipeOperator().SetSwipeEnable(true);
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("CameraStatus", new UnityAction<object>(OnCameraChangeStatus));
        EventCenter.RemoveListener("UIMenuActive", new UnityAction<object>(UIMenuActive));
        EventCenter.RemoveListener("MapGuideHideText", new UnityAction<object>(HideTextWithAni));
        // Slot 1 stays null if the sea area step was never reached, hence the per-slot check.
        for (int i = 0; i < _request.Length; i++)
        {
            if (_request[i] != null)
            {
                _request[i].Unload();
            }
        }
    }

    /// <summary>
    /// Only the finger is null-checked; the welcome root and mask must be assigned in the prefab.
    /// </summary>
    private void Hide()
    {
        if (_clickFinger != null)
        {
            _clickFinger.GetComponent<GuideClick>().Hide();
        }
        _welcomeRoot.SetActive(false);
        _mask.Hide(true);
    }

    /// <summary>
    /// Callers yield on this, so they also pause for the full time. For example, KeepLock(1f) holds
    /// Global.locked for one second and then clears it.
    /// </summary>
    private IEnumerator KeepLock(float time)
    {
        Global.locked = true;
        yield return new WaitForSeconds(time);
        Global.locked = false;
    }

    private void PlayAudio(string audioName)
    {
        GuideAudioPlayer.Instance.PlayAudio(audioName, 0f);
    }

    private void SetMapUIOperation(bool enable)
    {
        // Lets the method be called safely before the map world exists, as DestroySelf may do.
        if (CSharpSingleton<MapModule>.Instance.MapWorldScript == null)
        {
            return;
        }
        CSharpSingleton<MapModule>.Instance.MapWorldScript.SetRaycastEnable(enable);
    }

    private void ShowTextWithAni()
    {
        _welcomeRoot.SetActive(true);
        Animator animator = _welcomeRoot.GetComponent<Animator>();
        // The appear trigger fires only when the animator is enabled, but the text and role are
        // shown either way.
        if (animator.enabled)
        {
            animator.SetTrigger("chuxian");
        }
        _role.SetActive(true);
        _currentObj = _welcomeRoot;
    }

    /// <summary>
    /// The optional parameter lets this serve directly as the "MapGuideHideText" listener.
    /// </summary>
    private void HideTextWithAni(object obj = null)
    {
        if (_currentObj != null)
        {
            Animator animator = _currentObj.GetComponent<Animator>();
            if (animator.enabled)
            {
                // The text root is deactivated only when the animator is enabled, while the role
                // is hidden in either case.
                _welcomeRoot.SetActive(false);
            }
            _currentObj = null;
            _role.SetActive(false);
        }
    }

    private void UIMenuActive(object args)
    {
        // The event argument must be a boxed bool; the guide stays hidden during the pet guide or
        // while input is locked.
        if (GuideMgr.Instance.IsGuideingById(GuideID.Pet) || Global.locked)
        {
            Hide();
            return;
        }
        bool active = (bool)args;
        if (active)
        {
            GuideInMenu();
        }
        else
        {
            Hide();
        }
    }

    private void GuideInMenu()
    {
        _mapItem = UIMenu.instance.mapItem;
        if (_mapItem == null)
        {
            Debug.LogError("地图新手引导主场景：找不到UIMenu的Map对象");
            DestroySelf();
            return;
        }
        UIMenu.Locked = IsForceGuiding;
        IsGuiding = true;
        // Places the finger 50 units to the left of the map button at scale 1.
        _guideClickTarget = new GuideClickTarget(_mapItem.transform, 1f, Vector3.right * -50f);
        _clickFinger.GetComponent<GuideClick>().Show(_guideClickTarget, _delayForShowGuide);
        if (IsForceGuiding)
        {
            GuideMaskTarget maskTarget = new GuideMaskTarget(_mapItem.GetComponent<RectTransform>(), Vector2.one);
            _mask.Show(maskTarget, true);
        }
    }

    private void OnCameraChangeStatus(object o)
    {
        // Expects the payload to be a boxed int that maps onto CameraStatus; guiding starts only
        // on entering Map while no new island is being found.
        CameraStatus status = (CameraStatus)(int)o;
        if (status == CameraStatus.Map && !Global.isFindingNewIsland)
        {
            UIMenu.Locked = false;
            SetMapUIOperation(false);
            StartCoroutine(GuideInMap());
        }
    }

    /// <summary>
    /// Steps run strictly in order, and each one ends only after the player has done what it points
    /// at.
    /// </summary>
    private IEnumerator GuideInMap()
    {
        yield return OnMapMove();
        OnStartGuideNotice();
        yield return WaitForDialog(5.5f);
        yield return OnSeaArea();
        yield return OnUpgradeShipUI();
        yield return OnCollectFish();
        yield return OnPet();
    }

    private IEnumerator OnMapMove()
    {
        Global.locked = true;
        IsForceGuiding = true;
        // Waits one frame at a time until island data exists, because the move below needs it.
        while (CSharpSingleton<MapDataManager>.Instance.GetIslandDataArr().Length <= 0)
        {
            yield return 0;
        }
        // Disables going back, map operations and swiping so the player cannot leave during the
        // guide; DestroySelf re-enables all but operate.
        CSharpSingleton<MapModule>.Instance.SetGobackEnabled(false);
        CSharpSingleton<MapModule>.Instance.UiMapMain.SetGobackEnabled(false);
        CSharpSingleton<MapModule>.Instance.UiMapMain.SetOperateEnable(false);
        CSharpSingleton<MapModule>.Instance.MapWorldScript.GetMapSwipeOperator().SetSwipeEnable(false);
        yield return CSharpSingleton<MapModule>.Instance.MapWorldScript.GetMapSwipeOperator().MoveToIsLand(1, 1f);
        // Operations are disabled again after the move completes.
        CSharpSingleton<MapModule>.Instance.UiMapMain.SetOperateEnable(false);
        HideTextWithAni(null);
        yield return new WaitForSeconds(0.75f);
        Global.locked = false;
    }

    private void OnStartGuideNotice()
    {
        Global.locked = true;
        _clickFinger.SetActive(false);
        _welcomeRoot.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        _welComeText.text = Language.GetText("MapGuide.GoFishing");
        ShowTextWithAni();
        _mask.Show(true);
        // Reuses the click target set by GuideInMenu, since no new target has been chosen yet.
        _clickFinger.GetComponent<GuideClick>().Show(_guideClickTarget, 0f);
        Global.locked = false;
        PlayAudio("MapGuide_goFishing.mp3");
    }

    /// <summary>
    /// The lock lasts 1 s and a 0.5 s pause follows, so clicks in the first 1.5 s are ignored. With
    /// the default delay of 5.5, the loop then ends on a click or at 4 s, about 5.5 s after the
    /// start.
    /// </summary>
    private IEnumerator WaitForDialog(float delay = 5.5f)
    {
        yield return KeepLock(1f);
        yield return new WaitForSeconds(0.5f);
        _nextBtnRoot.SetActive(true);
        float elapsed = 0f;
        while (true)
        {
            elapsed += Time.deltaTime;
            if (Input.GetMouseButtonDown(0) || elapsed >= delay - 1.5f)
            {
                break;
            }
            yield return null;
        }
        HideTextWithAni(null);
        _nextBtnRoot.SetActive(false);
    }

    private IEnumerator OnSeaArea()
    {
        Global.locked = true;
        _clickFinger.SetActive(true);
        // The first island ship may be created later, so its presence is polled each frame.
        while (CSharpSingleton<MapModule>.Instance.MapWorldScript.GetFirstMapSceneIslandShip() == null)
        {
            yield return 0;
        }
        SetMapUIOperation(true);
        MapSceneIslandShip firstShip = CSharpSingleton<MapModule>.Instance.MapWorldScript.GetFirstMapSceneIslandShip();
        _firstPort = firstShip.transform;
        _guideClickTarget = new GuideClickTarget(_firstPort, 1.5f, default(Vector3));
        _welComeText.text = Language.GetText("MapGuide.Welcome");
        // Kept in slot 1 so OnDestroy can unload it.
        _request[1] = GameAssets.LoadAsync<GameObject>("Map/SeaAreaUIForNewbieGuide");
        yield return _request[1];
        _mask.Show(true);
        yield return new WaitForSeconds(0.5f);
        CSharpSingleton<MapModule>.Instance.UiMapMain.SetOperateEnable(true);
        // Raises the text 190 units so it does not cover the highlighted port.
        _welcomeRoot.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.up * 190f;
        ShowTextWithAni();
        _clickFinger.GetComponent<GuideClick>().Show(_guideClickTarget, 0f);
        GameObject seaArea = Instantiate<GameObject>(_request[1].asset as GameObject);
        // The sea area is parented beside the port with world rotation reset, and the mask targets
        // its first child.
        seaArea.transform.SetParent(_firstPort.parent, false);
        seaArea.transform.eulerAngles = Vector3.zero;
        _mask.target = new GuideMaskTarget(seaArea.transform.GetChild(0).GetComponent<RectTransform>(), Vector2.right * 1f + Vector2.up * 1f, Vector2.left * 50f);
        Global.locked = false;
        PlayAudio("MapGuide_welcome.mp3");
        yield return KeepLock(1f);
        UIMapShipUpgrade upgradePanel = CSharpSingleton<MapModule>.Instance.MapWorldScript.GetMapShipUpgradePanel();
        yield return CSharpSingleton<MapModule>.Instance.MapWorldScript.PreloadShipUpgradeAsset();
        // The panel is fetched again each frame because it may not exist until the player taps the
        // port.
        while (upgradePanel == null || !upgradePanel.IsShowing())
        {
            yield return null;
            upgradePanel = CSharpSingleton<MapModule>.Instance.MapWorldScript.GetMapShipUpgradePanel();
        }
        // Map input is turned off again once the panel opens, so only the panel can be used.
        SetMapUIOperation(false);
        HideTextWithAni(null);
    }

    private IEnumerator OnUpgradeShipUI()
    {
        Global.locked = true;
        CanRaycast = false;
        yield return null;
        // Both checks are needed because the panel may not exist yet and may exist while hidden.
        while (CSharpSingleton<MapModule>.Instance.MapWorldScript.GetMapShipUpgradePanel() == null
            || !CSharpSingleton<MapModule>.Instance.MapWorldScript.GetMapShipUpgradePanel().IsShowing())
        {
            yield return null;
        }
        _clickFinger.GetComponent<GuideClick>().Hide();
        _clickFinger.SetActive(true);
        _welComeText.text = Language.GetText("MapGuide.FishValue");
        yield return KeepLock(0.5f);
        ShowTextWithAni();
        _shipClick = CSharpSingleton<MapModule>.Instance.MapWorldScript.GetMapShipUpgradePanel();
        // Targets the panel's first item, with finger and mask both offset 50 units up.
        _guideClickTarget = new GuideClickTarget(_shipClick.GetFirstItem(), 1f, Vector3.up * 50f);
        _clickFinger.GetComponent<GuideClick>().Show(_guideClickTarget, _delayForShowGuide);
        _mask.Show(true);
        _mask.target = new GuideMaskTarget(_shipClick.GetFirstItem().GetComponent<RectTransform>(), Vector2.right * 2f + Vector2.up * 1f, Vector2.up * 50f);
        PlayAudio("MapGuide_fishValue.mp3");
        Global.locked = false;
        yield return null;
        // Ends when the player closes the panel.
        while (CSharpSingleton<MapModule>.Instance.MapWorldScript.GetMapShipUpgradePanel().IsShowing())
        {
            yield return null;
        }
        HideTextWithAni(null);
    }

    public IEnumerator OnCollectFish()
    {
        // Records the main mission unlock before the collect step is shown.
        DailyTaskModule.RecordMainMission("unLock", 1L, "fisher");
        _clickFinger.SetActive(true);
        ShowTextWithAni();
        _welcomeRoot.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        _welComeText.text = Language.GetText("MapGuide.CollectFish");
        RectTransform collectButton = CSharpSingleton<MapModule>.Instance.UiMapMain.GetFishCollectButton().GetComponent<RectTransform>();
        _guideClickTarget = new GuideClickTarget(collectButton, 1.5f, default(Vector3));
        _clickFinger.GetComponent<GuideClick>().Show(_guideClickTarget, 0f);
        _mask.Show(true);
        _mask.target = new GuideMaskTarget(collectButton, Vector2.right * 1.7f + Vector2.up * 2.2f, Vector2.up * 5f + Vector2.left * 5f);
        yield return 0;
        PlayAudio("MapGuide_collectFish.mp3");
        // Waits until the collected fish count is 10 or less. For example, at 25 it keeps waiting,
        // and once collecting brings it to 10 the step ends.
        while (CSharpSingleton<MapDataManager>.Instance.FishCollectData.CalcCurrentFishCollected() > 10)
        {
            yield return null;
        }
    }

    private IEnumerator OnPet()
    {
        UIMapMain mapMain = CSharpSingleton<MapModule>.Instance.UiMapMain;
        HideTextWithAni(null);
        _clickFinger.GetComponent<GuideClick>().Hide();
        yield return new WaitForSeconds(0.5f);
        // The pet entrance is guided only when a pet can level up; otherwise the step goes
        // straight to teardown.
        if (Pet.PetCanLevelUp())
        {
            while (!mapMain.IsPetEntranceShowing())
            {
                yield return null;
            }
            _clickFinger.SetActive(true);
            _welComeText.text = Language.GetText("MapGuide.PetEntrance");
            ShowTextWithAni();
            Transform petEntrance = mapMain.GetPetEntranceButtonTransform();
            _guideClickTarget = new GuideClickTarget(petEntrance, 1.5f, default(Vector3));
            _clickFinger.GetComponent<GuideClick>().Show(_guideClickTarget, 0f);
            _mask.Show(true);
            _mask.target = new GuideMaskTarget(petEntrance.GetComponent<RectTransform>(), Vector2.right * 1.7f + Vector2.up * 2.2f, Vector2.up * 5f + Vector2.left * 5f);
            PlayAudio("MapGuide_petEntrance.mp3");
            // Ends when the entrance stops showing, presumably because it was tapped.
            while (mapMain.IsPetEntranceShowing())
            {
                yield return null;
            }
        }
        Hide();
        // Keeps the object for 2 s after hiding before DestroySelf resets flags and destroys it.
        yield return new WaitForSeconds(2f);
        DestroySelf();
    }
}
