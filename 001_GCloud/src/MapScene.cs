/*
 * Stores a map scene's id, a pending visibility flag and a list of scripts added at runtime. The
 * flag only reaches the GameObject when ApplyVisibleCache is called, so visibility can be set many
 * times and applied once.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MapScene : MonoBehaviour
{
	private int _sceneId;
	private bool _visibleCache;
	private List<SpecSceneScriptBase> _dynamicAddedSceneScriptList = new List<SpecSceneScriptBase>();

	public List<SpecSceneScriptBase> DynamicAddedSceneScriptList
	{
		get { return this._dynamicAddedSceneScriptList; }
	}

	public void RefreshData(int sceneId)
	{
		this._sceneId = sceneId;
	}

	public int GetSceneId()
	{
		return this._sceneId;
	}

	public void SetVisibleCache(bool visible)
	{
		this._visibleCache = visible;
	}

	public bool GetVisibleCache(bool visible)
	{
		return this._visibleCache;
	}

	/// <summary>
	/// Calls SetActive only when the cached flag differs from activeSelf, and returns true only
	/// then; a second call with no change in between returns false.
	/// </summary>
	public bool ApplyVisibleCache()
	{
		GameObject trans = base.gameObject;
		if (!this._visibleCache && trans.activeSelf)
		{
			trans.SetActive(false);
			return true;
		}
		else if (this._visibleCache && !trans.activeSelf)
		{
			trans.SetActive(true);
			return true;
		}
		return false;
	}

	public void AddOcclusionCullingAndBatchingScript(MapSceneOcclusionCullingAndBatching script)
	{
		this._dynamicAddedSceneScriptList.Add(script);
	}
}
