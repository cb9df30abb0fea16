/*
 * Shows community channel rows in a popup, using a pooled, scrolling list. Init loads and
 * instantiates the prefab once and stores its component in a static instance. Show must run after
 * Init has finished: it opens the popup, rebuilds the virtual list with one row per dictionary
 * entry and posts a window-change event. Closing hides the popup and posts a close event.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CommunityView : MonoBehaviour
{
	private static CommunityView mInstance;
	private static GameAssetRequest request;


	[SerializeField]
	private RectTransform backgroundRectT;
	[SerializeField]
	private GameObject itemPrefab;
	[SerializeField]
	private Button close;
	[SerializeField]
	private Popup popup;
	[SerializeField]
	private VirtualList virtualList;
	ObjectPool pool;
	[SerializeField]
	private ObjectCache backgroundAssets;
	[SerializeField]
	private ObjectCache iconAssets;

	private CommunityViewHelper helper = new CommunityViewHelper();
	/// <summary>
	/// This is the same dictionary object the helper keeps statically, so keys set later through
	/// CommunityViewHelper.SetData appear here without fetching it again.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, string> dic;


	void Awake()
	{
		dic = helper.GetEventDictionary();

		pool = new ObjectPool(itemPrefab, 10, false);
		close.onClick.AddListener(BtnClose);

		virtualList.requestItem = new VirtualListRequestItem(OnRequestItem);
		virtualList.releaseItem = new VirtualListReleaseItem(OnReleaseItem);
	}

	void OnDestroy()
	{
		helper = null;
		close.onClick.RemoveListener(BtnClose);
		if (request != null)
		{
			request.Unload();
		}
	}

	public static IEnumerator Init()
	{
		// Only the first call loads anything; later calls find mInstance set and return at once.
		if (mInstance == null)
		{
			request = GameAssets.LoadAsync<GameObject>("Common/ActCenter/Community");

			yield return request;

			GameObject prefab = GameObject.Instantiate(request.asset as GameObject);


			mInstance = prefab.GetComponent<CommunityView>();
		}
	}

	public static CommunityView Instance
	{
		get
		{
			return mInstance;
		}
	}

	private Transform OnRequestItem(int index)
	{
		GameObject go = pool.Retrive();

		CommunityViewItem item = go.GetComponent<CommunityViewItem>();

		// The row index is used directly as the key. With Community entries A and B the keys are
		// 0:A, 1:B and 2:Lock, so row 2 gets the Lock label, colour and action.
		string key = dic[index];
		item.SetData(backgroundAssets.GetSprite(key), iconAssets.GetSprite(key), helper.GetHanzi(key), helper.GetPinyin(key), helper.GetFontColor(key), helper.GetEvent(key));

		// A pooled row keeps whatever transform it had before. It is therefore placed beside the
		// template and its scale, rotation and position are reset.
		item.transform.SetParent(itemPrefab.transform.parent);
		item.transform.localScale = Vector3.one;
		item.transform.localEulerAngles = Vector3.zero;
		item.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		item.gameObject.SetActive(true);
		return go.transform;

	}

	private void OnReleaseItem(Transform transform, int index)
	{
		pool.Recycle(transform.gameObject);
	}

	private void BackInfo4Close()
	{
		BackInfo backInfo = new BackInfo(Instance.name);
		EventCenter.Invoke<BackInfo>("CloseWindow", backInfo);
		CoroutineProxy.Start(Instance.popup.Hide());
	}

	private void BackInfo4Open()
	{
		BackInfo backInfo = new BackInfo(Instance.name);

		// Whoever handles WindowChange gets this callback and can close the window the same way
		// the close button does.
		backInfo.close = new UnityEngine.Events.UnityAction(BtnClose);
		EventCenter.Invoke<BackInfo>("WindowChange", backInfo);
	}

	public static void Show()
	{
		CoroutineProxy.Start(mInstance.popup.Show());
		mInstance.virtualList.Rebuild(mInstance.dic.Count);
		mInstance.BackInfo4Open();
	}

	private void BtnClose()
	{
		Hide();
	}

	private void Hide()
	{
		CoroutineProxy.Start(popup.Hide());
		BackInfo4Close();
	}
}
