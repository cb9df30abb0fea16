/*
 * Plays a reward-box Spine sequence on a SkeletonGraphic, loading each box's material and skeleton
 * data by name into a static cache that all instances share. Play uses a cached item at once;
 * otherwise Load fetches both assets, caches them and runs Ani. Ani plays "show", then "open",
 * fires the optional callback one second into "open", and once that finishes loops "loop" and
 * marks the sequence complete. Unload releases every request and empties the cache.
 */
using LitJson;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public class RewardsBoxSpineController : MonoBehaviour
{
	public SkeletonGraphic spine;

	/// <summary>
	/// When not empty, OnEnable plays this name automatically.
	/// </summary>
	public string spineNameOnUnityPrefab = string.Empty;

	/// <summary>
	/// The last name played; Play with an empty argument replays it.
	/// </summary>
	private string spineNameCurrent = string.Empty;

	/// <summary>
	/// Every load request from all instances; only Unload releases them, and it empties itemList
	/// with them.
	/// </summary>
	private static List<GameAssetRequest> requests = new List<GameAssetRequest>();

	public static List<RewardsBoxSpineController.SpineItem> itemList = new List<RewardsBoxSpineController.SpineItem>();

	/// <summary>
	/// False from Play until Ani reaches the loop; WaitForCompletion polls it.
	/// </summary>
	private bool mIsCompleted = true;

	private string startText = "show";

	private string loopText = "loop";

	private string openText = "open";

	private UnityAction<bool> callback;

	public bool isCompleted
	{
		get
		{
			return this.mIsCompleted;
		}
	}

	private void OnEnable()
	{
		// Kept hidden until Ani assigns the loaded data and enables it.
		this.spine.enabled = false;
		if (this.spineNameOnUnityPrefab != string.Empty)
		{
			this.Play(this.spineNameOnUnityPrefab);
		}
	}

	public void PlayWithBack(string itemName, UnityAction<bool> back)
	{
		// Stored before Play; Ani calls it once and clears it.
		this.callback = back;
		this.Play(itemName);
	}

	public void Play(string itemName)
	{
		this.mIsCompleted = false;
		if (itemName != string.Empty)
		{
			this.spineNameCurrent = itemName;
		}
		if (this.spineNameCurrent != string.Empty)
		{
			foreach (RewardsBoxSpineController.SpineItem current in RewardsBoxSpineController.itemList)
			{
				if (current.name == this.spineNameCurrent)
				{
					this.PlayAni(current);
					return;
				}
			}
		}
		base.StartCoroutine(this.Load());
	}

	private IEnumerator Load()
	{
		// A name "Chest" gives "Spine/Spine_Chest/Chest_Material" here and
		// ".../Chest_SkeletonData" below.
		string materialPath = "Spine/Spine_" + this.spineNameCurrent + "/" + this.spineNameCurrent + "_Material";
		GameAssetRequest materialRequest = GameAssets.LoadAsync<Material>(materialPath);
		// Registered so that Unload can release it.
		RewardsBoxSpineController.requests.Add(materialRequest);
		yield return materialRequest;
		string dataPath = "Spine/Spine_" + this.spineNameCurrent + "/" + this.spineNameCurrent + "_SkeletonData";
		GameAssetRequest dataRequest = GameAssets.LoadAsync<SkeletonDataAsset>(dataPath);
		RewardsBoxSpineController.requests.Add(dataRequest);
		yield return dataRequest;
		RewardsBoxSpineController.SpineItem item = new RewardsBoxSpineController.SpineItem();
		// Logs whichever path failed; nothing is cached and no animation runs.
		if (materialRequest.asset == null || dataRequest.asset == null)
		{
			Debug.LogError("the thing you want to load is null:" + (materialRequest.asset == null ? materialPath : string.Empty) + "\n" + (dataRequest.asset == null ? dataPath : string.Empty), null);
			yield break;
		}
		item.name = this.spineNameCurrent;
		item.material = materialRequest.asset as Material;
		item.data = dataRequest.asset as SkeletonDataAsset;
		// Another instance may have loaded the same name while this one waited, so the cache is
		// checked again to avoid a duplicate.
		bool isNew = true;
		foreach (RewardsBoxSpineController.SpineItem current in RewardsBoxSpineController.itemList)
		{
			if (current.name == item.name)
			{
				isNew = false;
				break;
			}
		}
		if (isNew)
		{
			RewardsBoxSpineController.itemList.Add(item);
		}
		yield return this.Ani(item);
	}

	private void PlayAni(RewardsBoxSpineController.SpineItem item)
	{
		base.StartCoroutine(this.Ani(item));
	}

	private IEnumerator Ani(RewardsBoxSpineController.SpineItem item)
	{
		yield return new WaitForEndOfFrame();
		this.spine.skeletonDataAsset = item.data;
		this.spine.material = item.material;
		this.spine.enabled = true;
		this.spine.startingLoop = false;
		this.spine.startingAnimation = this.startText;
		// Rebuilds the graphic from the new data and starts "show" without looping.
		this.spine.Initialize(true);
		yield return this.spine.WaitForCompletion();
		this.spine.ChangeAnimation(this.openText, false, 1f);
		// The callback fires one second into "open", before that animation completes.
		yield return new WaitForSeconds(1f);
		if (this.callback != null)
		{
			this.callback(true);
		}
		// Cleared so a later Play without a callback cannot run it again.
		this.callback = null;
		yield return this.spine.WaitForCompletion();
		this.spine.ChangeAnimation(this.loopText, true, 1f);
		this.mIsCompleted = true;
	}

	public IEnumerator WaitForCompletion()
	{
		while (!this.mIsCompleted)
		{
			yield return 0;
		}
	}

	public static void Unload()
	{
		foreach (GameAssetRequest current in RewardsBoxSpineController.requests)
		{
			current.Unload();
		}
		RewardsBoxSpineController.requests.Clear();
		// Cached items are dropped too, so the next Play loads again.
		RewardsBoxSpineController.itemList.Clear();
	}

	public class SpineItem
	{
		public string name;

		public Material material;

		public SkeletonDataAsset data;
	}
}
