/*
 * Shows the panel for looking at another island, either one picked from the map or a friend's
 * island, together with a strip of prop buttons that slides in and out. CheckIsland is the entry
 * point: it loads and instantiates the UI prefab on first use, and the new object's Awake stores
 * itself in the static _check. It then fills the display, moves the camera and opens the popup.
 * Later updates arrive through EventCenter listeners, button clicks and swipes, and
 * OnBtnCloseClick undoes the camera move and the closed panels.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using Lean;

public class UICheckIsland : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Initialize loads the prefab only while this is null, so one instance is reused
    /// across views.
    /// </summary>
    static UICheckIsland _check;
    static GameAssetRequest _request;
    [SerializeField]
    private Popup popUp;
    [SerializeField]
    private GameObject btnPrevious;
    [SerializeField]
    private GameObject btnNext;
    [SerializeField]
    private NickAndIconsUtil _nick;
    [SerializeField]
    private Text islandName;
    [SerializeField]
    private Text lv;
    [SerializeField]
    private Text _brokenNumText;
    [SerializeField]
    private HeadImage head;
    [SerializeField]
    private GameObject _btnBack;                //返回按钮（自己和好友互访时需要）
    public Button CameraBtn;
    public GameObject CompentObj;
    /// <summary>
    /// Reparented out of this object in InitPropButtonUI, so OnDestroy must destroy it explicitly.
    /// </summary>
    RectTransform _propButtonsTrans;
    GameObject _deleteButtonGO;
    GameObject _protectButtonGO;
    ProtectPropEntrance_Friend _protectEntrance;

    IslandData _islandData;
    CheckIslandInfo _info;
    bool _isFromMap;

    /// <summary>
    /// True does not force both switch buttons on. It defers to SetSwitchIslandButtonActive, which
    /// still hides them at either end of the range.
    /// </summary>
    private bool allBtnActive
    {
        set
        {
            if (value)
                SetSwitchIslandButtonActive();
            else
            {
                btnPrevious.SetActive(false);
                btnNext.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Reads through the static _check. The button shows only when HasFriendButUnion accepts the
    /// uid and the friend's type is not FBandTencent.
    /// </summary>
    private bool IsShowDeleteButton
    {
        get
        {
            if (!FriendMgr.Instance.HasFriendButUnion(_check._info.uid))
                return false;
            return (FriendType.FBandTencent != FriendMgr.Instance.GetFriendByUid(_check._info.uid).friendType);
        }
    }

    private bool IsShowProtectButton
    {
        get
        {
            return FunPropMgr.Instance.IsFunPropOpen(FunPropType.Protect) && FriendMgr.Instance.HasFriendButUnion(_check._info.uid);
        }
    }

    /// <summary>
    /// The static is assigned first so that code resuming after Initialize's yield can use _check.
    /// The camera button stays hidden until CheckIsland finds the viewed uid is the current user's.
    /// </summary>
    void Awake()
    {
        _check = this;
        InitPropButtonUI(transform.Find("PropButtons"));

        popUp.OnShow += OnPopupShow;

        CameraBtn.onClick.AddListener(OnCameraBtn);
        EventCenter.AddListener<object>("FriendIslandDataBack", OnFriendIslandDataBack);
        EventCenter.AddListener<object>("BrokenChanged", OnBrokenChanged);
        EventCenter.AddListener<object>("FunPropOpenChange", OnFunPropOpenChange);
        SetCameraBtn(false);
    }

    /// <summary>
    /// Only direct children named "Delete" or "Protect" are picked up; any other child is ignored.
    /// With worldPositionStays true, the strip keeps its on-screen place after moving to the
    /// parent.
    /// </summary>
    private void InitPropButtonUI(Transform parentTrans)
    {
        _propButtonsTrans = parentTrans.GetComponent<RectTransform>();
        for (int i = 0; i < _propButtonsTrans.childCount; i++)
        {
            Transform trans = _propButtonsTrans.GetChild(i);
            switch (trans.name)
            {
                case "Delete":
                    _deleteButtonGO = trans.gameObject;
                    trans.GetComponentInChildren<Button>().onClick.AddListener(OnBtnDeleteClick);
                    break;
                case "Protect":
                    _protectButtonGO = trans.gameObject;
                    _protectEntrance = trans.GetComponent<ProtectPropEntrance_Friend>();
                    break;
                default:
                    break;
            }
        }
        _propButtonsTrans.SetParent(transform.parent, true);
    }

    void OnDestroy()
    {
        if (_propButtonsTrans)
        {
            Destroy(_propButtonsTrans.gameObject);
        }
        EventCenter.RemoveListener<object>("FriendIslandDataBack", OnFriendIslandDataBack);
        EventCenter.RemoveListener<object>("BrokenChanged", OnBrokenChanged);
        EventCenter.RemoveListener<object>("FunPropOpenChange", OnFunPropOpenChange);
        _request.Unload();
    }

    void OnPopupShow()
    {
        SetupPropButtonsTween(true);
    }

    /// <summary>
    /// 查看位于别人地图的岛屿
    /// </summary>
    /// <returns></returns>
    public static IEnumerator CheckIsland(CheckIslandInfo info, bool fromMap = false)
    {
        // The global lock is held until the camera reaches Friend status. Panels closed here are
        // reopened by OnBtnCloseClick.
        Global.locked = true;
        info.CheckJumpInfo.ClosePanels();
        yield return Initialize();
        _check._info = info;
        _check._isFromMap = fromMap;

        _check.InitDisplay();
        // Removed again in OnBtnCloseClick, so each open is matched by one close.
        LeanTouch.OnFingerSwipe += _check.OnFingerSwipe;
        if (fromMap)
        {
            EventCenter.Invoke("ToSelfIsland", info.islandID);
            yield return new WaitForSeconds(0.7f);
        }
        else
            EventCenter.Invoke("ToFriendIsland", info.uid);

        CoroutineProxy.Start(_check.popUp.Show());

        var back = new BackInfo(_check.name);
        back.close += _check.OnBtnCloseClick;
        EventCenter.Invoke("WindowChange", back);
        // Polls once per frame with no timeout until the camera arrives.
        while (Global.camera.status != CameraStatus.Friend)
            yield return null;

        Global.locked = false;
        if (_check._info.uid == Global.userData.uid)
            _check.SetCameraBtn(true);

        _check._btnBack.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        EventCenter.Invoke("UnionShowGetFoodReward");
    }

    /// <summary>
    /// 初始化：1.关闭之前岛的UI，2.加载基础UI
    /// </summary>
    static IEnumerator Initialize()
    {
        // Instantiating runs Awake, which sets _check, so the caller can use _check once this
        // coroutine finishes.
        if (_check == null)
        {
            _request = GameAssets.LoadAsync<GameObject>("CheckIsland/UI_CheckIsland");
            yield return _request;
            Instantiate(_request.asset);
        }
    }

    void InitDisplay()
    {
        allBtnActive = _isFromMap;

        var nickInfo = new NickAndIconsUtil.NickInfo(_info.nick, 5);
        _nick.Init(nickInfo);

        head.SetHead(_info.headURL);
        lv.text = _info.lv.ToString();
        // A friend's island name is not known yet. It stays empty until OnFriendIslandDataBack
        // supplies the data.
        SetIslandName(_isFromMap ? _info.islandName : string.Empty);
        _check.SetupPropButton();
    }

    void SetIslandName(string name)
    {
        islandName.text = name;
    }

    /// <summary>
    /// Swipes work only for map islands and not while a capture is showing. Left goes to the next
    /// island; every other direction goes to the previous one.
    /// </summary>
    void OnFingerSwipe(LeanFinger finger)
    {
        if (CaptureIslandPanel.IsShow || !_isFromMap)
            return;
        if (finger.Direction == SwipeDirection.Left)
            OnBtnNextClick();
        else
            OnBtnPreviousClick();
    }

    /// <summary>
    /// Works in three modes, each keeping the current y. Show: snap to x=-50, refresh the buttons,
    /// then slide to x=50. Hide: slide to -50 and stop. Otherwise: return early unless a button's
    /// visibility would change; if it would, slide out, refresh while hidden, and slide back in.
    /// </summary>
    void SetupPropButtonsTween(bool isPopupShow = false, bool isPopupHide = false)
    {
        Vector2 showPos = new Vector2(50, _propButtonsTrans.anchoredPosition.y);
        Vector2 hidePos = new Vector2(-50, _propButtonsTrans.anchoredPosition.y);
        if (isPopupShow)
        {
            _propButtonsTrans.anchoredPosition = hidePos;
            SetupPropButton();
            _propButtonsTrans.DOAnchorPos(showPos, popUp.showDuration);
        }
        else
        {
            if (!isPopupHide && !IsPropButtonsActiveChange())
            {
                return;
            }

            _propButtonsTrans.DOAnchorPos(hidePos, popUp.hideDuration).OnComplete(() =>
            {
                if(isPopupHide)
                {
                    return;
                }
                SetupPropButton();
                _propButtonsTrans.DOAnchorPos(showPos, popUp.showDuration);
            });
        }
    }

    /// <summary>
    /// _islandData stays null until friend island data arrives, so SetItem may receive null.
    /// </summary>
    void SetupPropButton()
    {
        _deleteButtonGO.SetActive(IsShowDeleteButton);
        _brokenNumText.text = Global.userData.Broken.ValueText;
        _protectEntrance.SetItem(IsShowProtectButton, _islandData);
    }

    /// <summary>
    /// Compares wanted visibility with activeSelf. For example, after a delete succeeds
    /// IsShowDeleteButton turns false while Delete is still active, so this returns true.
    /// </summary>
    bool IsPropButtonsActiveChange()
    {
        if(IsShowDeleteButton != _deleteButtonGO.activeSelf)
        {
            return true;
        }
        if(IsShowProtectButton != _protectButtonGO.activeSelf)
        {
            return true;
        }
        return false;
    }

    void SetCameraBtn(bool isShow)
    {
        // The global flag overrides any request to show the button.
        if (Global.IsHideShareEntry)
            isShow = false;
        CameraBtn.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Hides the UI so the capture is clean. The callback restores it whatever the result.
    /// </summary>
    void OnCameraBtn()
    {
        CompentObj.gameObject.SetActive(false);
        SetCameraBtn(false);
        _propButtonsTrans.gameObject.SetActive(false);
        CaptureIslandPanel.Show(TencentShareType.CaptureIsland, OnCameraBtnCallBack);
    }

    void OnCameraBtnCallBack(FriendShareResult result)
    {
        CompentObj.gameObject.SetActive(true);
        _propButtonsTrans.gameObject.SetActive(true);
        if (_check._info.uid == Global.userData.uid)
            SetCameraBtn(true);
    }

    /// <summary>
    /// Data received while no island is being viewed is dropped. The island id is taken from the
    /// received data.
    /// </summary>
    void OnFriendIslandDataBack(object obj)
    {
        if (_info == null)
            return;
        _islandData = (IslandData)obj;
        _info.islandID = _islandData.islandId;
        SetIslandName(_info.islandName);
        SetupPropButton();
    }

    void OnBrokenChanged(object obj)
    {
        _brokenNumText.text = Global.userData.Broken.ValueText;
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    public void OnBtnCloseClick()
    {
        SetCameraBtn(false);
        _btnBack.SetActive(false);
        EventCenter.Invoke("HideFriendIsland");

        // Map views fly through Sky to Map; friend views return to the camera's stored backStatus.
        if (_isFromMap)
            CoroutineProxy.Start(Global.camera.PlayInOrder(CameraStatus.Sky, CameraStatus.Map));
        else
            CoroutineProxy.Start(Global.camera.Play(Global.camera.backStatus));

        LeanTouch.OnFingerSwipe -= OnFingerSwipe;
        StartCoroutine(popUp.Hide());
        SetupPropButtonsTween(false, true);

        CoroutineProxy.Start(_info.CheckJumpInfo.OpenPanels());

        BackInfo info = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", info);
    }
    /// <summary>
    /// Does nothing when _info reports no previous island. Otherwise it updates the name and
    /// buttons and asks for a camera move to the new id.
    /// </summary>
    public void OnBtnPreviousClick()
    {
        if (!_info.canCheckPrevious)
            return;

        _info.PreviousIsland();
        SetIslandName(_info.islandName);
        SetSwitchIslandButtonActive();
        EventCenter.Invoke("ToSelfIsland", _info.islandID);
    }

    public void OnBtnNextClick()
    {
        if (!_info.canCheckNext)
            return;

        _info.NextIsland();
        SetIslandName(_info.islandName);
        SetSwitchIslandButtonActive();
        EventCenter.Invoke("ToSelfIsland", _info.islandID);
    }

    /// <summary>
    /// With Global.islandData.islandId at 5, Next shows only for ids below 4, so it hides on island
    /// 4. Previous shows from id 2 upward.
    /// </summary>
    void SetSwitchIslandButtonActive()
    {
        btnPrevious.SetActive(_info != null && _info.islandID > 1);
        btnNext.SetActive(_info != null && _info.islandID < Global.islandData.islandId - 1);
    }
    
    //按钮事件
    //好友的地图删除
    public void OnBtnDeleteClick()
    {
        // The nick is shortened to 8 before being placed into the localized prompt.
        var param = new TipsPanel.Param(string.Format(Language.GetText("UI.MyFriends.tip"), Utils.ShortenNick(_info.nick, 8)));
        param.onCancelClick = () => { };
        param.onOkClick = OnDeleteVerify;

        TipsPanel.Show(param);
    }

    ///删除按钮事件分发
    void OnDeleteVerify()
    {
        // Deleting needs a Broken count above zero. Otherwise the quick-buy flow opens and no
        // request is sent.
        if (Global.userData.Broken.Value <= 0)
        {
            QuickBuyProp.Buy("broken", "friend", string.Empty);
            return;
        }

        // The loading indicator stays on until DeleteFriendCallBack clears it.
        Global.loadingActive = true;
        FriendMgr.Instance.DeleteFriend(_info.uid, DeleteFriendCallBack);
    }
    //删除按钮回调
    void DeleteFriendCallBack(bool succ)
    {
        Global.loadingActive = false;
        if (succ)
        {
            SetupPropButtonsTween();
        }
        else
        {
            NetUtils.BadNetwork();
        }
    }

    /// <summary>
    /// Re-checks protect visibility and animates the strip only if it changed.
    /// </summary>
    void OnFunPropOpenChange(object args)
    {
        SetupPropButtonsTween();
    }

}
