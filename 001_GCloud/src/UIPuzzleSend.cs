/*
 * Shows a popup list of friends who can be sent a puzzle piece, with a search box that filters the
 * list by name. The panel and its row prefab are loaded on the first Show, and one instance is
 * kept in mInstance until it is destroyed. A VirtualList asks RequestItem for rows by index and
 * returns them through ReleaseItem, with rows drawn from a pool. RequestItem reads the filtered
 * list when it has entries and the full friend list otherwise. The full list is reloaded only
 * while needUpdateList is set, which the refresh-friend-list event does.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIPuzzleSend : MonoBehaviour
{
    public static UIPuzzleSend mInstance;
    public Popup popUp;

    public VirtualList list;
    private static GameObject item;
    private ObjectPool objPool;

    public GameObject connectFb, sendList, nofriend;
    public Button fbButton, weixinButton,qqButton;
    public Text title;
    public Image searchImg;
    [SerializeField] InputField searchInput;
    [SerializeField] Button cleanSearchBtn;
    private bool needUpdateList = true;
    List<FriendData> friendList = new List<FriendData>();
    List<FriendData> siftFriends = new List<FriendData>();
    static List<GameAssetRequest> request = new List<GameAssetRequest>();
    /// <summary>
    /// The row prefab must load before the panel is instantiated, because instantiating runs Awake,
    /// which builds the row pool from item. Requests stay in a static list so OnDestroy can unload
    /// them.
    /// </summary>
    public static IEnumerator Initialize()
    {
        request.Add(GameAssets.LoadAsync<GameObject>("Puzzle/UI_PuzzleSendItem"));
        yield return request[0];
        item = request[0].asset as GameObject;
        request.Add(GameAssets.LoadAsync<GameObject>("Puzzle/UI_PuzzleSendList"));
        yield return request[1];
        mInstance = Instantiate<GameObject>(request[1].asset as GameObject).GetComponent<UIPuzzleSend>();
    }

    public static void Show()
    {
        CoroutineProxy.Start(_Show());
    }

    /// <summary>
    /// Initialize runs whenever no instance exists, including after OnDestroy has cleared
    /// mInstance.
    /// </summary>
    static IEnumerator _Show()
    {
        if (!mInstance)
        {
            yield return Initialize();
        }

        mInstance.ShowPanel();
        yield break;
    }


    void Awake()
    {
        EventCenter.AddListener("Logout", OnLogout);
        EventCenter.AddListener("OnRefreshFriendList",OnFriendListChange);
        objPool = new ObjectPool(item, 20, false);
        list.requestItem = RequestItem;
        list.releaseItem = ReleaseItem;
        
        // Facebook binding is hidden on Tencent, and the WeChat and QQ buttons show only for the
        // matching login type.
        fbButton.gameObject.SetActive(Global.platform != Platform.Tencent);
        weixinButton.gameObject.SetActive(Global.loginType==(int)LoginType.WX);
        qqButton.gameObject.SetActive(Global.loginType == (int)LoginType.QQ);
    }
    private void OnEnable()
    {
        ResetCleanSearchBtnStatus();
        cleanSearchBtn.onClick.AddListener(OnBtnSearchCleanClick);
    }

    private void OnDisable()
    {
        cleanSearchBtn.onClick.RemoveListener(OnBtnSearchCleanClick);
    }

    private void ResetCleanSearchBtnStatus()
    {
        cleanSearchBtn.gameObject.SetActive(false);
        searchInput.text = string.Empty;
    }

    Transform RequestItem(int index)
    {
        UIPuzzleSendItem de = objPool.Retrive().GetComponent<UIPuzzleSendItem>();
        List<FriendData> friends;
        if(siftFriends.Count>0)
        {
            friends = siftFriends;
        }
        else
        {
            friends = friendList;
        }

        // Row fields are filled only for indices inside the chosen list.
        if (index + 1 <= friends.Count)
        {
            de.id = friends[index].uid.ToString();
            de.headUrl = friends[index].headUrl;
            var nickInfo = new NickAndIconsUtil.NickInfo(friends[index].name, 0);
            nickInfo.SetVipStatus(friends[index].isVip, true, false);
            nickInfo.SetSex(friends[index].sex);
            de.nick.Init(nickInfo);
            de.office = (int)friends[index].friendType;
            de.friendType = friends[index].friendType;
            de.SetUnion(friends[index].familyName, friends[index].familyIcon);
            
        }
        if(Global.platform == Platform.Tencent && !string.IsNullOrEmpty(friends[index].platformId))
        {
            de.siteuid = friends[index].platformId;
        }
        return de.transform;

    }
    void ReleaseItem(Transform item, int index)
    {
        objPool.Recycle(item.gameObject);
    }


    void ShowPanel()
    {
   
        // Registers the panel with the window system, passing Hide as its close action.
        BackInfo info = new BackInfo(mInstance.name);
        info.close = Hide;
        EventCenter.Invoke("WindowChange", info);

        if (friendList.Count == 0)
        {
            list.gameObject.SetActive(false);
        }

        CoroutineProxy.Start(popUp.Show());
        // needUpdateList starts true, so the first show loads the list; later shows reuse it until
        // OnFriendListChange sets the flag again.
        if (needUpdateList)
        {
            needUpdateList = false;
            friendList = FriendMgr.Instance.GetFriendListByType(FriendType.FBandTencent);
            if (friendList.Count <= 0)
            {
                ShowList(false);
            }
            else
            {
                ShowList(true);
                list.Rebuild(friendList.Count);
            }
        }
    }


    void ShowList(bool haveFriend)
    {
        connectFb.SetActive(!haveFriend);
        sendList.SetActive(haveFriend);
        nofriend.SetActive(!haveFriend);
        list.gameObject.SetActive(haveFriend);
        title.text = haveFriend ? Language.GetText("UI.Puzzle.FriendList") : Language.GetText("UI.Puzzle.ConnectFb.title");
    }

	
    public void Hide()
    {
        // Tells the window system the panel closed, then plays the popup's hide animation.
        BackInfo info = new BackInfo(mInstance.name);
        EventCenter.Invoke("CloseWindow", info);
		CoroutineProxy.Start(_Hide());
    }
	
	IEnumerator _Hide()
	{
		yield return popUp.Hide();
	}
	
    public void ConnectFB()
    {
        EventCenter.Invoke("BindAccount", (int)LoginType.Facebook);
    }

    public void InviteTencent()
    {
        FriendsController.GetInstance().InviteFriend();
    }

    void OnLogout(object obj)
    {
        friendList.Clear();
    }

    public void OnBtnSearchCleanClick()
    {
        if (searchInput.isFocused)
        {
            searchInput.DeactivateInputField();
        }
        // With an empty box there is no filter to clear.
        if (string.IsNullOrEmpty(searchInput.text))
        {
            return;
        }
        siftFriends.Clear();
        list.Rebuild(friendList.Count);
        list.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        searchInput.text = string.Empty;
    }

    public void OnSearchTextChange(string str)
    {
        if (string.IsNullOrEmpty(searchInput.text))
        {
            siftFriends.Clear();
            this.list.Rebuild(friendList.Count);
            list.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
            cleanSearchBtn.gameObject.SetActive(false);
            searchImg.enabled = true;
        }
        else
        {
            searchImg.enabled = false;
            cleanSearchBtn.gameObject.SetActive(true);
            List<FriendData> temp = new List<FriendData>();

            string sInput = searchInput.text.ToLower();
            foreach (var friend in friendList)
            {
                if (friend.name.ToLower().Contains(sInput))
                {
                    temp.Add(friend);
                }
            }
            // If a filter is active and the new match count is unchanged, the list is left as it
            // is, e.g. "an" matching 3 friends and then "ann" matching the same 3 skips the sort
            // and rebuild.
            if (siftFriends.Count > 0 && (siftFriends.Count == temp.Count))
            {
                return;
            }
            // Matches are ordered by SortNick with the search text; if nothing matches,
            // siftFriends becomes empty and the list is rebuilt with zero rows.
            temp.Sort(new SortNick(sInput).Sort);
            siftFriends = temp;
            this.list.Rebuild(siftFriends.Count);
            list.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        }
    }

    void OnFriendListChange(object obj=null)
    {
        needUpdateList = true;
    }



    /// <summary>
    /// Clearing mInstance and unloading the static requests means the next Show loads both prefabs
    /// again.
    /// </summary>
    void OnDestroy()
    {
        EventCenter.RemoveListener("Logout", OnLogout);
        EventCenter.RemoveListener("OnRefreshFriendList",OnFriendListChange);

        objPool.Destroy();
        objPool = null;
        mInstance = null;
        foreach (var i in request)
        {
            i.Unload();
        }
        request.Clear();
    }

}
