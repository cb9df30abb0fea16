/*
 * Popup listing puzzle-piece messages. Initialize loads the row prefab and then the panel prefab,
 * creating one static instance. Show loads on demand, registers the window with its Hide callback,
 * opens the popup, and fetches messages over HTTP. A virtual list pulls pooled rows for each
 * parsed entry. Destroying the panel unloads both assets and clears the instance, so the next Show
 * loads them again.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class UIPuzzleMsg : MonoBehaviour
{
    public GameObject noMsg;
    public GameObject msgContainer;
    public Popup pop;
    public VirtualList list;

    /// <summary>
    /// Row prefab shared by the pool; it must be loaded before the panel is instantiated, because
    /// Awake builds the pool from it.
    /// </summary>
    private static GameObject item;
    public static UIPuzzleMsg mInstance;

    private ObjectPool objPool;
    private List<PuzzleMsgData> _dataList = new List<PuzzleMsgData>();

    /// <summary>
    /// Indices 0 and 1 hold the row and panel requests; OnDestroy empties the list so a reload
    /// starts again at 0.
    /// </summary>
    private static List<GameAssetRequest> request = new List<GameAssetRequest>();

    public static IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            request.Add(GameAssets.LoadAsync<GameObject>("Puzzle/UI_PuzzleMsgItem"));
            yield return request[0];
            item = request[0].asset as GameObject;
            request.Add(GameAssets.LoadAsync<GameObject>("Puzzle/UI_PuzzleMsg"));
            yield return request[1];
            mInstance = Instantiate(request[1].asset as GameObject).GetComponent<UIPuzzleMsg>();
        }
    }

    public static void Show()
    {
        CoroutineProxy.Start(_Show());
    }

    private void Awake()
    {
        objPool = new ObjectPool(item, 20, false);
        list.requestItem = new VirtualListRequestItem(RequestItem);
        list.releaseItem = new VirtualListReleaseItem(ReleaseItem);
        noMsg.SetActive(false);
    }

    private static IEnumerator _Show()
    {
        // Global.locked stays true only while the prefabs load.
        Global.locked = true;
        if (mInstance == null)
        {
            yield return Initialize();
        }
        Global.locked = false;
        CoroutineProxy.Start(mInstance.ShowPanel());
    }

    public IEnumerator ShowPanel()
    {
        BackInfo info = new BackInfo(mInstance.name);
        info.close = Hide;
        EventCenter.Invoke("WindowChange", info);
        // The popup animation runs on its own coroutine, so the HTTP request starts without
        // waiting for it.
        CoroutineProxy.Start(ShowDelegate());
        yield return RequestData();
        // An empty or failed result shows the no-message placeholder instead of the list.
        if (_dataList == null || _dataList.Count == 0)
        {
            noMsg.SetActive(true);
            msgContainer.SetActive(false);
        }
        else
        {
            list.Rebuild(_dataList.Count);
            noMsg.SetActive(false);
            msgContainer.SetActive(true);
        }
    }

    private IEnumerator ShowDelegate()
    {
        yield return pop.Show();
    }

    public void Hide()
    {
        list.ClearList();
        // Closing the panel clears the red-point flag for sent pieces.
        UIPuzzle.mPuzzleData.MarkRedPoint(PuzzleData.RedPointType.sentPiece, false);
        CoroutineProxy.Start(hideDelegate());
    }

    private IEnumerator hideDelegate()
    {
        BackInfo info = new BackInfo(mInstance.name);
        EventCenter.Invoke("CloseWindow", info);
        yield return pop.Hide();
    }

    private IEnumerator RequestData()
    {
        HTTPOperation op = HTTP.Submit("pic/sendMessage");
        Global.loadingActive = true;
        yield return op;
        Global.loadingActive = false;
        JsonData json = op.GetJsonData();
        // A nonzero return code reports a bad network and skips parsing, so _dataList keeps the
        // entries it already had.
        if (JsonUtils.GetRequestRet(json) != 0)
        {
            NetUtils.BadNetwork();
        }
        else
        {
            Parse(json);
        }
    }

    private void Parse(JsonData json)
    {
        _dataList.Clear();
        // Each element of the "data" array becomes one PuzzleMsgData, in server order.
        JsonData[] array = JsonUtils.GetArray(json, "data");
        for (int i = 0; i < array.Length; i++)
        {
            _dataList.Add(new PuzzleMsgData(array[i]));
        }
        list.Rebuild(_dataList.Count);
    }

    /// <summary>
    /// Called by the virtual list for each visible row index; type and picId are set before Init
    /// because Init reads both.
    /// </summary>
    private Transform RequestItem(int index)
    {
        GameObject go = objPool.Retrive();
        UIPuzzleMsgItem msgItem = go.GetComponent<UIPuzzleMsgItem>();
        PuzzleMsgData data = _dataList[index];
        msgItem.type = data.type;
        msgItem.farFromNow = Utils.GetTimeStringBeforeNow(data.time);
        msgItem.picId = data.picId;
        // Rows without friend data skip Init and keep their nickname, head and news text from
        // earlier use.
        if (data.friendData != null)
        {
            msgItem.Init(data.friendData);
        }
        return go.transform;
    }

    /// <summary>
    /// Rows go back to the pool instead of being destroyed.
    /// </summary>
    private void ReleaseItem(Transform item, int index)
    {
        objPool.Recycle(item.gameObject);
    }

    /// <summary>
    /// Clearing mInstance and the request list lets the next Show load everything again.
    /// </summary>
    private void OnDestroy()
    {
        objPool.Destroy();
        objPool = null;
        mInstance = null;
        foreach (GameAssetRequest req in request)
        {
            req.Unload();
        }
        request.Clear();
    }
}
