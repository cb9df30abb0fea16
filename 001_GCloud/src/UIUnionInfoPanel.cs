/*
 * Shows one union's details and member list, first from the UnionInfoData passed in and then
 * refreshed by two chained server requests: union info, then members. When the member response
 * arrives, the list switches to the daily-contribution sort and the action buttons are shown or
 * hidden by the viewer's membership and role. Member rows come from a VirtualList that pulls rows
 * on demand from an object pool, indexing the sorted temp list or the raw member list depending on
 * isTab. EventCenter events for member exit, edits, joins, red dots and own role changes refresh
 * parts of the panel; the listeners added in Awake are removed in OnDestroy.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

public class UIUnionInfoPanel : UnionUIBase
{
    public Text UnionNameLabel;
    public Text ApproveLabel;
    public Text NeedStarLabel;
    public Text NoticeLabel;
    public Text MemberNumLabel;
    public Text RankLabel;
    public Image FlagImage;
    public Button CloseButton;
    public Button ApplyButton;
    public Button MessageButton;
    public Button SettingButton;
    public Button QuitButton;
    public Button EnterButton;

    /// <summary>
    /// item列表
    /// </summary>
    public GameObject _prefabUnionItem;
    /// <summary>
    /// 虚拟列表
    /// </summary>
    public VirtualList Vlist;
    /// <summary>
    /// 对像池
    /// </summary>
    ObjectPool _unionPool;
    /// <summary>
    /// Red-dot marker for pending join applications, switched by OnSetRedMember.
    /// </summary>
    public GameObject RedMemberobj;
    public Button SelectBtn;
    public Button SelectImageBtn;
    public Button SelectDayBtn;
    public Button SelectWeekBtn;
    public Text SelectDesc;

    /// <summary>
    /// Day/week dropdown, toggled by SelectBtn and SelectImageBtn and hidden again once an option
    /// is picked.
    /// </summary>
    public GameObject SelectItem;

    UnionInfoData _unionInfoData;

    /// <summary>
    /// Member list as returned by _unionInfoData.GetMemberData() in UpdataUnionInfoMemberData; rows
    /// read from it when isTab is false.
    /// </summary>
    List<UnionMemberData> _unionMemberList = new List<UnionMemberData>();

    /// <summary>
    /// Copy of the member data that UpdateList refills and sorts on every tab change; rows read
    /// from it when isTab is true.
    /// </summary>
    readonly List<UnionMemberData> _unionMemberTempList = new List<UnionMemberData>();

    /// <summary>
    /// Chooses which list RequestListItem indexes, so it must match the list whose Count was passed
    /// to Vlist.Rebuild or row indexes can run past the end.
    /// </summary>
    bool isTab = false;
    /// <summary>
    /// Toggle states read only by OnContriDay and OnContriWeek.
    /// </summary>
    bool isDay = false;
    bool isWeek = false;
    /// <summary>
    /// Last tab given to OnTabChanged (0 day, 1 week, 3 unsorted); UpdataMemeberInfo rebuilds with
    /// it and every row receives it.
    /// </summary>
    int CurrentIndex;

    /// <summary>
    /// Needs InitData to have set _unionInfoData; otherwise this dereferences null.
    /// </summary>
    public int GetUnionId()
    {
        return _unionInfoData.UnionId;
    }

    #region UI

    /// <summary>
    /// Every action button starts hidden and stays so until SetButton runs after the member
    /// response.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        CloseButton.onClick.AddListener(OnCloseBtn);
        MessageButton.onClick.AddListener(OnMessageBtn);
        SettingButton.onClick.AddListener(OnSettingButton);
        ApplyButton.onClick.AddListener(OnApplyButton);
        QuitButton.onClick.AddListener(OnQuitButton);
        EnterButton.onClick.AddListener(OnEnterButton);
        MessageButton.gameObject.SetActive(false);
        QuitButton.gameObject.SetActive(false);
        SettingButton.gameObject.SetActive(false);
        ApplyButton.gameObject.SetActive(false);
        EnterButton.gameObject.SetActive(false);

        _unionPool = new ObjectPool(_prefabUnionItem, 20, false);
        EventCenter.AddListener("UnionMemberExit", UpdataMemeberInfo);
        EventCenter.AddListener("UnionModify", OnUnionModify);
        EventCenter.AddListener("UnionAgreeJoin", OnUnionAgreeJoin);
        EventCenter.AddListener("UnionRed", OnUnionRed);
        EventCenter.AddListener("PositionChangeSelf", OnSelfPositionChange);

        // Null makes OnSetRedMember read the stored red state from RedController instead of an
        // event value.
        OnSetRedMember(null);
        ResetData();

        SelectBtn.onClick.AddListener(OnSelect);
        SelectDayBtn.onClick.AddListener(OnSelectDay);
        SelectWeekBtn.onClick.AddListener(OnSelectWeek);
        SelectImageBtn.onClick.AddListener(OnSelect);
        SelectItem.SetActive(false);
    }

    void OnSelect()
    {
        bool setactive = SelectItem.activeSelf;
        SelectItem.SetActive(!setactive);
    }

    /// <summary>
    /// Also called after members load, so every member refresh lands on the daily ranking (tab 0).
    /// </summary>
    void OnSelectDay()
    {
        SelectDesc.text = Language.GetText("UI.union.contributeDay");
        SelectItem.SetActive(false);
        OnTabChanged(0);
    }

    void OnSelectWeek()
    {
        SelectDesc.text = Language.GetText("UI.union.contributeWeek");
        SelectItem.SetActive(false);
        OnTabChanged(1);
    }

    void ResetData()
    {
        UnionNameLabel.text = string.Empty;
        ApproveLabel.text = string.Empty;
        NeedStarLabel.text = string.Empty;
        MemberNumLabel.text = string.Empty;
        NoticeLabel.text = string.Empty;
        // Same "10000+" text that SetData shows when Rank is -1.
        RankLabel.text = string.Format(Language.GetText("UI.union.member.rank"), "10000+");
        // Shows the flag for id 1 until SetData replaces it with data.Flag.
        FlagImage.sprite = UnionManager.Instance.Utils.GetUnionFlage(1);
    }

    /// <summary>
    /// Expects a Hashtable with an int "type" and, for ApplyMessage, a bool "show"; other types are
    /// ignored and a different payload fails the casts.
    /// </summary>
    void OnUnionRed(object obj)
    {
        Hashtable param = (Hashtable)obj;
        int type = (int)param["type"];
        if (type == (int)UnionRedType.ApplyMessage)
        {
            OnSetRedMember(param["show"]);
        }
    }

    void OnSetRedMember(object obj = null)
    {
        if (obj == null)
        {
            RedMemberobj.SetActive(UnionManager.Instance.RedController.GetUnionRedByType(UnionRedType.ApplyMessage));
        }
        else
        {
            RedMemberobj.SetActive((bool)obj);
        }
    }

    /// <summary>
    /// Refetches the whole union info; that callback chains the member request, so a new member
    /// appears only after both responses.
    /// </summary>
    void OnUnionAgreeJoin(object obj)
    {
        Vlist.ClearList();
        isTab = false;
        UnionRequest.GetUnionInfoRequest(_unionInfoData.UnionId, UpdateUnionInfoData);
    }

    /// <summary>
    /// Reapplies the current data with isInit false, so UnionInfoUpdate is raised if the union
    /// panel exists.
    /// </summary>
    void OnUnionModify(object obj)
    {
        SetData(_unionInfoData, false);
    }

    /// <summary>
    /// Removes the leaving uid from both lists (first match only) and from _unionInfoData, then
    /// refreshes labels and rebuilds the current tab; breaking right after Remove keeps the loop
    /// from stepping over a shifted element.
    /// </summary>
    void UpdataMemeberInfo(object obj)
    {
        int uid = (int)obj;
        for (int i = 0; i < _unionMemberList.Count; i++)
        {
            UnionMemberData data = _unionMemberList[i];
            if (uid == data.Uid)
            {
                _unionMemberList.Remove(data);
                _unionInfoData.RemvoeMemberItemById(data.Uid);
                break;
            }
        }

        for (int i = 0; i < _unionMemberTempList.Count; i++)
        {
            UnionMemberData data = _unionMemberTempList[i];
            if (uid == data.Uid)
            {
                _unionMemberTempList.Remove(data);
                _unionInfoData.RemvoeMemberItemById(data.Uid);
                break;
            }
        }

        SetData(_unionInfoData, false);
        OnTabChanged(CurrentIndex);
    }

    /// <summary>
    /// Alternates between tabs: first call shows the day sort (tab 0) and sets isDay, the next
    /// shows the unsorted list (tab 3) and clears it; the week toggle is reset either way.
    /// </summary>
    void OnContriDay()
    {
        if (isDay)
        {
            OnTabChanged(3);
            isDay = !isDay;
        }
        else
        {
            OnTabChanged(0);
            isDay = !isDay;
        }
        isWeek = false;
    }

    void OnContriWeek()
    {
        if (isWeek)
        {
            OnTabChanged(3);
            isWeek = !isWeek;
        }
        else
        {
            OnTabChanged(1);
            isWeek = !isWeek;
        }
        isDay = false;
    }


    #endregion

    /// <summary>
    /// Runs on every show, rebinding the list callbacks and dropping rows left from the previous
    /// union.
    /// </summary>
    void OnEnable()
    {
        Vlist.requestItem = RequestListItem;
        Vlist.releaseItem = ReleaseListItem;
        Vlist.ClearList();
        isTab = false;
    }

    /// <summary>
    /// Expects args[0] to be a UnionInfoData; without it the panel logs and stops, leaving buttons
    /// hidden. The passed data is shown at once and overwritten when the request returns.
    /// </summary>
    public override void InitData(params object[] args)
    {
        base.InitData(args);
        SetBackInfo(OnCloseBtn);
        _unionInfoData = null;

        if (args.Length > 0)
        {
            _unionInfoData = (UnionInfoData)args[0];
        }
        if (_unionInfoData == null)
        {
            Debug.LogError("UIUnionInfoPanel _UnionInfoData is Null");
            return;
        }

        UnionRequest.GetUnionInfoRequest(_unionInfoData.UnionId, UpdateUnionInfoData);
        SetData(_unionInfoData);
    }

    public void SetData(UnionInfoData data, bool isInit = true)
    {
        _unionInfoData = data;
        UnionNameLabel.text = data.Name;
        ApproveLabel.text = UnionManager.Instance.Utils.GetUnionApproveTypeDesc(data.ApproveType);
        NeedStarLabel.text = data.NeedStar.ToString();
        // For example 12 members of 30 gives "12/30".
        string memberNum = string.Format("{0}/{1}",data.CurrentMeberNum, data.MaxMemberNum);
        MemberNumLabel.text = memberNum;
        NoticeLabel.text = data.Notice;
        if (data.Rank == -1)
        {
            RankLabel.text = string.Format(Language.GetText("UI.union.member.rank"), "10000+");
        }
        else
        {
            RankLabel.text = string.Format(Language.GetText("UI.union.member.rank"), data.Rank);
        }
        FlagImage.sprite = UnionManager.Instance.Utils.GetUnionFlage(data.Flag);
        // Raised only on refreshes, not on the first fill from InitData, and only while the union
        // panel exists.
        if (!isInit && UnionUIManager.GetInstance().IsExist(UnionUIName.UnionPanel))
        {
            EventCenter.Invoke("UnionInfoUpdate", null);
        }
    }

    /// <summary>
    /// Merges the "data" node into the existing _unionInfoData, then requests members; a missing
    /// node ends the chain, so members never load and buttons stay hidden.
    /// </summary>
    void UpdateUnionInfoData(JsonData json)
    {
        JsonData data = JsonUtils.GetJson(json, "data");
        if (data == null)
        {
            Debug.LogError("UIUnionInfoPanel GetUnionInfoRequest Data is Error");
            return;
        }
        _unionInfoData.InitDataInfo(data);
        SetData(_unionInfoData, false);
        UnionRequest.GetUnionMemberInfoRequest(_unionInfoData.UnionId, UpdataUnionInfoMemberData);
    }

    /// <summary>
    /// The first three checks all need the panel opened from the union panel, this union to be the
    /// player's own, and the role permission from UnionData.
    /// </summary>
    bool IsCanApprove()
    {
        return UnionManager.Instance.IsUnionPanel && _unionInfoData.UnionId == UnionManager.Instance.UnionId && UnionManager.Instance.UnionData.IsCanApprove();
    }
    bool IsCanQuitUnion()
    {
        return UnionManager.Instance.IsUnionPanel && _unionInfoData.UnionId == UnionManager.Instance.UnionId && UnionManager.Instance.UnionData.IsCanQuitUnion();
    }
    bool IsCanModify()
    {
        return UnionManager.Instance.IsUnionPanel && _unionInfoData.UnionId == UnionManager.Instance.UnionId && UnionManager.Instance.UnionData.IsCanModify();
    }
    /// <summary>
    /// Apply shows for any other union, except when the player has joined one and is inside the
    /// union panel.
    /// </summary>
    bool IsCanApply()
    {
        return UnionManager.Instance.UnionId != _unionInfoData.UnionId && !(UnionManager.Instance.IsJoinUnion && UnionManager.Instance.IsUnionPanel);
    }
    /// <summary>
    /// Enter shows for the player's own union when opened outside the union panel.
    /// </summary>
    bool IsCanEnter()
    {
        return _unionInfoData.UnionId == UnionManager.Instance.UnionId && !UnionManager.Instance.IsUnionPanel;
    }

    void SetButton()
    {
        MessageButton.gameObject.SetActive(IsCanApprove());
        QuitButton.gameObject.SetActive(IsCanQuitUnion());
        SettingButton.gameObject.SetActive(IsCanModify());
        ApplyButton.gameObject.SetActive(IsCanApply());
        EnterButton.gameObject.SetActive(IsCanEnter());
    }

    void UpdataUnionInfoMemberData(JsonData json)
    {
        // For the player's own union the same json also updates UnionManager's UnionData, so the
        // role checks in SetButton below see fresh members.
        if (_unionInfoData.UnionId == UnionManager.Instance.UnionId)
        {
            UnionManager.Instance.UnionData.SetMemberData(json);
        }

        _unionInfoData.SetMemberData(json);
        _unionMemberList = _unionInfoData.GetMemberData();
        OnSelectDay();
        SetButton();
    }


    #region Virtual List

    /// <summary>
    /// VirtualList calls this for each visible index; a pooled row is filled from the list chosen
    /// by isTab, e.g. index 0 becomes rank 1.
    /// </summary>
    Transform RequestListItem(int index)
    {
        if (index < 0)
        {
            Debug.LogError("RequestUnionListItem invalid index: " + index);
            return null;
        }

        Transform tr = _unionPool.Retrive().transform;
        UIUnionInfoItem item = tr.GetComponent<UIUnionInfoItem>();

        //+1为成员排名
        if (isTab)
        {
            item.InitData(_unionMemberTempList[index], index + 1, _unionInfoData.UnionId, true, CurrentIndex);
        }
        else
        {
            item.InitData(_unionMemberList[index], index + 1, _unionInfoData.UnionId, true, CurrentIndex);
        }

        return tr;
    }

    /// <summary>
    /// Rows carrying UIUnionInfoItem return to the pool; anything else is only hidden.
    /// </summary>
    void ReleaseListItem(Transform trans, int index)
    {
        UIUnionInfoItem item = trans.GetComponent<UIUnionInfoItem>();
        if (item != null)
        {
            _unionPool.Recycle(trans.gameObject);
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
    }

    #endregion


    #region BUTTON EVENT

    void OnTabChanged(int index)
    {
        // Stored before rebuilding so rows built during Rebuild receive the new tab.
        CurrentIndex = index;
        UpdateList(index);
    }

    /// <summary>
    /// 0 sorts by SortDay, 1 by SortWeek, 3 shows _unionMemberList unsorted; any other value, such
    /// as 2, leaves the list cleared and empty. The temp list is refilled even for tab 3.
    /// </summary>
    public void UpdateList(int index)
    {
        Vlist.ClearList();
        _unionMemberTempList.Clear();
        _unionMemberTempList.AddRange(_unionInfoData.GetMemberData());
        if (index == 0)
        {
            isTab = true;
            _unionMemberTempList.Sort(UnionManager.Instance.Utils.SortDay);
            Vlist.Rebuild(_unionMemberTempList.Count);
        }
        else if (index == 1)
        {
            isTab = true;
            _unionMemberTempList.Sort(UnionManager.Instance.Utils.SortWeek);
            Vlist.Rebuild(_unionMemberTempList.Count);
        }
        else if (index == 3)
        {
            isTab = false;
            Vlist.Rebuild(_unionMemberList.Count);
        }
    }

    void OnCloseBtn()
    {
        Vlist.ClearList();
        Hiding();
    }

    void OnMessageBtn()
    {
        // Clears the ApplyMessage red state before opening the message panel.
        UnionManager.Instance.RedController.AddRed(UnionRedType.ApplyMessage, false);
        UnionUIManager.GetInstance().Load(UnionUIName.UnionMessagePanel);
    }

    void OnSettingButton()
    {
        UnionUIManager.GetInstance().Load(UnionUIName.UnionCreatePanel, _unionInfoData);
    }

    void OnQuitButton()
    {
        // A chief may leave only when the union's member list holds exactly one entry; otherwise a
        // tip is shown and nothing is sent.
        if (UnionManager.Instance.UnionData.GetMemberType() == UnionMemberType.Chief)
        {
            if (UnionManager.Instance.UnionData.GetMyUnionData().GetMemberData().Count != 1)
            {
                TopTip.Show(Language.GetText("UI.union.error.tips1"), 2f, null);
                return;
            }
        }
        UnionManager.Instance.HandleController.AddSelf(UnionHandleType.Exit, null);
    }

    void OnEnterButton()
    {
        OnCloseBtn();
        UnionUIManager.GetInstance().OpenUnionFormRankPanel();
    }

    void OnRankBtton()
    {
        UnionUIManager.GetInstance().Load(UnionUIName.UnionRankPanel);
    }

    void OnSelfPositionChange(object obj)
    {
        // The int payload is cast to UnionMemberType and stored before SetButton so the checks use
        // the new role.
        UnionMemberType type = (UnionMemberType)(int)obj;
        UnionManager.Instance.UnionData.SetMemberType(type);
        SetButton();
    }

    void OnApplyButton()
    {
        // Checks run in order: feature unlocked (tip shows the "family" unlock star count), not
        // already in a union, enough stars; the first failure shows a tip and stops.
        if (!UnionManager.Instance.IsUnLock)
        {
            TopTip.Show(string.Format(Language.GetText("UI.union.memberinfo.Lock"), MonoSingleton<FucUnlockMgr>.Instance.GetUnlockDataById("family").star), 2f, null);
            return;
        }
        if (UnionManager.Instance.IsJoinUnion)
        {
            TopTip.Show(Language.GetText("UI.union.memberinfo.unJoin"), 2f, null);
            return;
        }

        if (_unionInfoData.NeedStar > Global.userData.stars)
        {
            TopTip.Show(Language.GetText("ui.union.nonunion.noMorestar"), 2f, null);
            return;
        }

        // Stored before the request goes out.
        UnionManager.Instance.ApplyUnionApproveType = _unionInfoData.ApproveType;
        UnionRequest.RequestApplyJoinUnion(_unionInfoData.UnionId, (json) =>
        {
            JsonData data = JsonUtils.GetJson(json, "msg");
            int id = JsonUtils.GetInt(data, "familyId", 0);
            int status = JsonUtils.GetInt(data, "status", 0);
            // Status 1 means joined: UnionJoin is raised, the panel closes, the union opens and
            // UnionApplyBack is skipped. Status 0 shows the waiting tip; any other status shows
            // none; both raise UnionApplyBack.
            if (status == 1)
            {
                TopTip.Show(Language.GetText("UI.union.join.succ"), 2f, null);
                EventCenter.Invoke("UnionJoin", id);
                OnCloseBtn();
                EventCenter.Invoke("OpenUnion", null);
                return;
            }
            else if (status == 0)
            {
                TopTip.Show(Language.GetText("UI.union.nonunion.applyWait"), 2f, null);
            }
            EventCenter.Invoke("UnionApplyBack", id);
        });
    }

    #endregion

    /// <summary>
    /// Removes the five listeners added in Awake.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        EventCenter.RemoveListener("UnionMemberExit", UpdataMemeberInfo);
        EventCenter.RemoveListener("UnionModify", OnUnionModify);
        EventCenter.RemoveListener("UnionRed", OnUnionRed);
        EventCenter.RemoveListener("UnionAgreeJoin", OnUnionAgreeJoin);
        EventCenter.RemoveListener("PositionChangeSelf", OnSelfPositionChange);
    }
}
