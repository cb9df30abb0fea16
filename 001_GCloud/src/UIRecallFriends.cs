/*
 * A Unity popup that lets the player select friends and send them recall requests. It is created
 * once through Initialize or Show and kept in a static instance. Awake sets up an item pool and a
 * virtual list and starts a single fetch of friend data. When the data arrives, friends already
 * recalled today (kept in PlayerPrefs) are filtered out, every remaining friend is selected, and
 * the list is rebuilt. Recall_Btn splits the selected friends into comma-joined batches;
 * TencentRecall sends them one after another and reports each batch through friendsData.ReCall,
 * whose RecallBack removes the recalled friends and saves their uids for today. currentFriends and
 * friendsSelectedList are static, match each other by index, and are cleared on logout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIRecallFriends : MonoBehaviour
{
    private const int facebookDialogCount = 50; //facebook调用api好友个数限制

    /// <summary>
    /// The single instance created by Initialize; GetInstance returns it and OnLogout sets it back
    /// to null.
    /// </summary>
    private static UIRecallFriends _root;

    /// <summary>
    /// True while every entry in friendsSelectedList is true. It drives the select-all check mark
    /// and is sent to ReCall as 1 or 0.
    /// </summary>
    private bool selectAllOn = true;
    /// <summary>
    /// One bool per entry of currentFriends, at the same index. RequestItem reads it and RecallBack
    /// removes from both lists at the same positions, so the two must stay aligned.
    /// </summary>
    public static ArrayList friendsSelectedList;

    /// <summary>
    /// Hashtables with "uid", "siteuid" and "name" keys. It stays null until the first fetch
    /// returns, which is what isRequested reports.
    /// </summary>
    private static ArrayList currentFriends;

    public GameObject _friendRecall;
    public GameObject nofriends_text;
    public GameObject loading;
    public GameObject _friendRecallItem;
    public VirtualList virtualList;
    public Slider progressSlider;
    [SerializeField]
    private Text progressText;

    private RectTransform _wrapperRectT;
    /// <summary>
    /// Finds the wrapper child on first access and caches it after that.
    /// </summary>
    private RectTransform wrapperRectT
    {
        get
        {
            if (_wrapperRectT == null)
			    _wrapperRectT = this.transform.FindChild("Container/Wrapper").GetComponent<RectTransform>();
            return _wrapperRectT;
        }
    }

	private ObjectPool _pollItem;
	public static RecallFriendsData friendsData;
	/// <summary>
	/// True only when friend data has been loaded and its notRecallCount is greater than zero.
	/// </summary>
	public static bool canRecall
	{
		get{ return friendsData != null && friendsData.notRecallCount > 0; }
	}

	/// <summary>
	/// Makes Awake start the friend fetch only once per login; OnLogout resets it.
	/// </summary>
	private static bool isFriendsRecalled = false;

	/// <summary>
	/// Kept so that OnDestroy can unload the loaded prefab asset.
	/// </summary>
	private static GameAssetRequest request = null;
    /// <summary>
    /// Does nothing when an instance already exists; otherwise waits for the async load and then
    /// instantiates the prefab.
    /// </summary>
    public static IEnumerator Initialize()
    {
        if (_root == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Recall/UI_RecallFriends");
            yield return request;
            _root = (UnityEngine.Object.Instantiate(request.asset as GameObject) as GameObject).GetComponent<UIRecallFriends>();
			_root.name = "UI_RecallFriends";
        }
    }

    public static bool isRequested
    {
        get
        {
            return currentFriends != null;
        }
    }

    void Awake()
    {
		// An energy of 5 or less marks this opening as low-energy triggered; Show then sets
		// HasOpened.
		RecallFriendsData.isNoTiliTrigger = Global.wheelData.energy <= 5;
        // The static OnLogout and the instance OnNewDays are both removed again in OnDestroy.
        EventCenter.AddListener("Logout", UIRecallFriends.OnLogout);
        EventCenter.AddListener("NewDays", OnNewDays);

        nofriends_text.SetActive(false);
        this.SetBtnColorAndEffectActive(true);

        // _Hide returns early when the object is inactive; otherwise it closes the popup.
        _Hide();

        loading.SetActive(false);
        // The selection list is created once and reused by later instances until logout sets it to
        // null.
        if (friendsSelectedList == null)
        {
            friendsSelectedList = new ArrayList();
        }

		// Pool of 20 row objects that RequestItem takes from and ReleaseItem returns to.
		if(_pollItem == null)
			_pollItem = new ObjectPool(_friendRecallItem,20);

        // The virtual list asks RequestItem for rows that become visible and hands rows back to
        // ReleaseItem when they leave the view.
        virtualList.releaseItem = new VirtualListReleaseItem(ReleaseItem);
        virtualList.requestItem = new VirtualListRequestItem(RequestItem);
        // The fetch runs only when HardCode.Editor_RecallOnUnity returns true for the non-guest
        // flag.
        if (HardCode.Editor_RecallOnUnity(!Global.isGuest))
        {
			if(friendsData == null)
				friendsData = new RecallFriendsData();
            if (!isFriendsRecalled)
            {
                Debug.Log("[UIRecallFriends] loading friends data");
                isFriendsRecalled = true;
                loading.SetActive(true);
                friendsData.GetFriendsData(GetFriendsCallback);
            }
        }

        // The same 0.05 floor that PlayProgressAnimation sets back when nothing has been recalled.
        progressSlider.value = 0.05f;
    }

    void Start()
    {
        // worldPositionStays is false, so the spinner keeps its local layout under the loading
        // object.
        Instantiate<GameObject>(Global.assets.loadingPrefab).transform.SetParent(loading.transform,false);
    }


    void OnEnable()
    {
        // UpdateStatus does nothing until currentFriends has been fetched.
        UpdateStatus();
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("Logout",OnLogout);
        EventCenter.RemoveListener("NewDays", OnNewDays);
		RecallActivityReward.Destroy();
        request.Unload();
    }

	/// <summary>
	/// For non-guests, replaces the data object and fetches again; isFriendsRecalled is left
	/// unchanged.
	/// </summary>
	void OnNewDays(object obj)
	{
		if(!Global.isGuest)
		{
			friendsData = null;
			friendsData = new RecallFriendsData();
			friendsData.GetFriendsData(GetFriendsCallback);
		}
	}

    public void Close()
    {
        _Hide();
    }
    /// <summary>
    /// Resets all static state so the next login starts fresh. It removes its own "BindAccount"
    /// registration here; the "Logout" registration is removed in OnDestroy.
    /// </summary>
    static void OnLogout(object o)
    {
        EventCenter.RemoveListener("BindAccount", UIRecallFriends.OnLogout);
        if (_root != null) _root._Hide();
        _root = null;
        friendsSelectedList = null;
        currentFriends = null;
        friendsData = null;
        isFriendsRecalled = false;
		RecallFriendsData.isNoTiliTrigger = false;
		RecallFriendsData.HasOpened = false;
    }

    /// <summary>
    /// Raises the red point at most once per session (HasOpened) when any of the first three
    /// rewards can be claimed or no recall has been made. Indices 0 to 2 are read, so at least
    /// three rewards must be present.
    /// </summary>
    public static void OnEnergyIsLack()
    {
		if (!RecallFriendsData.HasOpened && RecallFriendsData.data != null && RecallFriendsData.data.recallRewards != null)
		{
			if (RecallFriendsData.data.recallRewards[0].canReward == 1 || RecallFriendsData.data.recallRewards[1].canReward == 1 || RecallFriendsData.data.recallRewards[2].canReward == 1 || !RecallFriendsData.data.isCall)
			{
				SetRedPoint(true);
				RecallFriendsData.HasOpened = true;
			}
		}
    }

	/// <summary>
	/// Builds the display data for a row, or returns null when the index is past the end of the
	/// list. Example: with 5 friends, index 3 gives a row named "3", and ClickOnSelect parses that
	/// name back to index 3.
	/// </summary>
	private Transform RequestItem(int index)
	{
		if(currentFriends.Count > index)
		{
			Hashtable data = new Hashtable();
			GameObject item = _pollItem.Retrive();
			data["energy"] = "+" + RecallFriendsData.data.callReward;
			// If reading the name throws InvalidOperationException, the entry is logged as JSON
			// and the row is shown without a name.
			try
			{
				data["name"] = (string)((Hashtable)currentFriends[index])["name"];
			}
			catch(InvalidOperationException e)
			{
				Debug.LogError(e.StackTrace);
				Debug.LogError("Json:" + index + JsonMapper.ToJson((JsonData)currentFriends[index]));
			}
			data["selected_display"] = (bool)friendsSelectedList[index];
			item.name = index.ToString();
			item.GetComponent<UIRecallFreindsItem>().SetData(data);
			// A row index must go through ReleaseItem before it is requested again, because
			// Dictionary.Add throws on a duplicate key.
			d_FriendItems.Add(index, item.GetComponent<UIRecallFreindsItem>());

			return item.transform;
		}
		return null;
	}

	/// <summary>
	/// Holds only the rows that are currently visible, keyed by friend index.
	/// </summary>
	private Dictionary<int,UIRecallFreindsItem> d_FriendItems = new Dictionary<int, UIRecallFreindsItem>();
	private void ReleaseItem(Transform item,int index)
	{
		_pollItem.Recycle(item.gameObject);
		d_FriendItems.Remove(index);
	}

    /// <summary>
    /// On the first call, Global.locked stays set while the prefab loads. The panel is then shown,
    /// HasOpened is set if the opening was triggered by low energy, and notice counts are asked to
    /// refresh.
    /// </summary>
    public static IEnumerator Show()
    {
		if(_root == null)
		{
			Global.locked = true;
			yield return Initialize();
			Global.locked = false;
		}
        _root._Show();
		if(RecallFriendsData.isNoTiliTrigger)
		{
			RecallFriendsData.HasOpened = true;
		}
		EventCenter.Invoke("UpdateNoticeNum",null);
    }

    /// <summary>
    /// Acts only when the popup is hidden. It starts the show animation and announces a
    /// WindowChange whose back action hides this panel.
    /// </summary>
    void _Show()
    {
        if (!popup.visible)
        {
            CoroutineProxy.Start(popup.Show());
            BackInfo info = new BackInfo(name);
            info.close = this.OnBtnBackHide; ;
            EventCenter.Invoke("WindowChange", info);
        }
    }

    void UpdateFriendsList(ArrayList ids)
    {
        friendsData.UpdateData(ids);
    }

    /// <summary>
    /// Sets a true flag for every current friend, adding entries when the list is shorter. Example:
    /// 3 flags and 5 friends means indices 0 to 2 are overwritten and two are added. Flags past
    /// currentFriends.Count are left unchanged.
    /// </summary>
    void SetAllFriendsSelectStatusIsTrue()
    {
        if (currentFriends == null || friendsSelectedList == null) return;
        for (int i = 0, max = currentFriends.Count; i < max; i++)
        {
            if (friendsSelectedList.Count < i + 1)
            {
                friendsSelectedList.Add(true);
            }
            else
            {
                friendsSelectedList[i] = true;
            }
        }
        selectAllOn = true;
        SetGouSelectAllShow(selectAllOn);
    }

    /// <summary>
    /// Filtering comes before everything else so that the status text, the selection flags and the
    /// row count all use the filtered list.
    /// </summary>
    void GetFriendsCallback(RecallData data)
    {
		// Unity's overloaded null check stops the update if the panel was destroyed before the
		// fetch returned.
		if (this.gameObject == null || loading == null) return;
        currentFriends = data.friendsList;
        //删除掉已经内部被调用过的
        RemoveFriendsWhoHasBeRecalled();
        SetCallStatus(data.isCall);
		if(RecallFriendsData.data != null)
		{
			SetGiftEffectStatus(RecallFriendsData.data.recallRewards);
		}

        SetAllFriendsSelectStatusIsTrue();

		SetRedPoint
			(
					CanDoSomething()
			);
        UpdateStatus();

        loading.SetActive(false);
    }

    /// <summary>
    /// If a recall was already made, shows the "hasRecalled" text and turns the button off.
    /// Otherwise shows "nofriends" text when the list is empty (leaving the button as it is), or
    /// hides the text and turns the button on.
    /// </summary>
    void SetCallStatus(bool isCall)
    {
        if (isCall)
        {
            nofriends_text.SetActive(true);
            nofriends_text.GetComponent<Text>().text = Language.GetText("UI.friends.recall.hasRecalled");
            SetBtnColorAndEffectActive(false);
        }
        else
        {
            if (currentFriends.Count == 0)
            {
                nofriends_text.SetActive(true);
                nofriends_text.GetComponent<Text>().text = Language.GetText("UI.friends.recall.nofriends");
            }
            else
            {
                nofriends_text.SetActive(false);
                SetBtnColorAndEffectActive(true);
            }
        }

    }//display has friends or not

	/// <summary>
	/// Returns false when no data is loaded. It also returns false when none of the first three
	/// rewards can be claimed, no recall has been made and the friend list is empty. In every other
	/// case it returns true, including when recallRewards is null.
	/// </summary>
	bool CanDoSomething()
	{
		if (RecallFriendsData.data == null)
		{
			return false;
		}

		if (RecallFriendsData.data.recallRewards != null )
		{
			if(RecallFriendsData.data.recallRewards[0].canReward != 1 && RecallFriendsData.data.recallRewards[1].canReward != 1
			   	&& RecallFriendsData.data.recallRewards[2].canReward != 1 && !RecallFriendsData.data.isCall && RecallFriendsData.data.friendsList.Count == 0)
			{
				return false;
			}
		}
		return true;
	}



    /// <summary>
    /// Drops each friend whose uid appears in today's stored uid string. The i-- keeps the loop on
    /// the item that moved into slot i after RemoveAt. The selection list is not changed here;
    /// SetAllFriendsSelectStatusIsTrue runs afterward.
    /// </summary>
    private void RemoveFriendsWhoHasBeRecalled()
    {
        string str_uids = GetRecallIds();
        for (int i = 0; i < currentFriends.Count; i++)
        {
            string uid = (string)((Hashtable)currentFriends[i])["uid"];
            if (str_uids.Contains(uid))
            {
                currentFriends.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Walks the selected friends and builds two parallel comma-joined strings, one of uids and one
    /// of siteuids, closing a batch every 50 entries. Example: 120 selected gives batches of 50, 50
    /// and 20, added to both queues in the same order.
    /// </summary>
    public void Recall_Btn()
    {
        string uids = string.Empty;
        Queue<string> queue_uids = new Queue<string>();
        string sinle_ui = string.Empty;
        string fuids = string.Empty;
        Queue<string> queue_fuids = new Queue<string>();
        string fsingle_ui = string.Empty;
        int number = 0;
        if (currentFriends == null)
        {
            Debug.Log("好友数据还没返回");
            return;
        }
        // The loop bound is the smaller of the two list lengths, so a longer list's extra entries
        // are ignored.
        for (int i = 0, max = Mathf.Min(friendsSelectedList.Count, currentFriends.Count); i < max; i++)
        {
            if ((bool)friendsSelectedList[i])
            {
                number++;
                sinle_ui = (string)((Hashtable)currentFriends[i])["uid"];
                if (uids.Length == 0)
                {
                    uids += sinle_ui;
                }
                else
                {
                    uids += "," + sinle_ui;
                }
                fsingle_ui = (string)((Hashtable)currentFriends[i])["siteuid"];
                if (fuids.Length == 0)
                {
                    fuids += fsingle_ui;
                }
                else
                {
                    fuids += "," + fsingle_ui;
                }
                if (number >= 50)
                {
                    queue_uids.Enqueue(uids);
                    uids = string.Empty;
                    queue_fuids.Enqueue(fuids);
                    fuids = string.Empty;
                    number = 0;
                }
            }
        }

        // Adds the last, partly filled batch.
        if (uids.Length > 0)
        {
            queue_uids.Enqueue(uids);
            queue_fuids.Enqueue(fuids);
        }

        // Only the Tencent path is started here; FacebookRecall and EditorRecall take the same
        // pair of queues.
        if (queue_uids.Count > 0)
        {
            TencentRecall(queue_uids, queue_fuids);
        }

    }


    /// <summary>
    /// Shows recalledCount out of a fixed total of 10 after the given delay. Example: 4 gives a
    /// text of "4/10" and a 0.5 second tween to 0.4; 0 sets the slider to 0.05.
    /// </summary>
    private IEnumerator PlayProgressAnimation(GameObject container,float delay = 0)
    {
        int recalledCount = friendsData.recalledCount;
        int totalCount = 10;

        if(delay > 0)
            yield return new WaitForSeconds(delay);

        // The float cast makes 4/10 give 0.4 rather than integer 0.
        float value = (float)recalledCount/totalCount;
        progressText.text = string.Format(Language.GetText("UI.friends.progressText"),recalledCount+"/"+totalCount);
        if (value > 0)
        {
            HOTween.To(this.progressSlider,0.5f,new TweenParms().Prop("value",value));
        }
        else
        {
            this.progressSlider.value = 0.05f;
        }
    }

    private void SetBtnColorAndEffectActive(bool active)
    {
        Utils.SetImageGreyStatus(btnRecall.GetComponent<Image>(), active);
    }

    /// <summary>
    /// Hides the gift boxes while the detail panel is open and passes OpenOrCloseGiftEffect to
    /// UIRecallDetail.Show.
    /// </summary>
    public void Tips()
    {
        OpenOrCloseGiftEffect(false);
        CoroutineProxy.Start(UIRecallDetail.Show(OpenOrCloseGiftEffect));
    }

    /// <summary>
    /// Routes clicks by "type" and "targetName"; a non-empty "param" replaces targetName.
    /// "SelectAll" flips every flag, and "friendsItem" flips one row and then works out selectAllOn
    /// again.
    /// </summary>
    public void ClickOnSelect(Hashtable ht)
    {
        if (ht.ContainsKey("type") && ht.ContainsKey("targetName"))
        {
            string type = (string)ht["type"];
            string targetName = (string)ht["targetName"];
            if (ht.ContainsKey("param") && ((string)ht["param"]).Length > 0)
            {
                targetName = (string)ht["param"];
            }
            switch (type)
            {
                case "friendsUI_recall":
                    switch (targetName)
                    {
                        case "SelectAll":
                            {
                                selectAllOn = !selectAllOn;
                                // Only visible rows are updated here. Other rows take their state
                                // from friendsSelectedList when RequestItem builds them.
                                foreach (KeyValuePair<int, UIRecallFreindsItem> item in this.d_FriendItems)
                                {
                                    item.Value.SetGouShow(selectAllOn);
                                }
                                SetGouSelectAllShow(selectAllOn);

                                for (int i = 0, max = friendsSelectedList.Count; i < max; i++)
                                {
                                    friendsSelectedList[i] = selectAllOn;
                                }
                                break;
                            }
                        case "friendsItem":
                            {
                                UIRecallFreindsItem item = (UIRecallFreindsItem)ht["target"];
                                bool show = !item.GouIsShow();
                                // The row's name holds its friend index, set in RequestItem.
                                friendsSelectedList[System.Convert.ToInt32(item.name)] = show;
                                if (!show)
                                {
                                    selectAllOn = false;
                                }
                                else
                                {
                                    // Select-all turns on only if every flag is now true.
                                    bool is_select = true;
                                    for (int i = 0, max = friendsSelectedList.Count; i < max; i++)
                                    {
                                        if (!(bool)friendsSelectedList[i])
                                        {
                                            is_select = false;
                                            break;
                                        }
                                    }
                                    selectAllOn = is_select;
                                }
                                item.SetGouShow(show);
                                SetGouSelectAllShow(selectAllOn);
                                break;
                            }
                        default:
                            break;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Builds the same table shape that row clicks send, so both go through ClickOnSelect.
    /// </summary>
    public void BtnOnSelectAll()
    {
        Hashtable param = new Hashtable();
        param["type"] = "friendsUI_recall";
        param["targetName"] = "SelectAll";
        param["target"] = null;
        param["param"] = string.Empty;
        ClickOnSelect(param);
    }

    public RecallGiftBox[] giftBoxs;

    /// <summary>
    /// 礼物盒点击,与服务器进行交互
    /// </summary>
    /// <param name="num">点击礼物盒的索引,从 1 开始</param>
    public void GiftBoxClick(int num)
    {
        // num counts from 1, and boxes 1 to 3 map to rewards 0 to 2.
        if (num <= 0 || num > 3)
        {
            Debug.LogWarning(string.Format("[UIRecallFriends] GiftBoxClick: num is not legitimate! call jdoe please! num = {0}", num));
            return;
        }
        if (RecallFriendsData.data == null || RecallFriendsData.data.recallRewards == null)
        {
            return;
        }
        if (RecallFriendsData.data.recallRewards[num - 1].canReward == 1) // 表示可以领取,直接发送领取请求
        {
            // Global.locked stays set until ReCallReward calls Requested.
            this.Requesting();
            CoroutineProxy.Start(friendsData.ReCallReward(num - 1, this.SetGiftEffectStatus, this.Requested));
        }
        else //还不能领取,弹出详情面板
        {
            // The reward detail is placed under the box's parent; GiftBoxLoose hides it again.
            CoroutineProxy.Start(RecallActivityReward.Show(giftBoxs[num - 1].transform.parent, RecallFriendsData.data.recallRewards[num - 1]));
            Animator gift = giftBoxs[num - 1].GetComponent<Animator>();
            if (gift.enabled) 
            {
                gift.enabled = false; //禁用 Animator 就是为了停止晃动的动画,详见 GiftBoxLoose()
            }
        }
    }
    /// <summary>
    /// Hides the reward detail and turns every box's Animator back on.
    /// </summary>
    public void GiftBoxLoose()
    {
        RecallActivityReward.Hide();
        Animator gift = null;
        for (int i = giftBoxs.Length - 1; i >= 0; i--)
        {
            gift = giftBoxs[i].GetComponent<Animator>();
            if (!gift.enabled)
            {
                gift.enabled = true; //启用,让礼盒重新开始晃动 详见 GiftBoxClick()
            }
        }
    }
    /// <summary>
    /// 设置特效
    /// </summary>
    /// <param name="index">在 giftBoxs 中的索引</param>
    /// <param name="status">0 按钮不能点击,1 按钮可以点击,2按钮已打开</param>
    void SetGiftEffectStatus(int index, int status = 0)
    {
        // Only the three gift boxes, indices 0 to 2, are accepted.
        if (index < 0 || index >= 3)
        {
            Debug.LogWarning("[UIRecallFriends] SetGiftEffectStatus: param index is illegal !");
            return;
        }
        // When a box's first child is active and the status is 2, the panel hides before the box
        // is set to Got. Status 1 gives CanGet, and 0 or any unknown value gives CannotGet.
        if (giftBoxs[index].transform.GetChild(0).gameObject.activeInHierarchy
            && status == 2)// 点击后设置为已打开已领取 
        {
            this._Hide();
        }
        switch (status)
        {
            case 0:
                giftBoxs[index].Status = RecallGiftBoxStatus.CannotGet;
                break;
            case 1:
                giftBoxs[index].Status = RecallGiftBoxStatus.CanGet;
                break;
            case 2:
                giftBoxs[index].Status = RecallGiftBoxStatus.Got;
                break;
            default:
                giftBoxs[index].Status = RecallGiftBoxStatus.CannotGet;
                break;
        }
        
    }
    /// <summary>
    /// Applies each reward's canReward value to the box at the same index. Indices above 2 are
    /// rejected with a warning by the other overload.
    /// </summary>
    void SetGiftEffectStatus(RecallReward[] rewards)
    {
        if (rewards == null)
        {
            Debug.LogWarning("[UIRecallFriends] SetGiftEffectStatus: param rewards is null !");
            return;
        }
        if (rewards.Length <= 0)
        {
            Debug.LogWarning("[UIRecallFriends] SetGiftEffectStatus: param rewards's lenth less or equal zero !");
            return;
        }
        for (int i = 0; i < rewards.Length; i++)
        {
            SetGiftEffectStatus(i, rewards[i].canReward);
        }
    }

    /// <summary>
    /// 是否打开
    /// </summary>
    /// <param name="open"></param>
    void OpenOrCloseGiftEffect(bool open = true)
    {
        // Shows or hides every gift box in the array.
        for (int i = 0; i < giftBoxs.Length; i++)
        {
            giftBoxs[i].gameObject.SetActive(open);
        }
    }

    /// <summary>
    /// Requesting and Requested together hold the global input lock around a reward request.
    /// </summary>
    void Requesting()
    {
        Global.locked = true;
    }

    void Requested()
    {
        Global.locked = false;
    }

    /// <summary>
    /// Takes one batch from each queue; both must have been filled together so that the batches
    /// match. The siteuids go to the Tencent recall. The callback reports a share with type 11,
    /// sends the uids to friendsData.ReCall and then moves on to the next batch, so only one batch
    /// is in flight at a time.
    /// </summary>
    void TencentRecall(Queue<string> to_uid, Queue<string> to_fuid)
    {
        string[] strArray_uid = to_uid.Dequeue().Split(',');
        string[] strArray_fuid = to_fuid.Dequeue().Split(',');
        Global.loadingActive = true;
        FriendsController.GetInstance().TencentFriend.RecallFriend(new List<string>(strArray_fuid),
         delegate(FriendShareResult result)         
         {
			WWWForm form = new WWWForm();
			form.AddField("type",11);
			HTTP.Submit("report/share",form);
             Global.loadingActive = false;
             // Rebuilds the batch string and counts its entries. Split always returns at least one
             // element, so "a,b" gives a count of 2 and the count is never 0.
             int number = 0;
             string uids = string.Empty;
             ArrayList _friends = new ArrayList();
             for (int i = 0; i < strArray_uid.Length; i++)
             {
                 if (uids.Length == 0)
                 {
                     uids = strArray_uid[i];
                 }
                 else
                 {
                     uids += "," + strArray_uid[i];
                 }
                 number++;
             }
             if (number > 0)
             {
                 for (int i = 0, max = strArray_uid.Length; i < max; i++)
                 {
                     _friends.Add(strArray_uid[i]);
                 }
                 CoroutineProxy.Start(friendsData.ReCall(uids, selectAllOn ? 1 : 0, RecallBack));
                 UpdateFriendsList(_friends);
                 UpdateStatus();
             }
             // totalRecallNum adds up over all batches and is set back to 0 after one last
             // UpdateStatus when the queue is empty.
             totalRecallNum += number;
             if (to_uid.Count > 0)
             {
                 TencentRecall(to_uid, to_fuid);
             }
             else
             {
                 if (totalRecallNum > 0)
                 {
                     UpdateStatus();
                     totalRecallNum = 0;
                 }
                 return;
             }
         });
    }

    /// <summary>
    /// Works the same way as TencentRecall through a Facebook app request. It goes on only when the
    /// result parses as JSON and resultTo is not null; otherwise it stops, and any remaining
    /// batches stay in the queues.
    /// </summary>
    void FacebookRecall(Queue<string> to_uid, Queue<string> to_fuid)
    {
        string[] strArray_uid = to_uid.Dequeue().Split(',');
        string[] strArray_fuid = to_fuid.Dequeue().Split(',');
        Global.loadingActive = true;
        FacebookDelegate.AppRequest(FBRequestType.Recall, strArray_fuid, delegate(string result, IEnumerable<string> resultTo, string requestID)
        {
            Global.loadingActive = true;
            JsonData data = null;
            int number = 0;
            if (!string.IsNullOrEmpty(result))
            {
                try
                {
                    data = JsonMapper.ToObject(result);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.StackTrace);
                    Debug.LogError("Facebook recall result error:" + result);
                }
            }
            if (data != null && resultTo != null)
            {
                string uids = string.Empty;
                ArrayList _friends = new ArrayList();
                for (int i = 0; i < strArray_uid.Length; i++)
                {
                    if (uids.Length == 0)
                    {
                        uids = strArray_uid[i];
                    }
                    else
                    {
                        uids += "," + strArray_uid[i];
                    }
                    number++;
                }
                if (number > 0)
                {
                    for (int i = 0, max = strArray_uid.Length; i < max; i++)
                    {
                        _friends.Add(strArray_uid[i]);
                    }
                    CoroutineProxy.Start(friendsData.ReCall(uids, selectAllOn ? 1 : 0, RecallBack));
                    UpdateFriendsList(_friends);
                    UpdateStatus();
                }
                totalRecallNum += number;
                if (to_uid.Count > 0)
                {
                    FacebookRecall(to_uid, to_fuid);
                }
                else
                {
                    if (totalRecallNum > 0)
                    {
                        UpdateStatus();
                        totalRecallNum = 0;
                    }
                    return;
                }
            }
            else
            {
                if (totalRecallNum > 0)
                {
                    UpdateStatus();
                    totalRecallNum = 0;
                }
                return;
            }
        });

    }

    /// <summary>
    /// ReCall calls this with the select-all flag and the sent uid string. Each matched friend is
    /// removed from both lists at the same index to keep them aligned. The uids are then saved for
    /// today, and the panel is shown again if not all friends were selected, or hidden if they
    /// were.
    /// </summary>
    void RecallBack(bool isSelectedOn, string str_uids)
    {
        //刷新
        for (int i = 0; i < currentFriends.Count; i++)
        {
            string uid = (string)((Hashtable)currentFriends[i])["uid"];
            if (str_uids.Contains(uid))
            {
                currentFriends.RemoveAt(i);
                friendsSelectedList.RemoveAt(i);
                i--;
            }
        }
        if (currentFriends.Count == 0)
        {
            nofriends_text.SetActive(true);
            nofriends_text.GetComponent<Text>().text = Language.GetText("UI.friends.recall.hasRecalled");
            SetBtnColorAndEffectActive(false); //做成禁用按钮
        }
        else
        {
            nofriends_text.SetActive(false);
            SetBtnColorAndEffectActive(true); //做成启用效果
        }
        string[] arr_uids = GetStringArray(str_uids);
        ArrayList arr_uids_list = new ArrayList();
        for (int i = 0, max = arr_uids.Length; i < max; i++)
        {
            arr_uids_list.Add(arr_uids[i]);
        }
        UpdateFriendsList(arr_uids_list);
        UpdateStatus();
        SetRecallIds(str_uids);

        if (!isSelectedOn)//是否全选
        {
            _Show();
        }
        else
        {
            _Hide();
        }
    } //回调函数

    /// <summary>
    /// Takes only the first batch, joins it again into the same string and passes it straight to
    /// ReCall without any platform dialog.
    /// </summary>
    void EditorRecall(Queue<string> to_uid, Queue<string> to_fuid)
    {
        string[] strArray_uid = to_uid.Dequeue().Split(',');
        string[] array = strArray_uid;
        string uids = string.Empty;
        for (int i = 0, max = array.Length; i < max; i++)
        {
            if (i == 0)
                uids = array[i];
            else
                uids += "," + array[i];
        }
        CoroutineProxy.Start(friendsData.ReCall( uids, selectAllOn ? 1 : 0, RecallBack));
    } //编辑器模式下的回调

    /// <summary>
    /// Keeps a per-user marker of uid plus date next to the uid list. On the same day, new uids not
    /// already in the list are appended: stored "u1,u2" plus "u2,u3" gives "u1,u2,u3". On a new day
    /// the list is replaced. An empty input is logged and ignored.
    /// </summary>
    void SetRecallIds(string str_uids)
    {
        if (str_uids.Length == 0)
        {
            Debug.LogWarning("[UIRecallFriends] +Save: str_uids is null");
            return;
        }

        string nowDate = Utils.GetDate();
        string Date = PlayerPrefs.GetString(Global.userData.uid + "RecallFriendsDate");

        if (Date.Contains(Global.userData.uid + nowDate))
        {
            string allUIDs = PlayerPrefs.GetString(Global.userData.uid + "RecallFriendsUIDs");
            string[] strArray_uid = GetStringArray(str_uids);
            for (int i = 0; i < strArray_uid.Length; i++)
            {
                if (!allUIDs.Contains(strArray_uid[i]))
                {
                    allUIDs += ",";
                    allUIDs += strArray_uid[i];
                }
            }
            PlayerPrefs.SetString(Global.userData.uid + "RecallFriendsUIDs", allUIDs);
        }
        else
        {
            PlayerPrefs.SetString(Global.userData.uid + "RecallFriendsDate",  Global.userData.uid + nowDate);
            PlayerPrefs.SetString(Global.userData.uid + "RecallFriendsUIDs", str_uids);
        }
    }

    /// <summary>
    /// Joins the array with GetString and then stores it the same way as the string overload.
    /// </summary>
    void SetRecallIds(string[] uids)
    {
        this.SetRecallIds(GetString(uids));
    }

    /// <summary>
    /// 获得今天获取过的Id
    /// </summary>
    /// <returns></returns>
    string GetRecallIds()
    {
        // Returns the stored uids only when the marker matches today, so recalls from earlier days
        // do not filter the list.
        if (PlayerPrefs.GetString(Global.userData.uid + "RecallFriendsDate").Contains(Global.userData.uid + Utils.GetDate()))
        {
            return PlayerPrefs.GetString(Global.userData.uid + "RecallFriendsUIDs");
        }
        return string.Empty;
    }

    /// <summary>
    /// An empty input gives an array with one empty string.
    /// </summary>
    string[] GetStringArray(string str_uids)
    {
        return str_uids.Split(',');
    }
    /// <summary>
    /// Joins in reverse order: ["a","b","c"] gives "c,b,a". Callers only check whether a uid is in
    /// the string, so the order does not matter to them.
    /// </summary>
    string GetString(string[] str_uids)
    {
        string all_uids = string.Empty;
        for (int i = str_uids.Length - 1; i >= 0; i--)
        {
            all_uids += str_uids[i];
            //去除最后一个逗号
            if (i != 0)
                all_uids += ",";
        }
        return all_uids;
    }

	/// <summary>
	/// Sends the "callBack" activity's notice and done flags to listeners of ActivitiesUpdate.
	/// </summary>
	public static void SetRedPoint(bool redNotice,bool done = false)
	{
		EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "callBack", "notice", redNotice, "done", done));
	}

	public static UIRecallFriends GetInstance()
	{
		return _root;
	}


	[SerializeField] private Image btnRecall;
	[SerializeField] private Popup popup;
	[SerializeField] private Image m_GouOnSelectAll;

	private void SetGouSelectAllShow(bool show)
	{
		m_GouOnSelectAll.enabled = show;
	}

	private void OnBtnBackHide()
	{
		this._Hide();
	}

	/// <summary>
	/// The activeSelf guard is needed because StartCoroutine cannot run on an inactive object.
	/// </summary>
	public void _Hide()
	{
		if (!gameObject.activeSelf) return;
		BackInfo info = new BackInfo(name);
		EventCenter.Invoke("CloseWindow", info);
		StartCoroutine(popup.Hide());
	}

	/// <summary>
	/// Runs only while active and once data has loaded. It clears the list, selects every friend
	/// again, rebuilds with the current count and starts the progress animation after 0.3 seconds.
	/// </summary>
	void UpdateStatus()
	{
		if (gameObject.activeSelf && currentFriends != null)
		{
			virtualList.ClearList();
			SetAllFriendsSelectStatusIsTrue();
			virtualList.Rebuild(currentFriends.Count);
			StartCoroutine(PlayProgressAnimation(_friendRecall, 0.3f));
		}
	}

	/// <summary>
	/// Running count of friends recalled across the batches of one recall; it goes back to 0 after
	/// the last batch.
	/// </summary>
	private int totalRecallNum = 0;
}
