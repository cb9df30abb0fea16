/*
 * Shows the member contribution ranking of the player's own union. InitData fills the member count
 * label and calls SetInnerCTBRank, which loads the member list, sizes an object pool to it, sorts
 * by day and fills the food value labels. Each sort is followed by Vlist.Rebuild, and the virtual
 * list then asks RequestListItem for rows drawn from the pool and returns them through
 * ReleaseListItem. A dropdown (SelectItem) opened by SelectBtn or SelectImageBtn offers day or
 * week, which map to tab indexes 0 and 1. Index 3 sorts by star. When a method's static XLua
 * delegate field is non-null, that method forwards to it and skips its body.
 */
using UnityEngine;

public class UIUnionTaskMyRank : UnionUIBase {
    public UnityEngine.UI.Text MemberNumLabel;
    public UnityEngine.UI.Text[] FoodValues;
    public UnityEngine.UI.Button CloseBtn;
    public UnityEngine.GameObject PrefabTaskItem;
    public VirtualList Vlist;
    /// <summary>
    /// Replaced by SetInnerCTBRank with the union's list and then sorted in place by UpdateList,
    /// which changes the order of that returned list.
    /// </summary>
    private System.Collections.Generic.List<UnionMemberData> MemberData;
    /// <summary>
    /// Created with 20 items in Awake and replaced in SetInnerCTBRank with one sized to the member
    /// count.
    /// </summary>
    private ObjectPool _unionPool;
    /// <summary>
    /// Toggle state read only by OnContriDay and OnContriWeek. Each handler clears the other's
    /// flag.
    /// </summary>
    private bool isDay;
    private bool isWeek;
    private UnionInfoData _unionInfoData;
    public UnityEngine.UI.Button SelectBtn;
    public UnityEngine.UI.Button SelectImageBtn;
    public UnityEngine.UI.Button SelectDayBtn;
    public UnityEngine.UI.Button SelectWeekBtn;
    public UnityEngine.UI.Text SelectDesc;
    public UnityEngine.GameObject SelectItem;
    /// <summary>
    /// The last tab passed to OnTabChanged (0 day, 1 week, 3 star). It is handed to every row built
    /// by RequestListItem.
    /// </summary>
    private int _currentSelectIndex;
    private static XLua.__Gen_Hotfix_Delegate6 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_Awake;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnSelect;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnSelectDay;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnSelectWeek;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnCloseBtn;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnContriDay;
    private static XLua.__Gen_Hotfix_Delegate48 __Hitfix0_OnTabChanged;
    private static XLua.__Gen_Hotfix_Delegate48 __Hitfix0_UpdateList;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnContriWeek;
    private static XLua.__Gen_Hotfix_Delegate495 __Hitfix0_InitData;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_SetInnerCTBRank;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_SetFoodValues;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_SetRank;
    private static XLua.__Gen_Hotfix_Delegate71 __Hitfix0_RequestListItem;
    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_ReleaseListItem;
    public UIUnionTaskMyRank() {
        MemberData = new System.Collections.Generic.List<UnionMemberData>();
        if (_c__Hitfix0_ctor != null) {
            _c__Hitfix0_ctor.Invoke(this);
        }
    }
    public override void Awake() {
        if (__Hitfix0_Awake != null) {
            __Hitfix0_Awake.Invoke(this);
            return;
        }
        base.Awake();
        CloseBtn.onClick.AddListener(OnCloseBtn);
        _unionPool = new ObjectPool(PrefabTaskItem, 20, false);
        // The virtual list pulls rows through these callbacks, so they must be set before any
        // Rebuild.
        Vlist.requestItem = RequestListItem;
        Vlist.releaseItem = ReleaseListItem;
        Vlist.ClearList();
        SelectBtn.onClick.AddListener(OnSelect);
        SelectDayBtn.onClick.AddListener(OnSelectDay);
        SelectWeekBtn.onClick.AddListener(OnSelectWeek);
        SelectImageBtn.onClick.AddListener(OnSelect);
        SelectItem.SetActive(false);
    }

    private void OnSelect() {
        if (__Hitfix0_OnSelect != null) {
            __Hitfix0_OnSelect.Invoke(this);
            return;
        }
        var flag = SelectItem.activeSelf;
        // Opens the dropdown if closed and closes it if open.
        SelectItem.SetActive(!flag);
    }

    private void OnSelectDay() {
        if (__Hitfix0_OnSelectDay != null) {
            __Hitfix0_OnSelectDay.Invoke(this);
            return;
        }
        SelectDesc.text = Language.GetText("UI.union.contributeDay");
        SelectItem.SetActive(false);
        // Picking an option relabels the selector, closes the dropdown and re-sorts.
        OnTabChanged(0);
    }

    private void OnSelectWeek() {
        if (__Hitfix0_OnSelectWeek != null) {
            __Hitfix0_OnSelectWeek.Invoke(this);
            return;
        }
        SelectDesc.text = Language.GetText("UI.union.contributeWeek");
        SelectItem.SetActive(false);
        OnTabChanged(1);
    }

    private void OnCloseBtn() {
        if (__Hitfix0_OnCloseBtn != null) {
            __Hitfix0_OnCloseBtn.Invoke(this);
            return;
        }
        Hiding();
    }

