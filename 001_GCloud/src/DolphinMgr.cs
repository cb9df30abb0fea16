/*
 * Periodically spawns small groups of pooled dolphin objects that swim between randomly picked
 * pairs of points on the sea plane. Spawning happens only while the camera is in an island, play
 * or transition state and neither the pet UI nor a dungeon scene is active. Init is a coroutine
 * that loads the manager and dolphin prefabs, instantiates the manager under the main scene and
 * builds a pool from the dolphin prefab. Update counts down restGap and starts CreateDolphin,
 * which draws dolphins from that pool, and OnDestroy stops spawning and unloads both asset
 * requests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DolphinMgr : MonoBehaviour
{
	#region PublicMember
	[SerializeField]
	private DolphinPos[] position = new DolphinPos[0];		//游走点
	[SerializeField]
	private float restGap = 10f;							//等待时长
	[SerializeField]
	private float distanceGap = 1f;                         //海豚之间的间隔
	public static bool canShowDolphin
	{
		get
		{
			if (Global.camera.status != CameraStatus.Island &&
				Global.camera.status != CameraStatus.Play &&
				Global.camera.status != CameraStatus.ToIsland &&
				Global.camera.status != CameraStatus.ToPlay &&
				Global.camera.status != CameraStatus.ToMapGold)
			{
				return false;
			}
			if (UIPet.active || DungeonSceneManager.mInstance != null)
			{
				return false;
			}
			return true;
		}
	}


	#endregion
	#region GizmosDraw
	/// <summary>
	/// 游走点
	/// </summary>
	[System.Serializable]
	private class DolphinPos
	{
		[SerializeField]
		private Vector2 startPos;
		[SerializeField]
		private Vector2 endPos;

		public Vector3 start
		{
			get
			{
				// The stored 2D x and y become world x and z, and the height is read from
				// Global.seaPlaneY each time the property is used.
				return new Vector3(this.startPos.x, Global.seaPlaneY, this.startPos.y);
			}
		}

		public Vector3 end
		{
			get
			{
				return new Vector3(this.endPos.x, Global.seaPlaneY, this.endPos.y);
			}
		}
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		for (int i = 0, len = position.Length; i < len; i++)
		{
			Gizmos.DrawSphere(position[i].start, 1f);
			Gizmos.DrawSphere(position[i].end, 1f);
		}
	}

	#endregion

	private float timer = 0f;
	private static DolphinMgr _mgr;
	private ObjectPool _pool;
	static GameAssetRequest _requestMgr;
	static GameAssetRequest _requestDolphin;
	public static IEnumerator Init()
	{
		// Once the manager exists, later calls return without loading anything.
		if (_mgr == null)
		{
			_requestMgr = GameAssets.LoadAsync<GameObject>("Common/Dolphin/DolphinMgr");
			_requestDolphin = GameAssets.LoadAsync<GameObject>("Common/Dolphin/Dolphin");
			yield return _requestMgr;
			_mgr = (Instantiate(_requestMgr.asset as GameObject) as GameObject).GetComponent<DolphinMgr>();
			_mgr.name = "DolphinMgr";
			_mgr.transform.SetParent(Global.mainScene);
			// _pool is set only after the second request finishes, which is after the manager has
			// been instantiated and its Update has begun to run.
			yield return _requestDolphin;
			_mgr._pool = new ObjectPool(_requestDolphin.asset as GameObject, 3);
		}
	}

	void Awake()
	{
		// The first group appears restGap seconds after creation, counting only frames where
		// canShowDolphin is true.
		timer = restGap;
	}

	void Update()
	{
		if (!canShowDolphin)
		{
			return;
		}
		timer -= Time.deltaTime;
		if (timer <= 0)
		{
			// The timer is reset before the empty check, so an empty position array keeps cycling
			// without spawning.
			timer = restGap;
			if (position.Length > 0)
			{
				StartCoroutine(CreateDolphin());
			}
		}
	}

	IEnumerator CreateDolphin()
	{
		int posIdx = UnityEngine.Random.Range(0, position.Length);
		WaitForSeconds wait = new WaitForSeconds(0.3f);
		Vector3 _startPos;
		Vector3 _endPos;
		// A coin flip picks which end of the chosen path the group starts from.
		if (UnityEngine.Random.value > 0.5f)
		{
			_startPos = position[posIdx].start;
			_endPos = position[posIdx].end;
		}
		else
		{
			_startPos = position[posIdx].end;
			_endPos = position[posIdx].start;
		}
		int num;
		// The int upper bound is exclusive, so a group has 1 to 3 dolphins.
		int randomNum = UnityEngine.Random.Range(1, 4);
		for (num = 0; num < randomNum; num++)
		{
			// With y zeroed, each dolphin is shifted horizontally by at most distanceGap, and the
			// same shift goes to start and end so the paths stay parallel.
			Vector3 gap = UnityEngine.Random.onUnitSphere * distanceGap;
			gap.y = 0f;
			Dolphin dolphin = _pool.Retrive().GetComponent<Dolphin>();
			dolphin.transform.SetParent(this.transform);
			dolphin.Init(_pool);
			dolphin.Swim(_startPos + gap, _endPos + gap);
			yield return wait;
		}
	}

	void OnDestroy()
	{
		// Stops any group still being spawned so nothing more is taken from the pool.
		StopAllCoroutines();
		if (_requestMgr != null)
		{
			_requestMgr.Unload();
		}

		if (_requestDolphin != null)
		{
			_requestDolphin.Unload();
		}
	}
}
