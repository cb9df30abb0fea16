/*
 * Turns a fog component on and off for the map scene and moves its near and far range as the map
 * rotates. A "MapShowFog" event carrying a bool switches fog on with a fixed blue colour, or off.
 * Destroying the component unsubscribes from the event and turns the fog off. While the fog is
 * open, CalculateDistance takes a reference rotation on its first call and then shifts fog start
 * and end by how far the map has turned from it.
 */
using UnityEngine;

public class MapSceneEffect : MonoBehaviour
{
    /// <summary>
    /// 管理地图场景绑定的雾效
    /// </summary>
    [SerializeField]
    private PropertyFog fog;    //管理雾效      测试

    private Color colorF = new Color(82f / 255f, 172f / 255f, 244f / 255f);

    /// <summary>
    /// MinValue marks that no reference rotation has been taken yet; nothing here resets it, so the
    /// reference is captured once per component.
    /// </summary>
    float f_Rotation4Begin = System.Single.MinValue;    //相机走完一个岛的距离
    float f_FogDistance = 0.0534008676234382782477255197015f;

    void Start()
    {
        EventCenter.AddListener("MapShowFog", ShowFog);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("MapShowFog", ShowFog);
        StopFog();
    }

    void StartFog()
    {
        if (fog != null)
        {
            fog.Open = true;
            fog.FogColor = colorF;
        }
    }

    void StopFog()
    {
        if (fog != null)
        {
            fog.Open = false;
        }
    }
    float f_normal = 0f;
    float f_chazhi;
    float f_FogNear;
    /// <summary>
    /// 计算距离 并设置 fog的近景值
    /// </summary>
    public void CalculateDistance(float mapRotation)
    {
        if (!fog.Open)
        {
            return;
        }

        if (f_Rotation4Begin == System.Single.MinValue)
        {
            // While a new island is being found the reference is that island id's rotation;
            // otherwise it is the rotation of the id one lower.
            if (MapManager.Instance.map.IsFindNewIsland)
            {
                f_Rotation4Begin = MapManager.Instance.mapModel.GetRotation4IslandNO(MapModel.IslandIdBeforeFindNewIsland);
            }
            else
            {
                f_Rotation4Begin = MapManager.Instance.mapModel.GetRotation4IslandNO(MapModel.IslandIdBeforeFindNewIsland - 1);
            }
            f_normal = f_FogDistance / 1.5f;
        }

        f_chazhi = f_Rotation4Begin - mapRotation;
        // With mapRotation equal to the reference, f_FogNear is 0.5 and FogEnd 2.01; after turning
        // by f_normal, f_FogNear is 1.5 and FogEnd 3.01.
        f_FogNear = (f_chazhi / f_normal) + 0.5f;

        fog.FogStart = f_FogNear;
        fog.FogEnd = 1.51f + f_FogNear;
    }

    void ShowFog(object obj)
    {
        bool tmp = (bool)obj;
        if (tmp)
        {
            StartFog();
        }
        else
        {
            StopFog();
        }
    }
}
