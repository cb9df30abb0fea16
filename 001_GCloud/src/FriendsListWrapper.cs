/*
 * Creates the friends list from a global prefab under this object the first time it is used, then
 * hands it the click handler and data.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FriendsListWrapper : MonoBehaviour
{
    public GameObject itemPrefab;

    private FriendsItemData[] datas;

    private FriendsList mFriendsList;
    private FriendsList friendsList
    {
        get
        {
            if(mFriendsList == null)
            {
                GameObject obj = Instantiate(Global.assets.friendsListPrefab);
                obj.transform.SetParent(transform, false);
                mFriendsList = obj.GetComponent<FriendsList>();
                mFriendsList.Initialize(itemPrefab);
            }
            return mFriendsList;
        }
    }

    public void SetData(FriendsItemData[] datas, UnityAction<FriendsItemData> onButtonClick)
    {
        // The handler is set before the data because rows built during SetData copy the handler
        // when they are created.
        friendsList.onButtonClick = onButtonClick;
        friendsList.SetData(datas);
    }
}
