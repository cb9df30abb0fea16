/*
 * Shows the message panel. The prefab is loaded once and kept in a static instance, and every Show
 * fetches the messages again from the server. While the request runs, the loading indicator is
 * shown. The result fills a virtual list or shows the empty notice. The list asks for rows by
 * index, and RequestItem fills rows taken from a 20-item pool, which ReleaseItem gets back.
 * Clicking a row's friend button hides the panel and enters that friend's scene.
 */
using LitJson;
using System.Collections;
using UnityEngine;

public class AngryBirdMessagePanel : MonoBehaviour
{
    private static AngryBirdMessagePanel mInstance;
    /// <summary>
    /// Static and shared with the instance; OnDestroy unloads it.
    /// </summary>
    private static GameAssetRequest request;

    public Popup popup;
    public GameObject noMsg;
    public GameObject loading;
    public GameObject itemPrefab;
    public VirtualList list;

    private JsonData[] jsonArray;
    private ObjectPool itemPool;

    void Awake()
    {
        this.list.requestItem += RequestItem;
        this.list.releaseItem += ReleaseItem;
        // Rows come from this pool of 20 and return to it, so one set of objects is reused while
        // scrolling.
        this.itemPool = new ObjectPool(itemPrefab, 20);
    }

    void Start()
    {
        var tmp = Instantiate(Global.assets.loadingPrefab);
        tmp.transform.SetParent(this.loading.transform, false);
    }

    void OnDestroy()
    {
        request.Unload();
    }

    Transform RequestItem(int index)
    {
        GameObject cell = this.itemPool.Retrive();
        AngryBirdMessageItem script = cell.GetComponent<AngryBirdMessageItem>();
        JsonData json = jsonArray == null || jsonArray.Length <= 0 ? null :
                      jsonArray[Mathf.Min(index, jsonArray.Length - 1)];
        script.onFriendCick = OnFriendClick;
        script.SetData(json);
        return cell.transform;
    }

    void ReleaseItem(Transform item, int index)
    {
        this.itemPool.Recycle(item.gameObject);
    }

    void OnFriendClick(int fuid)
    {
        // Hides the panel before the coroutine enters the friend's scene.
        this.Hide();
        CoroutineProxy.Start(AngryBirdContext.Instance.EnterFriend(fuid));
    }

    public static IEnumerator Show()
    {
        if (AngryBirdMessagePanel.mInstance == null)
        {
            // Global.locked is set only while the prefab loads on the first Show.
            Global.locked = true;

            request = GameAssets.LoadAsync<GameObject>("AngryBird/AngryBirdMessagePanel");
            yield return request;

            GameObject prefab = GameObject.Instantiate(request.asset as GameObject);
            mInstance = prefab.GetComponent<AngryBirdMessagePanel>();

            Global.locked = false;
        }

        yield return mInstance.ShowInternal();
    }

    private IEnumerator ShowInternal()
    {
        var info = new BackInfo(name);
        info.close = this.Hide;

        EventCenter.Invoke<BackInfo>("WindowChange", info);
        // The popup animation runs on its own through CoroutineProxy, alongside the request, and
        // is not awaited.
        CoroutineProxy.Start(this.popup.Show());

        // Old rows are cleared and the list hidden before the fetch, so earlier data does not show
        // while loading.
        this.list.ClearList();
        this.list.gameObject.SetActive(false);
        this.noMsg.SetActive(false);
        this.loading.SetActive(true);

        HTTPOperation operation = HTTP.Submit("slingshot/msgcenter/");
        yield return operation;

        JsonData json = operation.GetJsonData();

        if (JsonUtils.GetRequestRet(json) == 0)
        {
            this.jsonArray = JsonUtils.GetArray(json, "data");
            if (this.jsonArray == null || this.jsonArray.Length == 0)
            {
                this.noMsg.SetActive(true);
            }
            else
            {
                this.list.Rebuild(this.jsonArray.Length);
                this.list.gameObject.SetActive(true);
            }
        }
        else
        {
            NetUtils.BadNetwork();
        }

        // The loading indicator is hidden after both success and failure.
        this.loading.SetActive(false);
    }

    public void Hide()
    {
        // Sends the "CloseWindow" event, the counterpart of the "WindowChange" event in
        // ShowInternal.
        BackInfo info = new BackInfo(mInstance.name);
        EventCenter.Invoke("CloseWindow", info);

        CoroutineProxy.Start(this.popup.Hide());
    }
}
