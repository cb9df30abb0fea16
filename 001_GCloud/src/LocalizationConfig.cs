/*
 * Lazily loads a per-language key-value config from the resource Localization/<language>/Config
 * and answers string and integer lookups from it. Each public lookup calls Initialize first, and
 * Initialize loads only once. This class never resets its flag, so the table stays the one for the
 * language current at first use.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LocalizationConfig
{
    static bool isInitialized = false;
    static Dictionary<string, string> dictionary = new Dictionary<string, string>();

    public static string GetString(string key)
    {
        Initialize();
        string text;
        if (!dictionary.TryGetValue(key, out text) || string.IsNullOrEmpty(text))
        {
            Debug.LogError("The key \"" + key + "\"doesn't exist or is empty.");
            text = string.Empty;
        }
        return text;
    }

    /// <summary>
    /// A missing or empty entry gives 0. Text that is not an integer makes Convert.ToInt32 throw
    /// FormatException.
    /// </summary>
    public static int GetInt(string key)
    {
        string text = GetString(key);
        return string.IsNullOrEmpty(text) ? 0 : Convert.ToInt32(text);
    }

    public static bool ContainsKey(string key)
    {
        Initialize();
        return dictionary.ContainsKey(key);
    }

    public static void Initialize()
    {
        if (isInitialized)
        {
            return;
        }

        isInitialized = true;

        TextAsset asset = Resources.Load<TextAsset>("Localization/" + Language.CurrentLanguage + "/Config");

        if (asset!= null)
        {
            TextParser.Parse(asset.text, ref dictionary, false);
        }
        else
        {
            Debug.LogError("Load config asset failed.");
        }
        Resources.UnloadAsset(asset);
        asset = null;
    }
}
