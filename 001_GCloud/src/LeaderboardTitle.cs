/*
 * Runs a title bar that switches from a plain icon to the head, nick and level of a selected
 * leaderboard entry, with a button to add or delete that player as a friend. Awake stores the
 * instance in a static field, so the static ShowHead and UpdateBtnFriend act only once an instance
 * has awoken. ShowHead stores the entry's uid, which OnBtnFriendClick and UpdateBtnFriend then
 * use. The button's current sprite decides whether a click adds or deletes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class LeaderboardTitle : MonoBehaviour
{
    static LeaderboardTitle leaderboardTitle;

    GameObject icon;
    GameObject headContainer;

    [SerializeField]
    HeadImage headImg;

    [SerializeField]
    GameObject btnFriend;
    Image btnFriendImg;

    [SerializeField]
    Sprite add;
    [SerializeField]
    Sprite delete;

    int uid;

    void Awake()
    {
        leaderboardTitle = this;

        icon = transform.FindChild("Icon").gameObject;
        headContainer = transform.FindChild("HeadContainer").gameObject;
        btnFriendImg = btnFriend.GetComponent<Image>();
    }

    /// <summary>
    /// Each enable resets to the icon view, and the head appears again only after ShowHead.
    /// </summary>
    void OnEnable()
    {
        icon.SetActive(true);
        headContainer.SetActive(false);
    }

    public static void ShowHead(string name, LeaderboardListItem item, string head)
    {
        if (leaderboardTitle == null)
        {
            Debug.Log("LeaderboardTitle is not active.");
            return;
        }

        leaderboardTitle.icon.SetActive(false);
        leaderboardTitle.headContainer.SetActive(true);

        Transform tTemp = leaderboardTitle.headContainer.transform.FindChild("Nick");
        tTemp.GetComponent<Text>().text = name;
        tTemp.GetComponent<VIPName>().SetVIPStatus(item.data.isVIP);
        leaderboardTitle.headContainer.transform.FindChild("LevelText").GetComponent<Text>().text = item.valueText.text;

        // A string containing "local+" has its first six characters removed and the rest parsed as
        // a built-in head index, e.g. "local+3" gives SetHead(3, null). Any other string is used
        // as a URL with index 0.
        if (head.Contains("local+"))
        {
            head = head.Remove(0, 6);
            leaderboardTitle.headImg.SetHead(Convert.ToInt16(head), null);
        }
        else
        {
            leaderboardTitle.headImg.SetHead(0, head);
        }

        leaderboardTitle.uid = item.data.uid;

        UpdateBtnFriend();
    }

    public void OnBtnFriendClick()
    {
        // Loading stays on only while an add request is pending, and the callback clears it.
        Global.loadingActive = true;

        if (btnFriendImg.sprite == add)
        {
            MyFriendsMgr.instance.Add(uid, FriendType.Search, ret =>
            {
                Global.loadingActive = false;
                UIMyFriends.ShowAddFriendToptip(ret);
            });
        }
        else
        {
            Global.loadingActive = false;
            UIMyFriendDelete.Show(uid);
        }
    }

    public static void UpdateBtnFriend()
    {
        if (leaderboardTitle == null || !leaderboardTitle.gameObject.activeInHierarchy)
            return;

        MyFriendData data = MyFriendsMgr.instance.GetFriendByUID(leaderboardTitle.uid);

        // The button hides while isSpinsBack is false or the player is an FBandTencent friend.
        // Otherwise it shows add for a non-friend and delete for a friend.
        if (!MyFriendsMgr.instance.isSpinsBack || (data != null && data.friendType == FriendType.FBandTencent))
        {
            leaderboardTitle.btnFriend.SetActive(false);
            return;
        }

        leaderboardTitle.btnFriend.SetActive(true);
        leaderboardTitle.btnFriendImg.sprite = (data == null ? leaderboardTitle.add : leaderboardTitle.delete);
    }
}
