/*
 * Shows the list of unions that a player with no union can apply to, using a VirtualList whose
 * rows come from an object pool of union items. InitData and the search and clear buttons send
 * GetUnionApplyListRequest, and UpdateUnionList fills either the plain list (_unionList, appended
 * page by page) or the search result (_siftUnionList, replaced each time). isFindInput decides
 * which of the two the list reads. Further pages are requested from RequestUnionListItem when the
 * last row is built. Applying goes through OnApplyUnion, which broadcasts a pending result as
 * "UnionApplyBack", and this panel's own listener then marks that union on both lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using System;

/// <summary>
/// 未加入工會
/// </summary>
public class UINonUnionPanel : UnionUIBase
{

	public Language FindButtonTxt;

	public InputField FindUnionInput;

	public Button FindUnionButton;

	public Button CreateButton;

    public Button CancelButton;

	//關閉按鈕
	public Button CloseButton;

	//沒有家族時隱藏的背景
	public GameObject empty;


	public GameObject PrefabUnionItem;

    /// <summary>
    /// Plain list; each page the server returns is appended, so it must be cleared before page 1 is
    /// requested again.
    /// </summary>
    private List<UnionInfoData> _unionList = new List<UnionInfoData>();

    /// <summary>
    /// Search results; each search response replaces the whole list.
    /// </summary>
    private List<UnionInfoData> _siftUnionList = new List<UnionInfoData>();

    public VirtualList Vlist;

	//家族列表對象池
	private ObjectPool _unionPool;


	/// <summary>
	/// True while the list shows search results; set only when a non-empty search is sent, and
	/// reset by InitData or an empty search.
	/// </summary>
	private bool isFindInput;

	/// <summary>
	/// Set when a search or a reload is sent and cleared in UpdateUnionList; while it is true,
	/// RequestListItem hands back no rows.
	/// </summary>
	private bool isRequesting;

	/// <summary>
	/// Page number of the latest plain-list request; RequestUnionListItem stops raising it at 3.
	/// </summary>
	private int currentPage = 1;

	/// <summary>
	/// True while the search input is empty, as set by OnInputChangeBtn.
	/// </summary>
	private bool isFindBtnGray;

	public override void Awake()
	{
		base.Awake();

		CreateButton.onClick.AddListener(OnCreateUnion);
		FindUnionButton.onClick.AddListener(OnFindUnionButtonCallBack);
		CloseButton.onClick.AddListener(OnClose);
        CancelButton.onClick.AddListener(OnBtnSearchCleanClick);
		// The pool starts with 20 union item instances, and ReleaseListItem returns rows to it.
		_unionPool = new ObjectPool(PrefabUnionItem, 20, false);
		// This panel both raises and handles this event; the listener is removed again in
		// OnDestroy.
		EventCenter.AddListener("UnionApplyBack", UnionApplyEvent);
		FindUnionInput.onValueChanged.AddListener(OnInputChangeBtn);
		// Applies the empty-input state at start: the clear button is hidden and isFindBtnGray is
		// true.
		OnInputChangeBtn(string.Empty);
	}

	private void OnInputChangeBtn(string str)
	{
		// Empty text hides the clear button and sets isFindBtnGray, which makes OnFindUnionButton
		// ignore an empty search unless isNullRequest is passed.
		if (str.Equals(string.Empty) || str.Equals(""))
		{
			CancelButton.gameObject.SetActive(false);
			Utils.SetGreyStatusRecursively(FindUnionButton.gameObject, false);
			isFindBtnGray = true;
            return;
		}
        CancelButton.gameObject.SetActive(true);
		Utils.SetGreyStatusRecursively(FindUnionButton.gameObject, true);
		isFindBtnGray = false;
	}

	void OnEnable ()
	{
		// The callbacks are set here so the list pulls its rows from this panel; ClearList then
		// drops rows left from the last time the panel was shown.
		Vlist.requestItem = RequestListItem;
		Vlist.releaseItem = ReleaseListItem;
		Vlist.ClearList();

		// In a Unity ScrollRect a vertical normalized position of 1 is the top, so the list
		// reopens at its first row.
		Vlist.scrollRect.verticalNormalizedPosition = 1f;
	}

	void OnDisable()
	{
		Vlist.ClearList();
        // Clearing the plain list makes the next UpdateUnionList treat its response as page 1 and
        // replace the list rather than append to it.
        _unionList.Clear();
	}

	public override void InitData(params object[] args)
	{
		base.InitData(args);

		SetBackInfo(OnClose);


		UnionManager.Instance.OnLoadFinish();

		// Returns to plain mode and page 1 before asking for the first page; Rebuild(0) keeps the
		// list empty until the response arrives.
		isFindInput = false;
		FindUnionInput.text = string.Empty;
		currentPage = 1;
		Vlist.Rebuild(0);

		UnionRequest.GetUnionApplyListRequest(false, string.Empty, currentPage, UpdateUnionList);
	}

	/// <summary>
	/// 更新列表代碼
	/// </summary>
	/// <param name="json">家族數據</param>
	private void UpdateUnionList(JsonData json)
	{
		isRequesting = false;

		// A search response replaces the whole result and shows the empty background when nothing
		// matched.
		if (isFindInput)
		{
			_siftUnionList = UnionManager.Instance.GetNonUnionList(json);

            if (_siftUnionList.Count == 0)
            {
                empty.SetActive(true);
            }
            else
            {
                empty.SetActive(false);
            }
			Vlist.Rebuild(_siftUnionList.Count);
            
            return;
		}

        // The plain list never shows the empty background, even when the server returns no unions.
        empty.SetActive(false);

        int count = 0;
        // An empty list means this is page 1, so the response replaces it; otherwise the page is
        // appended and only its new rows are added, e.g. 10 rows held plus 10 returned gives
        // AddItems(10) and 20 rows in all.
        if (_unionList.Count == 0)
        {
            _unionList = UnionManager.Instance.GetNonUnionList(json);
            count = _unionList.Count;
        }
        else
        {


            List<UnionInfoData> tmpList = UnionManager.Instance.GetNonUnionList(json);
            count = tmpList.Count;

            _unionList.AddRange(tmpList);


        }
        Vlist.AddItems(count);

	}

	private Transform RequestListItem(int index)
	{
		// 快速滑动可能会有多请求出现
		if(isRequesting) return null;

		// Which source backs a row is decided by isFindInput, not the live input text. Typing
		// without pressing search therefore still reads the plain list.
		if (!isFindInput)
		{
			return RequestUnionListItem(index);
		}
		else
		{
			return RequestSiftListItem(index);
		}
	}

	/// <summary>
	/// Rows holding a UIUnionItem came from the pool and go back to it; any other transform is only
	/// hidden.
	/// </summary>
	private void ReleaseListItem(Transform trans, int index)
	{
		if (trans.GetComponent<UIUnionItem>() != null)
		{
			_unionPool.Recycle(trans.gameObject);
		}
		else
		{
			trans.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// 更新普通的家族列表
    /// </summary>
    /// <param name="index">索引</param>
    /// <returns>家族列表項對象</returns>
	private Transform RequestUnionListItem(int index)
	{
		if (index < 0 || index >= _unionList.Count)
		{
			Debug.LogError("RequestUnionListItem invalid index: " + index);
			return null;
		}
		Transform trans = _unionPool.Retrive().transform;
		trans.GetComponent<UIUnionItem>().InitData(_unionList[index], OnApplyUnion, isFindInput);

		// The next page is requested when the last row is built, but only from the seventh row on,
		// while fewer than 100 unions are loaded and until page 3. E.g. with 10 rows from page 1,
		// building row 9 requests page 2; once page 3 has been requested, no more pages are asked
		// for.
		if (index >= 6 && index == _unionList.Count - 1 && _unionList.Count < 100 && currentPage < 3)
		{
			currentPage++;
			UnionRequest.GetUnionApplyListRequest(false, string.Empty, currentPage, UpdateUnionList);
		}

		return trans;
	}

    /// <summary>
    /// 更新搜索家族的列表
    /// </summary>
    /// <param name="index">索引</param>
    /// <returns>搜索出現的列表項對象</returns>
	private Transform RequestSiftListItem(int index)
	{
		if (index < 0 || index >= _siftUnionList.Count)
		{
			Debug.LogError("RequestSiftListItem invalid index: " + index);
			return null;
		}
		Transform trans = _unionPool.Retrive().transform;
		trans.GetComponent<UIUnionItem>().InitData(_siftUnionList[index], OnApplyUnion, false);

		return trans;
	}

	private void OnApplyUnion(UIUnionItem Item)
	{
		// The approve type is stored before the request is sent, so the manager holds the type of
		// the union most recently applied to.
		UnionManager.Instance.ApplyUnionApproveType = Item.GetApproveType();

		UnionRequest.RequestApplyJoinUnion(Item.GetUnionId(), (json) => {
			JsonData msgJson = JsonUtils.GetJson(json, "msg");
			// familyId and status default to 0 when missing, and a status other than 0 or 1
			// changes nothing.
			int familyId = JsonUtils.GetInt(msgJson, "familyId", 0);
			int status = JsonUtils.GetInt(msgJson, "status", 0);
			// Status 1 means the player joined at once: the panel raises UnionJoin with the id and
			// then OpenUnion.
			if (status == 1)
			{
				TopTip.Show(Language.GetText("UI.union.join.succ"), 2f);
				EventCenter.Invoke("UnionJoin", familyId);
				EventCenter.Invoke("OpenUnion");
			}
			else if (status == 0)
			{
				TopTip.Show(Language.GetText("UI.union.nonunion.applyWait"), 2f);
				// Only the first matching entry in the plain list is marked here; the event below
				// then marks every match in both lists through UnionApplyEvent.
				for (int i = 0; i < _unionList.Count; ++i)
				{
					UnionInfoData data = _unionList[i];
					if (data.UnionId == familyId)
					{
						data.SetIsApply(true);
						break;
					}
				}
				EventCenter.Invoke("UnionApplyBack", familyId);
			}
		});
	}
	
    /// <summary>
    /// EventCenter中對UnionApplyBack事件的回調
    /// </summary>
    /// <param name="obj">該家族的Id</param>
	private void UnionApplyEvent(object obj)
	{
		// The event argument must be a boxed int; any other type makes this cast throw
		// InvalidCastException.
		int UnionId = (int)obj;
		UpdateUnionStatus(UnionId);
	}

    /// <summary>
    /// 將_unionList以及_siftUnionList中對應的家族設為已申請
    /// </summary>
    /// <param name="UnionId">家族的Id</param>
	private void UpdateUnionStatus(int UnionId)
	{
		for (int i = 0; i < _unionList.Count; ++i)
		{
			if (_unionList[i].UnionId == UnionId)
			{
				_unionList[i].SetIsApply(true);
			}
		}
		for (int i = 0; i < _siftUnionList.Count; ++i)
		{
			if (_siftUnionList[i].UnionId == UnionId)
			{
				_siftUnionList[i].SetIsApply(true);
			}
		}
	}

	private void OnCreateUnion()
	{
		UnionUIManager.GetInstance().Load(UnionUIName.UnionCreatePanel);
	}
    
    /// <summary>
    /// 搜索家族輸入變化的回調
    /// </summary>
	private void OnFindUnionChangeBtn(string str)
	{
		OnFindUnionButton();
	}

    public void OnBtnSearchCleanClick()
    {
        if(FindUnionInput.isFocused)
        {
            FindUnionInput.DeactivateInputField();
        }

        // If the input is already empty, the method returns without reloading the list.
        if(string.IsNullOrEmpty(FindUnionInput.text))
        {
            return;
        }

        // Clearing the text fires onValueChanged, which sets isFindBtnGray; isNullRequest lets the
        // reload go through anyway, and no tip is shown.
        FindUnionInput.text = string.Empty;
        OnFindUnionButton(isShowToptips:false,isNullRequest:true);
    }

	/// <summary>
    /// 搜索家族按鈕的回調
    /// </summary>
	private void OnFindUnionButtonCallBack()
	{
		OnFindUnionButton();
	}

    /// <summary>
    /// 搜索到對應家族之後需要開啟對應滑動列表處理器的方法
    /// </summary>
    /// <param name="isShowToptips">是否顯示“請輸入搜索內容”Toptips</param>
	private void OnFindUnionButton(bool isShowToptips = true, bool isNullRequest = false)
	{
		// With empty input a tip is shown unless suppressed; the method then either stops, when
		// the search button is gray, or reloads the plain list from page 1.
		if (string.IsNullOrEmpty(FindUnionInput.text))
		{
            if (isShowToptips)
            {
                TopTip.Show(Language.GetText("UI.nonunion.inputTip"));
            }

			if (isFindBtnGray && !isNullRequest)
			{
				return;
			}
			
			Vlist.ClearList();
			isFindInput = false;
            _unionList.Clear();
            Vlist.Rebuild(0);
			currentPage = 1;

			isRequesting = true;

			UnionRequest.GetUnionApplyListRequest(false, string.Empty, currentPage, UpdateUnionList);
			return;
		}

		// Non-empty input switches to search mode and sends the text as the keyword for page 1;
		// the rows are rebuilt when UpdateUnionList gets the result.
		isRequesting = true;

		Vlist.ClearList();
		isFindInput = true;
		currentPage = 1;
		_siftUnionList.Clear();
		UnionRequest.GetUnionApplyListRequest(true, FindUnionInput.text, currentPage, UpdateUnionList);
	}
	
	//關閉Panel方法
	public void OnClose()
	{
		StartCoroutine(HidePanel());
	}

    /// <summary>
    /// 关闭本界面
    /// </summary>
    /// <returns></returns>
	IEnumerator HidePanel()
	{
		// The panel waits for the cloud transition, then raises ActivitiesUpdate with the family
		// red-dot state and hides itself.
		yield return UnionUIManager.GetInstance().ShowCloud();
		EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "family", "notice", UnionManager.Instance.RedController.IsRed));
		UnionManager.Instance.OnLoadFinish();
		Hiding();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// Matches the listener added in Awake, so a destroyed panel no longer receives
		// UnionApplyBack.
		EventCenter.RemoveListener("UnionApplyBack", UnionApplyEvent);
	}
}
