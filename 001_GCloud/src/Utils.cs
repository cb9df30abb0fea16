using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's general helpers: platform and version, formatting of numbers, money, times and
/// nicks, grey and locked UI states, input locks and small string codecs.
/// </summary>
public static class Utils
{
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    #region Platform and version

    public static bool IsEditor
    {
        get { return Application.isEditor; }
    }

    public static bool IsAndroid()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    public static bool IsIPhone()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public static bool IsWebGL()
    {
        return Application.platform == RuntimePlatform.WebGLPlayer;
    }

    /// <summary>
    /// The device name the server knows: "IOS", "Android", else the engine's platform name.
    /// </summary>
    public static string GetPlatform(RuntimePlatform platform)
    {
        switch (platform)
        {
            case RuntimePlatform.IPhonePlayer:
                return "IOS";
            case RuntimePlatform.Android:
                return "Android";
            default:
                return platform.ToString();
        }
    }

    /// <summary>
    /// Folder of the asset bundles built for this device, also the name of their manifest bundle.
    /// </summary>
    public static string GetPlatformFolder()
    {
        return IsIPhone() ? "ios" : "android";
    }

    /// <summary>
    /// Streaming assets as a url for WWW (on Android already a jar url).
    /// </summary>
    public static string GetStreamingAssetsURL()
    {
        return IsAndroid() ? Application.streamingAssetsPath : "file://" + Application.streamingAssetsPath;
    }

    /// <summary>
    /// Streaming assets as a file path for AssetBundle.LoadFromFile.
    /// </summary>
    public static string GetStreamingAssetsPath()
    {
        return IsAndroid() ? Application.dataPath + "!assets" : Application.streamingAssetsPath;
    }

    public static string GetFullVersion()
    {
        return Global.fullVersion;
    }

    public static string AddVersionFlag(string version)
    {
        return "v" + version;
    }

    /// <summary>
    /// "a.b.c.d" as a*1000000 + b*10000 + c*100 + d, e.g. "1.2.3.4" is 1020304; a missing part
    /// counts 0, so "1.2.3" is 1020300.
    /// </summary>
    public static int GetVersionCode(string version)
    {
        int code = 0;
        string[] parts = (version ?? string.Empty).Split('.');
        for (int i = 0; i < 4; ++i)
        {
            int part = 0;
            if (i < parts.Length)
                int.TryParse(parts[i], out part);
            code = code * 100 + part;
        }
        return code;
    }

    public static void QuitGame()
    {
        Application.Quit();
    }

    public static void ToAppStore()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public static void ToAppStore(string appId)
    {
        Application.OpenURL("market://details?id=" + appId);
    }

    public static void ToFansPage()
    {
        FeedBackController.OpenQQInterestTribeURL();
    }

    public static void CheckDirectory(string path)
    {
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
    }

    #endregion

    #region Formatting

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MergeDictionary<TKey, TValue>(Dictionary<TKey, TValue> target, Dictionary<TKey, TValue> source, bool overwrite)
    {
        foreach (KeyValuePair<TKey, TValue> pair in source)
        {
            if (overwrite || !target.ContainsKey(pair.Key))
                target[pair.Key] = pair.Value;
        }
    }

    public static string Format(string format, params object[] args)
    {
        return string.Format(format, args);
    }

    /// <summary>
    /// Digits grouped by thousands, e.g. 1234567 gives "1,234,567".
    /// </summary>
    public static string FormatNum(long num)
    {
        return num.ToString("#,##0");
    }

    public static string FormatMoneyString(string money)
    {
        long num;
        return long.TryParse(money, out num) ? FormatNum(num) : money;
    }

    /// <summary>
    /// Large amounts in K, M or B (also as money.ShortenMoney()), e.g. 1234567 gives "1.23M" (or "1M" without decimals).
    /// </summary>
    public static string ShortenMoney(this long money, bool keepDecimals = true)
    {
        string[] units = { "", "K", "M", "B", "T" };
        double value = money;
        int unit = 0;
        while (Math.Abs(value) >= 1000 && unit < units.Length - 1)
        {
            value /= 1000;
            ++unit;
        }
        if (unit == 0)
            return money.ToString();
        return (keepDecimals ? (Math.Floor(value * 100) / 100).ToString("0.##") : Math.Floor(value).ToString()) + units[unit];
    }

    public static string ShortenMoney(this int money, bool keepDecimals = true)
    {
        return ShortenMoney((long)money, keepDecimals);
    }

    /// <summary>
    /// Nicks longer than maxLength are cut and end in "...".
    /// </summary>
    public static string ShortenNick(this string nick, int maxLength = 8)
    {
        if (string.IsNullOrEmpty(nick) || nick.Length <= maxLength)
            return nick;
        return nick.Substring(0, maxLength) + "...";
    }

    public static string SecondToHMS(long seconds)
    {
        seconds = Math.Max(0, seconds);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
    }

