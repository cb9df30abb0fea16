/*
 * Shows another player's island, or locally built data for the player's own uid, when island-view
 * events arrive. It moves the camera toward the friend view and either fetches island data over
 * HTTP or builds it locally. It then hides the current island, loads the new island's asset bundle
 * and shows it. Three coroutine handles coordinate the work: a running hide must finish before
 * ShowIsland proceeds, a non-null fetch handle means data is pending, and Deactive stops the fetch
 * and show but leaves the hide running. Update drives a loading overlay from these handles and the
 * bundle operation's progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendIsland : MonoBehaviour
{
	private Island island;

	private IslandLoading loading;

	private Coroutine coroutine;

	private Coroutine showCoroutine;

	private Coroutine hideCoroutine;

	private AssetBundleOperation operation;

	private IslandData selfIslandData;

	private void Awake()
	{
		// Registers this island globally and starts a non-immediate hide, so the island begins
		// hidden.
		island = (Global.friendIsland = GetComponentInParent<Island>());
		StartCoroutine(island.Hide(immediately: false));
	}

	private IEnumerator Start()
	{
		// The overlay arrives asynchronously; until then loading is null and Update skips all
		// overlay handling.
		GameAssetRequest req = GameAssets.LoadAsync<GameObject>("Common/IslandLoading");
		yield return req;
		GameObject obj = Object.Instantiate(req.asset as GameObject);
		loading = obj.GetComponent<IslandLoading>();
		loading.gameObject.SetActive(value: false);
	}

	private void Update()
	{
		if (loading != null)
		{
			if (Global.camera.status == CameraStatus.Friend && hideCoroutine == null)
			{
				// True while a bundle load is outstanding. The overlay shows during a data fetch
				// or a bundle load, but the progress bar shows only for the bundle load.
				bool flag = operation != null && operation.assetBundle == null;
				loading.gameObject.SetActive(coroutine != null || flag);
				loading.progressActive = flag;
				if (operation != null)
				{
					loading.progress = operation.progress;
				}
			}
			else
			{
				loading.gameObject.SetActive(value: false);
			}
		}
		// The hide effect is on whenever the camera is at, or moving to, the friend view.
		island.hideEffectActive = (Global.camera.status == CameraStatus.Friend || Global.camera.status == CameraStatus.ToFriend);
	}

	private void OnEnable()
	{
		EventCenter.AddListener("ToFriendIsland", ToFriendIsland);
		EventCenter.AddListener("ToSelfIsland", ToSelfIsland);
		EventCenter.AddListener("HideFriendIsland", Hide);
	}

	private void OnDisable()
	{
		EventCenter.RemoveListener("ToFriendIsland", ToFriendIsland);
		EventCenter.RemoveListener("ToSelfIsland", ToSelfIsland);
		EventCenter.RemoveListener("HideFriendIsland", Hide);
	}

	private void ToFriendIsland(object args)
	{
		PlayCamera();
		// args must be a boxed int uid; any other type throws InvalidCastException.
		int num = (int)args;
		if (MonoSingleton<FriendMgr>.Instance.HasFriendIncludingUnion(num))
		{
			EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "viewFriLand"));
		}
		// If the shown island already belongs to this uid, nothing reloads and the existing data
		// is broadcast again.
		if (island.data != null && island.data.uid == num)
		{
			EventCenter.Invoke("FriendIslandDataBack", island.data);
		}
		else
		{
			// Stopping the earlier fetch and show first keeps a stale ShowIsland from finishing. A
			// hide already in progress is reused, not restarted.
			Deactive();
			if (hideCoroutine == null)
			{
				hideCoroutine = StartCoroutine(HideIsland());
			}
			coroutine = StartCoroutine(GetIslandData(num));
		}
	}

	private void ToSelfIsland(object args)
	{
		int num = (int)args;
		PlayCamera();
		// Reloads only when no island is shown or the island id differs; this compares islandId,
		// not uid.
		if (island.data == null || island.data.islandId != num)
		{
			Deactive();
			if (hideCoroutine == null)
			{
				hideCoroutine = StartCoroutine(HideIsland());
			}
			showCoroutine = StartCoroutine(ShowIsland(GetSelfIslandData(num)));
		}
	}

	private void PlayCamera()
	{
		// From Map the camera passes through Sky before Friend. At or heading to Friend, the
		// camera is left alone.
		if (Global.camera.status != CameraStatus.Friend && Global.camera.status != CameraStatus.ToFriend)
		{
			if (Global.camera.status == CameraStatus.Map)
			{
				CoroutineProxy.Start(Global.camera.PlayInOrder(CameraStatus.Sky, CameraStatus.Friend));
			}
			else
			{
				CoroutineProxy.Start(Global.camera.Play(CameraStatus.Friend));
			}
		}
	}

	private IEnumerator GetIslandData(int uid)
	{
		WWWForm param = new WWWForm();
		param.AddField("puid", uid);
		HTTPOperation req = HTTP.Submit("userplanet/get/", param);
		yield return req;
		LitJson.JsonData json = req.GetJsonData();
		// A result of 0 means success. On failure nothing is shown. The handle is cleared in both
		// branches, and Deactive clears it itself if it stops this coroutine early.
		if (JsonUtils.GetRequestRet(json) == 0)
		{
			IslandData islandData = new IslandData();
			islandData.Parse(json);
			islandData.uid = uid;
			showCoroutine = StartCoroutine(ShowIsland(islandData));
			EventCenter.Invoke("FriendIslandDataBack", islandData);
		}
		else
		{
			NetUtils.BadNetwork();
		}
		coroutine = null;
	}

	private IEnumerator ShowIsland(IslandData islandData)
	{
		// HideIsland clears island.data and unloads the operation's bundle, so showing before it
		// ends would lose the new island's data and assets.
		while (hideCoroutine != null)
		{
			yield return null;
		}
		int islandId = islandData.islandId;
		if (!Island.IsIslandLoaded(islandId))
		{
			string bundle = AssetBundleManager.GetIslandAsset(islandId).islandAssetBundle;
			// Islands that need decompressing start loading only once the camera has fully reached
			// Friend.
			if (Island.IsNeedDecompress(islandId))
			{
				while (Global.camera.status != CameraStatus.Friend)
				{
					yield return null;
				}
			}
			operation = AssetBundleManager.Load(bundle);
		}
		// If the load finished with an error, this waits 3 seconds, unloads the bundle and loads
		// it again, repeating until the island is loaded.
		while (!Island.IsIslandLoaded(islandId))
		{
			if (operation.isDone && !string.IsNullOrEmpty(operation.error))
			{
				yield return new WaitForSeconds(3f);
				AssetBundleManager.Unload(operation.assetBundleName, true);
				operation = AssetBundleManager.Load(operation.assetBundleName);
			}
			yield return null;
		}
		// Data is assigned before CreatIsland and Show run.
		island.data = islandData;
		yield return island.CreatIsland();
		yield return island.Show(true);
		showCoroutine = null;
	}

	private IEnumerator HideIsland()
	{
		yield return island.Hide(immediately: true);
		island.data = null;
		hideCoroutine = null;
		// Releases the previous island's bundle once the hide has finished.
		if (operation != null)
		{
			AssetBundleManager.Unload(operation.assetBundleName, true);
			operation = null;
		}
	}

	/// <summary>
	/// This hide is not stored in hideCoroutine, so a later ShowIsland does not wait for it.
	/// </summary>
	private void Hide(object args)
	{
		Deactive();
		StartCoroutine(HideInternal());
	}

	private IEnumerator HideInternal()
	{
		yield return island.Hide(immediately: true);
		island.data = null;
		if (loading != null)
		{
			loading.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// One cached instance is returned every time, with five buildings each set to 5 and full hp
	/// 1f; only uid and islandId change between calls.
	/// </summary>
	private IslandData GetSelfIslandData(int islandId)
	{
		if (selfIslandData == null)
		{
			selfIslandData = new IslandData();
			selfIslandData.buildingHps = new float[5];
			selfIslandData.buildings = new int[5];
			for (int i = 0; i < 5; i++)
			{
				selfIslandData.buildingHps[i] = 1f;
				selfIslandData.buildings[i] = 5;
			}
		}
		selfIslandData.uid = Global.islandData.uid;
		selfIslandData.islandId = islandId;
		return selfIslandData;
	}

	/// <summary>
	/// Clearing the handles tells Update and later calls that no fetch or show is pending.
	/// </summary>
	private void Deactive()
	{
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
			coroutine = null;
		}
		if (showCoroutine != null)
		{
			StopCoroutine(showCoroutine);
			showCoroutine = null;
		}
	}
}
