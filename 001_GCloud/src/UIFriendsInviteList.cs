using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;

/// <summary>
/// Friends UI.
/// </summary>
public class UIFriendsInviteList : MonoBehaviour
{
    /// <summary>
    /// Largest number of ids sent in one invite call. Invite() splits the selection into
    /// comma-joined batches of at most this size.
    /// </summary>
    private const int facebookDialogCount = 50;

	private static GameAssetRequest requestMain;
    private static UIFriendsInviteList mInstance;

	private static UnityAction _onClose;

    /// <summary>
    /// Static, so the selection outlives this instance. Entry i is a boxed bool for
    /// notInvitedList[i], and every reader casts it back with (bool).
    /// </summary>
    private static ArrayList friendsSelectedList;
	private bool selectAllOn = true;

	#region UI
	public Text tittleText;

	public GameObject _friendInvite;

	public RectTransform _headRect;

	public GameObject _loading;

	public GameObject _friendInviteItem;

	public CanvasGroup _canvasGroup;

	public RectTransform _container;

	public VirtualList virtualList;
	private ObjectPool _pollItem;
	#endregion


	private Popup popup;

	
 	private RectTransform _wrapperRectT;
	private RectTransform wrapperRectT
	{
		get
		{
			if (_wrapperRectT == null)
			{
				_wrapperRectT = transform.FindChild("Container/Wrapper").GetComponent<RectTransform>();
			}
			return _wrapperRectT;
		}
	}

	public static bool active
	{
		get { return mInstance != null && mInstance.gameObject.activeInHierarchy; }
	}

	void OnLogout(object o)
	{
		EventCenter.RemoveListener("BindAccount", OnLogout);
		UIFriendsInviteList.friendsSelectedList = null;
	}

	private void Awake()
	{
		EventCenter.AddListener("Logout", OnLogout);
		EventCenter.AddListener("NewDays", OnNewDays);
		_loading.SetActive(false);
        if (friendsSelectedList == null)
        {
            friendsSelectedList = new ArrayList();
        }

		if (_pollItem == null)
		{
			_pollItem = new ObjectPool(_friendInviteItem, 20, false);
		}
		popup = base.gameObject.GetComponent<Popup>();
		virtualList.releaseItem = ReleaseItem;
		virtualList.requestItem = RequestItem;
	}

	void OnCloseFriendUIClick(object obj)
	{
		Close();
	}

    private int totalInviteNum;
	void Start () 
	{
		if (Global.isGuest) {
			_loading.SetActive (false);
		} else {
			_loading.SetActive(true);
			FriendsController.GetInstance().GetFriendsData(GetFBFriendsCallback);
		}
		GameObject loadingAsset = Instantiate(Global.assets.loadingPrefab) as GameObject;
		loadingAsset.transform.SetParent(_loading.transform, false);
	}

	private Transform RequestItem(int index)
	{
		if (FriendsController.GetInstance().FriendsData.notInvitedList.Count > index)
		{
			Hashtable ht = new Hashtable();
			GameObject itemGO = _pollItem.Retrive();
			ht["energy"] = "+20";
            try
            {
				ht["name"] = (string)((JsonData)FriendsController.GetInstance().FriendsData.notInvitedList[index])["name"];
            }
            catch (InvalidOperationException e)
            {
				Debug.LogError(e.StackTrace);
				Debug.LogError("Json:" + index + JsonMapper.ToJson((JsonData)FriendsController.GetInstance().FriendsData.notInvitedList[index]));
            }
            // Needs ResetSelectStatus to have run first, so the list is long enough for this
            // index.
            ht["selected_display"] = (bool)friendsSelectedList[index];

			// The index is stored in the item name. clickDelegate parses it back with
			// Convert.ToInt32 to find the selection entry, so the name must stay numeric.
			itemGO.name = index.ToString();
			itemGO.BroadcastMessage("updateData", ht);

			return itemGO.transform;
		}

		return null;
	}

	private void ReleaseItem(Transform item, int index)
	{
		_pollItem.Recycle(item.gameObject);
	}

	public static IEnumerator ShowCoroutine(UnityAction onClose = null, bool inviteImmediate=false)
    {
		// Global.locked is held only while the prefab loads for the first time.
		if (mInstance == null)
		{
			Global.locked = true;
			yield return Initialize();
			Global.locked = false;
		}
		mInstance.ShowInternal(onClose, inviteImmediate);
	}

