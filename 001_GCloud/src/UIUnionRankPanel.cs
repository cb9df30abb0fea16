/*
 * Shows two union leaderboards, one by stars and one by contribution, each in its own virtual list
 * backed by its own object pool, plus a row for the player's own union. InitData selects the star
 * tab and requests both rankings. Each callback parses its ranking and builds the own-union entry.
 * Only the star callback also redraws a list and the own row. TabChange switches which list is
 * visible and rebuilds it from the cached data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using LitJson;

public class UIUnionRankPanel : UnionUIBase
{
    public Button CloseBtn;
    public Button HelpBtn;
    public TabGroup rankTabGroup;
    public GameObject PrefabRankItem;

    /// <summary>
    /// Cached parsed rankings; list items index straight into these, so a list must be rebuilt
    /// after its cache is replaced.
    /// </summary>
    private List<UnionInfoData> _ctbUnionList = new List<UnionInfoData>();
    private List<UnionInfoData> _starUnionList = new List<UnionInfoData>();

    public VirtualList CtbVlist;
    public VirtualList StarVlist;
    /// <summary>
    /// Separate pools built from the same prefab, so each list's release callback returns items to
    /// the pool it took them from.
    /// </summary>
    private ObjectPool _ctbUnionPool;
    private ObjectPool _starUnionPool;

    /// <summary>
    /// 0 means the star tab; any other value means the contribution tab.
    /// </summary>
    private int currentTabGroupIndex;

    public UIUnionRankItem  myRank;

    /// <summary>
    /// Own-union entries for each ranking, filled by the callbacks and shown in myRank by
    /// SetMyRank.
    /// </summary>
    private UnionInfoData myUnionStarRank = new UnionInfoData();
    private UnionInfoData myUnionCtbRank = new UnionInfoData();

    public Sprite starSprite;
    public Sprite contriSprite;

    public override void Awake()
    {
        base.Awake();
        CloseBtn.onClick.AddListener(OnCloseBtn);
        HelpBtn.onClick.AddListener(OnHelpBtn);

        rankTabGroup.onChanged = TabChange;

        _ctbUnionPool = new ObjectPool(PrefabRankItem, 20, false);
        _starUnionPool = new ObjectPool(PrefabRankItem, 20, false);

        CtbVlist.requestItem = CTBRequestListItem;
        CtbVlist.releaseItem = CTBReleaseListItem;

        StarVlist.requestItem = StarRequestListItem;
        StarVlist.releaseItem = StarReleaseListItem;

        StarVlist.ClearList();
        CtbVlist.ClearList();
    }

    public override void InitData(params object[] args)
    {
        base.InitData(args);
        SetBackInfo(OnCloseBtn);
        rankTabGroup.SelectedIndex = 0;
        // The two requests run independently, so their callbacks can arrive in either order.
        UnionRequest.GetUnionStarRankRequest(UnionManager.Instance.UnionId, UpdateRank);
        UnionRequest.GetUnionCtbRankRequest(UnionManager.Instance.UnionId, UpdateCTBRankData);
    }

    private void OnHelpBtn()
    {
        UnionUIManager.GetInstance().Load(UnionUIName.UnionRankHelpPanel);
    }

    /// <summary>
    /// Stores the contribution ranking without redrawing anything; it reaches the screen on the
    /// next tab change or when UpdateRank runs with the contribution tab active.
    /// </summary>
    void UpdateCTBRankData(JsonData json)
    {
        _ctbUnionList=   UnionManager.Instance.UnionData.SetCtbUnionRankList(json);
        var jd = JsonUtils.GetJson(json, "mine");
        myUnionCtbRank.SetUnionInfo(jd);
        myUnionCtbRank.SetUnionId(UnionManager.Instance.UnionId);
        // int.MaxValue is treated as no value, which keeps the contribution read from "mine".
        if (UnionManager.Instance.UnionData.RankCtbNum != int.MaxValue)
        {
            myUnionCtbRank.SetCTb(UnionManager.Instance.UnionData.RankCtbNum);
        }
        myUnionCtbRank.SetName(UnionManager.Instance.UnionData.GetMyUnionData().Name);
        var myrank = UnionManager.Instance.UnionData.GetRank(true);
        // Example: "mine" gives Rank 0 and GetRank(true) returns int.MaxValue, so the stored rank
        // becomes 10000; in every other case GetRank's value is used unchanged.
        if (myUnionCtbRank.Rank == 0 && myrank == int.MaxValue)
        {
            myrank = 10000;
        }
        myUnionCtbRank.SetRank(myrank);
    }

    private void UpdateRank(JsonData json)
    {
        // Star data is always stored; if this callback lands while the contribution tab is
        // active, only that list is redrawn.
        {
            _starUnionList = UnionManager.Instance.UnionData.SetStarUnionRankList(json);
        
            var jd = JsonUtils.GetJson(json, "mine");

            myUnionStarRank.SetUnionInfo(jd);
            myUnionStarRank.SetUnionId(UnionManager.Instance.UnionId);
            if (UnionManager.Instance.UnionData.RankStarNum != int.MaxValue)
            {
                myUnionStarRank.SetStar(UnionManager.Instance.UnionData.RankStarNum);
            }
            myUnionStarRank.SetName(UnionManager.Instance.UnionData.GetMyUnionData().Name);
            var myrank = UnionManager.Instance.UnionData.GetRank(false);
            if (myUnionStarRank.Rank == 0 && myrank == int.MaxValue)
            {
                myrank = 10000;
            }
            myUnionStarRank.SetRank(myrank);
            if (currentTabGroupIndex == 0)
            {
                StarVlist.ClearList();
                StarVlist.Rebuild(_starUnionList.Count);
            }

            // Copies the star-list rank of the entry matching this union into the union's own
            // data; if several entries match, the last one wins.
            for (int i = 0; i < _starUnionList.Count; i++)
            {
                if (_starUnionList[i].UnionId == UnionManager.Instance.UnionId)
                {
                    UnionManager.Instance.UnionData.GetMyUnionData().SetRank(_starUnionList[i].Rank);
                }
            }
        }
        if (currentTabGroupIndex != 0)
        {
            
            CtbVlist.ClearList();
            CtbVlist.Rebuild(_ctbUnionList.Count);
        }
        // The own row is refreshed after either branch, whichever tab is active.
        SetMyRank();
    }

    private void SetMyRank()
    {
        if (currentTabGroupIndex == 0)
        {
            myRank.SetData(myUnionStarRank, true, myUnionStarRank.Rank, this, true);
        }
        else
        {
            myRank.SetData(myUnionCtbRank, false, myUnionCtbRank.Rank, this, true);
        }
    }

    private void TabChange(int index)
    {
        // SetMyRank and the item callbacks read this field, so it is updated before they run.
        currentTabGroupIndex = rankTabGroup.SelectedIndex;
        StarVlist.gameObject.SetActive(index == 0);
        CtbVlist.gameObject.SetActive(index != 0);
        SetMyRank();
        if (currentTabGroupIndex == 0)
        {
            StarVlist.ClearList();
            StarVlist.Rebuild(_starUnionList.Count);
        }
        else
        {
            CtbVlist.ClearList();
            CtbVlist.Rebuild(_ctbUnionList.Count);
        }
    }

    private Transform CTBRequestListItem(int index)
    {
        if (index < 0)
        {
            Debug.LogError("RequestUnionListItem invalid index: " + index);
            return null;
        }

        var trans = _ctbUnionPool.Retrive().transform;
        // index + 1 is passed as the displayed rank, so index 0 shows as rank 1; the flag tells
        // the item whether the star tab is active.
        trans.GetComponent<UIUnionRankItem>().SetData(_ctbUnionList[index],currentTabGroupIndex==0, index+1,this, false);
        return trans;
    }

    private void CTBReleaseListItem(Transform trans, int index)
    {
        // Only objects carrying a rank item go back to the pool; anything else is just hidden.
        if (trans.GetComponent<UIUnionRankItem>() != null)
        {
            _ctbUnionPool.Recycle(trans.gameObject);
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
    }


    private Transform StarRequestListItem(int index)
    {
        if (index < 0)
        {
            Debug.LogError("RequestUnionListItem invalid index: " + index);
            return null;
        }
        var trans = _starUnionPool.Retrive().transform;
        trans.GetComponent<UIUnionRankItem>().SetData(_starUnionList[index], currentTabGroupIndex == 0, index + 1,this, false);
        return trans;
    }

    private void StarReleaseListItem(Transform trans, int index)
    {
        if (trans.GetComponent<UIUnionRankItem>() != null)
        {
            _starUnionPool.Recycle(trans.gameObject);
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
    }

    public void SetData(JsonData data)
    {

    }

    private void OnCloseBtn()
    {
        // Both lists are emptied before hiding so no rows remain on the hidden panel.
        StarVlist.ClearList();
        CtbVlist.ClearList();
        Hiding();
    }
}
