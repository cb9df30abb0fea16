/*
 * Keeps, per user and per day, the uids already recalled, stored in PlayerPrefs under keys
 * prefixed with the user uid. The date key holds uid plus date. When it matches today, new ids are
 * appended to the stored comma-separated list; otherwise the list is replaced and the date
 * updated, so the record resets on the first save of a new day.
 */
using UnityEngine;

public class RecallFriendsSaver{

    public void SetRecallIds(string str_uids)
    {
        // An empty string only logs a warning, and a null one throws on Length.
        if (str_uids.Length == 0)
        {
            Debug.LogWarning("[UIRecallFriends] +Save: str_uids is null");
            return;
        }
        string curDate = Utils.GetDate();
        string infoDate = PlayerPrefs.GetString(Global.userData.uid + "RecallFriendsDate");
        if (infoDate.Contains(Global.userData.uid + curDate))
        {
            string logs = PlayerPrefs.GetString(Global.userData.uid + "RecallFriendsUIDs");
            string[] newUids = GetStringArray(str_uids);
            for(int i=0;i<newUids.Length;i++)
            {
                // Ids the stored string already contains are not appended again; each new one is
                // added after a comma.
                if (!logs.Contains(newUids[i]))
                {
                    logs += ",";
                    logs += newUids[i];
                }
            }
            PlayerPrefs.SetString(Global.userData.uid + "RecallFriendsUIDs", logs);
        }
        else
        {
            PlayerPrefs.SetString(Global.userData.uid + "RecallFriendsDate", Global.userData.uid + curDate);
            PlayerPrefs.SetString(Global.userData.uid + "RecallFriendsUIDs", str_uids);
        }
    }

    public void SetRecallIds(string[] uids)
    {
        SetRecallIds(GetString(uids));
    }

    public string GetRecallIds()
    {
        // Returns an empty string unless the stored date is today's.
        if (PlayerPrefs.GetString(Global.userData.uid + "RecallFriendsDate").Contains(Global.userData.uid + Utils.GetDate()))
            return PlayerPrefs.GetString(Global.userData.uid + "RecallFriendsUIDs");
        return string.Empty;
    }

    public string[] GetStringArray(string str_uids)
    {
        return str_uids.Split(',');
    }

    /// <summary>
    /// Joins in reverse order, so ["a","b","c"] becomes "c,b,a"; an empty array gives an empty
    /// string.
    /// </summary>
    public string GetString(string[] str_uids)
    {
        string result = string.Empty;
        for (int i = str_uids.Length - 1; i >= 0; i--)
        {
            result += str_uids[i];
            if(i != 0)
                result += ",";
        }
        return result;
    }
}
