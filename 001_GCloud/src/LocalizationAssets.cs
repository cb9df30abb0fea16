/*
 * Returns the entry of objects at the index where languages holds Language.CurrentLanguage, cast
 * to T, or null when that language is not listed.
 */
using UnityEngine;

/// <summary>
/// 多语言资源
/// </summary>
public class LocalizationAssets : MonoBehaviour
{
    public string[] languages;
    public Object[] objects;

    public T GetAsset<T>() where T : Object
    {
        int i = System.Array.IndexOf(languages, Language.CurrentLanguage);

        if (i >= 0)
        {
            return objects[i] as T;
        }

        return null;
    }
}
