/*
 * Drives one row of the friends list, filled either from a FriendData (an existing friend) or from
 * a RelationData (a recommended player). Each Init overload stores the row's uid, fills level,
 * nickname, head and the line under the nickname, and shows either the spin gift widget or the add
 * friend button. The spin widget reads its state from FriendSendEnergyMgr by that uid. The click
 * handlers call the managers and set Global.loadingActive while a request runs; the callbacks
 * clear it and redraw. A claim also starts UIMyFriendsSpins.ShowClaimSpins through one static
 * coroutine shared by all rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMyFriend : MonoBehaviour
{
    /// <summary>
    /// Shared by every row, so a claim on any row stops the claim coroutine another row started
    /// before it starts its own.
    /// </summary>
    private static Coroutine s_addSpinCoroutine;

    [SerializeField]
    private RectTransform _rectNick;

    [SerializeField]
    private Text _lv;

    [SerializeField]
    private Text _unionName;

    [SerializeField]
    private HeadImage _head;

    [SerializeField]
    private FriendSrcIcon _src;

    [SerializeField]
    private HeadClickUtils _headClick;

    [SerializeField]
    private GameObject _spinComponent;

    [SerializeField]
    private GameObject _btnAdd;

    [SerializeField]
    //线段启动
    private GameObject _line;
    [SerializeField]
    //线段分割开
    private GameObject _lineApart;
    [SerializeField]
    private Image _unionFlag;

    [SerializeField]
    private Image _imgSpin;

    [SerializeField]
    private Image _imgSpinStatus;

    [SerializeField]
    private Sprite _spriteSpin;

    [SerializeField]
    private Sprite _spriteSpinGray;

    [SerializeField]
    private Sprite _spriteArrowLeft;

    [SerializeField]
    private Sprite _spriteArrowRight;

    [SerializeField]
    private Sprite _spriteArrowRightGray;

    [SerializeField]
    private Sprite _spriteHook;

    /// <summary>
    /// Key for FriendSendEnergyMgr and FriendMgr; both Init overloads return before assigning it
    /// when given null.
    /// </summary>
    private int _uid;

    /// <summary>
    /// Set only by the FriendData overload, so rows built from a RelationData keep whatever it held
    /// before.
    /// </summary>
    private UIMyFriendsSpins _uiSpins;

    private void Awake()
    {
        _unionName.gameObject.SetActive(false);
    }

    public void Init(FriendData friend, UIMyFriends myFriends, UIMyFriendsSpins uiSpins, bool isApart)
    {
        // The separator lines are set before the null check, so even a row given no friend shows
        // the right one.
        _line.SetActive(!isApart);
        _lineApart.SetActive(isApart);
        _btnAdd.SetActive(false);

        if (friend == null)
        {
            return;
        }

        _uiSpins = uiSpins;
        _uid = friend.uid;

        _lv.text = friend.star.ToString();
        var nickInfo = new NickAndIconsUtil.NickInfo(friend.name, 6);
        nickInfo.SetVipStatus(friend.isVip, true, false);
        nickInfo.SetSex(friend.sex);
        _rectNick.GetComponent<NickAndIconsUtil>().Init(nickInfo);
        // SetUnion returns true when the line under the nickname is visible; the nickname is then
        // raised to y 15 to make room, otherwise it sits at 0.
        _rectNick.anchoredPosition = new Vector2(102, SetUnion(friend) ? 15 : 0);

        if (friend.friendType == FriendType.FBandTencent)
        {
            _src.SetIcon();
        }

        // The source icon shows only for FBandTencent friends.
        _src.gameObject.SetActive(friend.friendType == FriendType.FBandTencent);

        _head.SetHead(friend.headUrl, null);

        _btnAdd.SetActive(false);

        UpdateSpinsComponents();

        SetHeadClick(friend, myFriends);

        // For uid 0 the spin widget's parent becomes the "SendEnergyWiget" guide target, scaled by
        // 1.2 and shifted 15 to the left.
        if (friend.uid == 0)
        {
            GuideMgr.Instance.SetTarget("SendEnergyWiget", _spinComponent.transform.parent, Vector2.one * 1.2f, (Vector2.left * 15f));
        }
    }


    public void Init(RelationData recommend)
    {
        if (recommend == null)
        {
            return;
        }

        _uid = recommend.uid;

        _lv.text = recommend.star.ToString();
        var nickInfo = new NickAndIconsUtil.NickInfo(recommend.nick, 6);
        nickInfo.SetVipStatus(recommend.isVIP, true, false);
        nickInfo.SetSex(recommend.sex);
        _rectNick.GetComponent<NickAndIconsUtil>().Init(nickInfo);
        // With null, SetUnion shows the localized relationOnline text in place of a union, so the
        // nickname is always raised to 15 here.
        SetUnion(null);
        _rectNick.anchoredPosition = new Vector2(102, 15);

        _src.gameObject.SetActive(false);

        _head.SetHead(recommend.headUrl, null);

        _btnAdd.SetActive(true);
        // A recommendApply status locks the button and switches its label to HasApplyAdd; any
        // other status leaves the ApplyAddFriend label.
        Utils.SetButtonLocked(_btnAdd.GetComponent<Button>(), recommend.status == RelationData.inviteStatus.recommendApply);
        _btnAdd.GetComponentInChildren<Text>().text = Language.GetText(recommend.status != RelationData.inviteStatus.recommendApply
            ? "RoomChat.Button.ApplyAddFriend"
            : "RoomChat.Button.HasApplyAdd");

        _spinComponent.SetActive(false);
        // Called with no arguments, it clears the head click.
        SetHeadClick();
        _line.SetActive(true);
        _lineApart.SetActive(false);
    }

    /// <summary>
    /// Returns whether the text line under the nickname is shown: null gives the relationOnline
    /// label, no family name hides both items, and a family name shows its shortened name and flag.
    /// </summary>
    private bool SetUnion(FriendData friend)
    {
        if (friend == null)
        {
            _unionFlag.gameObject.SetActive(false);
            _unionName.gameObject.SetActive(true);
            _unionName.text = Language.GetText("UI.MyFriends.relationOnline");
            return true;
        }

        if (string.IsNullOrEmpty(friend.familyName))
        {
            _unionName.gameObject.SetActive(false);
            _unionFlag.gameObject.SetActive(false);
            return false;
        }

        _unionName.gameObject.SetActive(true);
        _unionFlag.gameObject.SetActive(true);
        _unionName.text = Utils.ShortenNick(friend.familyName, 6);
        _unionFlag.sprite = UnionManager.Instance.Utils.GetUnionFlage(friend.familyIcon);
        _unionFlag.SetNativeSize();
        return true;
    }

    private void SetHeadClick(FriendData friend = null, UIMyFriends myFriends = null)
    {
        // A missing friend or a uid of 0 or less gets no head click, which includes the uid 0 row.
        if (friend == null || friend.uid <= 0)
        {
            _headClick.Init(null);
            return;
        }

        // CheckIslandInfo is built only when the head is clicked. Its open callback reopens the
        // freeSpins tab with checkData false, and its close callback hides the window without auto
        // destroy.
        _headClick.Init(() =>
        {
            var info = new CheckIslandInfo(friend.uid, friend.name, friend.headUrl, friend.isVip, friend.star);
            info.CheckJumpInfo.SetOpenPanel(() =>
            {
                CoroutineProxy.Start(UIMyFriends.Show(UIMyFriends.showType.freeSpins, false));
            });
            info.CheckJumpInfo.SetClosePanel(myFriends.OnCheckIsland);
            return info;
        });
    }

    public void UpdateSpinsComponents()
    {
        if (!FriendSendEnergyMgr.Instance.HasFriend(_uid))
        {
            _spinComponent.SetActive(false);
            return;
        }

        _spinComponent.SetActive(true);
        var friendEnegeryData = FriendSendEnergyMgr.Instance.GetFriendByUid(_uid);

        // canClaim is checked first, so a friend who can both claim and send shows the claim
        // arrow. Example: canClaim false, canSend false, received false gives the gray spin with
        // the gray right arrow; received true gives the hook.
        if (friendEnegeryData.canClaim)
        {
            _imgSpin.sprite = _spriteSpin;
            _imgSpinStatus.sprite = _spriteArrowLeft;
            SetSpinImgsNativeSize();
        }
        else if (friendEnegeryData.canSend)
        {
            _imgSpin.sprite = _spriteSpin;
            _imgSpinStatus.sprite = _spriteArrowRight;
            SetSpinImgsNativeSize();
        }
        else if (!friendEnegeryData.received)
        {
            _imgSpin.sprite = _spriteSpinGray;
            _imgSpinStatus.sprite = _spriteArrowRightGray;
            SetSpinImgsNativeSize();
        }
        else
        {
            _imgSpin.sprite = _spriteSpinGray;
            _imgSpinStatus.sprite = _spriteHook;
            SetSpinImgsNativeSize();
        }
    }

    private void SetSpinImgsNativeSize()
    {
        _imgSpin.SetNativeSize();
        _imgSpinStatus.SetNativeSize();
    }

    public void OnBtnClaimClick()
    {
        // Rows whose uid the energy manager does not know ignore clicks.
        if (!FriendSendEnergyMgr.Instance.HasFriend(_uid))
        {
            return;
        }

        var friend = FriendSendEnergyMgr.Instance.GetFriendByUid(_uid);

        if (friend.canClaim)
        {
            // Example: spinsHaveClaimed 5 and spinsClaimLimit 5 shows the limit tip with 5 and
            // sends no request.
            if (FriendSendEnergyMgr.Instance.spinsHaveClaimed >= FriendSendEnergyMgr.Instance.spinsClaimLimit)
            {
                TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.GetLimit"), FriendSendEnergyMgr.Instance.spinsClaimLimit), 2f, null);
                return;
            }

            if (Global.wheelData.energyFull)
            {
                TopTip.Show(Language.GetText("UI.FreeSpins.Max"), 2f, null);
                return;
            }

            // DataChangeCallBack clears this flag on success and on failure alike.
            Global.loadingActive = true;
            FriendSendEnergyMgr.Instance.Claim1Spin(_uid, OnClaimCallBack);
        }
        else if (friend.canSend)
        {
            Global.loadingActive = true;
            FriendSendEnergyMgr.Instance.Send1Spin(_uid, OnSendCallBack);
        }
    }

    private void OnClaimCallBack(bool succ)
    {
        DataChangeCallBack(succ);

        // The claim coroutine uses this row's RectTransform for one spin. It runs only when the
        // row got a UIMyFriendsSpins from Init.
        if (_uiSpins != null)
        {
            if (s_addSpinCoroutine != null)
            {
                CoroutineProxy.Stop(s_addSpinCoroutine);
            }
            s_addSpinCoroutine = CoroutineProxy.Start(_uiSpins.ShowClaimSpins(1, transform as RectTransform));
        }

    }

    private void OnSendCallBack(bool succ)
    {
        DataChangeCallBack(succ);
    }

    private void DataChangeCallBack(bool succ)
    {
        // Cleared before the success check, so a failed request still releases the loading state.
        Global.loadingActive = false;

        if (!succ)
        {
            return;
        }

        // The row is redrawn only on success, so after a failure it keeps its old spin icons.
        UpdateSpinsComponents();
    }

    public void OnBtnAddClick()
    {
        Global.loadingActive = true;
        // Applies as FriendType.Nearby. The callback locks the button on success and unlocks it on
        // failure, and changes the label only on success.
        FriendMgr.Instance.ApplyAddFriend(_uid, FriendType.Nearby, true, succ =>
        {
            Global.loadingActive = false;
            Utils.SetButtonLocked(_btnAdd.GetComponent<Button>(), succ);
            if (succ)
            {
                _btnAdd.GetComponentInChildren<Text>().text = Language.GetText("RoomChat.Button.HasApplyAdd");
            }
        }, false);
    }
}
