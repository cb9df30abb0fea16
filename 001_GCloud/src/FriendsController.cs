using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;

/// <summary>
/// One entry point for the friend features: platform calls go to TencentFriend, share switches to
/// FriendsDefine, the invite screens to FriendsUIRoute, the wheel share to WheelShareController
/// and the platform invite list to FriendsData.
/// </summary>
public class FriendsController
{
    private static FriendsController _instance;

    public static FriendsController GetInstance()
    {
        if (_instance == null)
        {
            _instance = new FriendsController();
        }
        return _instance;
    }

    private readonly FriendsDefine _define = new FriendsDefine();
    private readonly FriendsUIRoute _route = new FriendsUIRoute();

    public TencentFriendHelper TencentFriend { get; private set; }
    public WheelShare WheelShareController { get; private set; }
    public FriendsData FriendsData { get; private set; }

    //分享图片保存目录与临时目录（persistentDataPath 下）
    public readonly string SaveSharePicFilesName = "ShareSave";
    public readonly string TempSharePicFilesName = "ShareTemp";

    public bool IsNoTiliTrigger { get; set; }
    public bool IsOpeningFriend { get; set; }
    public bool IsInviteTencentFormGetReward { get; set; }
    public UnityAction UIFriendsTencentonClose { get; set; }

    /// <summary>
    /// Reward of one invite, as a shop item name key and a count.
    /// </summary>
    public string InviteRewardType { get; private set; }
    public int InviteRewardNum { get; private set; }

    private FriendsController()
    {
        TencentFriend = new TencentFriendHelper();
        WheelShareController = new WheelShare();
        FriendsData = new FriendsData();
    }

    /// <summary>
    /// Invites rewarded today and the daily cap, as TencentFriend keeps them from the server's replies.
    /// </summary>
    public int InviteFriendsNum
    {
        get { return TencentFriend.GetInviteNum(); }
        set { TencentFriend.SetInviteNum(value); }
    }

    public int InviteFriendsMaxNum
    {
        get { return TencentFriend.GetInviteMaxNum(); }
        set { TencentFriend.SetInviteMaxNum(value); }
    }

    public bool FinishInvite { get { return TencentFriend.IsInviteFinish(); } }
    public bool CanHidePanel { get { return TencentFriend.IsCanHidePanel(); } }
    public bool IsShowInviteAll { get { return TencentFriend.IsShowInviteAll(); } }

    /// <summary>
    /// Invites still earn a reward today.
    /// </summary>
    public bool CanGetReward { get { return !FinishInvite; } }

    public bool CanInviteFriends
    {
        get { return Global.platform == Platform.Tencent ? CanGetReward : FriendsData.notInvitedCount > 0; }
    }

    /// <summary>
    /// Login data "inviteNum": invites rewarded today ("limit"), the daily cap ("max") and the
    /// reward of one invite ("type", "num").
    /// </summary>
    public void ParseInviteData(JsonData json)
    {
        TencentFriend.ParseInviteData(json);
        InviteRewardType = JsonUtils.GetString(json, "type", "diamond");
        InviteRewardNum = JsonUtils.GetInt(json, "num");
    }

    public void SetQuietShareControllerData(JsonData json)
    {
        _define.SetQuietShareControllerData(json);
    }

    public bool IsOpenQuietShareMessage(string type)
    {
        return _define.IsOpenQuietShareMessage(type);
    }

    public bool GetShareDefault(TencentShareType type)
    {
        return _define.GetShareDefault(type);
    }

    public void SetShareDefault(TencentShareType type, bool isOn)
    {
        _define.SetShareDefault(type, isOn);
    }

    public void Route(UnityAction onClose = null, ShopType type = ShopType.None)
    {
        _route.Route(onClose, type);
    }

    /// <summary>
    /// Loads the platform invite list at login; only the Facebook platform has one.
    /// </summary>
    public void RequestData()
    {
        if (Global.platform == Platform.Oasis && !Global.isGuest)
        {
            GetFriendsData(null);
        }
    }

    public void GetFriendsData(UnityAction<ArrayList> callback)
    {
        FriendsData.requesting = true;
        FriendsData.GetFriendsData(data =>
        {
            // A friends screen asked for while loading opens once the list is in.
            if (IsOpeningFriend)
            {
                IsOpeningFriend = false;
                Global.locked = false;
                Route();
            }
            if (callback != null)
            {
                callback(data);
            }
        });
    }

