/*
 * Shows a confirmation popup for deleting a friend, loading its prefab the first time it is
 * needed. The static Show starts a coroutine that instantiates the prefab when no instance exists,
 * and the new instance registers itself as _delete in Awake before the coroutine goes on.
 * ShowPanel fills in the friend's shortened nick and registers the window for back handling; the
 * delete button calls MyFriendsMgr, and its callback refreshes the friend list, closes the popup
 * and passes the result on to the caller.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIMyFriendDelete : MonoBehaviour
{
    static UIMyFriendDelete _delete;
    static GameAssetRequest _request;
    [SerializeField]
    Text m_Tip;
    Popup popUp = null;
    int uid = 0;
    UnityAction<bool> ac_DeleteCallBack = null;

    void Awake()
    {
        _delete = this;//为了兼容lua中使用 新增临时引用
        popUp = GetComponentInChildren<Popup>();
        popUp.independent = true;
    }

    static public void Show(int uid, UnityAction<bool> deleteCallBack = null)
    {
        CoroutineProxy.Start(InitializeAndShow(uid, deleteCallBack));
    }

    static IEnumerator InitializeAndShow(int uid, UnityAction<bool> deleteCallBack)
    {
		// Input stays locked while the prefab loads and the panel is set up.
		Global.locked = true;
		if (_delete == null)
		{
			_request = GameAssets.LoadAsync<GameObject>("MyFriends/UI_MyFriendDelete");
			yield return _request;
			GameObject.Instantiate(_request.asset);
		}
		_delete.transform.SetAsLastSibling();
		_delete.ac_DeleteCallBack = deleteCallBack;
		_delete.ShowPanel(uid);
		Global.locked = false;
    }

    void ShowPanel(int uid)
    {
        this.uid = uid;
        MyFriendData data = MyFriendsMgr.instance.GetFriendByUID(uid);
        // An unknown uid leaves the popup hidden, though the caller's callback stays stored.
        if (data != null)
        {
            SetTip(FormatNick(data.nick));
            CoroutineProxy.Start(popUp.Show());
            // The close action sent with WindowChange lets the back handler call Hide.
            BackInfo info = new BackInfo(name);
            info.close = Hide;
            EventCenter.Invoke("WindowChange", info);
        }
    }

    public void Hide()
    {
        CoroutineProxy.Start(popUp.Hide());
        BackInfo info = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", info);
    }

    public void OnBtnDeleteClick()
    {
        Global.loadingActive = true;
        MyFriendsMgr.instance.DeleteFriend(uid, DeleteFriendCallBack);
    }

    void DeleteFriendCallBack(bool succ)
    {
        Global.loadingActive = false;
        UIMyFriends.RefreshList(UIMyFriends.showType.freeSpins);
		LeaderboardTitle.UpdateBtnFriend();
        Hide();
		// The callback is cleared after one call, so each Show reports at most one result.
		if (ac_DeleteCallBack != null)
		{
			ac_DeleteCallBack(succ);
			ac_DeleteCallBack = null;
		}
    }

    void OnDestroy()
    {
        _request.Unload();
    }

    void SetTip(string name)
    {
        // The localized tip text is a format string whose {0} takes the nick.
        string text = string.Format(Language.GetText("UI.MyFriends.tip"), name);
        m_Tip.text = text;
    }

    string FormatNick(string nick)
    {
        return Utils.ShortenNick(nick, 8);
    }
}
