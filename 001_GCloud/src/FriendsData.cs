using System.Collections;
using LitJson;
using UnityEngine.Events;

/// <summary>
/// The platform friends who can still be invited (JSON entries with "id" and "name") and the
/// invite progress. The list comes from the platform SDK's friend list, which this project lacks,
/// so it stays empty here.
/// </summary>
public class FriendsData : IFriendData
{
    public ArrayList notInvitedList = new ArrayList();
    public bool requesting;
    //服务器确认这次邀请可以领奖
    public bool rewardTag;

    public int invitedCount { get; private set; }

    public int notInvitedCount
    {
        get { return notInvitedList.Count; }
    }

    public int totalCount
    {
        get { return invitedCount + notInvitedCount; }
    }

    public bool isRewarded { get; set; }

    public void GetFriendsData(UnityAction<ArrayList> callback)
    {
        requesting = false;
        if (callback != null)
        {
            callback(notInvitedList);
        }
    }

    /// <summary>
    /// Moves the invited ids from the not-invited list into the invited count.
    /// </summary>
    public void UpdateData(ArrayList ids)
    {
        for (int i = notInvitedList.Count - 1; i >= 0; i--)
        {
            if (ids.Contains(JsonUtils.GetString((JsonData)notInvitedList[i], "id", string.Empty)))
            {
                notInvitedList.RemoveAt(i);
                invitedCount++;
            }
        }
    }
}