	private void ShowInternal(UnityAction onClose = null, bool inviteImmediate=false)
	{
        _onClose = onClose;

		CoroutineProxy.Start(ShowFriendsList());
		CoroutineProxy.Start(popup.Show());

		// Saves today's date under a key built from the user id.
		UserPrefs.SetInt (string.Format ("InviteData{0}", Global.userData.uid), Convert.ToInt32 (Utils.GetDate ()));

		BackInfo backInfo = new BackInfo(name);
		backInfo.close = OnBtnBackHide;
		EventCenter.Invoke("WindowChange", backInfo);

		EventCenter.Invoke("UpdateNoticeNum", null);
	}

    /// <summary>
    /// 弹出好友界面，由外部进行调用  
    /// </summary>
    public static void Show(UnityAction onClose = null, bool inviteImmediate=false)
    {
        CoroutineProxy.Start(ShowCoroutine(onClose, inviteImmediate));
    }

	public void Close()
	{
		CoroutineProxy.Start(HideInternal());
	}

	/// <summary>
	/// 初始化模块，加载用到的预设等资源
	/// </summary>
	public static IEnumerator Initialize()
	{
        if(mInstance == null)
        {
            requestMain = GameAssets.LoadAsync<GameObject>("InviteFriend/UI_Friends_InviteList");
            yield return requestMain;
            GameObject g = Instantiate(requestMain.asset as GameObject) as GameObject;
            g.name = "UI_Friends_InviteList";
            mInstance = g.GetComponent<UIFriendsInviteList>();
        }  
	}

	private void OnDestroy()
	{
		EventCenter.RemoveListener("Logout", OnLogout);
		EventCenter.RemoveListener ("NewDays", OnNewDays);
		// requestMain is static, so this unloads the asset request shared by the single instance.
		requestMain.Unload();
	}

	private void OnBtnBackHide()
	{
		if (mInstance != null)
		{
			CoroutineProxy.Start(HideInternal());
		}
	}

	public IEnumerator HideInternal()
	{
		if (popup != null && popup.visible)
		{
			BackInfo back = new BackInfo(base.name);

			EventCenter.Invoke("CloseWindow", back);

			// wait for popup animation finished
			yield return popup.Hide();
		}

		if (_onClose != null)
		{
			_onClose();
		}
	}

	private void ResetSelectStatus()
	{
        if (FriendsController.GetInstance().FriendsData.notInvitedList == null || friendsSelectedList == null)
        {
            return;
        }
        // Makes sure friendsSelectedList is at least as long as notInvitedList and marks every one
        // of those entries selected. Entries past the current count keep whatever value they had
        // before.
        for (int i = 0, max = FriendsController.GetInstance().FriendsData.notInvitedList.Count; i < max; i++)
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
	}

	IEnumerator ShowFriendsList()
	{
		virtualList.ClearList();
        ResetSelectStatus();

		yield return new WaitForSeconds(0.6f);

        // 列表创建
        if (virtualList.itemCount == 0)
        {
            virtualList.Rebuild(FriendsController.GetInstance().FriendsData.notInvitedList.Count);
        }
		// 设置邀请页面礼盒 及数量
		_friendInvite.BroadcastMessage("updateData", Utils.Hash("selected_display", true));
		CoroutineProxy.Start (InviteProgressAni (_friendInvite, 0f));
		
	}

    private void UpdateFriendsList(ArrayList ids)
    {
        if (FriendsController.GetInstance().FriendsData == null)
        {
            return;
        }
        FriendsController.GetInstance().FriendsData.UpdateData(ids);
        ResetSelectStatus();
        virtualList.Rebuild(FriendsController.GetInstance().FriendsData.notInvitedList.Count);
    }

	void GetFBFriendsUpdate(object obj)
	{
        FriendsController.GetInstance().ResetFriendsData(GetFBFriendsCallback);
	}

    private void GetFBFriendsCallback(ArrayList data)
    {
		// The friends request can answer after this screen is gone, so the callback does nothing
		// without a live instance.
		if (mInstance == null) {
			return;
		}
		if(base.gameObject == null || _loading == null)
			return;
        ResetSelectStatus();
        virtualList.Rebuild(FriendsController.GetInstance().FriendsData.notInvitedList.Count);
        _loading.SetActive(false);
	}

