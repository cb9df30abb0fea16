/*
 * Base row for a friends list: shows the nickname and head image for one entry and passes clicks
 * to the owner's callback. Subclasses supply the nickname details through GetNickData.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FriendsListItem : MonoBehaviour
{
    public HeadImage head;
    public NickAndIconsUtil nick;

    protected FriendsItemData data;

    private UnityAction<FriendsItemData> mOnButtonClick;
    public UnityAction<FriendsItemData> onButtonClick
    {
        get
        {
            return mOnButtonClick;
        }
        set
        {
            mOnButtonClick = value;
        }
    }

    public virtual void SetData(FriendsItemData value)
    {
        this.data = value;
        if (data == null)
        {
            // With no data, the row is reset to a blank nickname and head, so a pooled row shows
            // nothing from its last use.
            nick.Init(new NickAndIconsUtil.NickInfo(string.Empty, 1));
            head.SetHead(1, string.Empty);
            return;
        }
        nick.Init(GetNickData());
        head.SetHead(0, data.friendData.headUrl);
    }

    protected virtual NickAndIconsUtil.NickInfo GetNickData()
    {
        return new NickAndIconsUtil.NickInfo(string.Empty, 1);
    }

    protected void SetUnion(GameObject union, Text unionName, Image unionFlag)
    {
        bool buttonShow = data != null && data.friendData != null;
        // The union block shows only when a family name exists; the name is shortened with a limit
        // of 6.
        bool unionShow = buttonShow && !string.IsNullOrEmpty(data.friendData.familyName);
        if (unionShow)
        {
            unionName.text = Utils.ShortenNick(data.friendData.familyName, 6);
            unionFlag.sprite = UnionManager.Instance.Utils.GetUnionFlage(data.friendData.familyIcon);
        }
        union.gameObject.SetActive(unionShow);
    }

    protected void OnButtonClick()
    {
        // Clicks are passed on only when both a handler and data are set.
        if (onButtonClick != null && data != null)
        {
            onButtonClick(data);
        }
    }
}
