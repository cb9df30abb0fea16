using UnityEngine;

/// <summary>
/// Tab bar of the friends window: free spins, private chats and strangers, each with a selected
/// look and a notice dot.
/// </summary>
public class UIMyFriendsTab : MonoBehaviour
{
    [SerializeField] private UIMyFriends _uiMyFriends;
    //按 showType - 1 排列：免费旋转、私聊列表、陌生人
    [SerializeField] private GameObject[] _selected;
    [SerializeField] private GameObject[] _notices;

    public void Show(UIMyFriends.showType type)
    {
        for (int i = 0; i < _selected.Length; i++)
        {
            _selected[i].SetActive(i == (int)type - 1);
        }
        UpdateNotice();
    }

    public void Hide()
    {
        for (int i = 0; i < _selected.Length; i++)
        {
            _selected[i].SetActive(false);
        }
    }

    public void UpdateNotice()
    {
        _notices[0].SetActive(FriendSendEnergyMgr.Instance.spinCanClaim);
        _notices[1].SetActive(MyChatMgr.instance.hasNewChat);
        _notices[2].SetActive(FriendMgr.Instance.HasFriendApplyNotManaged());
    }

    /// <summary>
    /// Tab buttons pass their showType value.
    /// </summary>
    public void OnTabClick(int type)
    {
        _uiMyFriends.Type = (UIMyFriends.showType)type;
    }
}