	IEnumerator InviteProgressAni(GameObject container, float delay=0f)
	{
		int currenti = FriendsController.GetInstance().FriendsData.invitedCount;
		int allNum = FriendsController.GetInstance().FriendsData.totalCount;

		// A total of zero skips the bar completely, which also avoids dividing by zero.
		if (allNum > 0) {
			if (delay > 0f)
			{
				yield return new WaitForSeconds(delay);
			}

			RectTransform mask = container.transform.FindChild("ProgressBar/Mask").GetComponent<RectTransform>();
			float width = 485f;
			// For example, 3 invited out of 12 gives 0.25. A ratio of 0 hides the mask and does
			// not animate it.
			float ratio = currenti/(float)allNum;

			Vector2 newSize = mask.sizeDelta;
			Hashtable ht = new Hashtable();
			ht["invited"] = currenti;
			ht["percent"] = string.Format(Language.GetText("UI.friends.progressText"), currenti + "/" + allNum);
			ht["allreward"] = 10;
			container.BroadcastMessage("updateData", ht);

			// 设置邀请页面进度条
			if (ratio > 0) {
				mask.gameObject.SetActive(true);
				newSize.x = EasingCurves.linear(0f + 30f, width, ratio);
				mask.DOSizeDelta(newSize, 0.5f);
			} else {
				mask.gameObject.SetActive(false);
			}
		}
	}
	#region 	webview 邀请
	// 邀请
	public void clickDelegate(Hashtable ht)
	{
        if (ht.ContainsKey("type") && ht.ContainsKey("targetName"))
        {
            string str = (string)ht["type"];
            string targetName = (string)ht["targetName"];

            if (ht.ContainsKey("param") && ((string)ht["param"]).Length > 0)
            {
                targetName = (string)ht["param"];
            }
            GameObject target = (GameObject)ht["target"];

            Hashtable param = new Hashtable();
            int i;
            int count;
            if (str == "friendsUI_invite")
            {
                switch (targetName)
                {
                    case "SelectAll":
                        // Flips the shared flag and then pushes it to every entry, so the
                        // per-friend flags always follow select-all.
                        selectAllOn = !selectAllOn;
                        param["selected_display"] = selectAllOn;
                        BroadcastMessage("updateData", param);
                        for (i = 0, count = friendsSelectedList.Count; i < count; i++)
                        {
                            friendsSelectedList[i] = selectAllOn;
                        }
                        break;
                    case "friendsItem":
                        // The new state is the opposite of what the checkbox image shows now, so
                        // the on-screen image is treated as the current state.
                        bool onSelect = !target.transform.FindChild("CheckBox/Checked").GetComponent<Image>().enabled;
                        param["selected_display"] = onSelect;
                        friendsSelectedList[Convert.ToInt32(target.name)] = onSelect;
                        if (!onSelect)
                        {
                            selectAllOn = false;
                        }else{
							bool selectAll = true;
							for(i=0, count = friendsSelectedList.Count; i<count; i++)
							{
								if((bool)friendsSelectedList[i] == false){
									selectAll = false;
									break;
								}
							}
							selectAllOn = selectAll;
						}
                        target.BroadcastMessage("updateData", param);
						_friendInvite.transform.FindChild("Content/Wrapper/SelectAll").BroadcastMessage("updateData", Utils.Hash("selected_display", selectAllOn));
                        break;
                }
            }
        }
	}

	public void Invite()
	{
		string toStr = string.Empty;
		Queue<string> toIds = new Queue<string>();
		string toStrItem=string.Empty;
		int selectedCount = 0;
		// Uses the shorter of the two lists, because friendsSelectedList is only grown and can
		// have entries left over from a longer earlier list.
		for (int i = 0, max = Mathf.Min(friendsSelectedList.Count, FriendsController.GetInstance().FriendsData.notInvitedList.Count); i<max; i++)
		{
			if (((bool)friendsSelectedList[i]))
			{
				selectedCount++;
				toStrItem = (string)((JsonData)FriendsController.GetInstance().FriendsData.notInvitedList[i])["id"];
				if (toStr.Length == 0)
				{
					toStr += toStrItem;
				}
				else{
                    toStr = toStr + "," + toStrItem;
				}
				// 分批发送请求，避免一次发送过多，导致网络异常
				if (selectedCount >= facebookDialogCount)
				{
                    toIds.Enqueue(toStr);
					toStr = string.Empty;
					selectedCount = 0;
				}
			}
		}
        
		if (toStr.Length > 0) {
            toIds.Enqueue(toStr);
        }
        if (toIds.Count > 0)
        {
            totalInviteNum = 0;
#if UNITY_EDITOR
            EditorInvite(toIds);
#else
            FacebookInvite(toIds);
#endif
		}
	}

