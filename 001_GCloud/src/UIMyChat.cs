/*
 * Runs a friends chat panel on top of a virtual list that creates rows on demand, showing either
 * the global room or the one private conversation chosen in UIMyPrivateChat.ChatingUid. The list
 * asks for rows through RequestListItem and gives them back through ReleaseListItem, and each row
 * comes from one of two object pools, for the user's own messages or for everyone else's. Show
 * only sets a refresh flag, and LateUpdate rebuilds the list once chat login and, for the global
 * room, the room join have succeeded. Incoming "MyFriendNewMsg" events add one row and either
 * scroll to the bottom or raise a new-message counter button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMyChat : MonoBehaviour
{
	/// <summary>
	/// Counter button, shown instead of auto-scrolling when the user has scrolled far up; its Text
	/// child shows newMsgCount.
	/// </summary>
	[SerializeField] private GameObject newMsgBtn;
	/// <summary>
	/// Viewport height of the virtual list, read in Start and used by ResetBottom to measure
	/// distance from the bottom.
	/// </summary>
	private float height;
	private int newMsgCount;
	private Text newMsgBtnText;

	[SerializeField] private GameObject prefabChatMine;
	[SerializeField] private GameObject prefabChatOthers;

	[SerializeField] private VirtualList vlist;
	[SerializeField] private VerticalLayoutGroup verLGReset;
    [SerializeField] private KeyboardMover mover;

    private ObjectPool chatMinePool;
	private ObjectPool chatOthersPool;

	private ScrollRect scrollRect;
    private RectTransform vlgRect;

    private UIMyFriends _uiMyFriends;
	private UIMyFriendsFootChat _uiChatFoot;

	void Awake()
	{
		this._uiChatFoot = this.GetComponent<UIMyFriendsFootChat>();
		// The list calls back into this class for every row that becomes visible or is dropped.
		vlist.requestItem = RequestListItem;
		vlist.releaseItem = ReleaseListItem;
		vlist.invisibleRelease = true;
		vlist.allowReverseRequest = true;
		vlist.ClearList();

		newMsgBtnText = newMsgBtn.GetComponentInChildren<Text>();

		chatMinePool = new ObjectPool(prefabChatMine, 10);
		chatOthersPool = new ObjectPool(prefabChatOthers, 10);

		scrollRect = vlist.GetComponent<ScrollRect>();
		vlgRect = verLGReset.GetComponent<RectTransform>();

        mover.OnSetOffset = SetOffset;
    }

    private void SetOffset()
    {
        // Offset is half the height difference between the popup area and this panel's parent,
        // plus 120; the int cast happens before the division, so 1334 and 1000 give 334 / 2 + 120
        // = 287.
        float pH = Global.canvas.popup.adaptive.rect.height;
        float mH = (this.transform.parent as RectTransform).rect.height;
        mover.offset = (int)(pH - mH) / 2 + 120;
    }

	void OnEnable()
	{
		EventCenter.AddListener("MyFriendNewMsg", OnNewMsg);
	}

	void OnDisable()
	{
		EventCenter.RemoveListener("MyFriendNewMsg", OnNewMsg);
	}

	void Start()
	{
		height = vlist.GetComponent<RectTransform>().rect.height;
	}

	void OnDestroy()
	{
		chatMinePool.Destroy();
		chatOthersPool.Destroy();
	}

	/// <summary>
	/// The mode is read from UIMyPrivateChat on every request, so the global flag must not change between
	/// a Rebuild and the rows it creates, or the indices are read from the wrong source.
	/// </summary>
	Transform RequestListItem(int index)
	{
		if (UIMyPrivateChat.ChatingUid <= 0)
		{
			return RequestGlobal(index);
		}
		return RequestPersonal(index);
	}

	Transform RequestGlobal(int index)
	{
		GlobalChatMsg msg = MyChatMgr.instance.GetRoomMsg(MyChatMgr.RoomType.global, index);
		if (msg == null)
		{
			return null;
		}
		// The pool is picked from the sender, so a row built for one's own message is always the
		// "mine" prefab.
		Transform item = RetriveFromPool(msg.senderID);
		item.GetComponent<UIMyFriendsChat>().Init(msg, _uiMyFriends);
		return item;
	}

	Transform RequestPersonal(int index)
	{
		// Out-of-range indices return null rather than a row.
		if (index < 0 || index >= _personalList.Count)
		{
			return null;
		}
		var itemData = _personalList[index];
		Transform item = RetriveFromPool(itemData.senderID);
		item.GetComponent<UIMyFriendsChat>().Init(itemData, _uiMyFriends);
		return item;
	}

	Transform RetriveFromPool(int senderID)
	{
		if (senderID == Global.userData.uid)
		{
			return chatMinePool.Retrive().transform;
		}

		return chatOthersPool.Retrive().transform;
	}

	void ReleaseListItem(Transform trans, int index)
	{
		UIMyFriendsChat tmp = trans.GetComponent<UIMyFriendsChat>();
		// The row's own SenderID picks the pool, so each object goes back to the pool
		// RetriveFromPool took it from.
		if (tmp.SenderID == Global.userData.uid)
		{
			chatMinePool.Recycle(trans.gameObject);
		}
		else
		{
			chatOthersPool.Recycle(trans.gameObject);
		}
	}

	System.Action _showContentCallBack;

	public void Show(UIMyFriends uiMyFriends, System.Action showContentCallBack)
	{
        mover.root = uiMyFriends.transform as RectTransform;

		this._uiChatFoot.Show();

		this._uiMyFriends = uiMyFriends;
		this._showContentCallBack = showContentCallBack;
		// The panel is reparented under the second child of the friends window and placed three
		// slots from the end, or first if there are fewer than three children.
		this.transform.SetParent(uiMyFriends.transform.GetChild(1), false);
		this.transform.SetSiblingIndex(Mathf.Max(0, uiMyFriends.transform.GetChild(1).childCount - 3));
		this.gameObject.SetActive(true);
		vlist.ClearList();
		newMsgBtn.SetActive(false);

		// Rebuilding is deferred to LateUpdate, which may need several frames until login and room
		// join succeed.
		refresh = true;
	}

	public void Hide()
	{
		this._uiChatFoot.Hide();
		this.gameObject.SetActive(false);
		vlist.ClearList();
		StopAllCoroutines();
	}

	private List<ChatMsg> _personalList = new List<ChatMsg>();

	bool refresh = false;

	void LateUpdate()
	{
		CheckHideNewMsgBtn();
		// While refresh stays true, the rebuild is retried every frame until login succeeds.
		if (!refresh || !MyChatMgr.isChatLoginSucc)
		{
			return;
		}
		if (UIMyPrivateChat.ChatingUid > 0)
		{
			refresh = false;
			_personalList = MyChatMgr.instance.GetPersonalChatList(UIMyPrivateChat.ChatingUid);
			// The personal list is stored so that RequestPersonal and later new messages index the
			// same snapshot.
			vlist.Rebuild(_personalList.Count);
			vlist.ForceRebuildLayout();
			// A normalized position of 0 is the bottom of a vertical ScrollRect, so the newest
			// messages show first.
			scrollRect.verticalNormalizedPosition = 0f;
			if (_showContentCallBack != null)
			{
				_showContentCallBack();
			}
		}
		else if (MyChatMgr.instance.IsJoinRoomSucc(MyChatMgr.RoomType.global))
		{
			refresh = false;
			MyChatMgr.instance.CleanGlobalMsgOnOpen();
			vlist.Rebuild(MyChatMgr.instance.GetRoomChatCount(MyChatMgr.RoomType.global));
			vlist.ForceRebuildLayout();
			scrollRect.verticalNormalizedPosition = 0f;
			if (_showContentCallBack != null)
			{
				_showContentCallBack();
			}
		}
	}

	void CheckHideNewMsgBtn()
	{
		if (!newMsgBtn.activeInHierarchy)
		{
			return;
		}
		// The button and its count clear once the user reaches the bottom by any means.
		if (scrollRect.verticalNormalizedPosition <= 0f)
		{
			newMsgCount = 0;
			newMsgBtn.SetActive(false);
		}
	}

	public void OnBtnNewMsgClick()
	{
		scrollRect.verticalNormalizedPosition = 0f;
		newMsgCount = 0;
		newMsgBtn.SetActive(false);
		// The position is set again after the frame ends, when layout has settled and may have
		// moved the content.
		StartCoroutine(ResetVerPos());
	}

	IEnumerator ResetVerPos()
	{
		yield return new WaitForEndOfFrame();
		scrollRect.verticalNormalizedPosition = 0f;
	}

	void OnNewMsg(object obj)
	{
		if (!this.gameObject.activeSelf)
		{
			return;
		}
		var info = (System.Collections.Hashtable)obj;
		if (UIMyPrivateChat.ChatingUid <= 0)
		{
			if (info.ContainsKey("global") && (bool)info["global"])
			{
				vlist.AddItems(1);
			}
		}
		// If the private list was never filled, it is fetched before the new row is added, so
		// RequestPersonal can find it.
		if (UIMyPrivateChat.ChatingUid > 0)
		{
			if (info.ContainsKey("uid") && (int)info["uid"] == UIMyPrivateChat.ChatingUid)
			{
				if (_personalList.Count == 0)
				{
					_personalList = MyChatMgr.instance.GetPersonalChatList(UIMyPrivateChat.ChatingUid);
				}
				vlist.AddItems(1);
			}
		}
		// Cancels a running scroll animation so the new one starts from the current position.
		StopAllCoroutines();
		StartCoroutine(ResetBottom());
	}

	IEnumerator ResetBottom()
	{
		// Remaining distance below the viewport: content height minus scrolled offset minus
		// viewport height, so 2000 − 1000 − 600 = 400 still scrolls, while anything above 400 only
		// bumps the counter.
		if (vlgRect.rect.height - vlgRect.anchoredPosition.y - height > 400)
		{
			newMsgBtn.SetActive(true);
			++newMsgCount;
			newMsgBtnText.text = newMsgCount.ToString();
			yield break;
		}

		// Waits one frame and then the end of the next so the added row's layout is in place
		// before scrolling.
		yield return null;
		yield return new WaitForEndOfFrame();

		float t = 0.2f;
		float init = scrollRect.verticalNormalizedPosition;
		while (t > 0f)
		{
			// t / 0.2 falls from 1 to 0, so the position moves from where it started down to the
			// bottom over about 0.2 seconds.
			scrollRect.verticalNormalizedPosition = Mathf.Lerp(0f, init, t / 0.2f);
			t -= Time.deltaTime;
			yield return null;
		}
		scrollRect.verticalNormalizedPosition = 0f;
	}
}
