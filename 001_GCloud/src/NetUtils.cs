using UnityEngine;
using System;

public class NetUtils
{

    /// <summary>
    /// 一键添加基本字段。
    /// </summary>
    /// <returns>Add default fields.</returns>
    /// <param name="www">目标表单 如果没有会新建一个表单.</param>
    public static WWWForm AddDefaultFields(WWWForm www = null)
    {
        if (www == null)
            www = new WWWForm();

        // Session fields are added only after user data exists; language is always added.
        if(Global.userData != null)
        {
            www.AddField("_mtkey", Global.userData.mtkey);
            www.AddField("_skey", Global.userData.skey);
            www.AddField("_uid", Global.userData.uid);
            www.AddField("_version", Global.version);
            www.AddField("_device", Global.userData.device);
            www.AddField("_channel", Global.userData.channel);
        }

        // Throws if the current language has no entry in ServerMap.
        www.AddField("language", SupportedLanguages.ServerMap[Language.CurrentLanguage]);
        return www;
    }

    /// <summary>
    /// 添加CGI服务器的基础URL
    /// </summary>
    /// <returns>The CG.</returns>
    /// <param name="url">URL.</param>
    public static string AddCGIBaseURL(string url)
    {
        if (Global.userData != null)
        {
            // Without user data the URL is returned unchanged, with no base prefix.
            url = Global.CgiBaseUrl + url;
        }
        return url;
    }


    /// <summary>
    /// 当网络出现问题的时候提示
    /// </summary>
    public static void BadNetwork()
    {
        // Picks one of three texts, Common.badNetworks0 to 2; the upper bound of the int
        // Random.Range is exclusive.
        TopTip.Show(Language.GetText("Common.badNetworks" + UnityEngine.Random.Range(0, 3)));
    }

    /// <summary>
    /// 把完整的URL中的域名去除。
    /// </summary>
    /// <returns>The URL to game URL.</returns>
    /// <param name="url">Full URL.</param>
    public static string ConvertFullUrlToGameUrl(string url)
    {
        // An empty CgiBaseUrl makes Replace throw.
        return url.Replace(Global.CgiBaseUrl, string.Empty);
    }

    /// <summary>
    /// 把游戏内部的URL转化为便于统计区分的方法名。
    /// /UserCgi/GetServerInfo 转化为 UserCgi_GetServerInfo
    /// </summary>
    /// <returns>The function name.</returns>
    /// <param name="gameUrl">URL.</param>
    public static string GetFunctionName(string gameUrl)
    {
        string[] arr = gameUrl.TrimStart('/').Split('/');
        if (arr.Length >= 2)
        {
            // A leading "/" is dropped before splitting, so "/UserCgi/GetServerInfo" gives
            // "UserCgi_GetServerInfo"; only the first two parts are joined.
            return arr[0] + "_" + arr[1];
        }
        else
        {
            return gameUrl;
        }
    }

    /// <summary>
    /// 把完整URL转化为游戏内部的
    /// /UserCgi/GetServerInfo 转化为 UserCgi_GetServerInfo
    /// </summary>
    /// <returns>The function name from full URL.</returns>
    /// <param name="fullUrl">Full URL.</param>
    public static string GetFunctionNameFromFullUrl(string fullUrl)
    {
        return GetFunctionName(ConvertFullUrlToGameUrl(fullUrl));
    }

}
