/*
 * Renders one friend-related row from a RelationData and turns its buttons into FriendMgr calls.
 * Init stores the record, and Refresh fills in the head image, star level and nickname. It then
 * shows one button set per invite status: a passed badge, agree and ignore buttons, or an add
 * button that is either unlocked or locked. Each click handler raises Global.loadingActive before
 * its request and clears it in the callback. Accept and ignore then raise events so the owning
 * list rebuilds, while add only changes its own button in place.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 聊天界面的好友申请条目
/// </summary>
public class UIMyNewFriend : MonoBehaviour
{
    [SerializeField] private HeadImage _head;
    [SerializeField] private Text       _lv;
    [SerializeField] private Text       _msg;
    [SerializeField] private NickAndIconsUtil   _nick;
    [SerializeField] private GameObject _btnAgree;
    [SerializeField] private GameObject _btnIgnore;
    [SerializeField] private GameObject _btnAdd;
    [SerializeField] private GameObject _applyPass;

    /// <summary>
    /// Record shown by this row. It is set only through Init, so every handler assumes Init has
    /// already run.
    /// </summary>
    private RelationData _data;

    public void Init(RelationData data)
    {
        _data = data;
        Refresh();
    }

    private void Refresh()
    {
        _head.SetHead(_data.headUrl);
        _lv.text = _data.star.ToString();
        var nickInfo = new NickAndIconsUtil.NickInfo(_data.nick, 5);
        nickInfo.SetVipStatus(_data.isVIP, true, false);
        nickInfo.SetSex(_data.sex);
        _nick.Init(nickInfo);

        // Each listed case sets all four button objects, so a pooled row reused for a different
        // status shows no leftover buttons. An unlisted status leaves whatever the previous record
        // set up.
        switch (_data.status)
        {
            case RelationData.inviteStatus.pass:
                _btnAdd.SetActive(false);
                _btnAgree.SetActive(false);
                _btnIgnore.SetActive(false);
                _applyPass.SetActive(true);
                // A passed record whose uid is the local player's shows the self text; any other
                // uid shows the already-added text.
                _msg.text = Language.GetText(_data.uid == Global.userData.uid ? "UI.MyFriends.self" : "UI.MyFriends.addOwned");
                break;
            case RelationData.inviteStatus.getApply:
                _btnAgree.SetActive(true);
                _btnIgnore.SetActive(true);
                _btnAdd.SetActive(false);
                _applyPass.SetActive(false);
                _msg.text = Language.GetText("UI.MyFriends.addRequest");
                break;
            case RelationData.inviteStatus.recommend:
                _btnAdd.SetActive(true);
                // The recommend status leaves the add button usable. The recommendApply case below
                // locks it and shows the applied label, the same state OnBtnAddClick leaves
                // behind.
                Utils.SetButtonLocked(_btnAdd.GetComponent<Button>(), false);
                _btnAdd.GetComponentInChildren<Text>().text = Language.GetText("RoomChat.Button.ApplyAddFriend");
                _btnAgree.SetActive(false);
                _btnIgnore.SetActive(false);
                _applyPass.SetActive(false);
                _msg.text = _data.RecommendText;
                break;
            case RelationData.inviteStatus.recommendApply:
                _btnAdd.SetActive(true);
                Utils.SetButtonLocked(_btnAdd.GetComponent<Button>(), true);
                _btnAdd.GetComponentInChildren<Text>().text = Language.GetText("RoomChat.Button.HasApplyAdd");
                _btnAgree.SetActive(false);
                _btnIgnore.SetActive(false);
                _applyPass.SetActive(false);
                _msg.text = _data.RecommendText;
                break;
            default:
                break;
        }
    }

    public void OnBtnAgreeClick()
    {
        Global.loadingActive = true;
        // AcceptFriendApply runs as a coroutine on this row's MonoBehaviour, so it stops if the
        // row is deactivated or destroyed before it finishes.
        StartCoroutine(MonoSingleton<FriendMgr>.Instance.AcceptFriendApply(_data.uid, delegate(bool succ)
        {
            Global.loadingActive = false;

            if (!succ)
            {
                return;
            }

            // On success the window rebuilds from FriendMgr's apply list. On failure only the
            // loading flag is cleared.
            EventCenter.Invoke("OnRefreshFriendApplyList", null);
            EventCenter.Invoke("ResetSpinsFriendsList", null);//好友数量发生变化,需要刷新幸运转盘选择列表
        }));
    }

    public void OnBtnIgnoreClick()
    {
        Global.loadingActive = true;
        // IgnoreFriendApply is called directly rather than started as a coroutine. On success only
        // the apply list is refreshed.
        MonoSingleton<FriendMgr>.Instance.IgnoreFriendApply(_data.uid, delegate(bool succ)
        {
            Global.loadingActive = false;

            if (!succ)
            {
                return;
            }

            EventCenter.Invoke("OnRefreshFriendApplyList", null);
        });
    }

    public void OnBtnAddClick()
    {
        Global.loadingActive = true;
        // The third argument is true only when the row is in recommend status. FriendType.Search
        // is passed for every status.
        MonoSingleton<FriendMgr>.Instance.ApplyAddFriend(_data.uid,FriendType.Search, _data.status == RelationData.inviteStatus.recommend, delegate (bool succ)
        {
            Global.loadingActive = false;
            // This runs without checking succ, so after any reply the button is locked and shows
            // the applied label.
            Utils.SetButtonLocked(_btnAdd.GetComponent<Button>(), true);
            _btnAdd.GetComponentInChildren<Text>().text = Language.GetText("RoomChat.Button.HasApplyAdd");
        }, false);
    }
}
