/*
 * Drives the sky material's two textures and its blend value as the map moves between islands.
 * AddTexture coroutines load a "Sky" texture per scene slot and wait until InitSkyTexture has
 * sized the array from the highest island id. InitSkyTexture then waits each frame until the
 * current island's texture arrives and puts it in both slots. ChangeSkyTexture takes a fractional
 * island position: the whole part picks the main texture, the next island picks the effect
 * texture, and the fraction is sent as _Percent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 地图天空盒 shader 控制
/// </summary>
public class MapSkyController : MonoBehaviour
{
    /// <summary>
    /// 天空盒材质
    /// </summary>
    private Material skyMaterial = null;
    private Texture[] skyTextures = null;
    [SerializeField]
    private GameObject sky = null;
    MapModel m_MapModel = null;

    void Awake()
    {
        m_MapModel = MapManager.Instance.mapModel;
        if (m_MapModel == null)
        {
            Debug.LogError("[MapSkyController]:m_MapModel == null");
        }
    }
    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// 获取共享材质
    /// 读取所和本物体在同一assetBundle的材质
    /// 在代码中销毁时，不对其造成影响
    /// </summary>
    public IEnumerator InitSkyTexture()
    {
        // The material comes from Utils.GetSharedMaterial on the sky renderer.
        skyMaterial = Utils.GetSharedMaterial(sky.GetComponent<MeshRenderer>());
		//初始化天空盒贴图数组
        skyTextures = new Texture[MapModel.GetSceneNumFromIslandNum(Global.userData.maxIslandId)];

        int skyIndex;
        bool init = true;
        while (init)
        {
            // Scene numbers are 1-based, hence the - 1 for the array index.
            skyIndex = MapModel.GetSceneNumFromIslandNum(MapManager.Instance.mapModel.GetCurrentIslandNumber()) - 1;
            if (skyTextures[skyIndex] != null)
            {
                skyMaterial.SetTexture("_MainTex", skyTextures[skyIndex]);
                skyMaterial.SetTexture("_EffectTex", skyTextures[skyIndex]);
                init = false;
            }
            else
            {
                // Yields a frame and checks again until the texture is loaded.
                yield return 0;
            }
        }
    }

    /// <summary>
    /// 设置需要切换的岛的贴图
    /// </summary>
    public void ChangeSkyTexture(float mCurrentIslandValue)
    {
        // For 3.25, islandId is 3, percent 0.25 and nextIslandId 4, or 3 if the highest island is
        // 3.
        islandId = Mathf.FloorToInt(mCurrentIslandValue);

        percent = mCurrentIslandValue - islandId;

        skyMaterial.SetFloat("_Percent", percent);

        nextIslandId = Mathf.Min(islandId + 1, Global.userData.maxIslandId);

        mainSceneIndex = MapModel.GetSceneNumFromIslandNum(islandId);
        effectSceneIndex = MapModel.GetSceneNumFromIslandNum(nextIslandId);
        // If the main texture has not loaded yet only _Percent is updated.
        if (skyTextures[mainSceneIndex - 1] == null)
        {
            return;
        }

        // Comparing first avoids setting the same texture every call.
        if (skyMaterial.GetTexture("_MainTex") != skyTextures[mainSceneIndex - 1])
            skyMaterial.SetTexture("_MainTex", skyTextures[mainSceneIndex - 1]);
        if (skyMaterial.GetTexture("_EffectTex") != skyTextures[effectSceneIndex - 1])
            skyMaterial.SetTexture("_EffectTex", skyTextures[effectSceneIndex - 1]);
    }

    int islandId, nextIslandId, mainSceneIndex, effectSceneIndex;
    float percent;

    /// <summary>
    /// 初始化天空盒贴图数组
    /// </summary>
    public IEnumerator AddTexture(AssetBundleRequest request, AssetBundle assetBundle, int index, string assetBundleName)
    {
        request = assetBundle.LoadAssetAsync<Texture>("Sky");
        yield return request;
        // Waits until InitSkyTexture allocates the array; an index beyond its length is dropped.
        while (skyTextures == null || skyTextures.Length == 0)
        {
            yield return 0;
        }
        if (index < skyTextures.Length)
        {
            skyTextures[index] = request.asset as Texture;
            // The loaded texture is passed through AssetBundleManager.SimulateLoadAsset with the
            // bundle name.
            skyTextures[index] = AssetBundleManager.SimulateLoadAsset<Texture>(skyTextures[index], assetBundleName, "Sky");
        }
    }

    public void SetScale(float rate)
    {
        // Multiplies the parent's scale, so two calls with rate 2 give four times the size.
        this.sky.transform.parent.localScale *= rate;

        if (Utils.IsWebGL())
        {
            // On WebGL the renderer's material texture is offset by 0.2 vertically.
            this.sky.transform.parent.GetComponentInChildren<MeshRenderer>().material.mainTextureOffset = new Vector2(0,0.2f);
        }
       
    }

    public bool SkyMaterialIsNotNull()
    {
        return skyMaterial != null;
    }
}
