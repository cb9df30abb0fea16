using System;
using System.Collections.Generic;

/// <summary>
/// Lets a quiet platform message of one type reach a friend at most once a day; the day of the
/// last send is kept per type and friend in UserPrefs.
/// </summary>
public class TencentQuietMessage : CSharpSingleton<TencentQuietMessage>
{
    private static string Today
    {
        get { return DateTime.Now.ToString("yyyy-MM-dd"); }
    }

    /// <summary>
    /// True when openid has not had this type today; a true answer counts as the send.
    /// </summary>
    public bool CanSendQuietMessage(string type, string openid)
    {
        string key = string.Format("Quiet_{0}_{1}_{2}", Global.userData.uid, type, openid);
        if (UserPrefs.GetString(key, string.Empty) == Today)
        {
            return false;
        }
        UserPrefs.SetString(key, Today);
        return true;
    }

    public List<string> CanSendQuietMessageList(string type, List<string> openidList)
    {
        return openidList.FindAll(openid => CanSendQuietMessage(type, openid));
    }
}
