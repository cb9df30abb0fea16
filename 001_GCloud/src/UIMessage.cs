/*
 * Drives a message panel: Awake registers the single live instance, builds a pool of item prefabs
 * and hooks the virtual list's request and release callbacks, so rows are filled on demand from
 * the shared message model. Start subscribes to item size change events, and OnDestroy
 * unsubscribes, tears down the pool and clears the instance. Static helpers give other code the
 * live instance's sprites and drop prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessage : MonoBehaviour {

	static private UIMessage mInstance;

	public GameObject loading;
	public GameObject list;
    public GameObject empty;
	public GameObject itemPrefab;
	public GameObject dropPrefab;


	public VirtualList virtualList;
	public ObjectCache assets;
	public GameObject redPoint;

    private ObjectPool messagePool;
    private UIWantedBuy wantedBuy;

    private static MessageModel mModel;
    /// <summary>
    /// Read lazily from MessageController whenever it is unset; a value given to the setter
    /// replaces it for every caller.
    /// </summary>
    public static MessageModel model {
        get {
            if(mModel == null) {
                mModel = MessageController.messageModel;
            }
            return mModel;
        }
        set {
            mModel = value;
        }
    }

	/// <summary>
	/// Returns null when no panel is alive, since mInstance is only set between Awake and
	/// OnDestroy.
	/// </summary>
	public static Sprite GetSprite(string key) {
        if(mInstance != null) return mInstance.assets.GetSprite(key);
        return null;
	}

    public static GameObject InstantiateDrop() {
        return GameObject.Instantiate(mInstance.dropPrefab);
    }

	void Awake() {

		mInstance = this;

        messagePool = new ObjectPool(itemPrefab, 20, false);

		virtualList.requestItem = OnRequestItem;
		virtualList.releaseItem = OnReleaseItem;
		virtualList.invisibleRelease = false;

		redPoint.SetActive(false);
        empty.SetActive(false);
        EventCenter.Invoke("OnWantedCountChange");
	}

	// Use this for initialization
	void Start() {
        EventCenter.AddListener("UpdateUIMessageSize", this.UpdateVirtualList);
        GameObject.Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform, false);
	}

	Transform OnRequestItem(int index){

		GameObject go = messagePool.Retrive();
        UIMessageItem item = go.GetComponent<UIMessageItem>();

        // An index at or beyond datas.Count logs an error and yields null instead of a row.
        if (index >= model.datas.Count) {
            Debug.LogError( string.Format("Error index:{0}  Count:{1}", index, model.datas.Count));
            return null;
		}

		item.SetData(model.datas[index]);
		// Rows are named one-based, so index 0 becomes "1".
		go.name = (index + 1).ToString();

		return go.transform;
	}

    void OnReleaseItem(Transform transform, int index){

        transform.SetParent(null, false);
        GameObject.Destroy(transform.gameObject);
	}

    public void ClickWantedCountBtn() {
        // Guests see the connect screen unless GuestOpenWanted is set; everyone else sees the buy
        // screen.
        if(Global.isGuest && !Global.GuestOpenWanted) {
            CoroutineProxy.Start(UIWantedConnectFB.Show());
        }else {
            CoroutineProxy.Start(UIWantedBuy.Show());
        }
    }

	void OnDestroy() {

        messagePool.Destroy();
        messagePool = null;
        EventCenter.RemoveListener("UpdateUIMessageSize", this.UpdateVirtualList);
        mInstance = null;
	}

	public void UpdateVirtualList (object obj) {
        // The event payload must be a Transform, or this cast throws.
        Transform transform = (Transform)obj;
		virtualList.OnItemSizeChanged(transform);
	}

    public void SetRedPoint() {
        // A null model or a reward count of zero hides the red point.
        if (model != null && model.SystemRewardCount > 0) {
            _setRedPoint(true);
        } else {
            _setRedPoint(false);
        }
    }

	void _setRedPoint(bool Show) {

		redPoint.SetActive(Show);
	}
}
