using UnityEngine;

/// <summary>
/// IUIMapAerialAni.cs
/// 地图航拍ui模块接口
/// </summary>
interface IUIMapAerialAni{
    /// <summary>
    /// The interface has no access modifier, so it is internal and only this assembly can implement
    /// it.
    /// </summary>
    void OnInit(Transform parent);
    void OnWork();
    void Destroy();
}
