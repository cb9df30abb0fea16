/*
 * Shows a friend-recall panel in Unity: friends who can be recalled, friends whose recall reward
 * was already claimed, and a progress bar with up to three stage reward boxes. On enable it either
 * reuses RecallFriendsData.data or asks RecallMgr's recallData for friend data. OnRequestDataBack
 * then stores both lists, drops friends saved locally as recalled, and calls RefreshStatus, which
 * rebuilds the virtual list and selects everyone again. The virtual list pulls rows through
 * RequestItem and returns them through ReleaseItem, using one pool for claimed rows and another
 * for recallable rows. Selection is kept as indexes into _canRecallFriendList and is kept in step
 * with the select-all toggle through EventCenter events. OnClickRecall sends the selected uids in
 * comma-joined batches, and OnRecallBack removes the sent friends, refreshes the panel and saves
 * their ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TaskCenterContentRecall : MonoBehaviour {
    #region RecallGiftBoxStatus

    /// <summary>
    /// Display state of one progress reward box; SetProcessBoxStatus(int, int) maps the server's
    /// canReward values 0, 1 and 2 onto these three members in order.
    /// </summary>
    private enum RecallGiftBoxStatus {
        CannotGet,
        CanGet,
        Got,
    }

    #endregion

    /// <summary>
    /// Wraps one child of Top/Process/Rewards; the child must contain "Box" with an Animator plus
    /// "HasGet" and "CanGetEffect" under it, otherwise Find returns null and the constructor
    /// throws.
    /// </summary>
    private class RewardBox {
        #region Constructor 

        public RewardBox(Transform rootTrans) {
            transform = rootTrans;
            var _boxTrans = transform.Find("Box");
            animator = _boxTrans.GetComponent<Animator>();
            _hasGetGO = _boxTrans.Find("HasGet").gameObject;
            _canGetEffectGO = _boxTrans.Find("CanGetEffect").gameObject;
        }

        #endregion

        #region Method 

        public RecallGiftBoxStatus Status {
            get { return _currentStatus; }
            // A new box already holds CannotGet, the enum's zero value, so assigning CannotGet
            // first is skipped and both effect objects keep the active state they had in the scene
            // until a different status arrives.
            set {
                if (value == _currentStatus) {
                    return;
                }

                _currentStatus = value;
                switch (_currentStatus) {
                    case RecallGiftBoxStatus.CannotGet:
                        _canGetEffectGO.SetActive(false);
                        _hasGetGO.SetActive(false);
                        break;
                    case RecallGiftBoxStatus.CanGet:
                        _canGetEffectGO.SetActive(true);
                        _hasGetGO.SetActive(false);
                        break;
                    case RecallGiftBoxStatus.Got:
                        _canGetEffectGO.SetActive(false);
                        _hasGetGO.SetActive(true);
                        break;
                    default:
                        break;
                }
            }

        }

        #endregion

        public Transform transform;
        public Animator animator;
        private GameObject _hasGetGO;
        private GameObject _canGetEffectGO;
        private RecallGiftBoxStatus _currentStatus;
    }

    #region SerializeFields

    [SerializeField]
    private GameObject _loadingParentGO;

    [SerializeField]
    private GameObject _recallItemPrefab;

    [SerializeField]
    private GameObject _rewardItemPrefab;

    #endregion

    #region LocalField

    private ObjectPool _recallItemPool;
    private ObjectPool _rewardItemPool;
    private Transform _transform;
    private Slider _processSlider;
    private Text _processText;
    /// <summary>
    /// Filled in child order under Rewards, so box i pairs with recallStageRewards[i] and with
    /// click number i + 1.
    /// </summary>
    private List<RewardBox> _processBoxList = new List<RewardBox>();
    private GameObject _noFriendTipsGO;
    private VirtualList _virtualList;
    private Toggle _selectAllToggle;
    private Button _recallButton;
    /// <summary>
    /// Set just before OnItemClick changes the toggle, so OnSelectAllChange skips that one change
    /// instead of selecting or clearing every friend.
    /// </summary>
    private bool _changeSelectAllByItem;
    private List<RecallReward> _hasRecallFriendList = new List<RecallReward>();  //领取过邀请奖励的好友
    private List<FriendData> _canRecallFriendList = new List<FriendData>();	 //可以邀请的好友
    /// <summary>
    /// Holds indexes into _canRecallFriendList, not virtual list rows; the claimed rows that come
    /// first in the list are not counted.
    /// </summary>
    private HashSet<int> _selectFriendIndexSet = new HashSet<int>();
    /// <summary>
    /// Largest number of uids joined into one batch string by OnClickRecall.
    /// </summary>
    private readonly int FacebookDialogCount = 50;
    #endregion

    #region FunctionOverride

    private void Awake() {
        InitUI();

        _changeSelectAllByItem = false;
        // recallData is created here if missing, so the GetFriendsData call in OnEnable has an
        // object to call.
        if (MonoSingleton<RecallMgr>.Instance.recallData == null) {
            MonoSingleton<RecallMgr>.Instance.recallData = new RecallFriendsData();
        }
        _recallItemPool = new ObjectPool(_recallItemPrefab, 20);
        _rewardItemPool = new ObjectPool(_rewardItemPrefab, 20);
        // The same method groups are removed in OnDestroy, which keeps the global event lists from
        // holding this destroyed panel.
        EventCenter.AddListener("NewDays", OnNewDay);
        EventCenter.AddListener("OnRecallItemClick", OnItemClick);
    }

    private void OnDestroy() {
        _recallItemPool.Destroy();
        _rewardItemPool.Destroy();
        EventCenter.RemoveListener("NewDays", OnNewDay);
        EventCenter.RemoveListener("OnRecallItemClick", OnItemClick);
    }

    /// <summary>
    /// Guests keep their current data; other users get a fresh RecallFriendsData and a new request
    /// whose reply goes through OnRequestDataBack.
    /// </summary>
    private void OnNewDay(object obj) {
        if (Global.isGuest == false) {
            MonoSingleton<RecallMgr>.Instance.recallData = new RecallFriendsData();
            MonoSingleton<RecallMgr>.Instance.recallData.GetFriendsData(OnRequestDataBack);
        }
    }

    #endregion

    #region Method

    /// <summary>
    /// Direct children are matched by exact name and unknown names are ignored; if a named child is
    /// missing, its field stays null and later calls on it throw.
    /// </summary>
    private void InitUI() {
        _transform = transform;
        for (int i = 0, imax = _transform.childCount; i < imax; i++) {
            var _childTrans = _transform.GetChild(i);
            switch (_childTrans.name) {
                case "Top":
                    InitProcessUI(_childTrans.Find("Process"));
                    break;
                case "Scroll":
                    _virtualList = _childTrans.GetComponent<VirtualList>();
                    // The virtual list builds rows only when it needs them, calling these two
                    // methods to take rows from the pools and give them back.
                    _virtualList.requestItem = RequestItem;
                    _virtualList.releaseItem = ReleaseItem;
                    break;
                case "SelectAll":
                    _selectAllToggle = _childTrans.GetComponent<Toggle>();
                    _selectAllToggle.onValueChanged.AddListener(OnSelectAllChange);
                    break;
                case "Recall":
                    _recallButton = _childTrans.GetComponent<Button>();
                    _recallButton.onClick.AddListener(OnClickRecall);
                    break;
                case "NoFriendTips":
                    _noFriendTipsGO = _childTrans.gameObject;
                    break;
                default:
                    break;
            }
        }
    }

    private void InitProcessUI(Transform parentTrans) {
        _processSlider = parentTrans.GetComponent<Slider>();
        for (int i = 0, imax = parentTrans.childCount; i < imax; i++) {
            Transform _childTrans = parentTrans.GetChild(i);
            switch (_childTrans.name) {
                case "Value":
                    _processText = _childTrans.GetComponent<Text>();
                    break;
                case "Rewards":
                    for (int j = 0, jmax = _childTrans.childCount; j < jmax; j++) {
                        _processBoxList.Add(new RewardBox(_childTrans.GetChild(j)));
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// With cached data the panel is filled at once; otherwise the loading overlay stays up until
    /// OnRequestDataBack hides it.
    /// </summary>
    private void OnEnable() {
        if (RecallFriendsData.isNoTiliTrigger) {
            RecallFriendsData.HasOpened = true;
        }
        if (MonoSingleton<RecallMgr>.Instance.needRequestData == false) {
            OnRequestDataBack(RecallFriendsData.data);
            SetContent();
        } else {
            _loadingParentGO.SetActive(true);
            MonoSingleton<RecallMgr>.Instance.recallData.GetFriendsData(OnRequestDataBack);
        }
    }

    private void SetContent() {
        _loadingParentGO.SetActive(false);
        SetProcess();
        _virtualList.ClearList();
        // The lists come straight from the reply data and may be null, in which case the list is
        // cleared and left empty.
        if (_canRecallFriendList == null || _hasRecallFriendList == null) {
            return;
        }

        // Claimed rows come first. For example, 2 claimed and 5 recallable friends give 7 rows:
        // rows 0–1 are reward rows and rows 2–6 map to recall indexes 0–4.
        _virtualList.Rebuild(_canRecallFriendList.Count + _hasRecallFriendList.Count);
    }

    private void OnRequestDataBack(RecallData data) {
        // Clearing the flag lets the next OnEnable reuse RecallFriendsData.data instead of sending
        // another request.
        MonoSingleton<RecallMgr>.Instance.needRequestData = false;
        _canRecallFriendList = data.friendList;
        _hasRecallFriendList = data.recallRewardsList;
        // This has to run before RefreshStatus, or friends already recalled would be shown and
        // selected again.
        RemoveRecalledFriend();
        RefreshStatus();
        MonoSingleton<RecallMgr>.Instance.SetRedPoint(MonoSingleton<RecallMgr>.Instance.IsShowRedPoint());
        _loadingParentGO.SetActive(false);
    }

    /// <summary>
    /// Walks backwards so that RemoveAt does not shift any entry still to be checked; uids are
    /// compared as strings with the saved ids.
    /// </summary>
    private void RemoveRecalledFriend() {
        var recallIds = new RecallFriendsSaver().GetRecallIds();
        for (int i = _canRecallFriendList.Count - 1; i >= 0; i--) {
            if (recallIds.Contains(_canRecallFriendList[i].uid.ToString())) {
                _canRecallFriendList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// 更新UI
    /// </summary>
    private void RefreshStatus() {
        // 刷新是否可以邀请
        SetRecallStatus();
        // 刷新虚拟列表item
        SetContent();
        // 设置SelectAllToggle为on
        _selectFriendIndexSet.Clear();
        // Assigning true to a toggle that is already on raises no onValueChanged event, so
        // selection is applied directly; otherwise the assignment fires OnSelectAllChange, which
        // selects everyone.
        if (_selectAllToggle.isOn) {
            SetSelectAllStatus(true);
        } else {
            _selectAllToggle.isOn = true;
        }
    }

    /// <summary>
    /// 设置好友数进度
    /// 0.05与检视面板中slider的最小值一致，保证进度最小的时候slider不会有向下的趋势
    /// </summary>
    private void SetProcess() {
        // Example: recalledCount 3 shows "3/10", and the slider drops to 0.05 and then tweens to
        // 0.3 over 0.5 s; a count of 0 skips the tween and leaves the slider at 0.05.
        var currentFriendNum = MonoSingleton<RecallMgr>.Instance.recallData.recalledCount;
        var totalFriendNum = 10;
        var processValue = (float)currentFriendNum / totalFriendNum;
        _processText.text = string.Format("{0}/{1}", currentFriendNum, totalFriendNum);
        _processSlider.value = 0.05f;
        if (processValue > 0) {
            DOTween.To(() => _processSlider.value, x => _processSlider.value = x, processValue, 0.5f);
        }
        SetProcessBoxStatus();
    }

    /// <summary>
    /// 设置邀请按钮的可点击性
    /// </summary>
    private void SetRecallStatus() {
        if (RecallFriendsData.data == null) {
            Debug.LogError("[TaskCenterContentRecall] SetRecallStatus: RecallFriendsData.data == null");
            return;
        }

        // RecallFriendsData.data.isCall decides the branch. When it is set, the tip appears only
        // if there are no claimed rows; when it is clear, the tip appears only if both lists are
        // empty.
        _noFriendTipsGO.SetActive(false);
        var isOver = RecallFriendsData.data.isCall;
        if (isOver) {
            if (_hasRecallFriendList.Count == 0) {
                _noFriendTipsGO.GetComponent<Text>().text = Language.GetText("UI.friends.recall.hasRecalled");
                _noFriendTipsGO.SetActive(true);
            }
            SetButtonActive(false);
        }
        else {
            if (_canRecallFriendList.Count == 0) {
                if (_hasRecallFriendList == null || _hasRecallFriendList.Count == 0) {
                    _noFriendTipsGO.GetComponent<Text>().text = Language.GetText("UI.friends.recall.nofriends");
                    _noFriendTipsGO.SetActive(true);
                }
                SetButtonActive(false);
            }
            else {
                _noFriendTipsGO.SetActive(false);
                SetButtonActive(true);
            }
        }
    }

    private void SetButtonActive(bool active) {
        // Only the button image and the toggle's visibility change here; the Button's interactable
        // state and its click listener stay as they are.
        Utils.SetImageGreyStatus(_recallButton.GetComponent<Image>(), active);
        _selectAllToggle.gameObject.SetActive(active);
    }

    /// <summary>
    /// 设置进度奖励宝箱状态
    /// </summary>
    private void SetProcessBoxStatus() {
        if (RecallFriendsData.data == null) {
            return;
        }

        RecallStageReward[] rewards = RecallFriendsData.data.recallStageRewards;
        if (rewards == null) {
            Debug.LogWarning("[TaskCenterContentRecall] SetProcessBoxStatus: param rewards is null !");
            return;
        }

        if (rewards.Length <= 0) {
            Debug.LogWarning("[TaskCenterContentRecall] SetProcessBoxStatus: param rewards's lenth less or equal zero !");
            return;
        }

        // The bound is the smaller of the box count and the reward count, so extra rewards or
        // boxes are left untouched.
        for (int i = 0, imax = Mathf.Min(_processBoxList.Count, rewards.Length); i < imax; i++) {
            SetProcessBoxStatus(i, rewards[i].canReward);
        }
    }

    private void SetProcessBoxStatus(int index, int status = 0) {
        // Indexes above 2 are rejected even if more than three boxes exist under Rewards.
        if (index < 0 || index >= 3) {
            Debug.LogWarning("[TaskCenterContentRecall] SetProcessBoxStatus: param index is illegal !");
            return;
        }

        // Any status other than 1 or 2, including 0, shows the box as CannotGet.
        switch (status) {
            case 0:
                _processBoxList[index].Status = RecallGiftBoxStatus.CannotGet;
                break;
            case 1:
                _processBoxList[index].Status = RecallGiftBoxStatus.CanGet;
                break;
            case 2:
                _processBoxList[index].Status = RecallGiftBoxStatus.Got;
                break;
            default:
                _processBoxList[index].Status = RecallGiftBoxStatus.CannotGet;
                break;
        }
    }

    /// <summary>
    /// The broadcast lets visible recall rows update their own check marks, since this method only
    /// changes the index set.
    /// </summary>
    private void SetSelectAllStatus(bool isSelect) {
        if (!isSelect) {
            _selectFriendIndexSet.Clear();
        }
        else {
            for (int i = 0, imax = _canRecallFriendList.Count; i < imax; i++) {
                if (!_selectFriendIndexSet.Contains(i)) {
                    _selectFriendIndexSet.Add(i);
                }
            }
        }
        EventCenter.Invoke("OnRecallSelectAllChange", isSelect);
    }

    /// <summary>
    /// Example: with 2 claimed friends, row 4 maps to recall index 2. Mathf.Min caps the index at
    /// the last friend, and an empty recallable list gives -1, which is logged and returns null.
    /// </summary>
    private Transform RequestItem(int index) {
        if (index < _hasRecallFriendList.Count) {
            //领取过邀请奖励的好友
            var rewardItemGO = _rewardItemPool.Retrive();
            var rewardItem = rewardItemGO.GetComponent<UIRecallFreindsRewardItem>();
            // The row receives its own list index and name, and SetContent is passed to it as a
            // callback.
            rewardItem.SetData(index, _hasRecallFriendList[index].userName,
                Language.GetText("UI.friends.Recall.OneHasRecalled"), SetContent);
            return rewardItem.transform;
        } else {
            //可以邀请的好友
            var userIndex = Mathf.Min(_canRecallFriendList.Count - 1, index - _hasRecallFriendList.Count);
            if (userIndex < 0 || userIndex >= _canRecallFriendList.Count) {
                Debug.LogError(new object[]{
                "RequestItem fail at index = ", index,
                ", _canRecallFriendList.Count = ", _canRecallFriendList.Count,
                ", _hasRecallFriendList.Count = ", _hasRecallFriendList.Count});
                return null;
            }

            var itemGO = _recallItemPool.Retrive();
            var item = itemGO.GetComponent<UIRecallFreindsItem>();
            item.SetItem(userIndex, _canRecallFriendList[userIndex], _selectFriendIndexSet.Contains(userIndex));
            return itemGO.transform;
        }
    }

    /// <summary>
    /// The pool is chosen by the row's component type rather than by index, because indexes point
    /// to different row kinds after the lists change size.
    /// </summary>
    private void ReleaseItem(Transform itemTrans, int index) {
        if (null != itemTrans.GetComponent<UIRecallFreindsRewardItem>()) {
            _rewardItemPool.Recycle(itemTrans.gameObject);
        } else {
            _recallItemPool.Recycle(itemTrans.gameObject);
        }
    }

    private void OnSelectAllChange(bool isSelect) {
        if (_changeSelectAllByItem) {
            _changeSelectAllByItem = false;
            return;
        }
        SetSelectAllStatus(isSelect);
    }

    /// <summary>
    /// obj must be a boxed int index into _canRecallFriendList, or the cast throws.
    /// </summary>
    private void OnItemClick(object obj) {
        int index = (int)obj;
        if (_selectFriendIndexSet.Contains(index)) {
            _selectFriendIndexSet.Remove(index);
            if (_selectAllToggle.isOn) {
                _changeSelectAllByItem = true;
                _selectAllToggle.isOn = false;
            }
        }
        else {
            _selectFriendIndexSet.Add(index);
            //如果选中数等于总数，说明是全选了，同上逻辑
            if (_selectFriendIndexSet.Count == _canRecallFriendList.Count) {
                _changeSelectAllByItem = true;
                _selectAllToggle.isOn = true;
            }
        }
    }

    /// <summary>
    /// 进度奖励宝箱由PointerCilck控制显示隐藏界面
    /// 统一由Loose事件隐藏界面
    /// </summary>
    public void OnProcessBoxClick(int num) {
        // num is 1-based, from 1 to 3, and is turned into a 0-based index for both the stage
        // rewards and _processBoxList.
        if (num <= 0 || num > 3) {
            Debug.LogWarning(string.Format("[TaskCenterContentRecall] OnProcessBoxClick: num is not legitimate! call syvofen please! num = {0}", num));
            return;
        }

        if (RecallFriendsData.data == null || RecallFriendsData.data.recallStageRewards == null) {
            return;
        }

        if (RecallFriendsData.data.recallStageRewards[num - 1].canReward == 1) {
            // Global.locked is set before the claim coroutine starts, and the lambda passed as its
            // last argument sets it back to false.
            Global.locked = true;
            CoroutineProxy.Start(MonoSingleton<RecallMgr>.Instance.recallData.ReCallReward(num - 1, OnGetProcessBoxSuccess, () => {
                Global.locked = false;
            }));
        }
        else {
            // The box's animator is turned off while the reward popup is shown, and
            // OnProcessBoxLoose turns every box animator back on.
            CoroutineProxy.Start(RecallActivityReward.Show(_processBoxList[num - 1].transform, RecallFriendsData.data.recallStageRewards[num - 1]));
            if (_processBoxList[num - 1].animator.enabled) {
                _processBoxList[num - 1].animator.enabled = false;
            }
        }
    }

    public void OnProcessBoxLoose() {
        // 隐藏彈出界面
        RecallActivityReward.Hide();
        for (int i = _processBoxList.Count - 1; i >= 0; i--) {
            if (!_processBoxList[i].animator.enabled) {
                _processBoxList[i].animator.enabled = true;
            }
        }
    }

    private void OnGetProcessBoxSuccess(int index, int status) {
        SetProcessBoxStatus(index, status);
        // The notice flag is read from RecallMgr after the box state is set, so other listeners
        // see the updated red-point result.
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "callBack", "notice", MonoSingleton<RecallMgr>.Instance.IsShowRedPoint()));
    }

    private void OnClickRecall() {
        if (_canRecallFriendList == null) {
            Debug.Log("No can recall friend data");
            return;
        }

        // Uids and platform ids are joined in the same order into parallel queues. For example,
        // 120 selected friends give three batches of 50, 50 and 20.
        string uidString = string.Empty;
        var uidStrings = new Queue<string>();
        string platIDString = string.Empty;
        var platIDStrings = new Queue<string>();
        int uidCount = 0;
        foreach (int userIndex in _selectFriendIndexSet) {
            uidCount++;
            var uid = _canRecallFriendList[userIndex].uid.ToString();
            if (string.IsNullOrEmpty(uidString)) {
                uidString = uid;
            } else {
                uidString = uidString + "," + uid;
            }

            var platID = _canRecallFriendList[userIndex].platformId.ToString();
            if (string.IsNullOrEmpty(platIDString)) {
                platIDString = platID;
            } else {
                platIDString = platIDString + "," + platID;
            }

            if (uidCount >= FacebookDialogCount) {
                uidStrings.Enqueue(uidString);
                uidString = string.Empty;

                platIDStrings.Enqueue(platIDString);
                platIDString = string.Empty;

                uidCount = 0;

            }
        }

        // The last partial batch is queued here; when the count is an exact multiple of 50 the
        // string is empty and no empty batch is added.
        if (uidString.Length > 0) {
            uidStrings.Enqueue(uidString);
            platIDStrings.Enqueue(platIDString);
        }

        // No request is sent when nothing is selected.
        if (uidStrings.Count > 0) {
            MonoSingleton<RecallMgr>.Instance.RequestRecall(_selectAllToggle.isOn, uidStrings, platIDStrings, OnRecallBack);
        }
    }

    private void OnRecallBack(bool isSelectedOn, string uidString) {
        //从当前可召回好友中删除已召回好友，以防网络延迟导致再次刷新界面时已召回列表下多出一个条目
        for (int i = _canRecallFriendList.Count - 1; i >= 0; i--) {
            var uidStr = _canRecallFriendList[i].uid.ToString();
            if (uidString.Contains(uidStr)) {
                _canRecallFriendList.RemoveAt(i);
                _selectFriendIndexSet.Remove(i);
            }
        }

        RecallFriendsSaver _friendSaver = new RecallFriendsSaver();
        string[] uids = _friendSaver.GetStringArray(uidString);
        ArrayList uidArrayList = new ArrayList();
        for (int i = 0, imax = uids.Length; i < imax; i++) {
            uidArrayList.Add(uids[i]);
        }
        // The split uids are handed to recallData as an ArrayList before the panel is refreshed
        // from the shortened list.
        MonoSingleton<RecallMgr>.Instance.recallData.UpdateData(uidArrayList);
        RefreshStatus();
        // The saved ids are what RemoveRecalledFriend checks the next time data arrives, which
        // keeps recalled friends hidden after a reload.
        _friendSaver.SetRecallIds(uidString);
    }
    #endregion
}
