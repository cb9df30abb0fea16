/*
 * Holds one friend entry built from a server JSON record or from existing FriendData. Each
 * constructor looks up the uid in FriendMgr, and the JSON constructors read canShot, where any
 * nonzero value means true.
 */
using LitJson;
using UnityEngine;

public class FriendsItemData
{
    public int uid;
    private bool _canShot;

    public bool canShot
    {
        get { return _canShot; }
        private set { _canShot = value; }
    }
    public FriendData friendData;

    public bool isPlatformFriend
    {
        get
        {
            // When the FriendMgr lookup returned null, this reports false instead of throwing.
            if (friendData == null) {return false;}
            return FriendType.FBandTencent ==  friendData.friendType;
        }
    }

    public FriendsItemData(int friendUid,JsonData json)
    {
        uid = friendUid;
        friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);
        canShot = JsonUtils.GetInt(json, "canShot", 0) != 0;
    }

    public FriendsItemData(JsonData json)
    {
        uid = JsonUtils.GetInt(json, "uid", 0);
        friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);
        canShot = JsonUtils.GetInt(json, "canShot", 0) != 0;
    }

    public FriendsItemData(FriendData data)
    {
        uid = data.uid;
        friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);
    }

}
