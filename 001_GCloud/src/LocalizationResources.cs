/*
 * Loads a T from Resources at Localization/Assets/{folderName}/{assetName}; for example, folder
 * "en" and asset "logo" load Localization/Assets/en/logo.
 */
using UnityEngine;

/// <summary>
/// 多语言资源
/// </summary>
public class LocalizationResources : MonoBehaviour
{
    public string assetName;

    public T GetAsset<T>(string folderName) where T : Object
    {
        return Resources.Load<T>(string.Format("Localization/Assets/{0}/{1}", folderName, assetName));
    }
}