    /// <summary>
    /// How long ago a unix time was, in MessageModel's wording.
    /// </summary>
    public static string GetTimeStringBeforeNow(int time)
    {
        return MessageModel.FormatTime(ConvertUTCDateTimeInt(DateTime.UtcNow) - time);
    }

    public static Color GetColorByHex(string hex)
    {
        // "RRGGBB" or "RRGGBBAA", with or without "#".
        uint value = Convert.ToUInt32(hex.TrimStart('#'), 16);
        if (hex.TrimStart('#').Length <= 6)
            value = (value << 8) | 0xFF;
        return new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
    }

    #endregion

    #region Time

    public static int ConvertUTCDateTimeInt(DateTime time)
    {
        return (int)(time.ToUniversalTime() - UnixEpoch).TotalSeconds;
    }

    public static long ConvertUTCDateTimeMillisecond(DateTime time)
    {
        return (long)(time.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
    }

    /// <summary>
    /// Today as "yyyyMMdd".
    /// </summary>
    public static string GetDate()
    {
        return DateTime.Now.ToString("yyyyMMdd");
    }

    #endregion

    #region Codecs

    public static string StringToMD5(string text)
    {
        return BytesToMD5(Encoding.UTF8.GetBytes(text));
    }

    public static string BytesToMD5(byte[] bytes)
    {
        using (MD5 md5 = MD5.Create())
            return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
    }

    /// <summary>
    /// The extra data of a chat message: XOR with Config.XOR_KEY_FOR_IM, then Base64.
    /// </summary>
    public static string EncodeChatData(string text)
    {
        return Convert.ToBase64String(XorWithImKey(Encoding.UTF8.GetBytes(text)));
    }

    public static string DecodeChatData(string text)
    {
        return Encoding.UTF8.GetString(XorWithImKey(Convert.FromBase64String(text)));
    }

    private static byte[] XorWithImKey(byte[] data)
    {
        byte[] key = Encoding.UTF8.GetBytes(Config.XOR_KEY_FOR_IM);
        for (int i = 0; i < data.Length; ++i)
            data[i] ^= key[i % key.Length];
        return data;
    }

    /// <summary>
    /// Drops control characters and trims, so a name or message is shown on one line as typed.
    /// </summary>
    public static string FilterText(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        StringBuilder builder = new StringBuilder(text.Length);
        foreach (char c in text)
        {
            if (!char.IsControl(c))
                builder.Append(c);
        }
        return builder.ToString().Trim();
    }

    #endregion

    #region UI states

    public static string GetTransformPath(Transform transform, bool withScene = false)
    {
        string path = transform.name;
        for (Transform parent = transform.parent; parent != null; parent = parent.parent)
            path = parent.name + "/" + path;
        return withScene ? transform.gameObject.scene.name + ":" + path : path;
    }

    public static Material GetSharedMaterial(this Renderer renderer)
    {
        return renderer.sharedMaterial;
    }

    /// <summary>
    /// An image in colour when normal, else drawn with the grey material.
    /// </summary>
    public static void SetImageGreyStatus(Image image, bool normal)
    {
        image.material = normal ? null : Global.assets.uiGreyMat;
    }

    public static void SetImageGreyStatus(GameObject go, bool normal)
    {
        SetImageGreyStatus(go.GetComponent<Image>(), normal);
    }

    public static void SetGreyStatusRecursively(GameObject go, bool normal)
    {
        foreach (Image image in go.GetComponentsInChildren<Image>(true))
            SetImageGreyStatus(image, normal);
    }

    /// <summary>
    /// A locked button is grey and cannot be pressed.
    /// </summary>
    public static void SetButtonLocked(Button button, bool locked)
    {
        button.interactable = !locked;
        SetGreyStatusRecursively(button.gameObject, !locked);
    }

    public static void DisableButtonStatus(Button button, bool isGrey)
    {
        SetButtonLocked(button, isGrey);
    }

    /// <summary>
    /// Holds Global.locked for the given seconds.
    /// </summary>
    public static IEnumerator KeepLocked(float seconds)
    {
        Global.locked = true;
        yield return new WaitForSeconds(seconds);
        Global.locked = false;
    }

    /// <summary>
    /// Holds Global.locked while the routine runs.
    /// </summary>
    public static IEnumerator KeepLocked(IEnumerator routine)
    {
        Global.locked = true;
        yield return routine;
        Global.locked = false;
    }

    public static IEnumerator KeepLocked(YieldInstruction instruction)
    {
        Global.locked = true;
        yield return instruction;
        Global.locked = false;
    }

    public static void KeepNotInteractable(float seconds)
    {
        CoroutineProxy.Start(NotInteractable(seconds));
    }

    private static IEnumerator NotInteractable(float seconds)
    {
        Global.interactable = false;
        yield return new WaitForSeconds(seconds);
        Global.interactable = true;
    }

    #endregion
}
