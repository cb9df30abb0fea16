/*
 * Drives one friend head icon: Awake hooks its button, and each click passes the index set by
 * SetIndex to the OnButtonClick callback. RefreshData loads the friend's head picture from
 * headUrl.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMapFriendHeadIconItem : MonoBehaviour
{
    [SerializeField]
    private HeadImage _headImage;

    [SerializeField]
    private Button _buttonToTriggerEvent;

    private int _index;

    private UnityAction<int> _onButtonPressed;
    public UnityAction<int> OnButtonClick { get { return _onButtonPressed; }
                                                set { _onButtonPressed = value; } }


    private void Awake()
    {
        MapUtil.AddButtonClickListenerSafe(_buttonToTriggerEvent, OnButtonToTriggerEventClick);
    }
    private void OnDestroy()
    {
        MapUtil.RemoveButtonClickListenerSafe(_buttonToTriggerEvent, OnButtonToTriggerEventClick);
    }
    public void SetIndex(int index)
    {
        _index = index;
    }
    private void OnButtonToTriggerEventClick()
    {
        // With no subscriber, the click is dropped.
        if (OnButtonClick != null)
        {
            OnButtonClick(_index);
        }
    }
    public void RefreshData(FriendData friendData)
    {
        // Null data leaves the previous picture in place.
        if (friendData != null && _headImage != null)
        {
            _headImage.SetHead(friendData.headUrl, null);
        }
    }
}
