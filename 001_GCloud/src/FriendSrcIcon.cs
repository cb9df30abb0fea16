/*
 * Shows the friend-source icon on this object's Image. The friendSrc property maps Tencent login
 * type 3 to QQ, other Tencent logins to WX, and other platforms to FB. SetIcon copies the first
 * matching sprite from the shared table, so Awake must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendSrcIcon : MonoBehaviour
{
    private Image icon;

    private FriendSrcIconSprite.FriendSrc friendSrc
    {
        get
        {
            if (Global.platform == Platform.Tencent)
            {
                if (Global.loginType == 3)
                {
                    return FriendSrcIconSprite.FriendSrc.QQ;
                }
                return FriendSrcIconSprite.FriendSrc.WX;
            }
            return FriendSrcIconSprite.FriendSrc.FB;
        }
    }

    private void Awake()
    {
        icon = GetComponent<Image>();
    }

    public void SetIcon()
    {
        for (int i = 0; i < Global.assets.friendSrcIcon.icons.Length; i++)
        {
            // With no match, the sprite and size stay unchanged.
            if (Global.assets.friendSrcIcon.icons[i].friendSrc == friendSrc)
            {
                icon.sprite = Global.assets.friendSrcIcon.icons[i].icon;
                icon.SetNativeSize();
                break;
            }
        }
    }
}
