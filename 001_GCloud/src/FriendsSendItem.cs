/*
 * Friends row with a send button that is locked for anyone who is not a platform friend, plus
 * union details and a source icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendsSendItem : FriendsListItem
{
    public Button sendBtn;
    public GameObject union;
    public Text unionName;
    public Image unionFlag;
    public FriendSrcIcon _src;

    private FriendType friendType
    {
        set
        {
            // The source icon is refreshed and shown only for the FBandTencent friend type; for
            // any other type it is hidden.
            if (value == FriendType.FBandTencent)
            {
                _src.SetIcon();
            }
            _src.gameObject.SetActive(FriendType.FBandTencent == value);
        }
    }

    void Awake()
    {
        sendBtn.onClick.AddListener(OnButtonClick);
    }

    public override void SetData(FriendsItemData value)
    {
        base.SetData(value);
        Utils.SetButtonLocked(sendBtn, value == null || !value.isPlatformFriend);
        SetUnion(union, unionName, unionFlag);
        // The friend type is applied only when friend data exists.
        if (value != null && value.friendData != null)
        {
            friendType = value.friendData.friendType;
        }
    }

    protected override NickAndIconsUtil.NickInfo GetNickData()
    {
        // Builds the nickname with the value 5 and adds VIP status, sex and privilege from the
        // friend data.
        NickAndIconsUtil.NickInfo _info = new NickAndIconsUtil.NickInfo(data.friendData.name, 5);
        _info.SetVipStatus(data.friendData.isVip, true, false);
        _info.SetSex(data.friendData.sex);
        _info.SetPrivilege(data.friendData.privilegeType);
        return _info;
    }
}
