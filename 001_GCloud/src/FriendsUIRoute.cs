/*
 * Opens the friends window that suits the current platform and friend state. Route stores the
 * close callback first so that TencentRoute can pass it on. The Platform.Oasis branch chooses
 * among invite, reward and connect windows using FriendsController's FriendsData. A platform value
 * other than these two opens nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class FriendsUIRoute
{
    private UnityAction _onClose;
    public void Route(UnityAction _onClose = null,ShopType type = ShopType.None)
    {
        this._onClose = _onClose;
        switch (Global.platform)
        {
            case Platform.Oasis:
            {
                FaceBookRoute();
                break;
            }
            case Platform.Tencent:
            {
                TencentRoute(type);
                break;
            }
        }
    }

    private void FaceBookRoute()
    {
        if (!Global.isGuest)
        {
            // While the friend request is still running, the first call only sets Global.locked
            // and IsOpeningFriend and opens nothing. A repeat call in that state falls through,
            // and only the rewarded or all-invited checks below can still open a window.
            if (FriendsController.GetInstance().FriendsData.requesting && !FriendsController.GetInstance().IsOpeningFriend)
            {
                Global.locked = true;
                FriendsController.GetInstance().IsOpeningFriend = true;
                return;
            }
            if (FriendsController.GetInstance().FriendsData.isRewarded)
            {
                UIfriendsInviteAll.Show(null, false);
            }
            else if (FriendsController.GetInstance().FriendsData.invitedCount > 0 && FriendsController.GetInstance().FriendsData.notInvitedCount == 0)
            {
                UIfriendsGetReward.Show(null, false);
            }
            else if (!FriendsController.GetInstance().FriendsData.requesting)
            {
                // A null list and an empty list both lead to the no-friends window.
                if (FriendsController.GetInstance().FriendsData.notInvitedList == null || FriendsController.GetInstance().FriendsData.notInvitedList.Count == 0)
                {
                    UINoFriendsToInvite.Show(null, false);
                }
                else
                {
                    UIFriendsInviteList.Show(null, false);
                }
            }
        }
        else
        {
            UIConnectFB.Show(null, false);
        }
    }

    private void TencentRoute(ShopType type = ShopType.None)
    {
        if (!Global.isGuest) {
            UIFriendsTencent.Show(_onClose, type);
        } else {
            UIFriendsTencent.Show(_onClose, type);
        }
    }
}