    private void OnContriDay() {
        if (__Hitfix0_OnContriDay != null) {
            __Hitfix0_OnContriDay.Invoke(this);
            return;
        }
        // Alternates between day and star sorting. The first call sorts by day and sets isDay; the
        // next one sorts by star and clears it.
        if (isDay)
        {
            OnTabChanged(3);
            isDay = false;
        }
        else
        {
            OnTabChanged(0);
            isDay = true;
        }
        isWeek = false;
    }

    private void OnTabChanged(int index) {
        if (__Hitfix0_OnTabChanged != null) {
            __Hitfix0_OnTabChanged.Invoke(this, index);
            return;
        }
        // Stored before sorting so that rows built during Rebuild already get the new tab.
        _currentSelectIndex = index;
        UpdateList(index);
    }

    public void UpdateList(int index) {
        if (__Hitfix0_UpdateList != null) {
            __Hitfix0_UpdateList.Invoke(this, index);
            return;
        }
        // Any index other than 0, 1 or 3 leaves the list cleared and empty.
        Vlist.ClearList();
        if (index == 0)
        {
            // Sorts MemberData in place with a comparison from UnionManager.Instance.Utils, then
            // rebuilds one row per member.
            MemberData.Sort(UnionManager.Instance.Utils.SortDay);
            Vlist.Rebuild(MemberData.Count);
        }
        else if (index == 1)
        {
            MemberData.Sort(UnionManager.Instance.Utils.SortWeek);
            Vlist.Rebuild(MemberData.Count);
        }
        else if (index == 3)
        {
            MemberData.Sort(UnionManager.Instance.Utils.SortStar);
            Vlist.Rebuild(MemberData.Count);
        }
    }

    private void OnContriWeek() {
        if (__Hitfix0_OnContriWeek != null) {
            __Hitfix0_OnContriWeek.Invoke(this);
            return;
        }
        if (isWeek)
        {
            OnTabChanged(3);
            isWeek = false;
        }
        else
        {
            OnTabChanged(1);
            isWeek = true;
        }
        isDay = false;
    }

    public override void InitData(params object[] args) {
        if (__Hitfix0_InitData != null) {
            __Hitfix0_InitData.Invoke(this, args);
            return;
        }
        base.InitData(args);
        SetBackInfo(OnCloseBtn);
        Vlist.ClearList();
        // Reloads the members and defaults to the day sort, but does not change SelectDesc.
        SetInnerCTBRank();
        var myUnionData = UnionManager.Instance.UnionData.GetMyUnionData();
        // Shows current and maximum members, for example "12/30".
        var str = $"{myUnionData.CurrentMeberNum}/{myUnionData.MaxMemberNum}";
        MemberNumLabel.text = str;
    }

    private void SetInnerCTBRank() {
        if (__Hitfix0_SetInnerCTBRank != null) {
            __Hitfix0_SetInnerCTBRank.Invoke(this);
            return;
        }
        _unionInfoData = UnionManager.Instance.UnionData.GetMyUnionData();
        MemberData = _unionInfoData.GetMemberData();
        // Sizes the pool to the member count loaded on the line above.
        _unionPool = new ObjectPool(PrefabTaskItem, MemberData.Count, false);
        OnTabChanged(0);
        SetFoodValues();
    }

    private void SetFoodValues() {
        if (__Hitfix0_SetFoodValues != null) {
            __Hitfix0_SetFoodValues.Invoke(this);
            return;
        }
        // Reads three values from ConvertDinaerCfg, so FoodValues needs at least three entries.
        FoodValues[0].text = UnionManager.Instance.UnionData.ConvertDinaerCfg.AftEnergy.ToString();
        FoodValues[1].text = UnionManager.Instance.UnionData.ConvertDinaerCfg.GoodMood.ToString();
        FoodValues[2].text = UnionManager.Instance.UnionData.ConvertDinaerCfg.Seasoning.ToString();
    }

    private void SetRank() {
        if (__Hitfix0_SetRank != null) {
            __Hitfix0_SetRank.Invoke(this);
            return;
        }
        // Same sort and rebuild as tab 3, but it leaves _currentSelectIndex unchanged.
        MemberData.Sort(UnionManager.Instance.Utils.SortStar);
        Vlist.Rebuild(MemberData.Count);
    }

    private Transform RequestListItem(int index) {
        if (__Hitfix0_RequestListItem != null) {
            return __Hitfix0_RequestListItem.Invoke(this, index);
        }
        // Rejects negative indexes with an error log and a null row. MemberData[index] must still
        // be in range.
        if (index < 0)
        {
            Debug.LogError("RequestUnionListItem invalid index: " + index);
            return null;
        }
        var transform = _unionPool.Retrive().transform;
        // The displayed rank is index + 1, so the first sorted member shows as 1.
        transform.GetComponent<UIUnionInfoItem>().InitData(MemberData[index], index + 1, _unionInfoData.UnionId,
            false, _currentSelectIndex);
        return transform;
    }

    private void ReleaseListItem(Transform trans, int index) {
        if (__Hitfix0_ReleaseListItem != null) {
            __Hitfix0_ReleaseListItem.Invoke(this, trans, index);
            return;
        }
        // Only objects that carry UIUnionInfoItem go back to the pool. Any other object is just
        // deactivated.
        if (trans.GetComponent<UIUnionInfoItem>() != null)
            _unionPool.Recycle(trans.gameObject);
        else
            trans.gameObject.SetActive(false);
    }
}