	private void FacebookInvite(Queue<string> toIds)
	{
        // Sends one batch only. The callback calls this method again with the rest of the queue,
        // so batches go out one after another and never overlap.
        string[] to = toIds.Dequeue().Split(',');
		FriendsController.GetInstance().InviteFriend( delegate(FriendShareResult result) {

			JsonData data = null;
            int currentInviteNum = 0;
			if (!string.IsNullOrEmpty (result.Result))
			{
				try
				{
					data = JsonMapper.ToObject(result.Result);
				}
				catch (Exception e)
				{
					Debug.LogError(e.StackTrace);
					Debug.LogError("Facebook invite result error:" + result);
				}
			}

			if (data != null && result.To != null)
			{
				string toIDsFB = string.Empty;
				ArrayList toIDs = new ArrayList();
				foreach(string id in result.To)
				{
					if (toIDsFB.Length == 0)
					{
						toIDsFB = id;
					}else{
						toIDsFB = toIDsFB + "," + id;
					}
					currentInviteNum ++ ;
				}
                if (currentInviteNum > 0)
				{
					// Takes the whole requested batch off the not-invited list, while only the ids
					// in result.To are counted and reported.
					for (int i = 0, max = to.Length; i<max; i++)
					{
						toIDs.Add(to[i]);
					}
	
					UpdateFriendsList(toIDs);
					ReportInvite(toIDsFB, result.RequestID);
	
				}
                // Adds up across all batches. The finish step (close when FinishInvite is set,
                // then Route) runs once after the last batch and then sets the total back to zero.
                totalInviteNum += currentInviteNum;
				if (toIds.Count > 0) {
					FacebookInvite(toIds);
				} else {
					if(totalInviteNum > 0)
					{
	                    if (FriendsController.GetInstance().FinishInvite)
	                    {
	                        OnBtnBackHide();
	                    }
	                    FriendsController.GetInstance().Route(null, ShopType.None);
	
	                    totalInviteNum = 0;
					}
				}

			}
			else
			{
				// Runs when the result is empty, cannot be parsed or has no recipients. Earlier
				// successful batches still get the finish step, and the rest of the queue is left
				// unsent.
				if (totalInviteNum > 0) {
                    if (FriendsController.GetInstance().FinishInvite)
                    {
                        OnBtnBackHide();
                    }
                    FriendsController.GetInstance().Route(null, ShopType.None);
                    
                    totalInviteNum = 0;
				}
			}
		}, to);
	}

	private void ReportInvite(string target, string requestId)
	{
		Debug.Log ("[UIFriends] ReportInvite");
		WWWForm form = new WWWForm();
		form.AddField ("target", target);
		// Adds the request field only when an id exists. The editor path always passes null here.
		if(!string.IsNullOrEmpty(requestId)){
			form.AddField ("request", requestId);
		}
		Global.loadingActive = true;
		HTTP.Submit("userinvite/send", form, (data) => {
			if (data == null) {
				Debug.Log ("[UIFriends] userinvite Get json Data is Null");
				Global.loadingActive = false;
				return;
			}
			// rewardTag is true only when the server sends 1; a missing field counts as 0.
			FriendsController.GetInstance ().FriendsData.rewardTag = JsonUtils.GetInt (data, "rewardTag", 0) == 1;
			Global.loadingActive = false;
		});
	}

	/// <summary>
	/// Treats every id in the batch as invited without any dialog, and reports all of them to the
	/// server.
	/// </summary>
	private void EditorInvite(Queue<string> toIds)
	{
		string[] tos = toIds.Dequeue().Split(',');
		string[] to= tos;
		string toIDsFB = string.Empty;
		ArrayList toIDs = new ArrayList();
		for(int i=0, max = to.Length; i<max; i++)
		{
			if (i == 0)
			{
				toIDsFB = to[i];
			}else{
				toIDsFB= toIDsFB + "," + to[i];
			}
		}
		for (int i = 0, max = tos.Length; i<max; i++)
		{
			toIDs.Add(tos[i]);
		}

		UpdateFriendsList(toIDs);
		ReportInvite(toIDsFB, null);

        if (FriendsController.GetInstance().FinishInvite)
        {
            OnBtnBackHide();
        }
        FriendsController.GetInstance().Route(null, ShopType.None);
	}
	void OnNewDays (object obj)
	{
		if (Global.isGuest == false) {
			FriendsController.GetInstance ().ResetFriendsData (GetFBFriendsCallback);
		}
	}
	#endregion 

}
