/*
 * Drives a pet-skill selector popup. A static Show coroutine creates one shared instance on demand
 * and fills its pet socket with pooled option buttons. A click either uses the pet's skill or
 * toggles a detail panel with the pet's name, skill text, heart count and energy bar. Static state
 * (usingId, petModel, showingPets) outlives the instance and is cleared by CleanUsing or when the
 * camera reports Play. Feeding goes through Pet.Feed, and the PetDataChange event that follows
 * animates the bar. With no hearts left, OpenShop hides the panels, runs the quick-buy flow and
 * then shows everything again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class UISkillSelector : MonoBehaviour
{
    /// <summary>
    /// Set only when Show creates the instance, and unloaded in OnDestroy.
    /// </summary>
    private static GameAssetRequest _request;
    private static GameAssetRequest _requestItem;
    /// <summary>
    /// Stays null until the first feed effect starts loading it, which is why OnDestroy checks it.
    /// </summary>
    private static GameAssetRequest _requestHitEffect;
    /// <summary>
    /// Hit effect created once and reused for every later feed.
    /// </summary>
    private GameObject effect;
    private Popup popUp;

    /// <summary>
    /// Static, so that Show(null) can show the previous list again.
    /// </summary>
    private static int[] showingPets;
    /// <summary>
    /// Filled in the background by InitPool; ShowPanel waits until it is not null.
    /// </summary>
    private ObjectPool btnPool;
    /// <summary>
    /// Id of the pet whose details are open. UseSkill resets it to 0 when it copies the id to
    /// usingId.
    /// </summary>
    private int contentShowingId;

    [SerializeField]
    private Text left;
    [SerializeField]
    private Text petNick;
    [SerializeField]
    private Text contentText;
    [SerializeField]
    private Text energyText;
    [SerializeField]
    private Transform petSocket;
    [SerializeField]
    private RectTransform energyVolume;
    [SerializeField]
    private GameObject content;
    [SerializeField]
    private GameObject energy;
    [SerializeField]
    private GameObject btnFeed;
    [SerializeField]
    private GameObject outline;
    [SerializeField]
    private Button contentBtn;
    [SerializeField]
    private Button btnCloseContent;
    /// <summary>
    /// Set when a heart is bought during an attack, so the next ShowPanel reopens the details
    /// instead of closing them.
    /// </summary>
    private bool _onTradeSuccShowContent;
    private bool _isPlayingEffect;

    public static UISkillSelector instance { get; private set; }
    public float hideDuration { get { return popUp.hideDuration; } }
    public static PetModel petModel { get; private set; }
    public static int usingId { get; private set; }
    /// <summary>
    /// The energy value makes a round trip through the label text.
    /// </summary>
    public float showingMp
    {
        // Reads the number before the slash, so "40/100" gives 40. This depends on the setter's
        // format.
        get { return (float)System.Convert.ToDouble(energyText.text.Split('/')[0]); }
        set
        {
            var petData = Pet.GetData(contentShowingId);
            if (petData == null)
            {
                return;
            }

            energyText.text = string.Format("{0}/{1}", Mathf.RoundToInt(value), petData.mpMax);
            // The bar width maps value/mpMax linearly from 27 to 315, clamped. For example, 50 of
            // 100 gives 27 + 0.5 * 288 = 171.
            energyVolume.sizeDelta = new Vector2(Mathf.Lerp(27, 315, Mathf.Clamp01(value / petData.mpMax)), 30);
        }
    }
    /// <summary>
    /// An id of 0 means no pet skill is in use.
    /// </summary>
    public static bool isUsingPet { get { return usingId != 0; } }
    public static bool isUsingShark { get { return usingId == 6; } }
    public static bool isUsingGoldFish { get { return usingId == 1; } }
    public static bool isUsingElectricEel { get { return usingId == 2; } }
    public static bool isUsingOctopus { get { return usingId == 4; } }
    public static bool isUsingManta { get { return usingId == 7; } }
    public static bool active { get { return instance != null && instance.popUp.visible; } }
    public static bool isPlayingEffect { get { return instance != null && instance._isPlayingEffect; } }

    /// <summary>
    /// Unlike OnCameraMove, this leaves showingPets and the event subscription untouched.
    /// </summary>
    public static void CleanUsing()
    {
        usingId = 0;
        if (petModel != null)
        {
            Destroy(petModel.gameObject);
        }
    }

    void Awake()
    {
        popUp = transform.GetComponent<Popup>();
        popUp.independent = true;
        content.SetActive(false);
        outline.SetActive(false);
        _onTradeSuccShowContent = false;

        // The background starts fully transparent, so the first SetContent fades it from 0 to 0.6.
        content.GetComponent<Image>().color = new Color(1, 1, 1, 0f);
        content.transform.GetChild(0).gameObject.SetActive(true);
        contentBtn.onClick.AddListener(OnBtnClick);
        btnCloseContent.onClick.AddListener(CloseContent);

        // The camera handler is static and only touches static state.
        EventCenter.AddListener("CameraStatus", new UnityAction<object>(OnCameraMove));
        CoroutineProxy.Start(InitPool());
        EventCenter.AddListener("PetDataChange", new UnityAction<object>(OnPetFeed));

        EventCenter.AddListener("TradeGoodsSucc", new UnityAction<object>(OnTradeGoodsSucc));
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("PetDataChange", new UnityAction<object>(OnPetFeed));

        _request.Unload();
        _requestItem.Unload();
        if (effect != null)
        {
            Destroy(effect);
        }
        if (_requestHitEffect != null)
        {
            _requestHitEffect.Unload();
        }

        EventCenter.RemoveListener("TradeGoodsSucc", new UnityAction<object>(OnTradeGoodsSucc));
    }

    void OnTradeGoodsSucc(object obj)
    {
        var item = (ShopListItem)obj;
        // Only a heart prop bought while the camera is in Attack sets the flag.
        if (item.buyType != ShopType.Prop || !item.subItem.Equals("heart") || Global.camera.status != CameraStatus.Attack)
        {
            return;
        }

        _onTradeSuccShowContent = true;
    }

    IEnumerator InitPool()
    {
        _requestItem = GameAssets.LoadAsync<GameObject>("Common/PetSkill/UI_SkillPet");
        yield return _requestItem;
        btnPool = new ObjectPool(_requestItem.asset as GameObject, 2, true);
    }

    void OnBtnClick()
    {
        // With no hearts, a click goes to the shop. Otherwise it feeds, but only while the feed
        // button is shown.
        if (Global.userData.Heart.Value <= 0)
        {
            CoroutineProxy.Start(OpenShop());
        }
        else if (btnFeed.activeSelf)
        {
            // The result comes back through the PetDataChange event, which OnPetFeed handles.
            Pet.Feed(contentShowingId, 1);
        }
    }

    IEnumerator OpenShop()
    {
        // The selector and the attack or steal panels close before the quick-buy flow starts.
        HidePanel();
        switch(Global.camera.status)
        {
            case CameraStatus.Attack:
                AttackTargetPanel.Hide();
                AttackSelect.Hide();
                break;
            case CameraStatus.Steal:
                Global.stealController.cashKingPanel.OnSelect();
                StealSelect.Hide();
                break;
        }
        
        yield return new WaitForSeconds(0.5f);

		QuickBuyProp.Buy("heart", "play", string.Empty);

        // Waits frame by frame while Global.busy is set, so the panels reopen only after the
        // purchase flow ends.
        while (Global.busy)
        {
            yield return 0;
        }

        switch(Global.camera.status)
        {
            case CameraStatus.Attack:
                CoroutineProxy.Start(AttackTargetPanel.Show(0, null, false));
                CoroutineProxy.Start(AttackSelect.Show(null));
                break;
            case CameraStatus.Steal:
                Global.stealController.cashKingPanel.Show(0, false, 1, 1);
                CoroutineProxy.Start(StealSelect.Show());
                break;
        }

        // Show(null) shows the stored showingPets again. A heart bought during an attack makes
        // ShowPanel reopen the details.
        CoroutineProxy.Start(Show(null));
    }

    IEnumerator UseSkill()
    {
        // Once usingId is nonzero, Show exits early until the camera returns to Play or CleanUsing
        // runs.
        usingId = contentShowingId;
        contentShowingId = 0;

        Hide();
        _isPlayingEffect = true;
        // Kept in the static petModel so that CleanUsing, OnCameraMove and CancelCurSkill can
        // reach it.
        petModel = Instantiate(Pet.GetModel(usingId)).GetComponent<PetModel>();
        switch (usingId)
        {
            // Id 6 matches isUsingShark. Its skill is started without waiting, so _isPlayingEffect
            // is cleared at once.
            case 6:
                CoroutineProxy.Start(petModel.UseSkill());
                AttackSelect.Change2GoldBubble();
                break;
            // Global.locked stays set for as long as ShowTime runs.
            case 2:
                Global.locked = true;
                yield return petModel.ShowTime();
                Global.locked = false;
                break;
            default:
                yield return petModel.UseSkill();
                break;
        }
        _isPlayingEffect = false;
    }

    void CloseContent()
    {
        // The child hides at once while the background fades over 0.5s. On completion, the child
        // is reactivated and content deactivated, ready for the next SetContent.
        content.transform.GetChild(0).gameObject.SetActive(false);
        content.GetComponent<Image>().DOFade(0f, 0.5f).OnComplete(() =>
        {
            content.transform.GetChild(0).gameObject.SetActive(true);
            content.SetActive(false);
        });
    }

    /// <summary>
    /// Reaches the same end state as CloseContent without the tween; HidePanel uses it.
    /// </summary>
    private void CloseContentImmediately()
    {
        content.transform.GetChild(0).gameObject.SetActive(true);
        content.SetActive(false);
    }

    static void OnCameraMove(object obj)
    {
        // The payload arrives as a boxed int, so it is unboxed before the cast.
        CameraStatus camStatus = (CameraStatus)(int)obj;
        if (camStatus == CameraStatus.Play)
        {
            // On Play, the handler unsubscribes itself and clears all static selection state.
            EventCenter.RemoveListener("CameraStatus", new UnityAction<object>(OnCameraMove));
            usingId = 0;
            showingPets = null;
            if (petModel != null)
            {
                Destroy(petModel.gameObject);
            }
        }
    }

    void OnPetFeed(object obj)
    {
        var ht = (Hashtable)obj;
        // Feeds of pets other than the one whose details are open are ignored.
        if ((int)ht["id"] != contentShowingId)
        {
            return;
        }

        SetContent(true);
        left.text = string.Format(Language.GetText("UI.SkillSelector.Left"), Global.userData.Heart.Value);
        StartCoroutine(PlayFeedEffect());
        // Also refreshes the energy shown on the pet's option button.
        GetOptionByID(contentShowingId).GetComponent<UISkillPet>().UpdateMp();
    }

    IEnumerator PlayFeedEffect()
    {
        var petData = Pet.GetData(contentShowingId);
        if (petData != null)
        {
            if (effect == null)
            {
                // Loading starts here, but the wait for it comes after the bar animation, so the
                // two overlap.
                _requestHitEffect = GameAssets.LoadAsync<GameObject>("Pet/UIChargeHit");
            }

            // Global.locked is held for the whole effect and released at the end.
            Global.locked = true;
            StartCoroutine(PetChargeEffect.ShowOnUsing(outline.transform, 0.5f));
            outline.SetActive(true);

            var time = 0.5f;
            // The gap is truncated to an int. With mp 60 shown as 40, the gap is 20, added in
            // steps of 20 * deltaTime / 0.5 over about half a second.
            var distance = (int)(petData.mp - showingMp);
            while (time > 0f)
            {
                showingMp += distance * (Time.deltaTime / 0.5f);
                time -= Time.deltaTime;
                yield return null;
            }
            // Snaps to the exact mp, absorbing any overshoot from frame timing.
            showingMp = petData.mp;
            outline.SetActive(false);

            if (effect == null)
            {
                yield return _requestHitEffect;
                effect = Instantiate(_requestHitEffect.asset as GameObject);
            }
            effect.transform.position = btnFeed.transform.position;
            effect.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            effect.SetActive(false);

            Global.locked = false;
        }
    }

    public static IEnumerator Show(int[] newPets = null)
    {
        // Does nothing while the "pet" feature is not open.
        if (!MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("pet", false))
        {
            yield break;
        }

        // Exits while a pet is in use, or when neither the new list nor the stored list has any
        // ids.
        if (isUsingPet || ((newPets == null || newPets.Length <= 0) && (showingPets == null || showingPets.Length <= 0)))
        {
            yield break;
        }

        // The instance is created lazily from the prefab and stored in the static instance.
        if (instance == null)
        {
            _request = GameAssets.LoadAsync<GameObject>("Common/PetSkill/UI_SkillSelector");
            yield return _request;

            var ins = _request.asset as GameObject;
            var go = Instantiate(ins);
            instance = go.GetComponent<UISkillSelector>();
        }

        // This check runs after creation, so an instance can exist while its panel stays hidden.
        if (!selectorEnabled || (newPets == null && usingId > 0))
        {
            // 处于使用中不接受刷新列表
            yield break;
        }

        yield return instance.ShowPanel(newPets);
    }

    private IEnumerator ShowPanel(int[] newPets)
    {
        if (newPets != null)
        {
            // A null list keeps the previous one.
            showingPets = newPets;
        }

        // With no ids, the instance destroys itself instead of showing an empty popup.
        if (showingPets == null || showingPets.Length <= 0)
        {
            Destroy(gameObject);
            yield break;
        }
        while (btnPool == null)
        {
            yield return null;
        }
        CoroutineProxy.Start(popUp.Show());

        if (showingPets != null)
        {
            // All buttons are recycled first, then one is taken per id, so the socket matches
            // showingPets in order.
            btnPool.Recycle();
            foreach (var id in showingPets)
            {
                var btn = btnPool.Retrive();
                btn.GetComponent<UISkillPet>().SetPet(id, OnOptionClick);
                btn.transform.SetParent(petSocket, false);
                // Id 4 matches isUsingOctopus and starts its guide.
                if (id == 4)
                {
                    GuideMgr.Instance.ActiveGuide(GuideID.Usectopus, null);
                }
            }
        }
        // Either reopens the details after a heart purchase or fades out any open content.
        if (_onTradeSuccShowContent)
        {
            SetContent();
        }
        else
        {
            CloseContent();
        }
        GuideMgr.Instance.InvokeEvent(GuideEvent.UISkillSelectorShow);

    }

    public static void Hide()
    {
        // Hiding is skipped while selectorEnabled is false, just as Show skips refreshing.
        if (instance == null || !selectorEnabled)
        {
            return;
        }
        instance.HidePanel();
    }

    public static void Destroy()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
        }
    }

    private static bool selectorEnabled
    {
        get 
        {
            // True only when the guide value is 0 or 13.
            return Global.userData.guide == 0 || Global.userData.guide == 13;
        }
    }

    private void HidePanel()
    {
        // Content closes without a tween because the popup itself is hiding.
        CloseContentImmediately();
        CoroutineProxy.Start(popUp.Hide());

        OctopusUsingTip.Hide();
        GuideMgr.Instance.RemoveEvent(GuideEvent.UISkillSelectorShow);
    }

    public void OnOptionClick(int id)
    {
        // The id is recorded even when the skill is used; UseSkill then moves it to usingId.
        contentShowingId = id;
        var data = Pet.GetData(id);
        // A usable skill is used at once; any other pet toggles its detail panel.
        if (data != null && data.canUseSkill)
        {
            // 攻击时，岛屿数据为空则不可使用
            if (Global.camera.status == CameraStatus.Attack
                && AttackController.Instance != null
                && AttackController.Instance.currentIslandData != null
                && AttackController.Instance.currentIslandData.IsEmpty)
            {
                // Shows a tip and leaves the selector open.
                TopTip.Show(Language.GetText("AttackTarget.targetEmpty"));
                return;
            }

            CoroutineProxy.Start(UseSkill());
            return;
        }

        if(content.activeInHierarchy)
            CloseContent();
        else
            SetContent();
    }

    private void SetContent(bool withEffect = false)
    {
        // Clears the trade flag, so a purchase reopens the details only once.
        _onTradeSuccShowContent = false;

        content.transform.GetChild(0).gameObject.SetActive(true);
        content.SetActive(true);
        // Kills a running fade, such as the one from CloseContent, so its OnComplete cannot
        // deactivate content that is being shown.
        DOTween.Kill(content.GetComponent<Image>());
        content.GetComponent<Image>().DOFade(0.6f, 0.5f);

        // Text keys are built from the pet id, for example "Pet.name4".
        petNick.text = Language.GetText(string.Format("Pet.name{0}", contentShowingId));
        contentText.text = Language.GetText(string.Format("Pet.skill{0}", contentShowingId));
        left.text = string.Format(Language.GetText("UI.SkillSelector.Left"), Global.userData.Heart.Value);

        var data = Pet.GetData(contentShowingId);
        // The button and the energy bar appear only for pets with data whose status is not notOwn.
        contentBtn.gameObject.SetActive((data != null) && (data.status != PetStatus.notOwn));

        if(!contentBtn.gameObject.activeSelf)
        {
            energy.SetActive(false); 
            return;
        }
        energy.SetActive(true);

        var mp = data != null ? data.mp : 0;
        if (withEffect)
        {
            // The bar waits 2.1s, tweens to mp over 0.5s, then the details close.
            DOTween.To(() => showingMp, x => showingMp = x, mp, 0.5f).SetDelay(2.1f).OnComplete(CloseContent);
        }
        else
        {
            showingMp = mp;
        }
    }

    public static Transform GetOptionByID(int id)
    {
        if (instance == null)
        {
            return null;
        }

        // Inactive children are skipped. The first active button with the id is returned, or null
        // if there is none.
        var btns = instance.petSocket.GetComponentsInChildren<UISkillPet>();
        foreach (var btn in btns)
        {
            if (!btn.gameObject.activeInHierarchy)
            {
                continue;
            }
            if (btn.id == id)
            {
                return btn.transform;
            }
        }
        return null;
    }

	public static void CancelCurSkill()
	{
        // With no pet model, there is nothing to cancel.
        if(petModel == null)
            return;

		petModel.CancelSkill();
	}
}
