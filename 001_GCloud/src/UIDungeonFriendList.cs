/*
 * Loads the row prefab and the window prefab once, in that order, and keeps one shared instance.
 * Show pops the window, asks DungeonSceneManager for the friends' schedule and shows the loading
 * mark. The reply either reveals the no-friend note or rebuilds the virtual list, whose rows are
 * taken from and returned to the pool. Hide removes the detail rows, clears and hides the list and
 * reports the closed window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Popup listing the friends' dungeons, built on a VirtualList backed by an object pool. A
/// finished run can show who did how much damage in a detail panel.
/// </summary>
public class UIDungeonFriendList : MonoBehaviour
{
    public static UIDungeonFriendList mInstance;
    public Popup popup;
    public GameObject loading;
    public NoMessageWrapper noFriend;
    public VirtualList list;
    // The damage detail of one run, placed beside the row's detail button.
    public RectTransform detail;
    public Transform detailContent;
    public GameObject damageItemPrefab;
    private ObjectPool objPool;
    private static GameObject item;
    private List<GameObject> detailItems = new List<GameObject>();

    /// <summary>
    /// The item prefab stays at index 0 and the list prefab at 1.
    /// </summary>
    private static List<GameAssetRequest> request = new List<GameAssetRequest>();
    private static IEnumerator Init()
    {
        if (mInstance == null)
        {
            // The lock covers both loads and is released only after the instance exists.
            Global.locked = true;
            request.Add(GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonFriendItem"));
            yield return request[0];
            // item must be set before the window prefab is instantiated, because the new
            // instance's Awake builds its pool from it.
            item = request[0].asset as GameObject;
            request.Add(GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonFriendList"));
            yield return request[1];
            mInstance = (Instantiate(request[1].asset as GameObject) as GameObject).GetComponent<UIDungeonFriendList>();
            Global.locked = false;
        }
    }

    void Awake()
    {
        objPool = new ObjectPool(item, 10, false);
        list.requestItem = RequestItem;
        list.releaseItem = ReleaseItem;
        loading.SetActive(false);
        detail.gameObject.SetActive(false);
        // The list and the no-friend note start hidden; RequestCallback shows one of them once
        // data arrives.
        list.transform.parent.gameObject.SetActive(false);
        noFriend.gameObject.SetActive(false);
    }

    void Start()
    {
        // The shared loading prefab is parented under loading and keeps its local layout.
        Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform, false);
    }

    void OnDestroy()
    {
        objPool.Destroy();
        objPool = null;
        mInstance = null;
        // Both requests are unloaded and the static list is cleared, so a later Init loads them
        // again from index 0.
        foreach (var req in request)
        {
            req.Unload();
        }
        request.Clear();
    }

    Transform RequestItem(int index)
    {
        GameObject obj = objPool.Retrive();
        // The row index is also the index into friendsInfo, so the count given to Rebuild must
        // match that list.
        obj.GetComponent<UIDungeonFriendItem>().SetData(index, DungeonData.dataBase.friendsInfo[index]);
        return obj.transform;
    }

    void ReleaseItem(Transform item, int index)
    {
        objPool.Recycle(item.gameObject);
    }

    public static IEnumerator Show()
    {
        yield return Init();
        yield return mInstance.popup.Show();
        DungeonSceneManager.Request(DungeonData.Classify.friendsScheduleInfo, null, mInstance.RequestCallback);
        BackInfo info = new BackInfo(mInstance.name);
        info.close = mInstance.Hide;
        EventCenter.Invoke("WindowChange", info);
        // The loading mark stays on until RequestCallback hides it on any reply.
        mInstance.loading.SetActive(true);
    }

    void RequestCallback(int ret, DungeonData.Classify type)
    {
        loading.SetActive(false);
        // A non-zero ret is a failure: the list stays hidden and only the bad network notice
        // shows.
        if (ret != 0)
        {
            NetUtils.BadNetwork();
            return;
        }
        int count = DungeonData.dataBase.friendsInfo.Count;
        if (count == 0)
            noFriend.gameObject.SetActive(true);
        else
        {
            list.transform.parent.gameObject.SetActive(true);
            // Rebuild gets the friendsInfo count, so RequestItem is asked only for indices inside
            // that list.
            list.Rebuild(count);
        }
    }

    /// <summary>
    /// ht holds the row "index" and the world "pos" the panel hangs from.
    /// </summary>
    public void ShowDetail(bool show, Hashtable ht)
    {
        // Old detail rows are destroyed first, so every call, including a hide, leaves no stale
        // rows.
        foreach (var go in detailItems)
        {
            Destroy(go);
        }
        detailItems.Clear();
        detail.gameObject.SetActive(show);
        // When hiding, ht is never read, which is why Hide can pass null.
        if (!show)
            return;
        // ht["pos"] must be a boxed Vector3 and ht["index"] a boxed int, or these casts throw.
        detail.position = (Vector3)ht["pos"];
        foreach (var info in DungeonData.dataBase.friendsInfo[(int)ht["index"]].damageList)
        {
            GameObject go = Instantiate(damageItemPrefab);
            go.transform.SetParent(detailContent, false);
            go.SetActive(true);
            go.GetComponent<UIDungeonDamageItem>().data = info;
            detailItems.Add(go);
        }
    }

    public void Hide()
    {
        ShowDetail(false, null);
        StartCoroutine(popup.Hide());
        // The list is cleared and hidden so the next Show starts from the loading state.
        list.ClearList();
        list.transform.parent.gameObject.SetActive(false);
        noFriend.gameObject.SetActive(false);
        BackInfo info = new BackInfo(mInstance.name);
        info.isCleanList = false;
        EventCenter.Invoke("CloseWindow", info);
    }
}
