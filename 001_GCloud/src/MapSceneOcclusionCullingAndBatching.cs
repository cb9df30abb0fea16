/*
 * Shows or hides each child mesh according to where its bounding box lands on screen, compared
 * with the sea plane's screen height. After enough visibility flips, it runs static batching
 * again. Start gathers the mesh renderers and deactivates every one of them: all descendants, or
 * only direct children when _recursive is false. SetHeightAssistObject supplies the object that
 * marks the sea height, and SetCenterPoint supplies a depth threshold. Island updates are
 * throttled by time or by a jump in the island value. Each one recomputes the sea plane's screen y
 * and then tests every renderer. Each flip adds to a counter, and past 10 flips
 * StaticBatchingUtility.Combine is run on this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapSceneOcclusionCullingAndBatching : SpecSceneScriptBase
{
	const float RuntimeIslandValueTolerance = 0.15f;		// 岛屿进度更新的忍耐值范围，超过这个范围就检查渲染显示与隐藏
	const int BoundingBoxPointsCount = 8;					// 构成包围盒的点数

	const float CheckingMinInterval = 0.17f;				// 最小的检查时间间隔，防止过度运算
	const int MinChangesCountToCombine = 10;				// 最小需要合并的网格变化次数，超过就会刷新合并


	bool _needStaticBatch = true;		// 是否需要合并网格
	bool _recursive = true;			// 是否向下递归地查找组件Mesh Renerer



	/// <summary>
	/// The full-screen rectangle is captured when the field is initialized and is not refreshed
	/// later.
	/// </summary>
	Rect _rectScreenCache = new Rect (0, 0, Screen.width, Screen.height);

	Transform _assistObjTrans;							// 辅助检测的物体的位置信息
	MeshRenderer[] _meshRenderersInChildren;			// 需要检查是否显示的网格物体
	/// <summary>
	/// This single 8-point buffer is reused for every renderer; FulfilBoundingPointsCache returns
	/// the same array each time, so its points must be used before the next call.
	/// </summary>
	Vector3[] _meshRenderBoundingPointsCache = new Vector3[BoundingBoxPointsCount];			// 网格包围盒对应的8个顶点点数缓存
	float _lastUpdateTime = -1;							// 上次的更新时间
	float _seaPlaneScreenY;								// 海平面在屏幕上的高度

	Rect _rectBoundsCache;
	Vector3 _centerPoint;								// 中心点，用于判断包围盒全部在海平面以下的网格是否显示


	/// <summary>
	/// Counts active-state flips since the last combine.
	/// </summary>
	int _needCombineMeshCounter;

	float _lastRuntimeIslandValue = -1;


	void Start ()
	{
		List<MeshRenderer> meshRendererList = new List<MeshRenderer> ();
		// 只需初始时查找一次
		if (_recursive)
			_meshRenderersInChildren = transform.GetComponentsInChildren<MeshRenderer> ();
		else 
		{
			for (int i = 0; i < (transform.childCount); i++) 
			{
				MeshRenderer meshRenderer = transform.GetChild(i).GetComponent<MeshRenderer>();
				if (null != meshRenderer) 
				{
					meshRendererList.Add (meshRenderer);
				}
			}

			_meshRenderersInChildren = meshRendererList.ToArray ();
		}

		// 刷新隐身操作
		for (int i = 0; i < _meshRenderersInChildren.Length; i++) 
		{
			// Every mesh starts hidden, and the first update that passes the throttle decides
			// which ones to show.
			_meshRenderersInChildren [i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Runs the static batching combine.
	/// </summary>
	public void DoStaticBatchingCombine()
	{
		if (_needStaticBatch) 
        {
			StaticBatchingUtility.Combine (gameObject);
		}
	}

	/// <summary>
	/// Sets the height assist object.
	/// </summary>
	/// <param name="assistObjTrans">Assist object t.</param>
	public void SetHeightAssistObject(Transform assistObjTrans)
	{
		_assistObjTrans = assistObjTrans;
		CalcSeaPlaneScreenY ();
	}

	/// <summary>
	/// Sets the center point.
	/// </summary>
	/// <param name="centerPoint">Center point.</param>
	public void SetCenterPoint(Vector3 centerPoint)
	{
		_centerPoint = centerPoint;
	}

	void CalcSeaPlaneScreenY()
	{
		// 计算海平面在屏幕上的大约的高度
		// 因为摄影机会变动，故每次更新都需要调一下此方法

		_seaPlaneScreenY = _assistObjTrans != null ? Global.camera.cameraComponent.WorldToScreenPoint (_assistObjTrans.position).y : 0;
		// The strip runs from the screen bottom (y = 0) up to the sea plane's height. Without an
		// assist object the height is 0, so no point falls inside it.
		_rectBoundsCache = new Rect (0, 0, Screen.width, _seaPlaneScreenY);
	}






	public override void UpdateOnRuntimeIslandChanged(int currentSceneIndex, float runtimeIslandValue)
	{
        if (_meshRenderersInChildren != null)
		{
			// 超过最小检查时间间隔，或者岛屿进度变化大于了忍受度时，检查并刷新渲染显示
			if(Time.time - _lastUpdateTime >= CheckingMinInterval || Mathf.Abs(runtimeIslandValue - _lastRuntimeIslandValue) > RuntimeIslandValueTolerance)
			{
				// The first call always passes, because _lastUpdateTime starts at -1; after that,
				// an update needs 0.17 s to have passed or an island change larger than 0.15.
				_lastRuntimeIslandValue = runtimeIslandValue;
                _lastUpdateTime = Time.time;

				Camera renderCamera = Global.camera.cameraComponent;

				// This is recomputed on every pass because the camera can move.
				CalcSeaPlaneScreenY();


				// 逐个检查是否可见
				for (int i = 0; i < _meshRenderersInChildren.Length; i++) 
				{
					CheckAndSetVisible(renderCamera, _meshRenderersInChildren[i]);
				}



				// 发生过足够多的变化才做合并处理
				if(_needCombineMeshCounter > MinChangesCountToCombine)
				{
					// The counter must exceed 10, so the 11th flip triggers a combine and the
					// count restarts from zero.
					_needCombineMeshCounter = 0;
					DoStaticBatchingCombine();
				}
			}
		}
	}





	protected Vector3[] FulfilBoundingPointsCache (Vector3 center, Vector3 extents)
	{
		float extent_x = extents.x;
		float extent_z = extents.z;
		float extent_y = extents.y;

		int index = 0;
		Vector3 offsetPoint = Vector3.zero;
        // 遍历设置包围盒的8个顶点
		for (int i = -1; i < 2; i = i+2) 
		{
			// i, j and k each take -1 and then 1, giving 2 × 2 × 2 = 8 corners. z varies fastest,
			// so index 0 is center - extents and index 7 is center + extents.
			offsetPoint.x = i * extent_x;

			for (int j = -1; j < 2; j = j + 2) 
			{
				offsetPoint.y = j * extent_y;
				
				for (int k = -1; k < 2; k = k + 2) 
				{
					offsetPoint.z = k * extent_z;

					_meshRenderBoundingPointsCache [index++] = center + offsetPoint;
				}
			}
		}

		return _meshRenderBoundingPointsCache;
	}

	void CheckAndSetVisible (Camera renderCamera, MeshRenderer meshRenderer)
	{
		if (null != meshRenderer) 
		{
			// 计算网格包围盒八个顶点坐标
			Bounds bounds = meshRenderer.bounds;
			Vector3[] boundingBoxPoints = FulfilBoundingPointsCache (bounds.center, bounds.extents);


			// 判断八个点是否处于屏幕内或者可视区域内（底部到海平面）
			bool mustInvisible = true;
            // mustVisible stays true only if no corner projects inside the screen. mustInvisible
            // stays true only if every corner projects inside the strip below the sea plane.
            bool mustVisible = true;
			for (int i = 0; i < boundingBoxPoints.Length; i++) 
			{
				Vector3 screenPoint = renderCamera.WorldToScreenPoint (boundingBoxPoints[i]);

                // Rect.Contains with a Vector3 tests only x and y, so the screen-space depth is
                // ignored.
                bool pointIsVisibleInScreenBounds = _rectBoundsCache.Contains(screenPoint);

				bool pointIsVisibleInScreen = _rectScreenCache.Contains (screenPoint);
				if (pointIsVisibleInScreen)
				{
					if(mustVisible)
					{
						mustVisible = false;

					}
				}

				if (!pointIsVisibleInScreenBounds) 
				{
					if (mustInvisible) 
					{
						mustInvisible = false;
					}
				}
			}


			bool isShowNow;
			// If no corner is on screen, the mesh is hidden. If every corner lies below the sea
			// line, it is shown only when its transform's z is less than the center point's z.
			// Otherwise it is shown.
			if (mustVisible)
				isShowNow = false;
			else if (mustInvisible)
				isShowNow = meshRenderer.transform.position.z < _centerPoint.z;
			else
				isShowNow = true;
				

			// 状态发生变化时计数，合并中会用到
			if(meshRenderer.gameObject.activeSelf != isShowNow)
			{
				// Counted only when the active state actually changes; repeated SetActive calls
				// with the same value do not count.
				_needCombineMeshCounter++;
			}

			// 隐藏或显示
			meshRenderer.gameObject.SetActive(isShowNow);
		}
	}
}
