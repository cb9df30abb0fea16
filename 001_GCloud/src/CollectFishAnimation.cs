/*
 * Plays a fish-collect effect on the map. The static Play coroutine sets Global.locked, loads and
 * instantiates one shared animation object on first use, and then reuses it, changing only the
 * target. Each fish is taken from a pool and tweened from a fixed point to a burst point and then
 * on to the target. On arrival the fish plays a sound, goes back to the pool and clears the lock.
 */
using Holoville.HOTween;
using System.Collections;
using UnityEngine;

public class CollectFishAnimation : MonoBehaviour
{
	private static CollectFishAnimation _instance;

	private static GameAssetRequest request;

	public GameObject go;

	private RectTransform mTarget;

	private int collectCount;

	private int fishcount;

	private float boomTime;

	private float destinationTime;

	private ObjectPool objectpool;

	public CollectFishAnimation()
	{
		collectCount = 1;
		fishcount = 1;
		boomTime = 0.6f;
		destinationTime = 0.95f;
	}

	private void Awake()
	{
		// With the constructor defaults the pool holds 1 * 1 = 1 object.
		objectpool = new ObjectPool(go, collectCount * fishcount, false);
	}

	private void Start()
	{
	}

	private void OnDestroy()
	{
		objectpool.Destroy();
		// request is static and is only assigned when Play creates the instance.
		request.Unload();
	}

	public static IEnumerator Play(RectTransform target)
	{
		Global.locked = true;
		if (_instance == null)
		{
			request = GameAssets.LoadAsync<GameObject>("Map/CollcetFishAnimation");
			yield return request;
			_instance = Object.Instantiate<GameObject>(request.asset as GameObject).GetComponent<CollectFishAnimation>();
			_instance.name = "CollcetFishAnimation";
			_instance.transform.SetParent(MapManager.Instance.map.MapRoot);
		}
		_instance.mTarget = target;
		CoroutineProxy.Start(MapManager.Instance.uiMap.FishigUI());
		yield return new WaitForSeconds(0.27f);
		_instance.InitGO();
		// With the defaults this waits 0.6 + 0.95 = 1.55 s. The flight itself takes 0.6 + 0.1
		// delay + 0.95 = 1.65 s.
		yield return new WaitForSeconds(_instance.boomTime + _instance.destinationTime);
	}

	private void InitGO()
	{
		AudioPlayer.Play("CollectFish.mp3");
		// Each point is projected through the UI camera and then back through the main camera at a
		// fixed depth of 0.55. This places UI-space positions in the main camera's world.
		Vector3 vector = Global.uiCamera.WorldToScreenPoint(new Vector3(1.3f, -3.9f, 0f));
		vector.z = 0.55f;
		Vector3 position = Camera.main.ScreenToWorldPoint(vector);
		vector = Global.uiCamera.WorldToScreenPoint(Vector3.zero);
		vector.z = 0.55f;
		Vector3 boomPosition = Camera.main.ScreenToWorldPoint(vector);
		for (int i = 0; i < fishcount; i++)
		{
			GameObject orignial = objectpool.Retrive();
			orignial.transform.localScale = Vector3.one;
			orignial.SetActive(true);
			orignial.transform.position = position;
			RandomPosition(orignial, boomPosition);
		}
	}

	private void RandomPosition(GameObject tempGO, Vector3 boomPosition)
	{
		// The first leg eases out to the burst point, and its completion chains the second leg.
		HOTween.To(tempGO.transform, boomTime, new TweenParms().Prop("position", boomPosition).Ease(EaseType.EaseOutQuint).OnComplete(delegate()
		{
			GoToDestination(tempGO);
		}));
	}

	private void GoToDestination(GameObject GO)
	{
		Transform s = GO.transform;
		// The target's position is read when the second leg starts, so it uses the target's
		// position at that moment.
		Vector3 vector = Global.uiCamera.WorldToScreenPoint(mTarget.transform.position);
		vector.z = 0.55f;
		Vector3 endValue = Camera.main.ScreenToWorldPoint(vector);
		HOTween.To(s, destinationTime, new TweenParms().Prop("position", endValue).Delay(0.1f).Ease(EaseType.EaseInCubic)
			.OnComplete(delegate
			{
				ArriveAtDestination(GO);
			}));
	}

	private void ArriveAtDestination(GameObject GO)
	{
		AudioPlayer.Play("MapCollectFish.mp3");
		objectpool.Recycle(GO);
		Global.locked = false;
	}
}
