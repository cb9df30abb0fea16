/*
 * Moves the player to the next island. A FindNewIsland event queues a GameTask that may prefetch
 * the "userplanet/next/" request, waits for the island camera, loads the prompt UI and effect, and
 * starts preloading the next island's assets and map. When the player confirms, ToNewIsland
 * settles the server reply, waits for loading, plays the seagull, cloud and map animations,
 * rebuilds the island from the reply, grants rewards and calls OnComplete, which restores the main
 * UI and unloads every loaded prefab. A failed reply that carries a "ret" key sends the player
 * back through Back2Island instead. The Global flags maskActive, locked and isFindingNewIsland are
 * set and cleared along this path.
 */
using LitJson;
using System;
using System.Collections;
using UnityEngine;
using XLuaHotfixAttribute = XLua.HotfixAttribute;

[XLuaHotfixAttribute]
public class FindNewIsland : MonoBehaviour
{
	/// <summary>
	/// The request FindAction submits early when the event carried no reply; RequestData consumes
	/// it and sets it back to null.
	/// </summary>
	private HTTPOperation preOperation;

	private IslandData islandData;

	private UIFindNewIsland ui;

	private Animator seagull;

	private Animator skyCloud;

	private Animator mapCloud;

	private Animator cloudOpen;

	/// <summary>
	/// Each request handle is kept so that Unload can release its asset after the instance is
	/// destroyed.
	/// </summary>
	private GameAssetRequest uiRequest;

	private GameAssetRequest seagullRequest;

	private GameAssetRequest skyCloudRequest;

	private GameAssetRequest cloudOpenRequest;

	private GameAssetRequest mapCloudRequest;

	private GameAssetRequest effectRequest;

	private GameObject effect;

	/// <summary>
	/// Holds the running map coroutine so ToNewIsland can yield on it until the map has been
	/// entered or played.
	/// </summary>
	private Coroutine mapCoroutine;

	private GameTask task;

	/// <summary>
	/// Server reply for the move. It comes from the event or from RequestData, is narrowed to its
	/// "data" node in ToNewIsland, and is cleared by Unload.
	/// </summary>
	private JsonData json;

