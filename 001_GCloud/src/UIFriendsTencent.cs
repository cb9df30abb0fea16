/*
 * Drives a single shared invite-friends popup. The static Show path loads and instantiates the
 * prefab once through Initialize, then ShowInternal opens the Popup, registers a back handler and
 * picks a title by shop type. Each enable rebuilds three description rows in the container, and an
 * "InviteFriendsUpdate" event rebuilds them in a second layout when FriendsController reports no
 * reward to claim. Both invite buttons make the same FriendsController.InviteFriend call, whose
 * result hands back two callbacks: one for a granted reward and one that routes or shows a tip.
 * Closing goes through HideInternal, which either runs the stored close callback or parks it in
 * FriendsController for a later normal close.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class UIFriendsTencent : MonoBehaviour {
	public GameObject  itemPrefab;
	public Button      weixinButton;
	public Button      qqButton;
	public Text        Tittle;
	public Transform   container;
    /// <summary>
    /// Asset request shared by all instances; filled only by Initialize and unloaded in OnDestroy.
    /// </summary>
    static private GameAssetRequest requestMain;
    private static UIFriendsTencent mInstance = null;
    /// <summary>
    /// True only when the instance exists and its GameObject is active in the hierarchy.
    /// </summary>
    static public bool active { get { return mInstance != null && mInstance.gameObject.activeInHierarchy; }}
    public GameObject[] diamondObjs;
    private Popup      popup;
	private string[]   desc;
    /// <summary>
    /// Close callback set by each ShowInternal call and consumed or handed off in HideInternal.
    /// </summary>
    static  UnityAction _onClose;
    public RectTransform Textbg;
    /// <summary>
    /// Set to true only through OnGetRewardCallBack(true) and reset at the end of a visible
    /// HideInternal, so it shapes one close only.
    /// </summary>
    private bool isRewardClose;
    /// <summary>
    /// Sizes for Textbg: downPos for the default row layout, upPos for the layout built after an
    /// invite update.
    /// </summary>
    private Vector2 downPos = new Vector2(560, 169);
    private Vector2 upPos = new Vector2(560, 219);
    private UIGroupAppear group;
    void Awake ()
    {
        popup = gameObject.GetComponent<Popup>();
        group = GetComponent<UIGroupAppear>();
        // The event listener is added here rather than in OnEnable, so updates still arrive while
        // the panel is hidden; OnDestroy removes it.
        this.weixinButton.gameObject.SetActive(Global.isWeiXin);
        this.qqButton.gameObject.SetActive(Global.isQQ);
        EventCenter.AddListener("InviteFriendsUpdate", this.OnInviteFriendsUpdate);
    }

    /// <summary>
    /// Waits one frame, then destroys every container child from last to first so removal does not
    /// shift the indices still to be visited.
    /// </summary>
    IEnumerator OnClearDescList()
    {
        yield return null;
        int childCount = this.container.childCount;
        for (int i = childCount - 1; i >= 0; --i)
        {
            Destroy(this.container.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Language array must have at least four entries. The update layout uses desc[1], desc[2],
    /// desc[3]. The default layout uses desc[0] (or the keepDesc text after a reward), desc[2],
    /// desc[3]. The container is hidden while rows are built and shown only once all three are in
    /// group.items. Each row reads its text through BroadcastMessage, and the same Hashtable is
    /// reused for every row.
    /// </summary>
    IEnumerator ShowDescList(bool isCallBack = false)
    {
        yield return this.OnClearDescList();

        this.desc = Language.GetArray("Tencent.InviteFriend.desc");
        if (isCallBack)
        {
            GameObject item = null ; 
            Hashtable _params = new Hashtable();
            this.group.items = new GameObject[3];
            GameObject contains = this.container.gameObject;
            contains.SetActive(false);
            for (int i = 0; i < 3; i++)
            {
                item = GameObject.Instantiate(this.itemPrefab);
                item.name = i.ToString();
                if (i == 1)
                {
                    _params["text"] = string.Format(this.desc[i+1]);
                }
                else if (i == 0)
                {
                    _params["text"] = this.desc[i + 1];
                }
                else
                {
                    _params["text"] = this.desc[3];
                }
                 item.BroadcastMessage("updateData", _params);
                item.transform.SetParent(this.container, false);
                this.group.items[i] = item;
            }
            this.Textbg.sizeDelta = this.upPos;
            contains.SetActive(true);
            this.group.enabled = true;
            // Clearing the flag after a rebuild means the keepDesc row appears only on the first
            // rebuild after a reward.
            FriendsController.GetInstance().IsInviteTencentFormGetReward = false;
        }
        else
        {
            GameObject item = null;
            Hashtable _params = new Hashtable();
            this.group.items = new GameObject[3];
            GameObject contains = this.container.gameObject;
            contains.SetActive(false);
            for (int i = 0; i < 3; i++)
            {
                item = GameObject.Instantiate(this.itemPrefab);

                item.name = i.ToString();
                if (i == 1)
                {
                    _params["text"] = this.desc[i + 1];
                }
                else if (i == 0 && FriendsController.GetInstance().IsInviteTencentFormGetReward)
                {
                    _params["text"] = Language.GetText("Tencent.InviteFriend.keepDesc");
                }
                else if (i == 2)
                {
                    _params["text"] = this.desc[3];
                }
                else
                {
                    _params["text"] = this.desc[i];
                }
                item.BroadcastMessage("updateData", _params);
                item.transform.SetParent(this.container, false);
                this.group.items[i] = item;
                
            }
            this.Textbg.sizeDelta = this.downPos;
            contains.SetActive (true);
            this.group.enabled = true;
            FriendsController.GetInstance().IsInviteTencentFormGetReward = false;
        }
                
    }

    private void OnEnable()
    {
		this.weixinButton.onClick.AddListener (this.OnWeixinClick);
		this.qqButton.onClick.AddListener (this.OnQQClick);
        // Every enable rebuilds the default layout, replacing any rows from a previous opening.
        CoroutineProxy.Start(this.ShowDescList());
    }
    private  void OnDisable()
    {
		this.weixinButton.onClick.RemoveListener (this.OnWeixinClick);
		this.qqButton.onClick.RemoveListener (this.OnQQClick);
        // The appear group stays off until ShowDescList has filled group.items again.
        group.enabled = false;
    }

	void OnWeixinClick ()
	{
        FriendsController.GetInstance().InviteFriend(this.InviteFriendCallBack);
	}

	void OnQQClick ()
	{
        FriendsController.GetInstance().InviteFriend(this.InviteFriendCallBack);
	}

    /// <summary>
    /// Passes GetRewardCallBack as the reward action and CheckIsCanGetReward as the follow-up to
    /// FriendsController's handling of the share result.
    /// </summary>
    void InviteFriendCallBack(FriendShareResult result)
    {
        FriendsController.GetInstance().TencentInviteCallback(result, new InviteRewardAction(
            new UnityEngine.Events.UnityAction(this.GetRewardCallBack),
            new UnityEngine.Events.UnityAction(this.CheckIsCanGetReward)));
    }

    /// <summary>
    /// May close the panel as a reward close and may open the invite-all panel. It then sets the
    /// flag that makes row 0 of the next default rebuild show keepDesc.
    /// </summary>
    public void GetRewardCallBack()
    {
        if (FriendsController.GetInstance().CanHidePanel)
        {
            this.OnGetRewardCallBack(true);
        }
        if (FriendsController.GetInstance().IsShowInviteAll)
        {
            UIfriendsInviteAll.Show();
        }
        FriendsController.GetInstance().IsInviteTencentFormGetReward = true;
    }


    void CheckIsCanGetReward()
    {
        if (FriendsController.GetInstance().CanGetReward)
        {
            FriendsController.GetInstance().Route();
        }
        else 
        {
             TopTip.Show(Language.GetText("Tencent.InviteFriend.desc1"), 2f);           
        }
    }

    /// <summary>
    /// Loads only while no instance exists; callers wait on this coroutine before using mInstance.
    /// </summary>
    static public IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            UIFriendsTencent.requestMain = GameAssets.LoadAsync<GameObject>("InviteFriend/UI_Friends_InviteTencent");
            yield return UIFriendsTencent.requestMain;
            GameObject obj = GameObject.Instantiate(requestMain.asset as GameObject) as GameObject;
            obj.name = "UI_Friends_InviteTencent";
            mInstance = obj.GetComponent<UIFriendsTencent>();
        }
    }

    void OnInviteFriendsUpdate (object obj)
    {
        if (!FriendsController.GetInstance().CanGetReward)
        {
            CoroutineProxy.Start(this.ShowDescList(true));
        }
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("InviteFriendsUpdate", this.OnInviteFriendsUpdate);
        UIFriendsTencent.requestMain.Unload();
    }

    static public void Show(UnityAction onClose = null, ShopType type = ShopType.None)
    {
        CoroutineProxy.Start(ShowCoroutine(onClose, type));
    }

    static public IEnumerator ShowCoroutine(UnityAction onClose = null, ShopType type = ShopType.None)
    {
        // With the share entry hidden, the caller's close callback runs at once and nothing is
        // loaded or shown.
        if (Global.IsHideShareEntry)
        {
            if (onClose != null)
            {
                onClose();
            }
            yield break;
        }
        if (mInstance == null)
        {
            // Global.locked is held for the whole asynchronous load.
            Global.locked = true;
            yield return Initialize();
            Global.locked = false;
        }
        mInstance.ShowInternal(onClose, type);
    }

    void ShowInternal(UnityAction onClose = null, ShopType type = ShopType.None)
    {
        UIFriendsTencent._onClose = onClose;
        CoroutineProxy.Start(popup.Show());
        BackInfo info = new BackInfo(this.name);
        info.close = new UnityAction(OnBtnBackHide);
        EventCenter.Invoke("WindowChange", info);
        EventCenter.Invoke("UpdateNoticeNum");
        // Records the current date under a key built from the user's uid each time the panel is
        // shown.
        UserPrefs.SetInt(string.Format("InviteData{0}", Global.userData.uid), Convert.ToInt32(Utils.GetDate()));


        if (type == ShopType.Energy)
        {
            this.Tittle.text = Language.GetText("Tencent.InviteFriend.energy");
        }
        else if (type == ShopType.Money)
        {
            this.Tittle.text = Language.GetText("Tencent.InviteFriend.money");
        }
        else
        {
            this.Tittle.text = Language.GetText("Tencent.InviteFriend.tittle");
        }

        
        
    }

    public void OnGetRewardCallBack(bool _isRewardClose = false)
    {
        this.isRewardClose = _isRewardClose;
        this.OnBtnBackHide();
    }
	public void OnBtnBackHide()
	{
        // Checks the static instance, not this object, before starting the hide.
        if (mInstance != null)
        {
            CoroutineProxy.Start(this.HideInternal());
        }
	}

    /// <summary>
    /// Does nothing unless the popup is visible. Example: a reward close moves _onClose into
    /// FriendsController.UIFriendsTencentonClose without running it. A later normal close runs its
    /// own _onClose, if any, and then runs and clears that parked callback.
    /// </summary>
    public IEnumerator HideInternal()
    {
        if (popup != null && popup.visible)
        {
            BackInfo info = new BackInfo(this.name);
            EventCenter.Invoke("CloseWindow", info);
            yield return popup.Hide();
            
            if (_onClose != null)
            {
                if(this.isRewardClose)
                {
                    // Overwrites any callback already parked there, and clearing _onClose stops it
                    // from running twice.
                    FriendsController.GetInstance().UIFriendsTencentonClose = _onClose;
                    _onClose = null;
                }
                else
                {
                    _onClose();
                }
                
            }
             if (!this.isRewardClose && FriendsController.GetInstance().UIFriendsTencentonClose != null)
            {
                FriendsController.GetInstance().UIFriendsTencentonClose();
                FriendsController.GetInstance().UIFriendsTencentonClose = null;
            }
            this.isRewardClose = false;
        }
    }

}
