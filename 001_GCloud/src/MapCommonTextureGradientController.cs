/*
 * Blends a material between two map background textures. _MainTex holds the current scene's
 * texture and _EffectTex holds the scene of the island two ahead. The "_Percent" value drives the
 * blend near the last island of each map. Awake takes the target's material and sizes one texture
 * slot per scene, up to the user's max island. AddTexture coroutines fill the slots from asset
 * bundles and then reapply the last island value. The update sets the percent every call but swaps
 * textures only once both needed slots are filled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapCommonTextureGradientController : MonoBehaviour
{
	[SerializeField]GameObject _target;
	[SerializeField]string _assetbundleTargetName;

	Material _material;
	Texture[] _texturesArr;

	int islandId;
	int nextIslandId;
	int mainSceneIndex;
	int effectSceneIndex;

	float _currentIslandValue;
	
	public MapCommonTextureGradientController()
	{
	}

	
	void Awake() 
	{
		_material = Utils.GetSharedMaterial (_target.GetComponent<MeshRenderer> ());

		// Slot i holds the texture for scene i + 1; scene numbers are 1-based, as the index - 1
		// lookups below require.
		_texturesArr = new Texture[MapUtil.GetSceneNumFromIslandNum(Global.userData.maxIslandId)];
	}


	public void UpdateOnRuntimeIslandChanged(float currentIslandValue)
	{
		if(null == _material)
			return;

		_currentIslandValue = currentIslandValue;

		// 当前所在的地图上的岛屿ID（随着岛屿的增多，该岛屿编号会突破30的限制，区分到下一张地图上）
		islandId = Mathf.FloorToInt(currentIslandValue);

		// 当前岛屿所在地图
		int mapNum = MapUtil.GetSceneNumFromIslandNum(islandId);
		int maxIslandId = AssetBundleManager.GetSceneAsset(mapNum).maxIslandId;

		// 当前岛屿所处地图的进度（-1~1）
		float cur_islandIdOnMap = maxIslandId - currentIslandValue;

		// 进度转化的百分比（0~1）
		bool flag = cur_islandIdOnMap >= -1 && cur_islandIdOnMap <= 1;
		// Example: if the map's max island is 30, a value of 29.5 gives 0.5 and a percent of 0.25,
		// and 31 gives -1 and a percent of 1. Any value more than one island away on either side
		// gives 0.
		float percent = flag ? (1 - cur_islandIdOnMap) / 2 : 0;

		_material.SetFloat("_Percent", percent);




		//-----加载对应的地图贴图----从当前的场景编号加载----//
		// 主地图（当前地图）编号
		nextIslandId = Mathf.Min(islandId + 2, Global.userData.maxIslandId);
		// The effect scene comes from the island two ahead, clamped to the user's max island. Near
		// a map's end it therefore names the next scene while the main scene stays the current
		// one.
		mainSceneIndex = MapUtil.GetSceneNumFromIslandNum(islandId);
		effectSceneIndex = MapUtil.GetSceneNumFromIslandNum(nextIslandId);


		// If either texture is not loaded yet, the material's textures are left untouched;
		// AddTexture calls this method again once a slot is filled.
		if (null == _texturesArr[mainSceneIndex - 1])
		{
			return;
		}
		if (null == _texturesArr[effectSceneIndex - 1])
		{
			return;
		}
		

		//变化贴图的代价高  故贴图不再变化时 不设置
		//检查赋值变化
		if(_material.GetTexture("_MainTex") != _texturesArr[mainSceneIndex - 1])
			_material.SetTexture("_MainTex", _texturesArr[mainSceneIndex - 1]);
		//检查赋值变化
		if(_material.GetTexture("_EffectTex") != _texturesArr[effectSceneIndex - 1])
			_material.SetTexture("_EffectTex", _texturesArr[effectSceneIndex - 1]);
	}
	

	/// <summary>
	/// 加载场景的地图背景
	/// </summary>
	/// <param name="assetBundle"></param>
	/// <param name="sceneId"></param>
	/// <param name="assetBundleName"></param>
	public IEnumerator AddTexture(AssetBundle assetBundle, int sceneId, string assetBundleName)
	{
		// Scene ids are 1-based. Out-of-range ids are not stored, but the update below still
		// reruns.
		int index = sceneId - 1;

		AssetBundleRequest abr = assetBundle.LoadAssetAsync<Texture>(_assetbundleTargetName);
		yield return abr;
		if (index >= 0 && index < _texturesArr.Length)
		{
			_texturesArr[index] = abr.asset as Texture;
			// The loaded asset is passed through AssetBundleManager.SimulateLoadAsset, and its
			// return value is what the slot finally keeps.
			_texturesArr[index] = AssetBundleManager.SimulateLoadAsset<Texture>(_texturesArr[index], assetBundleName, _assetbundleTargetName);
		}

		// This reapplies the last stored island value, so a newly loaded texture is used without
		// waiting for the next island change.
		UpdateOnRuntimeIslandChanged(_currentIslandValue);
	}
}
