/*
 * Runs a singleton leaderboard popup with two top tabs: star rankings, whose three sub-tabs
 * request global, local and friend lists, and union rankings, whose two sub-tabs request star and
 * contribution lists. Static Show loads the prefab asynchronously on first use, then ShowInternal
 * refreshes the player's own standing and selects tabs; the tab change handlers request each
 * sub-tab's data over HTTP once and cache it in starDatas and unionDatas. Virtual lists pull rows
 * through per-tab delegates that fill pooled items from those caches and recycle them on release.
 * Per-sub-tab isRequesting flags block duplicate requests and drive the loading indicator, while
 * selfRanks feeds the rank tip text.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPanel : MonoBehaviour
{
    /// <summary>
    /// Own ranks are clamped to this value, and the rank tip shows "10000+" for any rank of zero or
    /// below or at least this value.
    /// </summary>
    private const int MaxRank = 10000;
    /// <summary>
    /// Created by Initialize; every static entry point routes through this one instance.
    /// </summary>
    private static LeaderboardPanel instance;
    /// <summary>
    /// Kept so OnDestroy can unload the prefab asset this panel was instantiated from.
    /// </summary>
    private static GameAssetRequest request;
    /// <summary>
    /// Row factory that takes a sub-tab index; GetRequestDelegate binds that index to fit the
    /// VirtualList callback, which only passes the row index.
    /// </summary>
    private delegate Transform LeaderBoardRequestItem(int tabIndex, int index);
    public VirtualList[] starLists;
    public VirtualList[] unionLists;
    public GameObject starRank;
    public GameObject unionRank;
    public Popup popup;
    public SliderPanel sliderPanel;
    public TabGroup tabGroup;
    public TabGroup starTabGroup;
    public TabGroup unionTabGroup;
    public GameObject loading;
    public GameObject startItemPrefab;
    public GameObject unionItemPrefab;
    public Text rankTip;
    public Button UnionLockBtn;

    private SocialListItem socialItem;
    private ObjectPool starItemPool;
    private ObjectPool unionItemPool;
    /// <summary>
    /// Index [0] holds star sub-tabs and [1] union sub-tabs, sized in Awake from the tab groups; an
    /// entry is true while that sub-tab's HTTP request is in flight.
    /// </summary>
    private bool[][] isRequesting = new bool[2][];
    /// <summary>
    /// The player's own rank per top tab and sub-tab, indexed like isRequesting.
    /// </summary>
    private int[][] selfRanks = new int[2][];
    /// <summary>
    /// Star count last applied by UpdateSelfStars; resetting it to 0 makes the next call re-run the
    /// reordering.
    /// </summary>
    private int selfStars = 0;
    /// <summary>
    /// Cached star rankings per sub-tab (0 global, 1 local, 2 friend); null means not loaded yet
    /// and triggers a request on tab change.
    /// </summary>
    private LeaderboardData[][] starDatas = new LeaderboardData[3][];
    /// <summary>
    /// Cached union rankings: [0] from family/starRank and [1] from family/ctbRank; null means not
    /// loaded.
    /// </summary>
    private List<UnionInfoData>[] unionDatas = new List<UnionInfoData>[2] { null, null };

    void Awake()
    {
        loading.SetActive(false);
        // These arrays must exist before any tab handler fires, since the handlers and
        // UpdateLoadingActive index into them.
        isRequesting[0] = new bool[starTabGroup.ButtonCount];
        isRequesting[1] = new bool[unionTabGroup.ButtonCount];
        selfRanks[0] = new int[starTabGroup.ButtonCount];
        selfRanks[1] = new int[unionTabGroup.ButtonCount];

        // One shared social row, appended as the last item of the friend list whenever
        // socialItemCount is 1; it is never pooled.
        socialItem = Global.assets.CreatSocialListItem();
        socialItem.transform.SetParent(transform, false);
        socialItem.gameObject.SetActive(false);
        socialItem.SetSourceType(SocialListItem.SourceType.LeaderBorad);

        tabGroup.onChanged += OnTabChanged;
        starTabGroup.onChanged += OnStarTabChanged;
        unionTabGroup.onChanged += OnUnionTabChanged;
        starItemPool = new ObjectPool(startItemPrefab, 20);
        unionItemPool = new ObjectPool(unionItemPrefab, 20);

        // Each list gets a delegate with its own index captured, so the shared StarRequestItem
        // knows which cache to read.
        for (int i = 0; i < starLists.Length; i++)
        {
            starLists[i].requestItem = GetRequestDelegate(i, StarRequestItem);
            starLists[i].releaseItem = StarReleaseItem;
        }
        for (int i = 0; i < unionLists.Length; i++)
        {
            unionLists[i].requestItem = GetRequestDelegate(i, UnionRequestItem);
            unionLists[i].releaseItem = UnionReleaseItem;
        }

        UnionLockBtn.onClick.AddListener(OnLockUnion);
        // The lock button appears only while unions are closed, covering the union tab with a
        // hint.
        UnionLockBtn.gameObject.SetActive(!UnionDefine.IsUnionOpen);
    }

    void Start()
    {
        Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform, false);

        EventCenter.AddListener("OnRefreshFriendList", OnUpdateFriend);
    }

    void OnDestroy()
    {
        unionItemPool.Destroy();
        starItemPool.Destroy();

        EventCenter.RemoveListener("OnRefreshFriendList", OnUpdateFriend);

        request.Unload();
    }

    /// <summary>
    /// Loads and instantiates the panel only when no instance exists, so it must be awaited before
    /// instance is used.
    /// </summary>
    static public IEnumerator Initialize()
    {
        if (instance == null) {
            request = GameAssets.LoadAsync<GameObject>("Leaderboard/LeaderboardPanel");
            yield return request;
            GameObject prefab = request.asset as GameObject;
            GameObject go = GameObject.Instantiate<GameObject>(prefab);
            instance = go.GetComponent<LeaderboardPanel>();
        }
    }

    static public IEnumerator Show(int tabIndex = -1, int secondTabIndex = -1)
    {
        if (instance == null)  {
            // Global.locked stays true for the whole async load and is cleared once the panel
            // exists.
            Global.locked = true;
            yield return Initialize();
            Global.locked = false;
        }

        instance.ShowInternal(tabIndex, secondTabIndex);
    }

    void OnUpdateFriend(object args)
    {
        // Dropping the friend cache and zeroing selfStars forces a fresh request and a later
        // re-run of UpdateSelfStars; re-applying the current star sub-tab requests again if the
        // friend tab is selected.
        starDatas[2] = null;
        starLists[2].ClearList();
        selfStars = 0;

        OnStarTabChanged(starTabGroup.SelectedIndex);
    }

    public void OnCloseClick()
    {
        HideInternal(true);
    }

    static public void Hide(bool autoDestroy = true)
    {
        if (instance != null) {
            instance.HideInternal(autoDestroy);
        }
    }

    public void ShowInternal(int tabIndex = -1, int secondTabIndex = -1)
    {
        // Returning while visible keeps repeated Show calls from restarting the popup animations
        // or resetting tabs.
        if (popup.visible) {
            return;
        }

        // Own stars and union ranks are refreshed before tab selection so the tab handlers and
        // rank tip read current values.
        UpdateSelfStars();
        UpdateUnionRank();
        CoroutineProxy.Start(popup.Show());
        CoroutineProxy.Start(sliderPanel.Show());
        // A negative tabIndex keeps the previous selection, or 0 when it was -1 after hiding.
        // Example: Show(1, 1) selects the union tab, keeps the star sub-tab, and sets union
        // sub-tab 1.
        tabGroup.SelectedIndex = tabIndex < 0 ? Mathf.Max(tabGroup.SelectedIndex, 0) : tabIndex;
        // secondTabIndex applies only to the sub-tab group of the chosen top tab; the other group
        // keeps its selection or falls back to 0.
        starTabGroup.SelectedIndex = (tabGroup.SelectedIndex != 0 || secondTabIndex < 0) ? Mathf.Max(starTabGroup.SelectedIndex, 0) : secondTabIndex;
        unionTabGroup.SelectedIndex = (tabGroup.SelectedIndex != 1 || secondTabIndex < 0) ? Mathf.Max(unionTabGroup.SelectedIndex, 0) : secondTabIndex;

        var args = new BackInfo(this.name);
        args.close = this.OnCloseClick;
        EventCenter.Invoke("WindowChange", args);
    }

    public void HideInternal(bool autoDestroy)
    {
        if (!popup.visible)
        {
            return;
        }
        // Setting -1 fires OnTabChanged, which hides the slider panel; the next ShowInternal
        // without a tab index then starts from tab 0.
        tabGroup.SelectedIndex = -1;
        popup.autoDestory = autoDestroy;
        StartCoroutine(popup.Hide());

        var args = new BackInfo(this.name);
        EventCenter.Invoke("CloseWindow", args);
    }

    private void UpdateUnionRank()
    {
        if (UnionManager.Instance.IsHaveUnion)
        {
            // GetRank(false) fills union sub-tab 0 and GetRank(true) sub-tab 1, each clamped to
            // MaxRank.
            selfRanks[1][0] = Mathf.Min(MaxRank, UnionManager.Instance.UnionData.GetRank(false));
            selfRanks[1][1] = Mathf.Min(MaxRank, UnionManager.Instance.UnionData.GetRank(true));
        }
        else
        {
            selfRanks[1][0] = MaxRank;
            selfRanks[1][1] = MaxRank;
        }

    }

    private void UpdateRankTip()
    {
        string tip = string.Empty;
        if (tabGroup.SelectedIndex == 1)
        {
            // On the union tab, lacking a union or having unions closed replaces the rank text
            // with an unlock hint.
            if (!UnionManager.Instance.IsHaveUnion || !UnionDefine.IsUnionOpen)
            {
                tip = Language.GetText("UI.Profile.UnlockUnion.tip");
                rankTip.text = tip;
                return;
            }
        }

        int selfRank = 0;
        if (tabGroup.SelectedIndex == 0 && starTabGroup.SelectedIndex >= 0)
        {

            selfRank = selfRanks[0][starTabGroup.SelectedIndex];
        }
        else if (tabGroup.SelectedIndex == 1 && unionTabGroup.SelectedIndex >= 0)
        {
            selfRank = selfRanks[1][unionTabGroup.SelectedIndex];
        }
        // Example: a rank of 0 or 10000 shows "10000+", while 57 shows "57".
        tip = string.Format(Language.GetText("Leaderboard.TopGlobal"), (selfRank <= 0 || selfRank >= MaxRank) ? (MaxRank + "+") : selfRank.ToString());

        rankTip.text = tip;
    }

    /// <summary>
    /// The indicator reflects only the currently visible sub-tab, so switching away from a pending
    /// request hides it.
    /// </summary>
    private void UpdateLoadingActive()
    {
        bool active = false;
        if (tabGroup.SelectedIndex == 0)
        {
            if (starTabGroup.SelectedIndex >= 0)
            {
                active = isRequesting[0][starTabGroup.SelectedIndex];
            }
        }
        else if (tabGroup.SelectedIndex == 1 && unionTabGroup.SelectedIndex >= 0)
        {
            active = isRequesting[1][unionTabGroup.SelectedIndex];
        }

        loading.SetActive(active);
    }

    private void OnTabChanged(int tabIndex)
    {
        if (tabGroup.SelectedIndex == 0)
        {
            starRank.SetActive(true);
            unionRank.SetActive(false);
            UpdateStarList(starTabGroup.SelectedIndex);
        }
        else if (tabGroup.SelectedIndex == 1)
        {
            starRank.SetActive(false);
            unionRank.SetActive(true);
            UpdateUnionList(unionTabGroup.SelectedIndex);
        }
        // The slider is shown for any selected tab and hidden only when the selection is cleared
        // to -1.
        if (tabGroup.SelectedIndex >= 0 && !sliderPanel.visible)
        {
            CoroutineProxy.Start(sliderPanel.Show());
        }
        else if (tabGroup.SelectedIndex < 0 && sliderPanel.visible)
        {
            CoroutineProxy.Start(sliderPanel.Hide());
        }
        if (tabGroup.SelectedIndex >= 0)
        {
            UpdateRankTip();
        }
        UpdateLoadingActive();
    }

    private void OnLockUnion()
    {
        if (!UnionDefine.IsUnionOpen)
        {
            string tip = string.Format(Language.GetText("UI.union.notopen"), UnionManager.Instance.Utils.GetStartTimeDay());
            TopTip.Show(tip);
        }
    }
    private void OnStarTabChanged(int tabIndex)
    {
        if (tabIndex < 0)
        {
            return;
        }

        for (int i = 0; i < starLists.Length; ++i)
        {
            // Every list is hidden and cleared except the selected one, which is scrolled to the
            // top and either requested or rebuilt from cache.
            starLists[i].gameObject.SetActive(tabIndex == i);
            starLists[i].ClearList();
            if (tabIndex == i)
            {
                starLists[i].scrollRect.normalizedPosition = new Vector2(0, 1);

                // While a request is pending, UpdateStarList finds a null cache and just clears
                // the list; the response handler rebuilds it.
                if (starDatas[i] == null && !isRequesting[0][tabIndex])
                {
                    RequestStarData(i);
                }
                else
                {
                    UpdateStarList(i);
                }
            }
        }
        UpdateRankTip();
    }

    private void OnUnionTabChanged(int tabIndex)
    {
        if (tabIndex < 0)
        {
            return;
        }

        // With unions closed no request is made and the lists keep their current state.
        if (!UnionDefine.IsUnionOpen) return;

        for (int i = 0; i < unionLists.Length; ++i)
        {
            unionLists[i].gameObject.SetActive(unionTabGroup.SelectedIndex == i);
            unionLists[i].ClearList();
            if (tabIndex == i)
            {
                if (unionDatas[i] == null && !isRequesting[1][i])
                {
                    RequestUnionData(i);
                }
                else
                {
                    UpdateUnionList(i);
                }
            }
        }

        UpdateRankTip();
    }

    private VirtualListRequestItem GetRequestDelegate(int tabIndex, LeaderBoardRequestItem requestItem)
    {
        // The lambda captures tabIndex per call, so each list keeps its own value.
        return new VirtualListRequestItem((index) => { return requestItem(tabIndex, index); });
    }

    private Transform StarRequestItem(int tabIndex, int index)
    {
        // In the friend list the social row takes the last index, since UpdateStarList counts it
        // as one extra row.
        if (tabIndex == 2 && socialItemCount > 0 && index == starLists[2].itemCount - 1)
        {
            socialItem.gameObject.SetActive(true);
            return socialItem.transform;
        }

        // Returns null for rows past the cached data.
        if (starDatas[tabIndex] != null && tabIndex >= 0)
        {
            LeaderboardData[] datas = starDatas[tabIndex];
            if (datas != null && datas.Length > index)
            {
                GameObject item = starItemPool.Retrive();
                LeaderboardListItem itemComp = item.transform.GetComponent<LeaderboardListItem>();
                itemComp.onCheckIslandBack = CheckIslandBack;
                itemComp.data = datas[index];
                return item.transform;
            }
        }

        return null;
    }
    private void StarReleaseItem(Transform item, int index)
    {
        // The social row is hidden and reparented to the panel instead of pooled, so it survives
        // list clears and can be reused.
        if (item == socialItem.transform)
        {
            item.gameObject.SetActive(false);
            item.SetParent(transform, false);
        }
        else
        {
            starItemPool.Recycle(item.gameObject);
        }
    }

    private Transform UnionRequestItem(int tabIndex, int index)
    {
        // There is no bounds check; it relies on UpdateUnionList having rebuilt the list with the
        // cached Count.
        GameObject item = unionItemPool.Retrive();
        var itemComp = item.transform.GetComponent<LeaderboardUnionItem>();
        // The rank shown is the row position plus one; the flag tells the item whether it shows
        // the star list (sub-tab 0).
        itemComp.SetData(unionDatas[tabIndex][index], tabIndex == 0, (index + 1));
        return item.transform;
    }
    private void UnionReleaseItem(Transform item, int index)
    {
        unionItemPool.Recycle(item.gameObject);
    }
    private void CheckIslandBack()
    {
        // Re-shows with the current tabs; ShowInternal returns early if the popup is still
        // visible.
        ShowInternal(-1);
    }

    void RequestStarData(int tabIndex)
    {
        // A cached list or pending request makes this a no-op, so star data is fetched at most
        // once until a cache is cleared.
        if (starDatas[tabIndex] != null || isRequesting[0][tabIndex])
        {
            return;
        }

        isRequesting[0][tabIndex] = true;
        UpdateLoadingActive();

        WWWForm form = new WWWForm();
        if (tabIndex == 0)
        {
            form.AddField("type", "global");
        }
        else if (tabIndex == 1)
        {
            form.AddField("type", "local");
        }
        else if (tabIndex == 2)
        {
            form.AddField("type", "friend");
        }

        HTTP.Submit("rank/getNew/", form, (JsonData json) =>
        {

            // The flag is cleared before the result is checked, so a failed request leaves the
            // cache null and the next tab change retries.
            isRequesting[0][tabIndex] = false;
            UpdateLoadingActive();

            if (JsonUtils.GetRequestRet(json) == 0)
            {
                var items = JsonUtils.GetArray(json, "list");
                starDatas[tabIndex] = new LeaderboardData[items.Length];
                for (int i = 0; i < items.Length; i++)
                {
                    LeaderboardData data = new LeaderboardData();
                    data.Parse(items[i]);
                    starDatas[tabIndex][i] = data;
                }
                // A missing "self" field defaults to MaxRank, which the tip shows as "10000+".
                selfRanks[0][tabIndex] = JsonUtils.GetInt(json, "self", MaxRank);
                UpdateStarList(tabIndex);
                UpdateRankTip();
                string msg = JsonUtils.GetString(json, "msg", string.Empty);
                if (!string.IsNullOrEmpty(msg))
                {
                    TopTip.Show(msg);
                }
            }
            else
            {
                // The bad-network notice is shown only while the popup object is active.
                if (popup.gameObject.activeSelf)
                {
                    NetUtils.BadNetwork();
                }
            }
        });
    }

    void RequestUnionData(int tabIndex)
    {
        if (unionDatas[tabIndex] != null || isRequesting[1][tabIndex])
        {
            return;
        }

        isRequesting[1][tabIndex] = true;
        UpdateLoadingActive();

        WWWForm form = new WWWForm();
        form.AddField("history", UnionManager.Instance.UnionId);

        // Sub-tab 0 uses the star ranking endpoint; any other index uses the contribution
        // endpoint.
        string api = (tabIndex == 0) ? "family/starRank" : "family/ctbRank";
        HTTP.Submit(api, form, (JsonData json) =>
        {
            isRequesting[1][tabIndex] = false;
            UpdateLoadingActive();

            if (JsonUtils.GetRequestRet(json) == 0)
            {
                if (tabIndex == 0)
                {
                    unionDatas[0] = UnionManager.Instance.UnionData.SetStarUnionRankList(json);
                }
                else
                {
                    unionDatas[1] = UnionManager.Instance.UnionData.SetCtbUnionRankList(json);
                }
                // Own union ranks are re-read after the list is stored, before the tip and list
                // are refreshed.
                UpdateUnionRank();
                UpdateRankTip();
                UpdateUnionList(tabIndex);

            }
            else
            {
                if (popup.gameObject.activeSelf)
                {
                    NetUtils.BadNetwork();
                }
            }
        });
    }

    /// <summary>
    /// Moves the player's entry within each cached star list to match current stars without a
    /// server request; it does nothing until stars differ from the last applied count.
    /// </summary>
    void UpdateSelfStars()
    {
        if (starDatas == null || selfStars == Global.userData.stars)
        {
            return;
        }

        for (int i = 0; i < starDatas.Length; ++i)
        {
            int oldIndex = -1;
            int newIndex = -1;
            if (starDatas[i] == null) continue;

            for (int j = 0; j < starDatas[i].Length; ++j)
            {
                if (starDatas[i][j].uid == Global.userData.uid)
                {
                    oldIndex = j;
                    break;
                }
            }
            // newIndex is the first entry whose star count the player's stars meet or exceed, or
            // -1 if none.
            for (int j = 0; j < starDatas[i].Length; ++j)
            {
                if (Global.userData.stars >= starDatas[i][j].star)
                {
                    newIndex = j;
                    break;
                }
            }
            // When moving down, removing the old slot shifts later entries up one. Example: old 2,
            // first matching entry 5; entries 3 and 4 move to 2 and 3, so the player lands at 4.
            if (oldIndex >= 0 && newIndex > oldIndex)
            {
                newIndex--;
            }

            if (oldIndex >= 0)
            {
                starDatas[i][oldIndex].star = Global.userData.stars;
            }
            // A player not yet listed but qualifying replaces the last entry and is then moved up
            // from that slot.
            if (oldIndex == -1 && newIndex != -1)
            {
                LeaderboardData lastData = starDatas[i][starDatas[i].Length - 1];
                lastData.uid = Global.userData.uid;
                lastData.name = Global.userData.nick;
                lastData.head = Global.userData.head;
                lastData.headUrl = Global.userData.headUrl;
                lastData.star = Global.userData.stars;
                oldIndex = starDatas[i].Length - 1;
            }
            if (oldIndex != -1 && newIndex != -1 && newIndex != oldIndex)
            {
                LeaderboardData data = starDatas[i][oldIndex].GetClone();
                data.rank = newIndex + 1;
                if (newIndex < oldIndex)
                {
                    // Moving up: entries from newIndex to oldIndex-1 shift one slot down and their
                    // rank rises by one. Example: old 5, new 2 moves entries 2–4 to 3–5.
                    for (int j = oldIndex; j > newIndex; --j)
                    {
                        starDatas[i][j] = starDatas[i][j - 1];
                        starDatas[i][j].rank += 1;
                    }
                }
                else
                {
                    // Moving down: entries between old and new shift one slot up and their rank
                    // drops by one.
                    for (int j = oldIndex; j < newIndex; ++j)
                    {
                        starDatas[i][j] = starDatas[i][j + 1];
                        starDatas[i][j].rank -= 1;
                    }
                }
                selfRanks[0][i] = newIndex + 1;
                UpdateRankTip();
                starDatas[i][newIndex] = data;
                // The list is rebuilt here only while popup.visible is false.
                if (!popup.visible)
                {
                    UpdateStarList(i);
                }
            }
        }
        // Recorded even when nothing moved, so later calls skip until the star count changes.
        selfStars = Global.userData.stars;
    }

    private void UpdateStarList(int tabIndex)
    {
        if (tabIndex < 0)
        {
            return;
        }

        starLists[tabIndex].ClearList();
        // A null cache leaves the list cleared and empty until data arrives.
        if (tabIndex < 0 || starDatas[tabIndex] == null)
        {
            return;
        }
        // Example: a friend list of 8 entries with socialItemCount 1 gives 9 rows, the last being
        // the social row.
        int itemCount = starDatas[tabIndex].Length + ((tabIndex == 2) ? socialItemCount : 0);
        starLists[tabIndex].Rebuild(itemCount);
    }

    private int socialItemCount
    {
        get
        {
            // One extra row when friends can be invited or the user is a guest, otherwise none.
            return (FriendsController.GetInstance().CanInviteFriends || Global.isGuest) ? 1 : 0;
        }
    }

    private void UpdateUnionList(int tabIndex)
    {
        if (tabIndex < 0)
        {
            return;
        }

        // A null cache rebuilds the list with zero rows.
        int cnt = (unionDatas[tabIndex] != null) ? unionDatas[tabIndex].Count : 0;
        unionLists[tabIndex].Rebuild(cnt);
    }
}
