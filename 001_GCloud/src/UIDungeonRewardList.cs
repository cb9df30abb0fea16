/*
 * Shows the reward list popup. Show loads both prefabs once, opens the popup, requests rewardList
 * and registers Hide as the back-close action. The callback then shows either the empty message or
 * the virtual list. The list pulls rows through RequestItem and ReleaseItem, which both use an
 * object pool, and Hide closes the popup, clears the rows and sends CloseWindow.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIDungeonRewardList : MonoBehaviour
{
    public Sprite[] shopProp;
    public static UIDungeonRewardList mInstance;
    public Popup popup;
    public GameObject loading;
    public NoMessageWrapper noReward;
    public VirtualList list;
    private ObjectPool objPool;
    /// <summary>
    /// Row prefab, set in Init before the list prefab is instantiated, because Awake builds the
    /// pool from it.
    /// </summary>
    private static GameObject item;

    /// <summary>
    /// Index 0 holds the row prefab request and index 1 the list prefab request. OnDestroy unloads
    /// both and empties the list.
    /// </summary>
    private static List<GameAssetRequest> request = new List<GameAssetRequest>();
    private static IEnumerator Init()
    {
        if (mInstance == null)
        {
            Global.locked = true;
            request.Add(GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonRewardItem"));
            // The row prefab must load first, since instantiating the list runs Awake, which needs
            // item.
            yield return request[0];
            item = request[0].asset as GameObject;
            request.Add(GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonRewardList"));
            yield return request[1];
            mInstance = (Instantiate(request[1].asset as GameObject) as GameObject).GetComponent<UIDungeonRewardList>();
            Global.locked = false;
        }
    }

    void Awake()
    {
        // The pool of rows is built from the row prefab with a size of 20.
        objPool = new ObjectPool(item, 20, false);
        list.requestItem = RequestItem;
        list.releaseItem = ReleaseItem;

        loading.SetActive(false);
        // The list area and the empty message both start hidden, and RequestCallback shows at most
        // one of them.
        list.transform.parent.gameObject.SetActive(false);
        noReward.gameObject.SetActive(false);

        noReward.SetText(string.Format(Language.GetText("UI.Dungeon.RewardList.NoReward"), Language.GetText("UI.Dungeon.BossName")));
    }

    void Start()
    {
        // The spinner is parented under loading with worldPositionStays false, so it keeps its
        // local layout.
        Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform, false);
    }

    void OnDestroy()
    {
        objPool.Destroy();
        objPool = null;
        mInstance = null;
        foreach (var item in request)
        {
            item.Unload();
        }
        request.Clear();
    }

    /// <summary>
    /// VirtualList calls this for each visible index. It fills a pooled row from rewardInfo[index]
    /// and sets its button state.
    /// </summary>
    Transform RequestItem(int index)
    {
        GameObject obj = objPool.Retrive();
        UIDungeonRewardItem item = obj.GetComponent<UIDungeonRewardItem>();
        item.nick = Utils.ShortenNick(DungeonData.dataBase.rewardInfo[index].name, 6);
        item.dungeonId = DungeonData.dataBase.rewardInfo[index].id;
        item.fbpic = DungeonData.dataBase.rewardInfo[index].fbpic;
        item.damage = DungeonData.dataBase.rewardInfo[index].damage;
        item.text.text = GetItemText(index);
        item.ChangeItemStatus(index);
        return obj.transform;
    }

    string GetItemText(int index)
    {
        // The entry's uid is compared with the current user's uid as a string. A match picks the
        // own-reward text and any other uid picks the assist text; both fill in the boss name, the
        // name shortened to 6, and the reward text.
        if (DungeonData.dataBase.rewardInfo[index].uid == Global.userData.uid.ToString())
        {
            return string.Format(Language.GetText("UI.Dungeon.RewardList.reward"), Language.GetText("UI.Dungeon.BossName"), Utils.ShortenNick(DungeonData.dataBase.rewardInfo[index].name, 6), PropertyUtils.GetText(DungeonData.dataBase.rewardInfo[index].rewardJson));
        }
        else
        {
            return string.Format(Language.GetText("UI.Dungeon.RewardList.reward.assist"), Language.GetText("UI.Dungeon.BossName"), Utils.ShortenNick(DungeonData.dataBase.rewardInfo[index].name, 6), PropertyUtils.GetText(DungeonData.dataBase.rewardInfo[index].rewardJson));
        }
    }

    void ReleaseItem(Transform item, int index)
    {
        // The row goes back to the pool rather than being destroyed.
        objPool.Recycle(item.gameObject);
    }

    public static IEnumerator Show()
    {
        yield return Init();
        yield return mInstance.popup.Show();

        // The loading spinner is turned on after this call, and RequestCallback turns it off.
        DungeonSceneManager.Request(DungeonData.Classify.rewardList, null, mInstance.RequestCallback);

        BackInfo info = new BackInfo(mInstance.name);
        info.close = mInstance.Hide;
        EventCenter.Invoke("WindowChange", info);
        mInstance.loading.SetActive(true);
    }

    void RequestCallback(int ret, DungeonData.Classify type)
    {
        // The spinner goes off in both cases. A failure leaves the list and the empty message
        // hidden.
        loading.SetActive(false);

        if (ret != 0)
        {
            NetUtils.BadNetwork();
            return;
        }

        int count = DungeonData.dataBase.rewardInfo.Count;
        // With 0 entries only the empty message shows; otherwise the list area is shown and
        // Rebuild(count) asks for the rows.
        if (count == 0)
            noReward.gameObject.SetActive(true);
        else
        {
            list.transform.parent.gameObject.SetActive(true);
            list.Rebuild(count);
        }
    }

    public void Hide()
    {
        StartCoroutine(popup.Hide());
        list.ClearList();

        // Both panels are hidden again, so the next Show starts from the same state Awake set.
        list.transform.parent.gameObject.SetActive(false);
        noReward.gameObject.SetActive(false);

        BackInfo info = new BackInfo(mInstance.name);
        info.isCleanList = false;
        EventCenter.Invoke("CloseWindow", info);
    }
}
