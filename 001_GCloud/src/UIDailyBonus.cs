/*
 * Runs the daily bonus popup: one lazily created window that lists a reward entry per day and lets
 * the player claim today's reward. Static Show loads and instantiates the prefab on first use,
 * then _Show fetches data into the shared static model if it is empty, sets up the collect button
 * and adds rows from a pool. Rows read the same static model, so model state must be current
 * before they are built or refreshed. Collecting posts to the server; on success it marks the
 * model rewarded, redraws today's row, closes the window and plays the reward animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;

[XLua.Hotfix]
public class UIDailyBonus : MonoBehaviour {

	/// <summary>
	/// Creating the list here means _Show and SetItemDelay can use it without a null check.
	/// </summary>
	public UIDailyBonus() {
		items = new List<UIDailyBonusItem> ();
	}

    private static UIDailyBonus mInstance = null;
	/// <summary>
	/// Kept static so OnDestroy can unload the prefab asset that Initialize loaded.
	/// </summary>
	private static GameAssetRequest request;

	/// <summary>
	/// Loads and instantiates only while no instance exists, so callers must yield this before
	/// using mInstance.
	/// </summary>
	public static IEnumerator Initialize () {
		if (mInstance == null) {
			request = GameAssets.LoadAsync<GameObject> ("DailyBonus/UI_DailyBonus");
			yield return request;
			mInstance = (Instantiate (request.asset as GameObject) as GameObject).GetComponent<UIDailyBonus> ();
			mInstance.name = "UI_DailyBonus";
		}
	}

	[SerializeField] private GameObject btnCollect;
	[SerializeField] private GameObject itemPrefab;
	[SerializeField] private GameObject effect;
	[SerializeField] private GameObject loading;
	[SerializeField] private GameObject desc;
	[SerializeField] private Language collectText;
	[SerializeField] private Transform list;
	[SerializeField] private Popup popup;
	[SerializeField] private Button fbButton;
	[SerializeField] private Button weixinButton;
	[SerializeField] private Button qqButton;
	private ObjectPool itemPool;
	private List<UIDailyBonusItem> items;
	private static DailyBonusModel mModel;
	/// <summary>
	/// Lazily created for callers outside the window, but Awake replaces it with a fresh instance,
	/// so data fetched before the window exists is dropped.
	/// </summary>
	public static DailyBonusModel model { get {
			if (mModel == null) {
				mModel = new DailyBonusModel ();
			}
			return mModel;
		} }

	private void Awake () {
		fbButton.gameObject.SetActive (true);
		weixinButton.gameObject.SetActive (false);
		qqButton.gameObject.SetActive (false);
		loading.SetActive (false);
		mModel = new DailyBonusModel ();
		itemPool = new ObjectPool (itemPrefab, 10, true);
		// Refreshes data when a new day starts; the listener is removed in OnDestroy.
		EventCenter.AddListener ("NewDays", OnNewDay);
	}

	private void OnDestroy () {
		request.Unload ();
		itemPool.Destroy ();
		EventCenter.RemoveListener ("NewDays", OnNewDay);
	}

	private void Start () {
		Instantiate (Global.assets.loadingPrefab).transform.SetParent (loading.transform, false);
	}

	private void Update () {
		// Any click while the description tooltip is open closes it.
		if (desc.activeSelf && Input.GetMouseButtonDown (0)) {
			desc.gameObject.SetActive (false);
		}
	}

	public IEnumerator PlayEffect() {
		yield return Global.camera.Play (CameraStatus.Play, 0);
		Destroy (Instantiate (effect), 3.0f);
	}

	private UIDailyBonusItem RequestItem (int index) {
		GameObject go = itemPool.Retrive ();
		UIDailyBonusItem item = go.GetComponent<UIDailyBonusItem> ();
		item.Parse (index);
		return item;
	}

	private void ReleaseItem (GameObject go) {
		if (go != null) {
			itemPool.Recycle (go);
		}
	}

	private void OnNewDay (object args) {
		CoroutineProxy.Start (model.ReqeustData ());
	}

	public static IEnumerator Show (bool auto = false) {
		if (mInstance == null) {
			// Global.locked stays true only while the first load runs.
			Global.locked = true;
			yield return Initialize ();
			Global.locked = false;
		}
		CoroutineProxy.Start (mInstance._Show ());
	}

	private IEnumerator _Show () {
		// A repeat call while the popup is open does nothing; otherwise all rows go back to the
		// pool and are rebuilt.
		if (!popup.visible) {
			itemPool.Recycle ();
			items.Clear ();
			CoroutineProxy.Start (popup.Show());
			BackInfo info = new BackInfo (name);
			info.close = Hide;
			EventCenter.Invoke ("WindowChange", info);
			// With no data, the loading spinner shows and the code polls once per frame until the
			// request ends, starting one only if none is running.
			if (UIDailyBonus.model.datas.Length == 0) {
				loading.SetActive (true);
				btnCollect.SetActive (false);
				if (!UIDailyBonus.model.requesting) {
					CoroutineProxy.Start (UIDailyBonus.model.ReqeustData ());
				}
				while (UIDailyBonus.model.requesting) {
					yield return 0;
				}
				loading.SetActive (false);
			}
			// Data still empty after waiting means the request failed.
			if (UIDailyBonus.model.datas.Length > 0) {
				btnCollect.SetActive (true);
				// After today's reward is claimed the button is greyed, relabelled and made
				// non-interactable.
				Utils.SetImageGreyStatus (btnCollect, !UIDailyBonus.model.rewarded);
				collectText.grey = UIDailyBonus.model.rewarded;
				Text collect2 = btnCollect.GetComponentInChildren<Text> ();
				collect2.text = Language.GetText (UIDailyBonus.model.rewarded ? "UI.dailybonus.collected" : "UI.dailybonus.get");
				(btnCollect.GetComponent<Button> ()).interactable = !UIDailyBonus.model.rewarded;
				CoroutineProxy.Start (SetItemDelay ());
			} else {
				NetUtils.BadNetwork ();
			}
		}
	}

	/// <summary>
	/// Rows appear one by one: with 7 entries the first shows at 0.3 s and the last at 0.3 + 6 ×
	/// 0.05 = 0.6 s. Row i is added at list position i, which OnCollectClick relies on.
	/// </summary>
	private IEnumerator SetItemDelay (float time = 0.3f) {
		yield return new WaitForSeconds (time);
		for (int i = 0; i < UIDailyBonus.model.datas.Length; i++) {
			UIDailyBonusItem item = RequestItem (i);
			item.transform.SetParent (list, false);
			items.Add (item);
			yield return new WaitForSeconds (0.05f);
		}
	}

	public void Hide () {
		GuideAudioPlayer.Instance.StopActAudio();
		StartCoroutine (popup.Hide());
		BackInfo info = new BackInfo (name);
		EventCenter.Invoke ("CloseWindow", info);
		model.UpdateNotice ();
	}

	public void ConnectFB () {
		// 去登录绑定界面
		EventCenter.Invoke ("BindAccount", 1);
	}

	public void InviteTencent () {
	}

	public void ShowDesc(string content, Transform trans) {
		RectTransform rtf = desc.GetComponent<RectTransform> ();
		desc.transform.position = trans.position;
		// Items past a quarter of the window width get the narrow 135-wide tooltip, others the
		// 260-wide one.
		if (rtf.anchoredPosition.x > (transform as RectTransform).rect.width / 4) {
			rtf.sizeDelta = new Vector2 (135, rtf.sizeDelta.y);
			rtf.pivot = new Vector2 (0.3477526f, 0);
		} else {
			rtf.sizeDelta = new Vector2 (260, rtf.sizeDelta.y);
			rtf.pivot = new Vector2 (0.1811838f, 0);
		}
		// Set again after the pivot change so the new pivot sits on the item before it is raised
		// 60 units.
		desc.transform.position = trans.position;
		rtf.anchoredPosition += Vector2.up * 60;
		desc.SetActive (true);
		desc.GetComponentInChildren<Text> ().text = content;
	}

	public void OnCollectClick () {
		Global.loadingActive = true;
		WWWForm form = new WWWForm ();
		form.AddField ("id", "CumuReward");
		HTTP.Submit ("action/reward/", form, (JsonData json) => {
			Global.loadingActive = false;

			// A missing "ret" reads as int.MinValue and is handled as a failure.
			int retCode = JsonUtils.GetInt(json, "ret", int.MinValue);
			if (retCode == 0)
			{
				model.rewarded = true;
				// Needs the row for dayIndex to have been added already.
				items[model.dayIndex].SetImgsStatus(model.dayIndex);
				Hide ();
				// 播放获得转转劵，鱼的动画
				CoroutineProxy.Start (PlayReward (json));
			}
			else
			{
				NetUtils.BadNetwork();
			}
		});
	}

	private IEnumerator PlayReward(JsonData json) {
		// Rewards with two or more keys play the box animation before waiting for the update to
		// finish.
		if (UIDailyBonus.model.curData.Keys.Count >= 2) {
			yield return UserProperty.Update (json).PlayRewardsBox (string.Empty, "box3").WaitForCompletion ();
		} else {
			yield return UserProperty.Update (json).WaitForCompletion ();
		}
		// A reward containing "pet" also grants that pet by its id.
		if (json.Keys.Contains ("pet")) {
			json = JsonUtils.GetJson (json, "pet");
			Pet.GainPet (JsonUtils.GetInt (json, "id", 0));
		}
	}
}
