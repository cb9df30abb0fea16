/*
 * A friend-list row that adds an enter button, a gift icon shown when the friend can be shot,
 * union details and a source badge on top of the base list item.
 */
using UnityEngine;
using UnityEngine.UI;

public class AngryBirdFriendItem : FriendsListItem
{
    public Button enterBtn;

    public GameObject giftIcon;

    public GameObject union;

    public Text unionName;

    public Image unionFlag;

    public FriendSrcIcon _src;

    /// <summary>
    /// A write-only setter that shows the badge, and sets its icon, only for FBandTencent friends.
    /// </summary>
    private FriendType friendType
    {
        set
        {
            if (value == FriendType.FBandTencent)
            { 
                _src.SetIcon();                
            }
            _src.gameObject.SetActive(FriendType.FBandTencent == value);
        }
    }

    public void Awake()
    {
        // Wires the button to the inherited OnButtonClick, once per instance.
        enterBtn.onClick.AddListener(OnButtonClick);
    }

    public override void SetData(FriendsItemData value)
    {
        base.SetData(value);

        giftIcon.SetActive(value.canShot);
        SetUnion(union, unionName, unionFlag);
        friendType = value.friendData.friendType;
    }

    /// <summary>
    /// Adds VIP, sex and privilege from friendData to the nickname.
    /// </summary>
    protected override NickAndIconsUtil.NickInfo GetNickData()
    {
        NickAndIconsUtil.NickInfo nickInfo = new NickAndIconsUtil.NickInfo(data.friendData.name);
        nickInfo.SetVipStatus(data.friendData.isVip);
        nickInfo.SetSex(data.friendData.sex);
        nickInfo.SetPrivilege(data.friendData.privilegeType);
        return nickInfo;
    }
}
