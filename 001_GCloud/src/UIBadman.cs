/*
 * Runs a single popup window with two tabbed virtual lists, filled from the "tongji/list/" HTTP
 * endpoint. Initialize loads the window and item prefab asynchronously and builds an item pool;
 * Show then starts ShowInternal, which clears both lists, requests data, shows the popup and
 * selects a tab. Each tab change restarts ChangeTab, which waits for any pending request and then
 * rebuilds the selected list. The lists take rows from the pool through RequestItem and hand them
 * back through ReleaseItem. After a successful request no new one is sent for 30 seconds, and
 * OnDestroy unloads the cached asset requests and clears the static instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XLua;

[Hotfix]
public class UIBadman : MonoBehaviour
{
	private static UIBadman mInstance;

	private UIWantedBuy wantedBuy;

	[SerializeField]
	public ScrollRect[] scrollRects = new ScrollRect[2];

	public VirtualList[] lists = new VirtualList[2];

	public Popup popup;

	public SliderPanel sliderPanel;

	public TabGroup tabGroup;

	public GameObject loading;

	public Text wantedCount;

	public GameObject icon;

	public Button closeBtn;

	public GameObject empty;

	private GameObject itemPrefab;

	private ObjectPool itemPool;

	private Coroutine tabCoroutine;

	private bool isRequesting;

	private bool mVisible;

	public static bool canRequest = true;

	/// <summary>
	/// Time of the last successful request; -1 means none yet, so RequestData may request at once.
	/// </summary>
	private float requestTime = -1f;

	/// <summary>
	/// Holds the last non-negative tab, because hiding calls Select(-1); CheckIslandBack reopens on
	/// this tab.
	/// </summary>
	private int lastTabIndex;

	/// <summary>
	/// Static and shared: Initialize reads index 0 as the window asset and index 1 as the item
	/// prefab, and OnDestroy unloads every entry and clears the list.
	/// </summary>
	private static List<GameAssetRequest> request = new List<GameAssetRequest>();

	private BadGuysDataSummary datas;

	public static IEnumerator Initialize()
	{
		if (mInstance == null)
		{
			// Global.locked stays true only while the window asset loads and is instantiated.
			Global.locked = true;
			request.Add(GameAssets.LoadAsync<GameObject>("BadGuys/UI_Badman"));
			yield return request[0];
			GameObject gameObject = request[0].asset as GameObject;
			mInstance = UnityEngine.Object.Instantiate(gameObject).GetComponent<UIBadman>();
			Global.locked = false;
		}
		if (mInstance.itemPrefab == null)
		{
			request.Add(GameAssets.LoadAsync<GameObject>("BadGuys/UI_BadmanItem"));
			yield return request[1];
			mInstance.itemPrefab = request[1].asset as GameObject;
		}
		if (mInstance.itemPool == null)
		{
			// The OnWantedUse listener is added together with the pool, once per instance, and
			// removed in OnDestroy.
			mInstance.itemPool = new ObjectPool(mInstance.itemPrefab, 20, false);
			EventCenter.AddListener("OnWantedUse", mInstance.OnWantedUse);
		}
	}

	private void Awake()
	{
		empty.SetActive(false);
		canRequest = true;
		icon.SetActive(true);
		loading.SetActive(false);
		TabGroup tabGroup = this.tabGroup;
		tabGroup.onChanged += OnTabChanged;
		closeBtn.onClick.AddListener(Hide);
		// Each list gets a request callback bound to its own tab index, so RequestItem knows which
		// data array to read; both share the one release callback.
		lists[0].requestItem = RequestItem0;
		lists[0].releaseItem = ReleaseItem;
		lists[1].requestItem = RequestItem1;
		lists[1].releaseItem = ReleaseItem;
		EventCenter.AddListener("OnWantedCountChange", onWantedCountChange);
		EventCenter.AddListener("OnWantedUse", onWantedCountChange);
	}

	private void Start()
	{
		GameObject obj = UnityEngine.Object.Instantiate(Global.assets.loadingPrefab);
		obj.transform.SetParent(loading.transform, worldPositionStays: false);
	}

	public static IEnumerator Show(int tabIndex = 0)
	{
		if (mInstance == null)
		{
			// Waits for Initialize only when there is no instance, then runs ShowInternal as a
			// separate coroutine, so the caller does not wait on it.
			yield return Initialize();
		}
		CoroutineProxy.Start(mInstance.ShowInternal(tabIndex));
	}

	public IEnumerator ShowInternal(int tabIndex, bool checkData = true)
	{
		// Repeated calls do nothing while the window is visible; checkData false, used by
		// CheckIslandBack, reopens the window without fetching again.
		if (!mVisible)
		{
			mVisible = true;
			VirtualList[] array = lists;
			foreach (VirtualList virtualList in array)
			{
				virtualList.ClearList();
			}
			if (checkData)
			{
				CoroutineProxy.Start(RequestData());
			}
			CoroutineProxy.Start(popup.Show());
			Select(tabIndex);
			BackInfo info = new BackInfo(base.name);
			// Hide is passed as the close action along with the "WindowChange" event.
			info.close = (UnityAction)UIBadman.Hide;
			EventCenter.Invoke("WindowChange", info);
		}
		yield break;
	}

	public static void Hide()
	{
		Hide(autoDestroy: true);
	}

	public static void Hide(bool autoDestroy)
	{
		if (mInstance != null)
		{
			mInstance.HideInternal(autoDestroy);
		}
	}

	public void HideInternal(bool autoDestroy)
	{
		if (mVisible)
		{
			mVisible = false;
			// Select(-1) clears the tab selection, which sends ChangeTab into its slider-hiding
			// branch; lastTabIndex keeps its value.
			Select(-1);
			BackInfo info = new BackInfo(base.name);
			EventCenter.Invoke("CloseWindow", info);
			popup.autoDestory = autoDestroy;
			CoroutineProxy.Start(popup.Hide());
		}
	}

	private void OnDestroy()
	{
		EventCenter.RemoveListener("OnWantedUse", OnWantedUse);
		EventCenter.RemoveListener("OnWantedCountChange", onWantedCountChange);
		EventCenter.RemoveListener("OnWantedUse", onWantedCountChange);
		itemPool.Destroy();
		itemPool = null;
		mInstance = null;
		foreach (GameAssetRequest item in request)
		{
			item.Unload();
		}
		request.Clear();
	}

	public void Select(int tabIndex)
	{
		if (tabIndex >= 0)
		{
			lastTabIndex = tabIndex;
		}
		tabGroup.SelectedIndex = tabIndex;
	}

	private void OnTabChanged(int tabIndex)
	{
		// Only one ChangeTab runs at a time, so an older switch cannot rebuild a list after the
		// user has picked another tab.
		if (tabCoroutine != null)
		{
			CoroutineProxy.Stop(tabCoroutine);
			tabCoroutine = null;
		}
		tabCoroutine = CoroutineProxy.Start(ChangeTab());
	}

	private IEnumerator ChangeTab()
	{
		empty.SetActive(value: false);
		loading.SetActive(value: false);
		VirtualList[] array = lists;
		foreach (VirtualList virtualList in array)
		{
			virtualList.ClearList();
		}
		if (tabGroup.SelectedIndex >= 0)
		{
			scrollRects[0].gameObject.SetActive(tabGroup.SelectedIndex == 0);
			scrollRects[1].gameObject.SetActive(tabGroup.SelectedIndex == 1);
			// (0, 1) puts both scroll views back at their top.
			scrollRects[0].normalizedPosition = new Vector2(0f, 1f);
			scrollRects[1].normalizedPosition = new Vector2(0f, 1f);
			yield return 0;
			yield return sliderPanel.Show();
			loading.SetActive(isRequesting);
			// Checks every frame until RequestData has finished, with the loading indicator
			// showing meanwhile, then fills the selected list.
			while (true)
			{
				if (!isRequesting)
				{
					UpdateList(tabGroup.SelectedIndex);
					break;
				}
				yield return 0;
			}
		}
		else
		{
			yield return StartCoroutine(sliderPanel.Hide());
		}
		tabCoroutine = null;
	}

	private Transform RequestItem0(int index)
	{
		return RequestItem(0, index);
	}

	private Transform RequestItem1(int index)
	{
		return RequestItem(1, index);
	}

	private Transform RequestItem(int tabIndex, int index)
	{
		// Returns null when there is no data yet, the tab is negative or the index is past the
		// end; for example, with 3 entries, index 3 gives null.
		if (datas != null && tabIndex >= 0)
		{
			BadGuysData[] listFromIndex = datas.GetListFromIndex(tabIndex);
			if (listFromIndex != null && listFromIndex.Length > index)
			{
				GameObject obj = itemPool.Retrive();
				BadmanListItem component = obj.GetComponent<BadmanListItem>();
				component.onCheckIslandBack = CheckIslandBack;
				component.data = listFromIndex[index];
				return obj.transform;
			}
		}
		return null;
	}

	private void CheckIslandBack()
	{
		CoroutineProxy.Start(ShowInternal(lastTabIndex, checkData: false));
	}

	private void ReleaseItem(Transform item, int index)
	{
		itemPool.Recycle(item.gameObject);
	}

	private IEnumerator RequestData()
	{
		// Example: a success at time 100 sets canRequest to false; at 125 nothing is sent, and at
		// 131 the gap is 31 > 30, so requests are allowed again.
		if (requestTime < 0f || Time.time - requestTime > 30f)
		{
			canRequest = true;
		}
		if (!isRequesting && canRequest)
		{
			empty.SetActive(value: false);
			isRequesting = true;
			while (Global.gameStatus != GameStatus.Playing)
			{
				yield return 0;
			}
			HTTPOperation o = HTTP.Submit("tongji/list/");
			yield return o;
			// From here to the end the method runs without yielding, so datas is set before a
			// waiting ChangeTab sees the cleared flag on a later frame.
			isRequesting = false;
			loading.SetActive(value: false);
			JsonData jsonData = o.GetJsonData();
			// A result of 0 means success. Any other value reports a bad network and leaves
			// canRequest unchanged, so a later Show tries again.
			if (JsonUtils.GetRequestRet(jsonData) == 0)
			{
				canRequest = false;
				requestTime = Time.time;
				jsonData = JsonUtils.GetJson(jsonData, "data");
				// The count is read, with 0 as the default, before the null check on the data.
				SetCount(JsonUtils.GetInt(jsonData, "tongjiling", 0));
				if (jsonData != null)
				{
					datas = BadGuysData.AnalyseData(jsonData);
					yield break;
				}
				Debug.LogError("[Badman]List not exists.");
			}
			else
			{
				NetUtils.BadNetwork();
			}
		}
	}

	private void SetCount(int count)
	{
		Global.userData.Wanted.Value = count;
		wantedCount.text = count.ToString();
	}

	public void ClickWantedCountBtn()
	{
		StartCoroutine(OnWantedButtonDelegete());
	}

	private IEnumerator OnWantedButtonDelegete()
	{
		if (Global.isGuest && !Global.GuestOpenWanted)
		{
			yield return UIWantedConnectFB.Show();
		}
		else
		{
			yield return UIWantedBuy.Show("play");
		}
	}

	private void UpdateList(int index)
	{
		if (index < 0 || datas == null || datas.GetListFromIndex(index) == null)
		{
			return;
		}
		if (tabGroup.SelectedIndex == index)
		{
			// Only the visible tab drives the empty marker.
			empty.SetActive(datas.GetListFromIndex(index).Length == 0);
		}
		int totalCount = datas.GetListFromIndex(index).Length;
		lists[index].ClearList();
		lists[index].Rebuild(totalCount);
	}

	private void onWantedCountChange(object obj)
	{
		// Guards event callbacks that arrive while no instance is registered.
		if (!(mInstance == null))
		{
			wantedCount.text = Global.userData.Wanted.ValueText;
		}
	}

	private void OnWantedUse(object obj)
	{
		Hide();
	}

	public static VirtualList GetVirtualList(int index)
	{
		if (mInstance == null)
		{
			Debug.LogError(mInstance + "  is null");
		}
		return mInstance.lists[index];
	}
}
