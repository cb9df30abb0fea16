/*
 * Drives the main in-game HUD, a singleton built from a prefab by Initialize. It slides a left and
 * a right panel in and out, shows money, stars and diamonds, and shows up to three shield icons.
 * It also plays shield-gain, shield-break and coin-fly animations when EventCenter events arrive.
 * Start subscribes the handlers and OnDestroy removes the same pairs. The shield animations read
 * and advance the shared Global.islandData.shield and preShield counts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;
public class UIMain : MonoBehaviour {

	/// <summary>
	/// Set only by Initialize, which does nothing while this is non-null.
	/// </summary>
	public static UIMain uimain;
	/// <summary>
	/// Start fills only the first two of the three slots.
	/// </summary>
	public static Sprite[]  shields;

	/// <summary>
	/// Prefabs taken from ObjectCache in Start. CreateGold reads index 0 (coin) and
	/// CreateShieldTale reads index 1 (shield tale), so the Add order in Start must stay as it is.
	/// </summary>
	List<GameObject> objs = new List<GameObject>();


	public  Image[] shieldDisplay;
	public  Text moneyDisplay;
	public  Text starsDisplay;
	public  Text diamondDisplay;
	public Transform rightBuyArea;
	public Transform leftBuyArea;
     GameObject ShieldEffect;
	 GameObject ShieldCrash;
	 GameObject ShieldExpo;
	 GameObject shieldTale;
	
     [SerializeField] RectTransform shieldTransform;


	/// <summary>
	/// Looked up once and then cached in _right.
	/// </summary>
	private RectTransform right
	{
		get
		{
			if (_right == null)
			{
				_right = transform.FindChild("Right").GetComponent<RectTransform>();
			}
			return _right;
		}
	}

	public Transform starPosition
	{
		get
		{
			if (_starPosition == null)
			{
				_starPosition = transform.FindChild("Left/Star").GetComponent<Transform>();
			}
			return _starPosition;
		}
	}
	/// <summary>
	/// Not cached, so each read searches the hierarchy again.
	/// </summary>
	public Transform starflyContainer
	{
		get
		{
			return transform.FindChild("Left/StarFly").GetComponent<Transform>();
		}
	}

	private RectTransform left
	{
		get
		{
			if (_left == null)
			{
				_left = transform.FindChild("Left").GetComponent<RectTransform>();
			}
			return _left;
		}
	}

	/// <summary>
	/// Not cached either, and CreateGold reads it twice for every coin.
	/// </summary>
	public Transform coinflyContainer
	{
		get
		{
			return transform.FindChild("Left/CoinFly").GetComponent<RectTransform>();
		}
	}
	/// <summary>
	/// Slide targets filled in Awake. Show is the prefab's layout position and hide is the same
	/// position moved off screen on x only.
	/// </summary>
	Vector2 rightShowPosition;
	Vector2 rightHidePosition;
	Vector2 leftShowPosition;
	Vector2 leftHidePosition;
	Vector3 destPosition;
	Vector3 mStartPosition;
	public static int fullShieldCountForBet;
	/// <summary>
	/// Countdown taken from Wheel.Instance.energyDiff when it is zero. CreateShieldTale lowers it
	/// once per full-shield fly. With a seed of 2, the first fly leaves 1 and no tale; the second
	/// reaches 0, spawns the tale and takes the ShieldFail path in ShieldAni.
	/// </summary>
	int energyDiff;
	int maxEnergyDiff;

	RectTransform _right;
	Transform _starPosition;
	RectTransform _left;

	bool mInteractable = true;

	/// <summary>
	/// The setter writes through to Global.interactable only when the value really changes.
	/// </summary>
	private bool interactable
	{
		get { return mInteractable; }
		set {
			if (mInteractable == value) return;
			mInteractable = value;
			Global.interactable = value;
		}
	}

	public static void Initialize()
	{
        if (uimain == null) {
			GameObject obj = Instantiate(Global.assets.uiMainPrefab);
			obj.name = "UI_Main";
			// Moving it first among its siblings draws it behind them.
			obj.transform.SetAsFirstSibling();
			uimain = obj.GetComponent<UIMain>();
		}
	}

	/// <summary>
	/// Each hidden position is the panel's width plus 15 beyond the edge. A left panel 200 wide
	/// hides at x = -215. Awake hides the left panel here, and Start hides the right one.
	/// </summary>
	void Awake()
	{
        rightHidePosition = rightShowPosition = right.anchoredPosition;
		rightHidePosition.x = right.sizeDelta.x + 15;
		leftHidePosition = leftShowPosition = left.anchoredPosition;
		leftHidePosition.x = -left.sizeDelta.x - 15;
		left.anchoredPosition = leftHidePosition;
	}

	void Start()
    {     
        ObjectCache objects = gameObject.GetComponent<ObjectCache>();
		shields = new Sprite[3];
		shields[0] = objects.GetSprite("dun");
		shields[1] = objects.GetSprite("dundisable1");
		objs.Add(objects.Get("CoinFly") as GameObject);
		objs.Add(objects.Get("ShieldTale") as GameObject);


		ShieldEffect = transform.Find("Left/ShieldEffect").gameObject;
		ShieldExpo = transform.Find("Left/ShieldExpo").gameObject;
		ShieldCrash = transform.Find("Left/ShieldCrash").gameObject;
		right.anchoredPosition = rightHidePosition;
		left.anchoredPosition = leftHidePosition;

		// An extra Canvas with overrideSorting makes the flying coins render on the "Front UI"
		// layer, above the rest of the HUD.
		Canvas canvas = coinflyContainer.gameObject.AddComponent<Canvas>();
		canvas.overrideSorting = true;
		canvas.sortingLayerID = SortingLayer.NameToID("Front UI");

		Transform moneyValue = left.Find("Money");
		GuideMgr.Instance.SetTarget("Money", moneyValue, new Vector2(1.2f, 4));

		// refreshData is listed under three events, and each one must be matched by a
		// RemoveListener in OnDestroy.
		EventCenter.AddListener("DiamondChanged", refreshData);
		EventCenter.AddListener("GameUpdated", refreshData);
		EventCenter.AddListener("ShieldFly", ShieldFly);
		EventCenter.AddListener("ShieldAttacked", ShieldAttacked);
		EventCenter.AddListener("GameStart", refreshData);
		EventCenter.AddListener("GoldClaim", MapGoldClaimAni);
		EventCenter.AddListener("VIPGoldClaim", VIPGoldClaimAni);

		UIMainContext.Instance.toggle += UIMainToggle;
		UIMainContext.Instance.setBuyActive += SetBuyActive;
	}

	void OnDestroy()
    {
        EventCenter.RemoveListener("DiamondChanged", refreshData);
		EventCenter.RemoveListener("GameUpdated", refreshData);
		EventCenter.RemoveListener("ShieldFly", ShieldFly);
		EventCenter.RemoveListener("ShieldAttacked", ShieldAttacked);
		EventCenter.RemoveListener("GameStart", refreshData);
		EventCenter.RemoveListener("GoldClaim", MapGoldClaimAni);
		EventCenter.RemoveListener("VIPGoldClaim", VIPGoldClaimAni);
		UIMainContext.Instance.toggle -= UIMainToggle;
		UIMainContext.Instance.setBuyActive -= SetBuyActive;
		// Called after unsubscribing, so the context's delegates no longer point at this object.
		UIMainContext.DestroySelf();
	}

	/// <summary>
	/// Works only while the main UI is visible. Each area is switched on so that its 0.15 s scale
	/// tween can be seen, and it takes the final active state when the tween ends. Hiding therefore
	/// shrinks the area first and then switches it off. DOKill stops a tween still running from an
	/// earlier call.
	/// </summary>
	void SetBuyActive(bool active) {
        if (Global.mainUIVisible) {
			float scale = active ? 1 : 0;
			leftBuyArea.DOKill(false);
			leftBuyArea.gameObject.SetActive(true);
			leftBuyArea.DOScale(scale, 0.15f).OnComplete(()=>{ leftBuyArea.gameObject.SetActive(active); });
			rightBuyArea.DOKill(false);
			rightBuyArea.gameObject.SetActive(true);
			rightBuyArea.DOScale(scale, 0.15f).OnComplete(()=>{ rightBuyArea.gameObject.SetActive(active); });
		}
	}

	void updateViewData()
	{
        refreshData(true);
	}

	public void refreshData(object o = null)
    {
        refreshProperty();
		refreshShield();
	}

	void refreshShield(bool refreshPreshield = false)
    {
        int num = GetShieldNum(refreshPreshield);
		shieldDisplay[0].enabled = num > 0;
		shieldDisplay[1].enabled = num > 1;
		shieldDisplay[2].enabled = num > 2;
	}

	/// <summary>
	/// With refreshPreshield, a bet multiple above 1 and preShield behind shield, preShield goes up
	/// by one and that value is returned, so icons appear one per call. For example, preShield 1
	/// and shield 3 give 2, then 3. Otherwise the real shield count is returned. This mutates
	/// Global.islandData.
	/// </summary>
	int GetShieldNum(bool refreshPreshield = false)
    {
        if (refreshPreshield && BetData.Multiple > 1 && Global.islandData.preShield < Global.islandData.shield)
        {
            Global.islandData.preShield += 1;
            return Global.islandData.preShield;
        }
        return Global.islandData.shield;
	}

	void refreshProperty()
    {
        moneyDisplay.text = Global.userData.Money.ValueText;
		starsDisplay.text = Global.userData.stars.ToString ();
		diamondDisplay.text = Global.userData.Diamond.ValueText;

	}
	/// <summary>
	/// Both "type" and "targetName" must be present. The target comes from "param" and falls back
	/// to "targetName" when that string is empty.
	/// </summary>
	public void clickDelegate(Hashtable ht) {
        if (!ht.ContainsKey("type") || !ht.ContainsKey("targetName"))
			return;
		if ((string)ht["type"] == "mainUIEvt") {
			string targetName = (string)ht["param"];
			if (targetName.Length == 0) {
				targetName = (string)ht["targetName"];
			}
			switch (targetName) {
			case "Buy":
				UIShop.Show(1);
				break;
			case "Diamond":
				UIShop.Show (3);
				break;
			case "Star":
				// The star assistant opens only when guide is 0.
				if (Global.userData.guide == 0) {
					StartCoroutine(UIAssistant.Init(SharkAssistant.Scene.Star));
				}
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// When showing, both panels are switched on and the buy areas snap to the stored buyActive
	/// state with no tween. Input is then blocked for the slide. Killing tweens first lets a toggle
	/// made during a slide restart it from where the panel is now. When hiding, each panel is
	/// switched off only after its slide ends.
	/// </summary>
	void UIMainToggle(bool active)
    {
        if (active)
        {
			right.gameObject.SetActive(true);
			right.localEulerAngles = Vector2.zero;
			left.gameObject.SetActive(true);
			
			bool buyActive = UIMainContext.Instance.buyActive;
			leftBuyArea.DOKill(false);
			leftBuyArea.localScale = buyActive ? Vector3.one : Vector3.zero;
			leftBuyArea.gameObject.SetActive(buyActive);
			rightBuyArea.DOKill(false);
			rightBuyArea.gameObject.SetActive(buyActive);
			rightBuyArea.localScale = buyActive ? Vector3.one : Vector3.zero;
		}
		Utils.KeepNotInteractable(Config.MainUITweenDuration);

		Vector2 pos = active ? rightShowPosition : rightHidePosition;
		DOTween.Kill(right, false);
		right.DOAnchorPos(pos, Config.MainUITweenDuration).SetEase(Ease.OutQuad).OnComplete(() =>
		{
			if (!active) right.gameObject.SetActive(false);
		});
		pos = active ? leftShowPosition : leftHidePosition;
		DOTween.Kill(left, false);
		left.DOAnchorPos(pos, Config.MainUITweenDuration).SetEase(Ease.OutQuad).OnComplete(() =>
		{
			if (!active) left.gameObject.SetActive(false);
		});
    }


    private void ShieldFly(object o)
    {
        StartCoroutine(ShieldAni(o));
	}

    /// <summary>
    /// Starts at the "position" entry, or at the fixed default when that key is missing. The target
    /// icon is preShield + 1 clamped to 1..3: preShield 0 goes to Shield1 and preShield 3 to
    /// Shield3. The full branch (shield and preShield both 3) hits the frame and counts down
    /// energyDiff. The other branch insets the shield. refreshShield(true) then advances preShield.
    /// </summary>
    IEnumerator ShieldAni(object o)
    {
        Hashtable ht = (Hashtable)o;


		Vector3 worldPosition = new Vector3(-11.9f, 68.1f, 0);

		if (ht.ContainsKey("position"))
		{
			worldPosition = (Vector3)ht["position"];
		}

		if (Global.islandData.shield == 3 && Global.islandData.preShield==3)
		{
			AudioPlayer.Play("ShiledGainFail.mp3");
		}
		else
		{
			AudioPlayer.Play("ShieldFly.mp3");
		}
        shieldTransform.position = worldPosition;
        shieldTransform.gameObject.SetActive(true);
        RectTransform rectTran = transform.FindChild("Left/Shield" + Mathf.Clamp(Global.islandData.preShield + 1, 1, 3)).GetComponent<RectTransform>();
        destPosition = rectTran.position;

        // Read before refreshShield(true) changes preShield, so the branch chosen below matches
        // the fly that was just played.
        int preShieldNum = Global.islandData.preShield;
        int shieldNum = Global.islandData.shield;

		// Seeded only when the counter is zero, so repeated full-shield flies use up one shared
		// budget.
		if (Wheel.Instance != null && energyDiff == 0) {
			energyDiff = Wheel.Instance.energyDiff;
			maxEnergyDiff = Wheel.Instance.energyDiff;
		}

        if (shieldNum == 3 && preShieldNum == shieldNum)
        {
            // Runs alongside the fly and waits until shieldTransform is hidden further down before
            // it plays the burst.
            StartCoroutine(ShieldBack(shieldTransform));
            yield return shieldTransform.DOMove(destPosition, 0.43333334f).SetEase(Ease.Linear).WaitForCompletion(); ;
            yield return new WaitForSeconds(0.1f);
			AudioPlayer.Play("ShieldToFrame.mp3");
            ShieldCrash.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().Play();
            Shake();
            ShieldExpo.transform.position = shieldTransform.position;
            CreateShieldTale();
                    
        }
        else
        {
			yield return shieldTransform.DOMove(destPosition, 0.43333334f).SetEase(Ease.Linear).WaitForCompletion(); ;
            yield return new WaitForSeconds(0.1f);
            ShieldEffect.transform.position = destPosition;
            ShieldEffect.SetActive(true);
            AudioPlayer.Play("InsetBoard.mp3");
            Shake();
        }
        shieldTransform.position = destPosition;

		string shieldSuccessAudio = string.Empty;
		shieldTransform.gameObject.SetActive (false);
		refreshShield (true);
		Hashtable param = new Hashtable ();
		param ["Play"] = 1;
		// Failure is reported only when shields were full and the energy countdown has run out.
		// Otherwise the gain path runs.
		if (shieldNum == 3 && shieldNum == preShieldNum && energyDiff <= 0) {
			param ["type"] = "ShieldFail";
			destPosition = shieldTransform.position;
			destPosition.y -= 0.01f;
			// The point just below the shield goes to screen space, gets a fixed z, and comes back
			// to world space. This places the WheelShieldToSpin effect at that depth from the
			// camera.
			Vector3 pos = Global.camera.cameraComponent.WorldToScreenPoint (destPosition);
			pos.z = 7.8f;
			destPosition = Global.camera.cameraComponent.ScreenToWorldPoint (pos);
			param ["source"] = "Wheel";
			param ["position"] = destPosition;
			param ["energy"] = maxEnergyDiff;
			EventCenter.Invoke ("WheelShieldToSpin", param);
			// The food reward is shown 1.5 s after the wheel event, while the gain path shows it
			// at once.
			yield return new WaitForSeconds (1.5f);
			EventCenter.Invoke("UnionShowGetFoodReward");
		} else {
			shieldSuccessAudio = "ShiledGainSucces.mp3";

			 EventCenter.Invoke("GetShield");
			destPosition = shieldTransform.position;
			worldPosition = Global.camera.cameraComponent.WorldToScreenPoint (destPosition);
			worldPosition.z -= 0.1f;
			destPosition = Global.camera.cameraComponent.ScreenToWorldPoint (worldPosition);
			EventCenter.Invoke ("ShieldMountEffect");

			AudioPlayer.Play(shieldSuccessAudio);
			EventCenter.Invoke("UnionShowGetFoodReward");

		}

	}


	private void Shake()
    {
        left.DOShakeScale(0.8f, Vector3.one * 0.05f, 10, 0);
	}

	/// <summary>
	/// The prefab is instantiated only when the countdown reaches zero or below, and the counter is
	/// reset to 0 so a later ShieldAni seeds it again.
	/// </summary>
	void CreateShieldTale()
    {
        --energyDiff;
		if (energyDiff > 0)
			return;
		energyDiff = 0;
		GameObject shieldTalePrefab = objs[1];
		shieldTale = GameObject.Instantiate<GameObject>(shieldTalePrefab);
		shieldTale.transform.localScale = Vector3.one;
	}


	/// <summary>
	/// Polls each frame until the flying shield is switched off in ShieldAni. It then plays every
	/// ShieldExpo particle system, which ShieldAni has already moved to the shield.
	/// </summary>
	IEnumerator ShieldBack(RectTransform shieldTransform)
    {
        while (shieldTransform.gameObject.activeInHierarchy)
        {
            yield return null;
        }
        ParticleSystem[] ps = ShieldExpo.GetComponentsInChildren<ParticleSystem>();
        for (var i = 0; i < ps.Length; i++)
        {
            var p = ps[i];
            p.Play();
        }
    }

    private void ShieldAttacked(object o)
    {
        StartCoroutine(ShieldBroken());
	}

    /// <summary>
    /// Animates the icon at slot shield + 1, the first slot past the current count. Shield 1
    /// animates Shield2. After one second with Status 1, the animator and the transform are reset
    /// before RefreshShield hides the icon. The spin effect's depth is 3 outside CameraStatus.Play
    /// and 7.8 in Play.
    /// </summary>
    IEnumerator ShieldBroken()
    {
        if (Global.islandData.shield >= 0)
        {
            Transform breakedShield = transform.FindChild("Left/Shield" + (Global.islandData.shield + 1));
            if (breakedShield != null)
            {
                Animator animator = breakedShield.GetComponent<Animator>();
                animator.enabled = true;
                animator.SetInteger("Status", 1);
                yield return new WaitForSeconds(1);
                animator.SetInteger("Status", 0);
                animator.enabled = false;
                breakedShield.localScale = Vector3.one;
                breakedShield.localEulerAngles = Vector3.zero;
                RefreshShield();
                Hashtable param = new Hashtable();
                Vector3 pos = breakedShield.position;
                pos.y -= 0.01f;
                Vector3 dest = Global.camera.cameraComponent.WorldToScreenPoint(pos);
                dest.z = Global.camera.status != CameraStatus.Play ? 3.0f : 7.8f;
                pos = Global.camera.cameraComponent.ScreenToWorldPoint(dest);
                param["source"] = "attacked";
                param["position"] = pos;
                EventCenter.Invoke("WheelShieldToSpin", param);
            }
        }
    }


    /// <summary>
    /// Finds the icons by path rather than through shieldDisplay, and follows the real shield
    /// count, not preShield.
    /// </summary>
    void RefreshShield()
    {
        Image shield1 = transform.FindChild("Left/Shield1").GetComponent<Image>();
		Image shield2 = transform.FindChild("Left/Shield2").GetComponent<Image>();
		Image shield3 = transform.FindChild("Left/Shield3").GetComponent<Image>();

		shield1.enabled = Global.islandData.shield > 0;
		shield2.enabled = Global.islandData.shield > 1;
		shield3.enabled = Global.islandData.shield > 2;
	}

	void MapGoldClaimAni(object obj)
	{
        StartCoroutine(MapGoldClaim(obj));
	}

	/// <summary>
	/// Waits one frame, then spawns a coin every 0.1 s for as long as the map-gold panel is shown
	/// and claiming.
	/// </summary>
	IEnumerator MapGoldClaim(object obj)
    {
        RectTransform rect = (RectTransform)obj;
		yield return null;
		while (UIMapGold.uiMapGold.onClaim && UIMapGold.uiMapGold.IsShow)
		{
			CreateGold(rect);
			yield return new WaitForSeconds(0.1f);
		}
		Global.userData.Money.ResumeValue();
	}

	void VIPGoldClaimAni(object obj)
    {
        StartCoroutine(VIPGoldClaim(obj));
	}

	/// <summary>
	/// Spawns a coin every 0.1 s until the 0.5 s timer runs out, with Global.locked held during
	/// that time. The mask block stays up for 2 s more so the last coins can land.
	/// </summary>
	IEnumerator VIPGoldClaim(object obj)
    {
        RectTransform rect = (RectTransform)obj;
		yield return null;
		WaitForSeconds wait = new WaitForSeconds(0.1f);
        float timer = 0.5f;
		Global.locked = true;
		EventCenter.Invoke("VIPGoldMaskBlockVisible", true);
        while (timer > 0)
        {
            CreateGold(rect);
		    yield return wait;
            
            timer -= 0.1f;
		}
		Global.userData.Money.ResumeValue();
		Global.locked = false;
		yield return new WaitForSeconds(2);
		EventCenter.Invoke("VIPGoldMaskBlockVisible", false);
	}

	/// <summary>
	/// Each coin starts at rect and flies for 1 s in a straight line to the coin container. On
	/// arrival it moves ShieldEffect to its own position, calls ResumeValue, plays the collect
	/// sound and destroys itself.
	/// </summary>
	void CreateGold(RectTransform rect)
    {
        GameObject coinPrefab = objs[0];
		GameObject go = Instantiate(coinPrefab);
		go.transform.SetParent(coinflyContainer);
		go.transform.localScale = Vector3.one;
		go.transform.position = rect.position;
		go.transform.DOMove(coinflyContainer.position, 1).SetEase(Ease.Linear).OnComplete(()=>{
			ShieldEffect.transform.position = go.transform.position;
			Global.userData.Money.ResumeValue();
			AudioPlayer.Play("MapGoldCollect.mp3");
			Destroy(go);
		});
	}
}
