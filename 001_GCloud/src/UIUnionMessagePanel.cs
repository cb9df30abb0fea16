/*
 * Lists pending union join applications in a VirtualList whose rows come from an object pool.
 * InitData clears the ApplyMessage red dot and requests the messages; UpdateMessage replaces
 * _unionList, attaches the row callbacks and rebuilds the list. Row clicks store
 * CurrentClickMember and send an agree or cancel request; both responses end in InitData, which
 * fetches the list again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public class UIUnionMessagePanel : UnionUIBase {
    public Button CloseBtn;
    public GameObject PrefabRankItem;
    public VirtualList Vlist;
    public GameObject EmptyObj;

    ObjectPool _unionPool;

    List<UnionMemberData> _unionList = new List<UnionMemberData>();

    UnionMemberData CurrentClickMember;


    public override void Awake()
    {
        base.Awake();
        CloseBtn.onClick.AddListener(OnCloseBtn);
        _unionPool = new ObjectPool(PrefabRankItem, 20, false);
        EventCenter.AddListener("UnionAgreeJoin", OnUnionAgreeJoin);
        EventCenter.AddListener("UnionCancelJoin", OnUnionCancelJoin);
        EmptyObj.SetActive(false);
    }

    /// <summary>
    /// The virtual list is cleared on disable, so rows are rebuilt on the next fetch.
    /// </summary>
    void OnDisable()
    {
        Vlist.ClearList();
    }

    public void OnAgreeBtn(UnionMemberData _item)
    {
        CurrentClickMember = _item;
        UnionRequest.UnionAgreeJoinRequest(UnionManager.Instance.UnionId, _item.Uid, UpdateMessageItem);
    }
    public void OnCanceBtn(UnionMemberData _item) 
    {
        CurrentClickMember = _item;
        UnionRequest.UnionCancelJoinRequest(UnionManager.Instance.UnionId, _item.Uid, UpdateCanclItem);
    }

    void UpdateCanclItem(JsonData json)
    {
        InitData();
    }

    void UpdateMessageItem(JsonData json)
    {
        int ret = JsonUtils.GetRequestRet(json);
        // For this code, the clicked applicant gets status No, stops needing approval, and the
        // list is resorted before it is fetched again.
        if (ret == -21036)
        {//已经加入其他军团
            for (int i = 0; i < _unionList.Count; i++)
            {
                var _item = _unionList[i];
                if (_item.Uid == CurrentClickMember.Uid)
                {//拒绝
                    _item.SetApplyType(UnionApplyType.No);
                    _item.IsNeedApprove = false;
                }
            }
            _unionList.Sort(Sort);//如果被拒绝就需要重新排序
            UpdateCanclItem(null);
            return;
        }

        JsonData data = JsonUtils.GetJson(json, "data");
        // The "allowed" array holds the ids now admitted; each is converted to an int.
        JsonData[] ids = JsonUtils.GetArray(data, "allowed");//已转为入会成功

        List<int> idslist = new List<int>();
        for (int i = 0; i < ids.Length; i++)
        {
            int id = JsonUtils.ToInt(ids[i]);
            idslist.Add(id);
        }

        // "UnionAgreeJoin" is raised only when at least one id was allowed.
        if (idslist.Count > 0)
            EventCenter.Invoke("UnionAgreeJoin",idslist);
        UpdateCanclItem(null);
    }

    void OnUnionAgreeJoin(object obj)
    {
    }

    void OnUnionCancelJoin(object obj)
    {
        // A null payload is ignored. Otherwise the entry matching CurrentClickMember's Uid is set
        // to Agree and stops needing approval, then the list is resorted and rebuilt.
        if (obj == null)
            return;
        CurrentClickMember.SetApplyType(UnionApplyType.Agree);
        for (int i = 0; i < _unionList.Count; i++)
        {
            var _item = _unionList[i];
            if (_item.Uid == CurrentClickMember.Uid)
            {//拒绝
                _item.SetApplyType(UnionApplyType.Agree);
                _item.IsNeedApprove = false;
            }
        }
        _unionList.Sort(Sort);//如果被拒绝就需要重新排序

        Vlist.ClearList();
        Vlist.Rebuild(_unionList.Count);
    }



    /// <summary>
    /// Orders entries that still need approval before those that don't. Example: data1 needs
    /// approval and data2 doesn't, so 1 &gt; 0 and the result is -1, putting data1 first. List.Sort
    /// is unstable, so the order among equal entries can change.
    /// </summary>
    public int Sort(UnionMemberData data1, UnionMemberData data2)
    {
        int data1Need = data1.IsNeedApprove == false ? 0 : 1;
        int data2Need = data2.IsNeedApprove == false ? 0 : 1;
        if (data1Need > data2Need)
            return -1;
        else if (data1Need < data2Need)
            return 1;
        return 0;
    }

    public override void InitData(params object[] args)
    {
        base.InitData(args);
        SetBackInfo(OnCloseBtn);
        UnionManager.Instance.RedController.AddRed(UnionRedType.ApplyMessage, false);
        UnionRequest.UnionMessageRequest(UnionManager.Instance.UnionData.GetMyUnionData().UnionId, UpdateMessage);
    }

    void UpdateMessage(System.Object obj)
    {
        _unionList = UnionManager.Instance.GetUnionMessage((JsonData)obj, false);
        Vlist.ClearList();
        Vlist.requestItem = new VirtualListRequestItem(RequestListItem);
        Vlist.releaseItem = new VirtualListReleaseItem(ReleaseListItem);
        Vlist.Rebuild(_unionList.Count);
        EmptyObj.SetActive(_unionList.Count == 0);
    }

    Transform RequestListItem(int index)
    {
        // A negative index logs an error and returns null instead of a row.
        if (index < 0)
        {
            Debug.LogError("RequestUnionListItem invalid index: " + index);
            return null;
        }
        var gameobj = _unionPool.Retrive();
        Transform trans = gameobj.transform;
        trans.GetComponent<UIUnionMessageItem>().SetData(_unionList[index],this);
        return trans;
    }

    void ReleaseListItem(Transform trans, int index)
    {
        // Rows that carry a UIUnionMessageItem go back to the pool; any other transform is only
        // deactivated.
        if (trans.GetComponent<UIUnionMessageItem>() != null)
            _unionPool.Recycle(trans.gameObject);
        else
            trans.gameObject.SetActive(false);
    }


    void OnCloseBtn()
    {
        Hiding();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        EventCenter.RemoveListener("UnionAgreeJoin", OnUnionAgreeJoin);
        EventCenter.RemoveListener("UnionCancelJoin", OnUnionCancelJoin);
    }
}
