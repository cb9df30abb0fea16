/*
 * Drives the map screen's overlay UI: sliding side panels, the daily fish collection widgets, the
 * friends-on-island view, the pet entrance and the star counter. A single instance is created by
 * the static Initialize coroutine, which loads and instantiates the UI prefab, registers it on
 * MapManager, resets the panels to their hidden positions and then loads the friends overlay; both
 * asset requests are kept in a static array and unloaded in OnDestroy. Each frame Update decides
 * from global popup, island-search and camera state whether the panels should show, and
 * UIMapToggle tweens them in or out only when that answer changes. Fish collection flows through
 * CollectFish, which posts through the map model, and a set of HOTween animations fired from other
 * code or the "MapFishFly" event. Every member first checks a static XLua delegate and, when one
 * is set, hands the whole call to it and returns.
 */
using UnityEngine;
using Holoville.HOTween;
using Spine.Unity;

public class UI_Map : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Shared by Initialize and InitFriendsUI: slot 0 holds the UI prefab load and slot 1 the
    /// friends overlay load; OnDestroy unloads every slot.
    /// </summary>
    private static GameAssetRequest[] request;
    private FriendForMap mFriendForMap;
    [UnityEngine.SerializeField]
    private MapFishCount mMapFishCount;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject mStar;
    private Map mMap;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject Back_FromMapToIsland;
    private UnityEngine.GameObject mapPrefab;
    private UnityEngine.GameObject mapSkyPrefab;
    [UnityEngine.SerializeField]
    private UIShaker fishUIshaker;
    public UnityEngine.GameObject FishCollect;
    public UnityEngine.UI.Text fishCollectCount;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject CollectFishUIClickEffect;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject fishUISBGO;
    private SkeletonGraphic fishUISB;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject fishFly;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_FishLight;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject FishIncreaseEffect;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject FishPrototype;
    [UnityEngine.SerializeField]
    private Language FishText;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject FishEndPositin;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Image FishLoading;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject mCloud;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject petEntrance;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text starCount;
    private static UnityEngine.GameObject uiMapPrefab;
    private static UnityEngine.GameObject uiMap;
    [UnityEngine.SerializeField]
    private MapViewIsland mapViewIsland;
    private bool uiVisible;
    [UnityEngine.SerializeField]
    private UnityEngine.RectTransform center;
    [UnityEngine.SerializeField]
    private UnityEngine.RectTransform left;
    [UnityEngine.SerializeField]
    private UnityEngine.RectTransform right;
    [UnityEngine.SerializeField]
    private UnityEngine.RectTransform back_FromMapToIsland;
    [UnityEngine.SerializeField]
    private UnityEngine.RectTransform totalFishUI;
    /// <summary>
    /// Hide/show pairs are anchored x positions for each panel; e.g. the center panel sits at 300
    /// when hidden and slides to -160 when shown.
    /// </summary>
    private float m_CenterHideX = 300f;
    private float m_CenterShowX = -160f;
    private float m_LeftHideX = -350f;
    private float m_LeftShowX = 14f;
    private float m_RightHideX = 100f;
    private float m_RightShowX = -85f;
    private float m_Back_FromMapToIslandHideX = -55f;
    private float m_Back_FromMapToIslandShowX = 56f;
    private float m_TotalFishUIHideX = 300f;
    private float m_TotalFishUIShowX = -20f;
    private bool mInteractable = true;
    /// <summary>
    /// Public so HOTween can tween it by name; FishFlyAnimation tweens it to 0 only as a 0.83
    /// second timer for the light effect.
    /// </summary>
    public float m_FishLightTime;
    /// <summary>
    /// Euler angles given to the flying fish, picked by which side of MapModel.CenterLine_X the
    /// source lies on.
    /// </summary>
    private UnityEngine.Vector3 v_FishFlyLeft = new UnityEngine.Vector3(20f, 204f, 9f);
    private UnityEngine.Vector3 v_FishFlyRight = new UnityEngine.Vector3(0f, 315f, 5.5f);

    /// <summary>
    /// This static XLua delegate pattern repeats for every member: when the delegate is non-null
    /// the call is forwarded to it and the C# body below is skipped.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate6 _c__Hitfix0_ctor;
    public UI_Map() {
        if (_c__Hitfix0_ctor != null) { 
            _c__Hitfix0_ctor.Invoke(this);
            return;
        }
    }
    

    private static XLua.__Gen_Hotfix_Delegate315 __Hitfix0_get_Cloud;
    public UnityEngine.GameObject Cloud {
        get {
            if (__Hitfix0_get_Cloud != null) {
                return (UnityEngine.GameObject)__Hitfix0_get_Cloud.Invoke(this);
            }
            return mCloud;
        }
    }
    

    private static XLua.__Gen_Hotfix_Delegate125 __Hitfix0_get_Star;
    public UnityEngine.Transform Star {
        get {
            if (__Hitfix0_get_Star != null) {
                return (UnityEngine.Transform)__Hitfix0_get_Star.Invoke(this);
            }
            // Gives the transform of the serialized star object, so mStar must be assigned in the
            // prefab.
            return mStar.transform;
        }
    }
    

    private static XLua.__Gen_Hotfix_Delegate15 __Hitfix0_get_UIVisible;
    public bool UIVisible {
        get {
            if (__Hitfix0_get_UIVisible != null) {
                return (bool)__Hitfix0_get_UIVisible.Invoke(this);
            }
            return uiVisible;
        }
                
    }


    private static XLua.__Gen_Hotfix_Delegate70 __Hitfix0_get_MapShipGuide_FishCollect;
    public UnityEngine.RectTransform MapShipGuide_FishCollect {
        get {
            if (__Hitfix0_get_MapShipGuide_FishCollect != null) {
                return (UnityEngine.RectTransform)__Hitfix0_get_MapShipGuide_FishCollect.Invoke(this);
            }
            // Hands the map ship guide the RectTransform of the collect-fish button so it can
            // point at it.
            return FishPrototype.GetComponent<RectTransform>();
        }
    }
  

    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_Awake;
    private void Awake () {
        if (__Hitfix0_Awake != null) {
            __Hitfix0_Awake.Invoke(this);
            return;
        }
        // Starts with the fish light and back button hidden; ToMap later turns the back button on.
        m_FishLight.SetActive(false);
        Back_FromMapToIsland.SetActive(false);
        // Runs as a coroutine because the collect-fish controller may not exist yet when this
        // object wakes.
        StartCoroutine(initCollectFishStatus());
        fishUISB = fishUISBGO.GetComponent<SkeletonGraphic>();
        // Paired with the RemoveListener in OnDestroy; without that removal the event would keep
        // calling into a destroyed object.
        EventCenter.AddListener<object>("MapFishFly", FishFlyAnimation);
        
    }
    


    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_Start;
    private void Start () {
        if (__Hitfix0_Start != null) {
            __Hitfix0_Start.Invoke(this);
            return;
        }
        string title = Language.GetText("Map.DailyCollectFishForm");
        mMapFishCount.text_fishNumPerDay.text = title;
    
        // The star count is read once here; nothing in this class refreshes it afterwards.
        starCount.text = Global.userData.stars.ToString();
    }
    


    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_Update;
    private void Update () {
        if (__Hitfix0_Update != null) {
            __Hitfix0_Update.Invoke(this);
            return;
        }
        // Called every frame; UIMapToggle returns early when the wanted state is unchanged, so
        // tweens only start on a real switch.
        UIMapToggle(!Global.isPopup && !Global.isFindingNewIsland && Global.camera.status == CameraStatus.Map);
    }
    


    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnDestroy;
    private void OnDestroy () {
        if (__Hitfix0_OnDestroy != null) {
            __Hitfix0_OnDestroy.Invoke(this);
            return;
        }
        // Unloads both asset requests made by Initialize and InitFriendsUI.
        for(int i = 0; i < request.Length; ++ i)
            request[i].Unload();
 
        // The friends overlay is a separate root object, so it is not destroyed with this one and
        // must be removed explicitly.
        if (mFriendForMap != null) {
            UnityEngine.GameObject.Destroy(mFriendForMap.gameObject);
        }

        EventCenter.RemoveListener<object>("WindowChange", BtnBackToIsland);
        EventCenter.RemoveListener<object>("MapFishFly", FishFlyAnimation);
        // Clears the static references so they do not point at destroyed objects once this UI is
        // gone.
        uiMapPrefab = null;
        UnityEngine.GameObject.Destroy(uiMap);
        uiMap = null;
        UnityEngine.GameObject.Destroy(Back_FromMapToIsland);
        UnityEngine.GameObject.Destroy(FishCollect);
        UnityEngine.GameObject.Destroy(FishIncreaseEffect);
        UnityEngine.GameObject.Destroy(FishPrototype);
        UnityEngine.GameObject.Destroy(FishEndPositin);

        // Restores Global.interactable to true through the property setter in case it had been
        // left false.
        interactable = true;
    }
    




    private static XLua.__Gen_Hotfix_Delegate12 __Hitfix0_SetMap;
    public void SetMap(Map tMap) {
        if (__Hitfix0_SetMap != null) {
            __Hitfix0_SetMap.Invoke(this, tMap);
            return;
        }
        mMap = tMap;
        // Passes this UI to the island view so it can call back into it.
        mapViewIsland.SetMap(this);
    }
    

    private static XLua.__Gen_Hotfix_Delegate39 __Hitfix0_Initialize;
    public static System.Collections.IEnumerator Initialize() {
        if (__Hitfix0_Initialize != null) {
            return (System.Collections.IEnumerator)__Hitfix0_Initialize.Invoke();
        }
        return InitializeRoutine();
    }

    private static System.Collections.IEnumerator InitializeRoutine() {
        // Does nothing when MapManager already holds a UI_Map, so repeated calls create only one
        // instance.
        if (MapManager.Instance.uiMap != null) {
            yield break;
        }

        // The array is created before InitFriendsUI runs because that routine writes slot 1.
        request = new GameAssetRequest[2];
        request[0] = GameAssets.LoadAsync<GameObject>("Map/UI_Map");
        yield return request[0];

        uiMapPrefab = request[0].asset as GameObject;
        uiMap = GameObject.Instantiate<GameObject>(uiMapPrefab);
        MapManager.Instance.uiMap = uiMap.GetComponent<UI_Map>();
        // Panels are moved to their hidden positions before the first Update, so the first
        // UIMapToggle(true) slides them in rather than popping.
        MapManager.Instance.uiMap.initUI();

        // Waiting here means Initialize finishes only after the friends overlay exists, which
        // ShowFriendsUI and HideUI rely on.
        yield return MapManager.Instance.uiMap.InitFriendsUI();
    }
    

    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_Release;
    public void Release() {
        if (__Hitfix0_Release != null) {
            __Hitfix0_Release.Invoke(this);
            return;
        }
        // Closes the window entry first, then destroys this object after one second so closing
        // effects can still run.
        ToMain();
        UnityEngine.GameObject.Destroy(gameObject, 1f);
    }

    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_initUI;
    private void initUI() {
        if (__Hitfix0_initUI != null) {
            __Hitfix0_initUI.Invoke(this);
            return;
        }
        // Each panel keeps its current y and only its x is set to the hidden value.
        UnityEngine.Vector2 position = center.anchoredPosition;
        
        position.x = m_CenterHideX;
        center.anchoredPosition = position;
        
        position.x = m_LeftHideX;
        left.anchoredPosition = position;
        
        position = right.anchoredPosition;
        position.x = m_RightHideX;
        right.anchoredPosition = position;
        
        position = back_FromMapToIsland.anchoredPosition;
        position.x = m_Back_FromMapToIslandHideX;
        back_FromMapToIsland.anchoredPosition = position;
        
        position = totalFishUI.anchoredPosition;
        position.x = m_TotalFishUIHideX;
        totalFishUI.anchoredPosition = position;
        
        FishIncreaseEffect.SetActive(false);
        CollectFishUIClickEffect.SetActive(false);
    }
    

    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_BackToIsland;
    public void BackToIsland() {
        if (__Hitfix0_BackToIsland != null) {
            __Hitfix0_BackToIsland.Invoke(this);
            return;
        }
        // Returning to the island is delegated to the Map's ToMain coroutine, run through
        // CoroutineProxy rather than on this component.
        CoroutineProxy.Start (mMap.ToMain());
    }
    
    
    private static XLua.__Gen_Hotfix_Delegate12 __Hitfix0_BtnBackToIsland;
    /// <summary>
    /// Same effect as BackToIsland but takes an object argument so it fits the EventCenter listener
    /// signature.
    /// </summary>
    public void BtnBackToIsland(object o = null) {
        if (__Hitfix0_BtnBackToIsland != null) {
            __Hitfix0_BtnBackToIsland.Invoke(this, o);
            return;
        }
        CoroutineProxy.Start (mMap.ToMain());
    }
    

    private static XLua.__Gen_Hotfix_Delegate12 __Hitfix0_clickDelegate;
    /// <summary>
    /// Handles UI clicks passed as a Hashtable: only entries with type "mapUIEvt" and a
    /// "targetName" key are acted on.
    /// </summary>
    public void clickDelegate(System.Collections.Hashtable ht) {
        if (__Hitfix0_clickDelegate != null) {
            __Hitfix0_clickDelegate.Invoke(this, ht);
            return;
        }
        if (ht.ContainsKey("type") == true && ht.ContainsKey("targetName") == true && (string)ht["type"] == "mapUIEvt") {
            // "param" takes priority; when it is empty the target name is used instead, e.g. param
            // "" with targetName "BuyFish" opens the fish purchase.
            string objectName = (string)ht["param"];
            if (objectName.Length == 0)
                objectName = (string)ht["targetName"];
            // Names not listed fall through with no action.
            switch (objectName) {
                case "BuyMoney":
                    UIQuickPayment.Show(ShopType.Money, "bigMap", string.Empty);
                    break;
                case "BuyFish":
                    QuickBuy4Pet.BuyFish();
                    break;
                case "ToPet":
                    MapManager.Instance.uiMap.UIMapToPetShow();
                    break;
                case "Star":
                    StartCoroutine(UIAssistant.Init(SharkAssistant.Scene.Star));
                    break;
            }
        }
    }
    

    private static XLua.__Gen_Hotfix_Delegate34 __Hitfix0_UIMapToggle;
    private void UIMapToggle(bool visible) {
        if (__Hitfix0_UIMapToggle != null) {
            __Hitfix0_UIMapToggle.Invoke(this, visible);
            return;
        }
        // Also skipped while the map is in island overview; uiVisible is left unchanged so the
        // switch is retried on a later frame.
        if (visible == uiVisible || MapManager.Instance.map.IsOverViewIsland())
            return;
        
        uiVisible = visible;
        
        UnityEngine.Vector2 position = center.anchoredPosition;
        if (visible) {
            // The panels are shown only once the map is unlocked; before that they stay inactive
            // while their positions still tween.
            if(Global.userData.MapIsOpen){
                // Toggling each panel off then on fires OnDisable and OnEnable, so components on
                // the panel start again from their enabled state.
                left.gameObject.SetActive(false);
                left.gameObject.SetActive(true);
                totalFishUI.gameObject.SetActive(false);
                totalFishUI.gameObject.SetActive(true);
                back_FromMapToIsland.gameObject.SetActive(false);
                back_FromMapToIsland.gameObject.SetActive(true);
                center.gameObject.SetActive(false);
                center.gameObject.SetActive(true);
                right.gameObject.SetActive(false);
                right.gameObject.SetActive(true);
            }
            else{
                totalFishUI.gameObject.SetActive(false);
                left.gameObject.SetActive(false);
                center.gameObject.SetActive(false);
                right.gameObject.SetActive(false);
            }
            // Fish effects are reset on every show so one left running from an earlier collection
            // does not replay.
            FishIncreaseEffect.SetActive(false);
            CollectFishUIClickEffect.SetActive(false);
        }
        position.x = visible ? m_CenterShowX : m_CenterHideX;

        // Killing any running tween on the panel first stops a half-finished hide from fighting
        // the new show.
        HOTween.Kill(center);
        HOTween.To(center, Config.MainUITweenDuration, new TweenParms().Prop("anchoredPosition", position).Ease(EaseType.EaseOutQuad));
        
        position.x = visible ? m_LeftShowX : m_LeftHideX;
        HOTween.Kill(left);
        HOTween.To(left, Config.MainUITweenDuration, new TweenParms().Prop("anchoredPosition", position).Ease(EaseType.EaseOutQuad));
        
        position = totalFishUI.anchoredPosition;
        position.x = visible ? m_TotalFishUIShowX : m_TotalFishUIHideX;
        HOTween.Kill(totalFishUI);
        HOTween.To(totalFishUI, Config.MainUITweenDuration, new TweenParms().Prop("anchoredPosition", position).Ease(EaseType.EaseOutQuad));

        position = back_FromMapToIsland.anchoredPosition;
        position.x = visible ? m_Back_FromMapToIslandShowX : m_Back_FromMapToIslandHideX;
        HOTween.Kill(back_FromMapToIsland);
        HOTween.To(back_FromMapToIsland, Config.MainUITweenDuration, new TweenParms().Prop("anchoredPosition", position).Ease(EaseType.EaseOutQuad));
        
        position = right.anchoredPosition;
        position.x = visible ? m_RightShowX : m_RightHideX;
        HOTween.Kill(right);
        // This tween sets no ease type, so it uses HOTween's default instead of EaseOutQuad.
        HOTween.To(right, Config.MainUITweenDuration, new TweenParms().Prop("anchoredPosition", position));
    }
    


    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_CollectFish;
    /// <summary>
    /// Starts a fish collection when the controller exists and allows it, otherwise shows a tip.
    /// </summary>
    public void CollectFish(){
        if (__Hitfix0_CollectFish != null) {
            __Hitfix0_CollectFish.Invoke(this);
            return;
        }
        if (MapManager.Instance.collectFishController == null || MapManager.Instance.collectFishController.CanCollect() == false) {
            TopTip.Show(Language.GetText("ui.map.notcollectfish"));
            return;
        }
        
        // Posts unless both Collecting and Working are true; e.g. Collecting true with Working
        // false still posts.
        if (!MapManager.Instance.collectFishController.Collecting || !MapManager.Instance.collectFishController.Working) {
            // During the ship guide, collecting hides the guide and lets the map move again.
            if (MapShipGuide.isGuiding) {
                MapManager.Instance.mapshipguide.CurrentMapShipGuideStatus = MapShipGuideStatus.Hide;
                MapManager.Instance.mapModel.canMove = true;
            }
            CoroutineProxy.Start(MapManager.Instance.mapModel.PostFishCollect(MapManager.Instance.collectFishController.fishCollect));
        }
    }


    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_FishCollectClickAnimation;
    public void FishCollectClickAnimation() {
        if (__Hitfix0_FishCollectClickAnimation != null) {
            __Hitfix0_FishCollectClickAnimation.Invoke(this);
            return;
        }
        // Counts the controller's fishCollect down to 0 over 0.9 seconds, refreshing the displayed
        // count on each tween step.
        HOTween.To(MapManager.Instance.collectFishController, 0.9f, new TweenParms().Prop("fishCollect", 0).Ease(EaseType.Linear).OnUpdate(() => {
            MapManager.Instance.collectFishController.FishCountTextViewUpdate();
        }));
        FishIncreaseAnimation();
    }

    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_FishIncreaseAnimation;
    public void FishIncreaseAnimation() {
        if (__Hitfix0_FishIncreaseAnimation != null) {
            __Hitfix0_FishIncreaseAnimation.Invoke(this);
            return;
        }
        // Switching the effect off then on restarts it even when it is still playing from an
        // earlier call.
        FishIncreaseEffect.SetActive(false);
        FishIncreaseEffect.SetActive(true);
        FishAnimation();
    }

    private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_FishUICollectAnimation;
    public System.Collections.IEnumerator FishUICollectAnimation() {
        if (__Hitfix0_FishUICollectAnimation != null) {
            return (System.Collections.IEnumerator)__Hitfix0_FishUICollectAnimation.Invoke(this);
        }
        return FishUICollectAnimationRoutine();
    }

    /// <summary>
    /// Pulses the collect button to 1.2 scale and back, about 0.4 seconds plus one frame.
    /// </summary>
    private System.Collections.IEnumerator FishUICollectAnimationRoutine() {
        HOTween.To(FishPrototype.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 1.2f).OnComplete(() => {
        }));
        yield return new WaitForSeconds(0.2f);
        HOTween.To(FishPrototype.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one).OnComplete(() => {
        }));
        yield return new WaitForSeconds(0.2f);
        yield return 0;
    }

    private static XLua.__Gen_Hotfix_Delegate15 __Hitfix0_get_interactable;
    private static XLua.__Gen_Hotfix_Delegate34 __Hitfix0_set_interactable;
    private bool interactable {
        get {
            if (__Hitfix0_get_interactable != null) {
                return (bool)__Hitfix0_get_interactable.Invoke(this);
            }
            return mInteractable;
        }
        set {
            if (__Hitfix0_set_interactable != null) {
                __Hitfix0_set_interactable.Invoke(this, value);
                return;
            }
            // Global.interactable is written only on a real change, so setting the same value
            // twice has no side effect.
            if (mInteractable == value)
                return;
        
            mInteractable = value;
        
            Global.interactable = value;
        }
    }

    private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_initCollectFishStatus;
    private System.Collections.IEnumerator initCollectFishStatus() {
        if (__Hitfix0_initCollectFishStatus != null) {
            return (System.Collections.IEnumerator)__Hitfix0_initCollectFishStatus.Invoke(this);
        }
        return initCollectFishStatusRoutine();
    }

    private System.Collections.IEnumerator initCollectFishStatusRoutine() {
        // Polls once per frame until MapManager has a collect-fish controller.
        while (MapManager.Instance.collectFishController == null) {
            yield return 0;
        }
        // Writes the controller's own fishCollect value back to it once the controller is
        // available.
        MapManager.Instance.collectFishController.fishCollect = MapManager.Instance.collectFishController.fishCollect;
    }
 
    private static XLua.__Gen_Hotfix_Delegate15 __Hitfix0_ToMap;
    public bool ToMap() {
        if (__Hitfix0_ToMap != null) {
            return (bool)__Hitfix0_ToMap.Invoke(this);
        }
        // Registers a window entry named after this object whose close action returns to the
        // island, then shows the back button.
        BackInfo info = new BackInfo(name);
        info.close = MapManager.Instance.uiMap.BackToIsland;
        EventCenter.Invoke("WindowChange", info);
        Back_FromMapToIsland.SetActive(true);
        return true;
    }
    

    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_ToMain;
    public void ToMain() {
        if (__Hitfix0_ToMain != null) {
            __Hitfix0_ToMain.Invoke(this);
            return;
        }
        Back_FromMapToIsland.SetActive(false);
        BackInfo info = new BackInfo(name);
        // isCleanList is set so the close request clears the window list, not just this entry.
        info.isCleanList = true;
        EventCenter.Invoke("CloseWindow", info);
    }
    

    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_UpdateFishNumPerDay;
    public void UpdateFishNumPerDay(){
        if (__Hitfix0_UpdateFishNumPerDay != null) {
            __Hitfix0_UpdateFishNumPerDay.Invoke(this);
            return;
        }
        mMapFishCount.UpdateFishNumPerDay();
    }
    
    private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_InitFriendsUI;
    private System.Collections.IEnumerator InitFriendsUI() {
        if (__Hitfix0_InitFriendsUI != null) {
            return (System.Collections.IEnumerator)__Hitfix0_InitFriendsUI.Invoke(this);
        }
        return InitFriendsUIRoutine();
    }

    private System.Collections.IEnumerator InitFriendsUIRoutine() {
        // Uses the static request array, so Initialize must have created it before this runs.
        request[1] = GameAssets.LoadAsync<GameObject>("Map/FriendForMap");
        yield return request[1];
        GameObject FriendForMapRoot = request[1].asset as GameObject;
        this.mFriendForMap = GameObject.Instantiate<GameObject>(FriendForMapRoot).GetComponent<FriendForMap>();
    }
     
    
    private static XLua.__Gen_Hotfix_Delegate99 __Hitfix0_ShowFriendsUI;
    public System.Collections.IEnumerator ShowFriendsUI(int islandId) {
        if (__Hitfix0_ShowFriendsUI != null) {
            return (System.Collections.IEnumerator)__Hitfix0_ShowFriendsUI.Invoke(this, islandId);
        }
        return ShowFriendsUIRoutine(islandId);
    }

    private System.Collections.IEnumerator ShowFriendsUIRoutine(int islandId) {
        // Does nothing when the map, its scene or the island list is missing or empty.
        if (mMap != null && mMap.mapScene != null && MapManager.Instance.mapModel.IslandInfos != null && MapManager.Instance.mapModel.IslandInfos.Length > 0) {
            // Island objects are looked up by their number as the child name, e.g. island 3 is the
            // child named "3".
            Transform island = mMap.IsLandRoot.transform.FindChild(islandId.ToString());
            while(island == null){
                // Stops waiting if the player has moved to another island in the meantime;
                // otherwise retries next frame.
                if(islandId != MapManager.Instance.mapModel.GetCurrentIslandNumber()){
                    yield break;
                }
                island = mMap.IsLandRoot.transform.FindChild(islandId.ToString());
                yield return 0;
            }
            // The first child of the island object is used as the anchor for friend data, and the
            // loop waits until it exists.
            Transform islandShow = island.childCount > 0 ? island.GetChild(0) : null;
            while(islandShow == null){
                if(islandId != MapManager.Instance.mapModel.GetCurrentIslandNumber()){
                    yield break;
                }
                islandShow = island.childCount > 0 ? island.GetChild(0) : null;
                yield return 0;
            }
            // Island numbers are 1-based, so the current number minus one indexes IslandInfos.
            mFriendForMap.initfriendData(MapManager.Instance.mapModel.IslandInfos[MapManager.Instance.mapModel.GetCurrentIslandNumber() - 1].Friends, islandShow);
        }
    }
    
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_CloseFriendsInfo;
    public void CloseFriendsInfo() {
        if (__Hitfix0_CloseFriendsInfo != null) {
            __Hitfix0_CloseFriendsInfo.Invoke(this);
            return;
        }
        // Requires InitFriendsUI to have finished, since mFriendForMap is set only there.
        mFriendForMap.CloseFriendsInfo();
    }
    
    
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_UIMapToPetShow;
    public void UIMapToPetShow() {
        if (__Hitfix0_UIMapToPetShow != null) {
            __Hitfix0_UIMapToPetShow.Invoke(this);
            return;
        }
        // Pet entrance actions are all forwarded to the MapToPetMgr on the petEntrance object.
        petEntrance.GetComponent<MapToPetMgr>().ShUIShowMapToPet();
    }
    
    
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_UIMapToPetHide;
    private void UIMapToPetHide() {
        if (__Hitfix0_UIMapToPetHide != null) {
            __Hitfix0_UIMapToPetHide.Invoke(this);
            return;
        }
        petEntrance.GetComponent<MapToPetMgr>().FadeOutImmediately();
    }
    
    
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_GoToPet;
    public void GoToPet() {
        if (__Hitfix0_GoToPet != null) {
            __Hitfix0_GoToPet.Invoke(this);
            return;
        }
        petEntrance.GetComponent<MapToPetMgr>().GoToPet();
    }


    private static XLua.__Gen_Hotfix_Delegate34 __Hitfix0_SetCollectFishStatus;
    public void SetCollectFishStatus(bool canCollect) {
        if (__Hitfix0_SetCollectFishStatus != null) {
            __Hitfix0_SetCollectFishStatus.Invoke(this, canCollect);
            return;
        }
        // Greys or restores the collect button and its children, and sets the label's grey flag to
        // the opposite of canCollect.
        Utils.SetGreyStatusRecursively(FishPrototype, canCollect);
        FishText.grey = !canCollect;
    }

    private static XLua.__Gen_Hotfix_Delegate70 __Hitfix0_get_CollectFishEndPositin;
    public RectTransform CollectFishEndPositin {
        get {
            if (__Hitfix0_get_CollectFishEndPositin != null) {
                return (UnityEngine.RectTransform)__Hitfix0_get_CollectFishEndPositin.Invoke(this);
            }
            // Gives the RectTransform that flying fish should head for when collected.
            return FishEndPositin.GetComponent<RectTransform>();
        }
    }

    private static XLua.__Gen_Hotfix_Delegate315 __Hitfix0_Btn4MapToPetEntrance;
    public UnityEngine.GameObject Btn4MapToPetEntrance() {
        if (__Hitfix0_Btn4MapToPetEntrance != null) {
            return (UnityEngine.GameObject)__Hitfix0_Btn4MapToPetEntrance.Invoke(this);
        }
        // Exposes the pet button from MapToPetMgr so other code can reach it.
        return this.petEntrance.GetComponent<MapToPetMgr>().Btn4Pet;
    }
    
    private static XLua.__Gen_Hotfix_Delegate15 __Hitfix0_get_ViewIsland;
    private static XLua.__Gen_Hotfix_Delegate34 __Hitfix0_set_ViewIsland;
    /// <summary>
    /// Reads and writes the island view's IsShow flag directly; this class keeps no copy of it.
    /// </summary>
    public bool ViewIsland {
        get {
            if (__Hitfix0_get_ViewIsland != null) {
                return (bool)__Hitfix0_get_ViewIsland.Invoke(this);
            }
            return mapViewIsland.IsShow;
        }
        set {
            if (__Hitfix0_set_ViewIsland != null) {
                __Hitfix0_set_ViewIsland.Invoke(this, value);
                return;
            }
            mapViewIsland.IsShow = value;
        }
    }

    private static XLua.__Gen_Hotfix_Delegate48 __Hitfix0_SetViewIslandUIPosition;
    public void SetViewIslandUIPosition(int islandNO) {
        if (__Hitfix0_SetViewIslandUIPosition != null) {
            __Hitfix0_SetViewIslandUIPosition.Invoke(this, islandNO);
            return;
        }
        // islandNO is 1-based: island 1 uses Islands[0].
        Transform islandRootTrans = MapManager.Instance.map.mapScene.Islands[islandNO - 1].transform;
        mapViewIsland.SetPosition(islandRootTrans);
    }

    private static XLua.__Gen_Hotfix_Delegate12 __Hitfix0_FishFlyAnimation;
    /// <summary>
    /// Handler for the "MapFishFly" event; the argument must be a Transform, whose world position
    /// is where the fish starts.
    /// </summary>
    private void FishFlyAnimation(object trans) {
        if (__Hitfix0_FishFlyAnimation != null) {
            __Hitfix0_FishFlyAnimation.Invoke(this, trans);
            return;
        }
        fishFly.SetActive(true);
        Transform tsTrans = (Transform)trans;
        // Viewport coordinates run 0 to 1, so subtracting 0.5 and multiplying by the canvas size
        // gives an offset from the canvas center; e.g. x 0.75 on a 1080-wide canvas gives 270.
        Vector3 pos = Global.camera.cameraComponent.WorldToViewportPoint(tsTrans.position);
        RectTransform CanvasRect=Global.canvas.transform as RectTransform;
        Vector3 Vn =new Vector3( CanvasRect.sizeDelta.x * (pos.x - 0.5f),
        CanvasRect.sizeDelta.y * (pos.y - 0.5f), 0);
        // The canvas-space offset is turned into a world-space vector before being used as the
        // fish's position.
        Vector3 newPos= Global.canvas.transform.TransformVector(Vn);

        // Sources left of the center line get the left-facing angles, others the right-facing
        // ones.
        bool peng = tsTrans.position.x < MapModel.CenterLine_X;
        if (peng) {
            fishFly.transform.localEulerAngles = v_FishFlyLeft;
        }else {
            fishFly.transform.localEulerAngles = v_FishFlyRight;
        }
        fishFly.transform.position = newPos;
        HOTween.Kill(fishFly.transform);
        // This tween is used only as a 0.83 second delay; when it ends the fish light restarts
        // unless Global.locked is set.
        HOTween.To(this, 0.83f, new TweenParms().Prop("m_FishLightTime", 0).Ease(EaseType.Linear).OnComplete(() => {
            if(!Global.locked)
            {
                m_FishLight.SetActive(false);
                m_FishLight.SetActive(true);
            }
        }));
        // Flies the fish to its parent's origin over one second, then hides it.
        HOTween.To(fishFly.transform, 1f, new TweenParms().Prop("localPosition", Vector3.zero)
        .Ease(EaseType.Linear).OnComplete(() => {
            fishFly.SetActive(false);
        }));
    }

    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_FishAnimation;
    private void FishAnimation() {
        if (__Hitfix0_FishAnimation != null) {
            __Hitfix0_FishAnimation.Invoke(this);
            return;
        }
        // Bounces the end marker up to 1.2 scale and, once that finishes, eases it back to 1 over
        // 0.2 seconds.
        HOTween.To(FishEndPositin.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one * 1.2f)
            .Ease(EaseType.EaseOutBounce).OnComplete(()=>{
                HOTween.To(FishEndPositin.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one)
                .Ease(EaseType.Linear));
            }));
    }


    private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_FishigUI;
    public System.Collections.IEnumerator FishigUI() {
        if (__Hitfix0_FishigUI != null) {
            return (System.Collections.IEnumerator)__Hitfix0_FishigUI.Invoke(this);
        }
        return FishigUIRoutine();
    }

    /// <summary>
    /// Restarts the click effect, plays the "shouwang" animation once, waits for it plus half a
    /// second, then returns to "loop".
    /// </summary>
    private System.Collections.IEnumerator FishigUIRoutine() {
        this.CollectFishUIClickEffect.SetActive(false);
        this.CollectFishUIClickEffect.SetActive(true);
        
        fishUISB.ChangeAnimation("shouwang", false, 1);
        yield return fishUISB.WaitForCompletion();
        yield return new WaitForSeconds(0.5f);
        fishUISB.ChangeAnimation("loop");
    }
    
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_HideUI;
    public void HideUI() {
        if (__Hitfix0_HideUI != null) {
            __Hitfix0_HideUI.Invoke(this);
            return;
        }
        // Hides the island view, the friends info, the ship level-up panel when one exists and the
        // pet entrance together.
        ViewIsland = false;
        mFriendForMap.CloseFriendsInfo();
        if (MapManager.Instance.map.shipClick.mShipLevelUp != null) {
            MapManager.Instance.map.shipClick.mShipLevelUp.Status(false);
        }
        UIMapToPetHide();
    }

    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_StarRotation;
    public void StarRotation() {
        if (__Hitfix0_StarRotation != null) {
            __Hitfix0_StarRotation.Invoke(this);
            return;
        }
        // Fires the "rotate" trigger on the star's Animator, so mStar must have an Animator.
        Animator StarAnim = mStar.GetComponent<Animator>();
        StarAnim.SetTrigger("rotate");
    }

}