    public void ResetFriendsData(UnityAction<ArrayList> callback)
    {
        FriendsData = new FriendsData();
        GetFriendsData(callback);
    }

    public void SetFriendsDataIsRewarded(bool isRewarded)
    {
        FriendsData.isRewarded = isRewarded;
    }

    public void InviteFriend(ShareCallback onShareResult = null, IEnumerable<string> to = null)
    {
        TencentFriend.InviteFriend(onShareResult, to);
    }

    /// <summary>
    /// The server asks for a platform invite with a sent puzzle piece when tencentInvite is 1.
    /// </summary>
    public void InvitePuzzleFriend(int tencentInvite)
    {
        if (tencentInvite == 1 && Global.platform == Platform.Tencent)
        {
            TencentFriend.InviteFriend();
        }
    }

    /// <summary>
    /// A successful invite claims its reward while rewards remain; past the cap it is only counted.
    /// </summary>
    public void TencentInviteCallback(FriendShareResult result, InviteRewardAction action)
    {
        if (!result.IsSucc)
        {
            TopTip.Show(Language.GetText("Tencent.invite.fail"));
            return;
        }
        if (CanGetReward)
        {
            TencentFriend.GetReward(action);
            return;
        }
        TencentFriend.AddOneInviteNum();
        ShowRewarMaxTopTip();
    }

    public void ShowRewarMaxTopTip()
    {
        TopTip.Show(string.Format(Language.GetText("UI.friends.invite.rewardMax"), InviteFriendsMaxNum));
    }

    public void ShareFriend(TencentShareType type, ShareCallback onShareResult = null)
    {
        TencentFriend.ShareFriend(type, onShareResult);
    }

    public void SharePhotoSession(TencentShareType type, ShareCallback onShareResult = null)
    {
        TencentFriend.SharePhotoSession(type, onShareResult);
    }

    public void ShareOutPanel(TencentShareType type, ShareCallback onShareResult = null)
    {
        TencentFriend.ShareOutPanel(type, onShareResult);
    }

    /// <summary>
    /// Opens the photo panel that renders the share picture for data and shares it.
    /// </summary>
    public void ShareFriendPanel(TencentShareType type, ShareCallback onShareResult, object data = null)
    {
        CameraPhotoPanel.Show(type, onShareResult, data);
    }

    public void MiniGoldShare(long gold, UnityAction<bool, int, long> callBack)
    {
        WheelShareController.MiniGoldShare(gold, callBack);
    }

    public object GetSharePhoto(TencentShareType type)
    {
        return TencentFriend.GetShareBgPhoto(type);
    }

    public string GetSaveFilePath(bool isSave = false, TencentShareType type = TencentShareType.None)
    {
        return TencentFriend.GetSaveFilePath(isSave, type);
    }

    public void SendHeartToFriend(string openid, ShareCallback onShareResult = null)
    {
        TencentFriend.SendHeartToFriend(openid, onShareResult);
    }

    public void SendHeartToFriendList(List<string> openidList, ShareCallback onShareResult = null)
    {
        TencentFriend.SendHeartToFriendList(openidList, onShareResult);
    }

    public void RecallFriend(List<string> openidList, ShareCallback onShareResult = null)
    {
        TencentFriend.RecallFriend(openidList, onShareResult);
    }

    public void SendQuietMessage(string type, List<string> openidList, string feedType, ShareCallback onShareResult = null)
    {
        TencentFriend.SendQuietMessage(type, openidList, feedType, onShareResult);
    }

    public void SendQuietMessage(string type, string openid, string feedType, ShareCallback onShareResult = null)
    {
        TencentFriend.SendQuietMessage(type, openid, feedType, onShareResult);
    }

    /// <summary>
    /// Asks the player before hearts or a quiet message go to the listed platform friends.
    /// </summary>
    public void ShowSureQuietMessage(SureQuietMessageType sureType, string type, List<string> openidList, string feedType, System.Action<bool> onClose)
    {
        if (sureType == SureQuietMessageType.SendHeart)
        {
            UIQuietMessage.ShowSendHeart(type, openidList, feedType, onClose);
        }
        else
        {
            UIQuietMessage.ShowSendQuietMessage(type, openidList, feedType, onClose);
        }
    }
}