	/// <summary>
	/// Stays -1 until LoadResource starts, then follows the loader from 0 to 1 and is set to
	/// exactly 1 when loading ends; ToNewIsland waits for that exact value.
	/// </summary>
	private float resourceProgress = -1f;
	public FindNewIsland()
	{
	}
	private void Start()
	{
		this.islandData = Global.islandData;
	}
	private void OnEnable()
	{
		EventCenter.AddListener("FindNewIsland", new UnityEngine.Events.UnityAction<object>(this.OnFindNewIsland));
		EventCenter.AddListener("ShowNewIsland", new UnityEngine.Events.UnityAction<object>(this.OnShowNewIsland));
		EventCenter.AddListener("Logout", new UnityEngine.Events.UnityAction<object>(this.OnLogout));
		EventCenter.AddListener("DirectFindNewIsland", new UnityEngine.Events.UnityAction<object>(this.OnDirectFindNewIsland));
	}
	private void OnDisable()
	{
		EventCenter.RemoveListener("FindNewIsland", new UnityEngine.Events.UnityAction<object>(this.OnFindNewIsland));
		EventCenter.RemoveListener("ShowNewIsland", new UnityEngine.Events.UnityAction<object>(this.OnShowNewIsland));
		EventCenter.RemoveListener("Logout", new UnityEngine.Events.UnityAction<object>(this.OnLogout));
		EventCenter.RemoveListener("DirectFindNewIsland", new UnityEngine.Events.UnityAction<object>(this.OnDirectFindNewIsland));
	}
	/// <summary>
	/// A null or non-JsonData argument leaves json null, so FindAction submits the request itself.
	/// </summary>
	private void OnFindNewIsland(object args)
	{
		this.json = (args as JsonData);
		Global.maskActive = true;
		// The GameTask is created once and reused, so later FindNewIsland events use the same
		// task. task.Complete is called at the end of ToNewIsland or after a refused move.
		this.task = (this.task ?? new GameTask(new UnityEngine.Events.UnityAction(this.FindAction), -1));
		this.task.Invoke();
	}
	private void FindAction()
	{
		// With no reply from the event, the request is started now so it can run while the prompt
		// is shown; RequestData collects it later.
		if (this.json == null)
		{
			this.preOperation = HTTP.Submit("userplanet/next/");
		}
		Global.maskActive = false;
		base.StartCoroutine(this.Find());
	}
	private void OnDestroy()
	{
		this.Unload();
	}
	private IEnumerator Find()
	{
		Global.maskActive = true;
		Global.locked = true;
		// Nothing starts until the camera is back on the island view.
		while (Global.camera.status != CameraStatus.Island)
		{
			yield return null;
		}
		this.OnStart();
		// Island assets preload in parallel with the UI loads below, so the loading bar in
		// ToNewIsland often has little left to wait for.
		base.StartCoroutine(this.LoadResource());
		this.uiRequest = GameAssets.LoadAsync<GameObject>("NewIsland/UINewIsland");
		yield return this.uiRequest;
		this.effectRequest = GameAssets.LoadAsync<GameObject>("NewIsland/NewIslandEffect");
		yield return this.effectRequest;
		// The prompt is held back while the camera is still focusing or a popup is open.
		while (Global.camera.focusing || Global.isPopup)
		{
			yield return null;
		}
		Global.maskActive = false;
		GameObject uiObject = UnityEngine.Object.Instantiate<GameObject>(this.uiRequest.asset as GameObject);
		// Removes a UI left over from an earlier run before storing the new one.
		if (this.ui != null)
		{
			UnityEngine.Object.Destroy(this.ui.gameObject);
		}
		this.ui = uiObject.GetComponent<UIFindNewIsland>();
		this.ui.onConfirm = new UnityEngine.Events.UnityAction(this.OnConfirm);
		// The UI and effect are created inactive on separate frames and then shown together on a
		// later frame.
		this.ui.gameObject.SetActive(false);
		yield return null;
		this.effect = UnityEngine.Object.Instantiate<GameObject>(this.effectRequest.asset as GameObject);
		this.effect.transform.SetParent(base.transform);
		this.effect.SetActive(false);
		yield return null;
		this.ui.gameObject.SetActive(true);
		this.effect.SetActive(true);
		yield return Global.camera.Play(CameraStatus.NewIsland, 0f);
		yield return new WaitForSeconds(0.1f);
		// The map is entered in the background; ToNewIsland yields on this handle before it plays
		// the map.
		this.mapCoroutine = base.StartCoroutine(CSharpSingleton<MapModule>.Instance.EnterMapInCoroutine(ToMapType.FindNewIsland));
		yield return new WaitForSeconds(0.2f);
		this.ui.ShowBtnToggle();
		Global.locked = false;
		// Records the next island's id, for example islandId 4 is recorded as "5".
		DailyTaskModule.RecordMainMission("goNext", 1L, (Global.islandData.islandId + 1).ToString());
	}
	private void OnStart()
	{
		Global.camera.FindNewIsland(true);
		Global.isFindingNewIsland = true;
		UIMainContext.Instance.SetActive(false, UIMainActiveChannel.FindNewIsland);
		EventCenter.Invoke("WheelActive", false);
	}
	private void OnComplete()
	{
		Global.camera.FindNewIsland(false);
		Global.isFindingNewIsland = false;
		UIMainContext.Instance.SetActive(true, UIMainActiveChannel.FindNewIsland);
		EventCenter.Invoke("WheelActive", true);
		this.Unload();
	}
	/// <summary>
	/// Every step checks for null, so this can run at any point, including from OnDestroy before
	/// Find ever ran. Instances are destroyed before their request handles are unloaded.
	/// </summary>
	private void Unload()
	{
		if (this.ui != null)
		{
			UnityEngine.Object.Destroy(this.ui.gameObject);
		}
		if (this.uiRequest != null)
		{
			this.uiRequest.Unload();
		}
		if (this.seagull != null)
		{
			UnityEngine.Object.Destroy(this.seagull.gameObject);
		}
		if (this.seagullRequest != null)
		{
			this.seagullRequest.Unload();
		}
		if (this.skyCloud != null)
		{
			UnityEngine.Object.Destroy(this.skyCloud.gameObject);
		}
		if (this.skyCloudRequest != null)
		{
			this.skyCloudRequest.Unload();
		}
		if (this.cloudOpen != null)
		{
			UnityEngine.Object.Destroy(this.cloudOpen.gameObject);
		}
		if (this.cloudOpenRequest != null)
		{
			this.cloudOpenRequest.Unload();
		}
		if (this.mapCloud != null)
		{
			UnityEngine.Object.Destroy(this.mapCloud.gameObject);
		}
		if (this.mapCloudRequest != null)
		{
			this.mapCloudRequest.Unload();
		}
		if (this.effect != null)
		{
			UnityEngine.Object.Destroy(this.effect);
		}
		if (this.effectRequest != null)
		{
			this.effectRequest.Unload();
		}
		this.mapCoroutine = null;
		this.json = null;
	}
	private void OnConfirm()
	{
		base.StartCoroutine(this.ToNewIsland());
	}
	/// <summary>
	/// Destroying the component leads Unity to call OnDisable and OnDestroy, which remove the
	/// listeners and unload assets.
	/// </summary>
	private void OnLogout(object args)
	{
		UnityEngine.Object.Destroy(this);
	}
	private IEnumerator ToNewIsland()
	{
		Global.locked = true;
		if (this.json == null)
		{
			yield return this.RequestData();
		}
		// A nonzero ret means the move failed. A reply that still has a "ret" key returns the
		// player and completes the task; any other failure is reported as a bad network and the
		// task is not completed.
		if (JsonUtils.GetRequestRet(this.json) != 0)
		{
			if (this.json != null && this.json.Keys.Contains("ret"))
			{
				yield return this.Back2Island(this.json);
				this.task.Complete();
			}
			else
			{
				NetUtils.BadNetwork();
			}
			Global.locked = false;
			this.json = null;
			yield break;
		}
		PaymentData.Init();
		EventCenter.Invoke("DailyTaskRecord", Utils.Hash(new object[] { "id", "upIslandShare" }));
		// Bar weights are 70% island assets and 30% map; resource 0.5 with map 1 shows 0.5*0.7 +
		// 1*0.3 = 0.65.
		if (this.resourceProgress != 1f || this.mapProgress != 1f)
		{
			this.ui.loadingActive = true;
			while (this.resourceProgress != 1f || this.mapProgress != 1f)
			{
				this.ui.progress = this.resourceProgress * 0.7f + this.mapProgress * 0.3f;
				yield return 0;
			}
			this.ui.loadingActive = false;
			yield return new WaitForSeconds(0.1f);
		}
		// From here on, json is only the "data" node, which the parse calls and Reward read.
		this.json = JsonUtils.GetJson(this.json, "data");
		yield return this.ui.Hide();
		this.effect.SetActive(false);
		yield return this.LoadAssets();
		this.seagull.gameObject.SetActive(true);
		this.seagull.SetTrigger("ToSky");
		this.skyCloud.gameObject.SetActive(true);
		this.skyCloud.SetBool("Active", true);
		AudioPlayer.Play("NewIslandSky.mp3");
		yield return Global.camera.Play(CameraStatus.Sky, 0f);
		// Waits for the map entry started in Find, so the cloud opening and map play begin only
		// once the map is ready.
		yield return this.mapCoroutine;
		this.seagull.gameObject.SetActive(false);
		this.skyCloud.SetBool("Active", false);
		this.cloudOpen.gameObject.SetActive(true);
		base.StartCoroutine(Global.camera.Play(CameraStatus.Map, 0f));
		this.mapCoroutine = base.StartCoroutine(CSharpSingleton<MapModule>.Instance.PlayFindNewIslandInCoroutine());
		yield return this.mapCoroutine;
		this.skyCloud.gameObject.SetActive(false);
		this.cloudOpen.gameObject.SetActive(false);
		// User data is parsed from the reply before the island is built, so CreatIsland sees the
		// new island.
		Global.userData.ParseFromNewIsland(this.json);
		Global.userData.ParsePayHabbit(this.json);
		Global.userData.wantedGuideData.ParseData(this.json);
		yield return Global.selfIsland.CreatIsland();
		yield return Global.selfIsland.Hide(false);
		EventCenter.Invoke("NewIsland", null);
		yield return new WaitForSeconds(0.2f);
		this.seagull.gameObject.SetActive(true);
		this.seagull.SetTrigger("ToIsland");
		// The map cloud runs alongside the camera's return to the island.
		base.StartCoroutine(this.MapToIslandCloud());
		yield return Global.camera.Play(CameraStatus.Island, 0f);
		yield return new WaitForSeconds(0.5f);
		Global.locked = false;
		yield return this.Reward(this.json);
		this.OnComplete();
		this.task.Complete();
		// Unloads the bundles for the island one below islandData's current id.
		this.UnloadIslandAsset(this.islandData.islandId - 1);
		// The rating prompt is skipped only when islandId is 3.
		if (this.islandData.islandId != 3)
		{
			this.ShowRating();
		}
	}
	private void ShowRating()
	{
		RatingController.Instance.ShowRating();
	}
	public void OnShowNewIsland(object args)
	{
		base.StartCoroutine(this.ShowNewIsland());
	}
	private float mapProgress
	{
        // Read afresh on each check, so the loading loop in ToNewIsland follows the map bundles
        // live.
        get { return CSharpSingleton<MapResourceManager>.Instance.GetLoadAssetBundleProgress(); }
	}
	private IEnumerator ShowNewIsland()
	{
		yield return CSharpSingleton<MapModule>.Instance.DestroyInCoroutine();
		yield return Global.selfIsland.Show(true);
	}
	private IEnumerator RequestData()
	{
		this.json = null;
		if (this.preOperation != null)
		{
			// Advances the prefetched operation once so isDone is current; the loading overlay
			// shows only if it still has to wait.
			this.preOperation.MoveNext();
			if (!this.preOperation.isDone)
			{
				Global.loadingActive = true;
				yield return this.preOperation;
				Global.loadingActive = false;
			}
			this.json = this.preOperation.GetJsonData();
			this.preOperation = null;
		}
		// Another request is sent when GetRequestRet reports a nonzero ret for the current reply;
		// shareReward is set only from this second reply.
		if (JsonUtils.GetRequestRet(this.json) != 0)
		{
			Global.loadingActive = true;
			HTTPOperation operation = HTTP.Submit("userplanet/next/", (WWWForm)null);
			yield return operation;
			Global.loadingActive = false;
			this.json = operation.GetJsonData();
			Global.islandData.SetShareReward(JsonUtils.GetJson(this.json, "shareReward"));
		}
	}
	/// <summary>
	/// The three prefabs load one after another, then each is instantiated inactive on its own
	/// frame. Only the seagull is parented to this object.
	/// </summary>
	private IEnumerator LoadAssets()
	{
		this.seagullRequest = GameAssets.LoadAsync<GameObject>("NewIsland/Seagull");
		yield return this.seagullRequest;
		this.skyCloudRequest = GameAssets.LoadAsync<GameObject>("Common/Cloud/SkyCloud");
		yield return this.skyCloudRequest;
		this.cloudOpenRequest = GameAssets.LoadAsync<GameObject>("Common/Cloud/CloudOpen");
		yield return this.cloudOpenRequest;
		GameObject instance = UnityEngine.Object.Instantiate<GameObject>(this.seagullRequest.asset as GameObject);
		this.seagull = instance.GetComponent<Animator>();
		this.seagull.transform.SetParent(base.transform);
		this.seagull.gameObject.SetActive(false);
		yield return 0;
		instance = UnityEngine.Object.Instantiate<GameObject>(this.skyCloudRequest.asset as GameObject);
		this.skyCloud = instance.GetComponent<Animator>();
		this.skyCloud.gameObject.SetActive(false);
		yield return 0;
		instance = UnityEngine.Object.Instantiate<GameObject>(this.cloudOpenRequest.asset as GameObject);
		this.cloudOpen = instance.GetComponent<Animator>();
		this.cloudOpen.gameObject.SetActive(false);
		yield return 0;
	}
	private IEnumerator Reward(JsonData json)
	{
		Global.maskActive = true;
		yield return Global.camera.Play(CameraStatus.Play, 0f);
		// Rewards wait until the wheel has stopped.
		while (Wheel.playing)
		{
			yield return 0;
		}
		// A "pet" key opens the pet UI and grants the pet's "id", which defaults to 0 when that
		// key is missing.
		if (json.Keys.Contains("pet"))
		{
			yield return UINewPet.Initialize();
			Pet.GainPet(JsonUtils.GetInt(JsonUtils.GetJson(json, "pet"), "id", 0));
		}
		// Waits at least one frame, then until the pet UI has closed.
		do
		{
			yield return null;
		}
		while (UINewPet.isShowing);
		Global.maskActive = false;
		// Clears only the parameter; the json field stays as it was until Unload.
		json = null;
	}
	private IEnumerator MapToIslandCloud()
	{
		this.mapCloudRequest = GameAssets.LoadAsync<GameObject>("Common/Cloud/MapCloud");
		yield return this.mapCloudRequest;
		GameObject instance = UnityEngine.Object.Instantiate<GameObject>(this.mapCloudRequest.asset as GameObject);
		this.mapCloud = instance.GetComponent<Animator>();
		AnimationClip[] clips = this.mapCloud.runtimeAnimatorController.animationClips;
		// Waits for the length of each clip named "MapCloudShow" before the cloud opening shows
		// for 1.5 seconds.
		foreach (AnimationClip clip in clips)
		{
			if (clip.name == "MapCloudShow")
			{
				yield return new WaitForSeconds(clip.length);
			}
		}
		this.cloudOpen.gameObject.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		this.cloudOpen.gameObject.SetActive(false);
		this.mapCloud.gameObject.SetActive(false);
	}
	private void UnloadIslandAsset(int islandId)
	{
		// Island, island UI and main scene bundles are all unloaded, with the scene found from the
		// island number.
		IslandAsset islandAsset = AssetBundleManager.GetIslandAsset(islandId);
		SceneAsset sceneAsset = AssetBundleManager.GetSceneAsset(MapUtil.GetSceneNumFromIslandNum(islandId));
		AssetBundleManager.Unload(islandAsset.islandAssetBundle, true);
		AssetBundleManager.Unload(islandAsset.uiIslandAssetBundle, true);
		AssetBundleManager.Unload(sceneAsset.mainSceneAssetBundle, true);
	}
	private IEnumerator Back2Island(JsonData json = null)
	{
		// Drops the next island's bundles that LoadResource preloaded, since the player stays on
		// the current island.
		this.UnloadIslandAsset(this.islandData.islandId + 1);
		if (json != null)
		{
			json = JsonUtils.GetJson(json, "data");
			// With a reply, the current island is rebuilt from its "data"."planet" buildings
			// before the camera returns.
			this.islandData.ParseBuildings(JsonUtils.GetJson(json, "planet"));
			yield return Global.selfIsland.CreatIsland();
		}
		if (this.ui != null)
		{
			yield return this.ui.Hide();
		}
		if (this.effect != null)
		{
			this.effect.SetActive(false);
		}
		yield return new WaitForSeconds(0.5f);
		yield return Global.camera.Play(CameraStatus.Island, 0f);
		yield return new WaitForSeconds(1f);
		this.OnComplete();
	}
	private void OnDirectFindNewIsland(object args)
	{
		base.StartCoroutine(this.DirectFindNewIsland());
	}
	private IEnumerator DirectFindNewIsland()
	{
		yield return this.LoadResource();
		// The id wraps to 1 past maxIslandId: with a max of 5, id 5 becomes 6 and then 1.
		this.islandData.islandId++;
		if (this.islandData.islandId > Global.userData.maxIslandId)
		{
			this.islandData.islandId = 1;
		}
		EventCenter.Invoke("NewIsland", null);
		yield return Global.selfIsland.CreatIsland();
	}
	private IEnumerator LoadResource()
	{
		this.resourceProgress = 0f;
		int islandId = this.islandData.islandId;
		// Clamped to maxIslandId: id 3 with max 3 loads island 3.
		int nextIslandId = Mathf.Min(islandId + 1, Global.userData.maxIslandId);
		IslandAssetsLoader loader = new IslandAssetsLoader(nextIslandId, null);
		base.StartCoroutine(loader);
		do
		{
			yield return 0;
			// On a loader error it waits 3 seconds, starts a new loader for the same island and
			// unloads that island's bundles.
			if (!string.IsNullOrEmpty(loader.Error))
			{
				yield return new WaitForSeconds(3f);
				loader = new IslandAssetsLoader(nextIslandId, null);
				base.StartCoroutine(loader);
				this.UnloadIslandAsset(nextIslandId);
			}
			this.resourceProgress = loader.Progress;
		}
		while (!loader.IsDone);
		// Set to exactly 1 so the equality checks in ToNewIsland can end.
		this.resourceProgress = 1f;
	}
}
