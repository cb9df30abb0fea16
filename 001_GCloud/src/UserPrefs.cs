/*
 * Wraps PlayerPrefs so that each key is stored per account: every keyed call appends
 * Global.userData.uid to the key, so the uid must be set before use. DeleteAll and Save take no
 * key and act on all stored data, including every other account's entries.
 */
using UnityEngine;

public class UserPrefs
{
    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(GetKey(key));
    }

    public static float GetFloat(string key, float defaultValue = 0)
    {
        return PlayerPrefs.GetFloat(GetKey(key), defaultValue);
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(GetKey(key), defaultValue);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(GetKey(key), defaultValue);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(GetKey(key));
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(GetKey(key), value);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(GetKey(key), value);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(GetKey(key), value);
    }

    static string GetKey(string key)
    {
        // For example, PrefsKeys.Invite with uid 1234 becomes User.Invite1234.
        return key + Global.userData.uid;
    }
}
