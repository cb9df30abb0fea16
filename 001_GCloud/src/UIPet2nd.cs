/*
 * Runs one shared pet detail panel that is loaded from an asset on first use and then reused. The
 * static Show coroutine loads and creates the prefab if needed, binds it to the background UIPet,
 * the heart position and the pet data, then pops it up while Global.locked is held; HidePanel
 * undoes this, and isHiding keeps a second hide from starting. While the panel is open,
 * event-center messages about pet data and fish refresh its title, energy and level-up parts. The
 * feed and level-up buttons spend resources through Pet, start a quick-buy flow, or send a pet
 * that is not owned to another window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class UIPet2nd : MonoBehaviour
{
	[SerializeField]
	private Popup popUp;

	[SerializeField]
	private UIPet2ndTitle title;

	private UIPet _uiBG;

	[SerializeField]
	private UIPet2ndEnergy energy;

	[SerializeField]
	private UIPetLvUpInfo lvUpInfo;

	private PetData data;

	private Vector3 _heartPos;

	/// <summary>
	/// Single instance used by every static call; it is set only in Initialize and never cleared
	/// here, so later Show calls reuse it.
	/// </summary>
	private static UIPet2nd _2nd;

	/// <summary>
	/// Kept so OnDestroy can unload the loaded prefab.
	/// </summary>
	private static GameAssetRequest _request;

	public Transform energyTransForPetGuide;

	public Transform levelUpTransForPetGuide;

	public Transform firstCloseTransForPetGuide;

	[SerializeField]
	private CanvasGroup mask;

	[SerializeField]
	private Text titleLevel;

	[SerializeField]
	private Text lvUpConsume;

	[SerializeField]
	private Text txtBtnBottom;

	[SerializeField]
	private Transform petEffectPos;

	[SerializeField]
	private Transform endOfVolume;

	[SerializeField]
	private Button btnLvUp;

	private Color fishNotEnoughColor = new Color32(218, 134, 11, 255);

	private Color fishEnoughColor = Color.white;

	[SerializeField]
	private Image shadow;

	[SerializeField]
	private Sprite[] iconGray;

	public bool active
	{
		get
		{
			return gameObject.activeInHierarchy;
		}
	}

	/// <summary>
	/// Gives 0 while no pet data is bound.
	/// </summary>
	public int id
	{
		get
		{
			if (data == null)
			{
				return 0;
			}
			return data.id;
		}
	}

	/// <summary>
	/// True from the start of HidePanel until the popup has hidden, and Hide does nothing during
	/// that time.
	/// </summary>
	public static bool isHiding
	{
		get;
		private set;
	}

	/// <summary>
	/// The panel starts inactive with a transparent mask, and ShowPanel turns them back on.
	/// OnLogout removes two of these listeners early, and OnDestroy removes all four.
	/// </summary>
	private void Awake()
	{
		gameObject.SetActive(false);
		petEffectPos.gameObject.SetActive(false);
		shadow.gameObject.SetActive(false);
		mask.alpha = 0f;
		mask.gameObject.SetActive(false);
		btnLvUp.onClick.AddListener(OnBtnLvUpClick);
		EventCenter.AddListener("PetDataChange", OnDataChange);
		EventCenter.AddListener("FishChanged", SetBottomBtns);
		EventCenter.AddListener("Logout", OnLogout);
		EventCenter.AddListener("PetOnUI2ndVisible", OnPetVisible);
	}

	private void OnDestroy()
	{
		_request.Unload();
		EventCenter.RemoveListener("PetDataChange", OnDataChange);
		EventCenter.RemoveListener("FishChanged", SetBottomBtns);
		EventCenter.RemoveListener("Logout", OnLogout);
		EventCenter.RemoveListener("PetOnUI2ndVisible", OnPetVisible);
	}

	private void OnLogout(object obj)
	{
		EventCenter.RemoveListener("PetDataChange", OnDataChange);
		EventCenter.RemoveListener("Logout", OnLogout);
	}

	/// <summary>
	/// The payload must be a bool. The message is ignored while the panel is not shown.
	/// </summary>
	private void OnPetVisible(object obj)
	{
		if (!active)
		{
			return;
		}
		if (!(bool)obj)
		{
			PetCameraController.Instance.HideDraw();
		}
		else
		{
			PetCameraController.Instance.DrawPet(id, false, default(Vector3));
		}
	}

	/// <summary>
	/// Checks run in order: a full-energy tip, then no hearts (hide the pet render, open quick-buy
	/// and let the background redraw once it finishes), and only then a real feed.
	/// </summary>
	public void OnBtnFeedClick()
	{
		if (!data.canFeed)
		{
			TopTip.Show(Language.GetText("UI.Pet.Detail.FullEnergy"));
		}
		else if (Global.userData.Heart.Value <= 0)
		{
			PetCameraController.Instance.HideDraw();
			QuickBuyProp.Buy("heart", "pet", string.Empty);
			StartCoroutine(_uiBG.Wait4ShowPet());
		}
		else
		{
			Pet.Feed(data.id);
		}
	}

	/// <summary>
	/// A pet that is not owned is routed away instead of levelled. The pet's own lvMax is checked
	/// before the global Pet.maxLevel so each case shows its own tip, and the fish cost is checked
	/// last.
	/// </summary>
	private void OnBtnLvUpClick()
	{
		if (data.status == PetStatus.notOwn)
		{
			CoroutineProxy.Start(ShowAnother(id));
		}
		else if (data.level >= data.lvMax)
		{
			TopTip.Show(Language.GetText("UI.Pet.Detail.lvMax"));
		}
		else if (data.level >= Pet.maxLevel)
		{
			TopTip.Show(Language.GetText("UI.Pet.Detail.needNextIsland"));
		}
		else if (data.levelUpConsume > Global.userData.Fish.Value)
		{
			PetCameraController.Instance.HideDraw();
			QuickBuyProp.Buy("fish", "pet", string.Empty);
			StartCoroutine(_uiBG.Wait4ShowPet());
		}
		else
		{
			Pet.LevelUp(data.id);
		}
	}

	/// <summary>
	/// Ids 3, 2 and 5 hide the pet UI and, after 2.4 s, open the shop or a task-center tab. Id 5
	/// opens nothing when the share entry is hidden. Any other id returns through the background's
	/// back button.
	/// </summary>
	private IEnumerator ShowAnother(int id)
	{
		switch (id)
		{
		case 3:
			UIPet.Hide();
			yield return new WaitForSeconds(2.4f);
			UIShop.Show(3);
			break;
		case 5:
			UIPet.Hide();
			if (!Global.IsHideShareEntry)
			{
				yield return new WaitForSeconds(2.4f);
				CoroutineProxy.Start(UIManager.Instance.OpenWin(WinID.UITaskCenter, null, new TaskCenterOpenParam(UITaskCenter.TabType.Invite)));
			}
			break;
		case 2:
			UIPet.Hide();
			yield return new WaitForSeconds(2.4f);
			CoroutineProxy.Start(UIManager.Instance.OpenWin(WinID.UITaskCenter, null, new TaskCenterOpenParam(UITaskCenter.TabType.Sign)));
			break;
		default:
			_uiBG.OnBtnBackClick();
			break;
		}
	}

	/// <summary>
	/// A level-up is found by comparing data.level with the number shown in titleLevel, so that
	/// text must parse as an integer. For example, a display of 4 with a data level of 5 plays the
	/// level-up. A feed is handled only when the level has not changed.
	/// </summary>
	private void OnDataChange(object obj)
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		Hashtable hashtable = (Hashtable)obj;
		if ((int)hashtable["id"] != id)
		{
			return;
		}
		if (data.level != Convert.ToInt32(titleLevel.text))
		{
			OnLvUp();
		}
		else if (hashtable.ContainsKey("feed") && (bool)hashtable["feed"])
		{
			OnFeed(hashtable);
		}
	}

	private void OnLvUp()
	{
		StartCoroutine(PetLvUpEffect.Show(btnLvUp.transform.position, petEffectPos.position, id));
		energy.UpdateEnergy();
		title.UpdateLvWithEffect();
		// The hit effect and the full refresh wait until the text effect calls back.
		StartCoroutine(lvUpInfo.PlayTextEffect(delegate
		{
			StartCoroutine(PetLvUpEffect.ShowHit(btnLvUp.transform.position));
			RefreshPanel();
		}));
	}

	/// <summary>
	/// For id 5 the payload must hold a "repair" entry, because it is cast straight to JsonData.
	/// </summary>
	private void OnFeed(Hashtable ht)
	{
		if (data.status != PetStatus.notOwn)
		{
			StartCoroutine(PetChargeEffect.ShowOnUI(_heartPos, shadow.transform.position, energy.btnFeedPos, endOfVolume, delegate
			{
				energy.UpdateEnergyDynamic();
			}));
			if (id == 5)
			{
				CoroutineProxy.Start(Repair((JsonData)ht["repair"]));
			}
		}
	}

	/// <summary>
	/// Stops early when the "repair" child is missing or empty. Otherwise it waits until no other
	/// locked flow or charge effect is running before it takes the lock, moves the camera to the
	/// island and runs the repair.
	/// </summary>
	private IEnumerator Repair(JsonData json)
	{
		json = JsonUtils.GetJson(json, "repair");
		if (json == null || json.Keys.Count <= 0)
		{
			yield break;
		}
		while (Global.locked || PetChargeOnUI.isPlaying)
		{
			yield return null;
		}
		Global.locked = true;
		UIPet.Hide();
		yield return Global.camera.Play(CameraStatus.Island);
		yield return Pet.RepairSelfIsland(json);
		EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "seaStarSkill"));
		Global.locked = false;
	}

	private static IEnumerator Initialize()
	{
		if (_2nd == null)
		{
			_request = GameAssets.LoadAsync<GameObject>("Pet/UI_Pet2nd");
			yield return _request;
			_2nd = UnityEngine.Object.Instantiate(_request.asset as GameObject).GetComponent<UIPet2nd>();
		}
	}

	/// <summary>
	/// The lock is held across loading and showing. Passing id 0 keeps the data bound by the
	/// previous Show.
	/// </summary>
	public static IEnumerator Show(UIPet uiBG, Vector3 heartPos, int id = 0)
	{
		Global.locked = true;
		yield return Initialize();
		_2nd.SetInfomations(uiBG, heartPos, id);
		yield return _2nd.ShowPanel();
		Global.locked = false;
	}

	private void SetInfomations(UIPet uiBG, Vector3 heartPos, int id)
	{
		if (id != 0)
		{
			data = Pet.GetData(id);
		}
		uiBG.Set2nd(_2nd);
		_uiBG = uiBG;
		_heartPos = heartPos;
		base.transform.SetAsLastSibling();
	}

	private IEnumerator ShowPanel()
	{
		AudioPlayer.Play("petDetailShowTime.mp3");
		petEffectPos.gameObject.SetActive(true);
		RefreshPanel();
		EventCenter.Invoke("PetRawImg", Utils.Hash("id", _2nd.id, "show", true));
		BackInfo back = new BackInfo(_2nd.name)
		{
			close = _2nd.OnBtnCloseClick
		};
		EventCenter.Invoke("WindowChange", back);
		// The key is per user and per pet, so opening this pet's detail removes it.
		string key = $"PetNew{Global.userData.uid}{_2nd.id}";
		if (PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.DeleteKey(key);
		}
		yield return popUp.Show();
		mask.gameObject.SetActive(value: true);
		mask.alpha = 0f;
		// The mask fades in over 0.3 s after a 0.2 s delay, once the popup has finished showing.
		mask.DOFade(1f, 0.3f).SetDelay(0.2f);
		// The voice line plays only for owned pets, outside the pet guide, one second after
		// showing.
		if (_2nd.data.status != PetStatus.notOwn && !GuideMgr.Instance.IsGuideingById(GuideID.Pet))
		{
			yield return new WaitForSeconds(1f);
			GuideAudioPlayer.Instance.PlayPetAudio(id);
		}
	}

	public void OnBtnCloseClick()
	{
		AudioPlayer.Play("petDetailHideTime.mp3");
		_uiBG.OnBtnBackClick();
	}

	public void Hide()
	{
		if (!isHiding)
		{
			CoroutineProxy.Start(HidePanel());
		}
	}

	private IEnumerator HidePanel()
	{
		Global.locked = true;
		isHiding = true;
		GuideAudioPlayer.Instance.StopPetAudio();
		base.transform.SetAsLastSibling();
		petEffectPos.gameObject.SetActive(false);
		PetCameraController.Instance.HideDraw();
		BackInfo back = new BackInfo(base.name);
		EventCenter.Invoke("CloseWindow", back);
		// The mask is switched off only after its fade ends, while the popup hides at the same
		// time.
		mask.DOFade(0f, 0.2f).OnComplete(delegate
		{
			mask.gameObject.SetActive(value: false);
		});
		yield return popUp.Hide();
		Global.locked = false;
		isHiding = false;
	}

	private void RefreshPanel()
	{
		// An owned, valid pet is drawn by the pet camera. Otherwise a gray sprite indexed by id -
		// 1 is shown (id 3 uses iconGray[2]), so iconGray needs at least id entries.
		if (Pet.CheckID(id) && data.status != PetStatus.notOwn)
		{
			PetCameraController.Instance.DrawPet(id, false, default(Vector3));
			shadow.gameObject.SetActive(false);
		}
		else
		{
			shadow.gameObject.SetActive(true);
			shadow.sprite = iconGray[id - 1];
			shadow.SetNativeSize();
		}
		title.Init(data);
		energy.Init(data);
		lvUpInfo.Show(data);
		SetBottomBtns();
		if (data.status == PetStatus.notOwn)
		{
			lvUpConsume.transform.parent.gameObject.SetActive(false);
			// For a pet that is not owned, ids 1–3 and 5 get the unlock label, and ids 4 and
			// above, except 5, get OK.
			txtBtnBottom.text = ((id > 3 && id != 5) ? Language.GetText("Common.ok") : Language.GetText("UI.Pet.UnLock"));
		}
		else
		{
			lvUpConsume.transform.parent.gameObject.SetActive(true);
			txtBtnBottom.text = Language.GetText("UI.MapGold.levelup");
		}
	}

	/// <summary>
	/// Uses white when fish covers the cost (cost 100, fish 100) and orange when it does not (cost
	/// 120, fish 100). The button label takes the same color. Nothing happens before any data is
	/// bound.
	/// </summary>
	private void SetBottomBtns(object args = null)
	{
		if (data != null)
		{
			Color color = ((data.levelUpConsume <= Global.userData.Fish.Value) ? fishEnoughColor : fishNotEnoughColor);
			lvUpConsume.text = data.levelUpConsume.ToString();
			lvUpConsume.color = color;
			txtBtnBottom.color = lvUpConsume.color;
		}
	}
}
