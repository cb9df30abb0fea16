/*
 * Runs the friends popup as a singleton that is loaded once and reused. The static Show loads the
 * prefab through Initialize with Global.locked set during the load, then ShowPanel opens the
 * popup, raises WindowChange, may refresh data and selects a tab. Setting Type hides every panel
 * and shows the loading indicator. It creates the chosen panel from its prefab on first use and
 * passes it HideLoading to call when ready. Hide closes the popup and raises the close and notice
 * events, and ShowAddFriendToptip turns add friend result codes into tips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIMyFriends : MonoBehaviour
{
    public enum showType
    {
        none = 0,
        freeSpins = 1,
        chatList = 2,
        stranger = 3
    }

    [SerializeField]
    private Popup popUp;

    public Transform content;

    [SerializeField]
    private UIMyFriendsTab tab;

    [SerializeField]
    private GameObject loading;

    [SerializeField]
    private GameObject spinsPref;

    [SerializeField]
    private GameObject chatListPref;

    [SerializeField]
    private GameObject strangersPref;

    private UIMyFriendsSpins _spins;

    private UIMyFriendsPrivateList _privateChatList;

    private UIMyRecommend _strangers;

    /// <summary>
    /// Kept so OnDestroy can unload the asset that Initialize loaded.
    /// </summary>
    private static GameAssetRequest s_request;

    public static bool Active
    {
        // False before the first load and while the popup is inactive; RefreshList relies on this.
        get { return s_instance != null && s_instance.popUp.gameObject.activeInHierarchy; }
    }

    private static UIMyFriends s_instance;
    private showType _type;
    public showType Type
    {
        get { return _type; }
        set
        {
            // Setting the same value does nothing, so ShowPanel and RefreshList pass through none
            // to force a rebuild.
            if (_type == value) return;
            _type = value;
            HideAllDetails();
            // The indicator stays on until the shown panel calls HideLoading.
            loading.SetActive(true);
            tab.Show(_type);
            switch (_type)
            {
                case showType.freeSpins:
                    if (_spins == null)
                        _spins = Instantiate(spinsPref).GetComponent<UIMyFriendsSpins>();
                    _spins.Show(this, HideLoading);
                    break;
                case showType.chatList:
                    if (_privateChatList == null)
                        _privateChatList = Instantiate(chatListPref).GetComponent<UIMyFriendsPrivateList>();
                    _privateChatList.Show(this, HideLoading);
                    break;
                case showType.stranger:
                    if (_strangers == null)
                        _strangers = Instantiate(strangersPref).GetComponent<UIMyRecommend>();
                    _strangers.Show(this, HideLoading);
                    break;
                // With none, every panel stays hidden and the loading indicator stays active.
                case showType.none:
                    break;
            }
        }
    }

    private void HideLoading()
    {
        loading.SetActive(false);
    }

    private void HideAllDetails()
    {
        tab.Hide();
        if (_spins != null)
        {
            _spins.Hide();
        }
        if (_privateChatList != null)
        {
            _privateChatList.Hide();
        }
        if (_strangers != null)
        {
            _strangers.Hide();
        }
    }

    public static IEnumerator Initialize()
    {
        // Only the first call loads the prefab; later calls end at once.
        if (s_instance == null)
        {
            s_request = GameAssets.LoadAsync<GameObject>("MyFriends/UI_MyFriends");
            yield return s_request;
            s_instance = Instantiate(s_request.asset as GameObject).GetComponent<UIMyFriends>();
        }
    }

    private void Start()
    {
        var loadingObj = Instantiate(Global.assets.loadingPrefab);
        // Passing false keeps the prefab's local layout under the loading object.
        loadingObj.transform.SetParent(loading.transform, false);
    }

    public static IEnumerator Show(showType type,bool checkData = true)
    {
        // Global.locked is true only while Initialize runs.
        Global.locked = true;
        yield return Initialize();
        Global.locked = false;
        s_instance.ShowPanel(type, checkData);
    }

    private void ShowPanel(showType type, bool checkData)
    {
        loading.SetActive(false);
        // Resetting to none makes the later Type = type run the setter even if that tab was the
        // last one shown.
        Type = showType.none;
        CoroutineProxy.Start(popUp.Show());
        var info = new BackInfo(name);
        info.close = OnBtnCloseClick;
        EventCenter.Invoke("WindowChange", info);
        // UIMyFriend passes false when it reopens the freeSpins tab after an island check, which
        // skips the spin and apply list reloads.
        if (checkData)
        {
            FriendSendEnergyMgr.Instance.LoadSpinsData(null);
            if (!FriendMgr.Instance.IsRequestApplyListBack)
            {
                FriendMgr.Instance.RequestFriendApplyData();
            }
        }
        Type = type;
    }

    /// <summary>
    /// Rebuilds the tab of this type when the window shows it.
    /// </summary>
    public static void RefreshList(showType type)
    {
        if (Active && s_instance._type == type)
        {
            s_instance.Type = showType.none;
            s_instance.Type = type;
        }
    }

    public void SpinOnHandleAll()
    {
        tab.UpdateNotice();
        // Expects the freeSpins tab to have been shown at least once, because only that case
        // creates _spins.
        _spins.RefreshPanel();
    }

    public void OnBtnCloseClick()
    {
        Hide(true);
    }

    /// <summary>
    /// Used as the island check close callback; it hides with autoDestory false.
    /// </summary>
    public void OnCheckIsland()
    {
        Hide(false);
    }

    public void Hide(bool autoDestroy)
    {
        popUp.autoDestory = autoDestroy;
        base.StartCoroutine(popUp.Hide());
        BackInfo info = new BackInfo(base.name);
        EventCenter.Invoke("CloseWindow", info);
        EventCenter.Invoke("UpdateNoticeNum", null);
        // The chat notice flag is true when a friend application is unmanaged or MyChatMgr has a
        // new chat.
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "chat", "notice", FriendMgr.Instance.HasFriendApplyNotManaged() || MyChatMgr.instance.hasNewChat));
        UIMyFriendsSpins.isActive = false;
    }

    public void OnBtnConnectFBClick()
    {
        EventCenter.Invoke("BindAccount", 1);
    }

    private void OnDestroy()
    {
        s_request.Unload();
    }

    public static void ShowAddFriendToptip(int ret)
    {
        // Codes 0, 1, -5, -6, -7, -8 and -9 each map to their own tip, int.MinValue shows nothing,
        // and any other code shows addFail. Example: -8 on Tencent formats the tip with
        // FriendMgr.MaxFriendCount.
        switch (ret)
        {
            case 0:
                TopTip.Show(Language.GetText("UI.MyFriends.addSucc"), 2f, null);
                break;
            case 1:
                TopTip.Show(Language.GetText("UI.MyFriends.addOwned"), 2f, null);
                break;
            case -5:
                TopTip.Show(Language.GetText("UI.MyFriends.addSended"), 2f, null);
                break;
            case -6:
                TopTip.Show(Language.GetText("UI.MyFriends.addCD"), 2f, null);
                break;
            case -7:
                TopTip.Show(Language.GetText("UI.MyFriends.addDailyLimit"), 2f, null);
                break;
            case -8:
                if(Global.platform == Platform.Tencent)
                {
                    TopTip.Show(string.Format(Language.GetText("UI.MyFriends.friendsCountLimit4Tencent"), FriendMgr.Instance.MaxFriendCount), 2f, null);
                }
                else
                {
                    TopTip.Show(Language.GetText("UI.MyFriends.friendsCountLimit"), 2f, null);
                }
                break;
            case -9:
                if (Global.platform == Platform.Tencent)
                {
                    TopTip.Show(string.Format(Language.GetText("UI.MyFriends.addLimit4Tencent")), 2f, null);
                }
                else
                {
                    TopTip.Show(Language.GetText("UI.MyFriends.addLimit"), 2f, null);
                }
                break;
            case int.MinValue:
                break;
            default:
                TopTip.Show(Language.GetText("UI.MyFriends.addFail"), 2f, null);
                break;
        }
    }
}
