/*
 * Drives one row of the message center list. Awake finds the row's child objects by name under
 * "Container" and hooks up the buttons, and SetItem then fills the row from a MessageData: text,
 * head or family icon, which buttons show, ids for the row's type, and pet icons. Button clicks
 * start MessageCenterMgr or window coroutines through CoroutineProxy. Reward callbacks lower the
 * manager's shared systemRewardCount and remove this row's data from messageDataList. While the
 * row is enabled it listens for "OnWantedUse", so it can hide the wanted button when that action
 * was used on its sender.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class MessageItem : MonoBehaviour
{
    /// <summary>
    /// SetButton shows exactly one of the two backgrounds: the special one when any action button
    /// is visible, and the normal one otherwise.
    /// </summary>
    private GameObject _normalBgGO;
    private GameObject _specialBgGO;

    /// <summary>
    /// Hidden whenever the special background is shown, so time and icon appear only on plain rows.
    /// </summary>
    private GameObject _rightContentGO;

    private GameObject _handleButtonGO;
    private GameObject _wantedButtonGO;
    private GameObject _askButtonGO;

    private Image _rightIconImage;

    private GameObject _headRootGO;
    private HeadImage _head;
    private Image _familyIconImage;
    private NickAndIconsUtil _nameAndSex;
    private Text _msgText;
    private Text _timeText;
    private Text _starNumText;

    private Text _handleButtonText;

    /// <summary>
    /// Filled once in Awake, in the hierarchy order of the "Pets" children; SetPetIcon pairs index
    /// i with subMessageList[i].
    /// </summary>
    private List<Image> _petImageList = new List<Image>();

    private HeadClickUtils _headClicker;

    private MessageItemClicker _itemClicker;
    private MessageData _messageData;

    /// <summary>
    /// Assigned only for Steal and WantedByOthers rows. SetupByType never clears it, so on other
    /// types it keeps whatever an earlier SetItem left.
    /// </summary>
    private string _wantedType;
    /// <summary>
    /// Assigned only for the reward types in SetupByType and read by OnHandleButtonClick; like
    /// _wantedType, it is never reset between items.
    /// </summary>
    private string _rewardID;

    /// <summary>
    /// All UI references are null until this runs, so SetItem can only be used after Awake.
    /// </summary>
    private void Awake()
    {
        _itemClicker = transform.GetComponent<MessageItemClicker>();
        InitUI(transform.Find("Container"));
    }

    private void InitUI(Transform parentTrans)
    {
        // Children are matched by exact name; children with unlisted names are ignored.
        for (int i = 0; i < parentTrans.childCount; i++)
        {
            Transform trans = parentTrans.GetChild(i);
            switch (trans.name)
            {
                case "NormalBg":
                    _normalBgGO = trans.gameObject;
                    break;
                case "SpecialBg":
                    _specialBgGO = trans.gameObject;
                    break;
                case "LeftContent":
                    InitLeftContentUI(trans);
                    break;
                case "RightContent":
                    _rightContentGO = trans.gameObject;
                    _rightIconImage = trans.Find("Icon").GetComponent<Image>();
                    _timeText = trans.Find("Time").GetComponent<Text>();
                    break;
                case "HandleButton":
                    _handleButtonGO = trans.gameObject;
                    _handleButtonText = trans.Find("Btn/Text").GetComponent<Text>();
                    // The listener goes on the inner "Btn" object, not on the HandleButton root
                    // that SetButton toggles.
                    trans.Find("Btn").GetComponent<Button>().onClick.AddListener(OnHandleButtonClick);
                    break;
                case "WantedButton":
                    _wantedButtonGO = trans.gameObject;
                    trans.GetComponent<Button>().onClick.AddListener(OnWantedButtonClick);
                    break;
                case "AskButton":
                    _askButtonGO = trans.gameObject;
                    trans.GetComponent<Button>().onClick.AddListener(OnAskButtonClick);
                    break;
                case "Pets":
                    for (int j = 0; j < trans.childCount; j++)
                    {
                        _petImageList.Add(trans.GetChild(j).GetComponent<Image>());
                    }
                    break;
            }
        }
    }

    private void InitLeftContentUI(Transform parentTrans)
    {
        for (int i = 0; i < parentTrans.childCount; i++)
        {
            Transform trans = parentTrans.GetChild(i);
            switch (trans.name)
            {
                case "FamilyIcon":
                    _familyIconImage = trans.GetComponent<Image>();
                    break;
                case "Icon":
                    _headRootGO = trans.gameObject;
                    _head = trans.Find("Head").GetComponent<HeadImage>();
                    _headClicker = trans.Find("Bg").GetComponent<HeadClickUtils>();
                    _starNumText = trans.Find("StarNum/Text").GetComponent<Text>();
                    break;
                case "Content":
                    _nameAndSex = trans.Find("Name").GetComponent<NickAndIconsUtil>();
                    _msgText = trans.Find("Msg").GetComponent<Text>();
                    break;
            }
        }
    }

    /// <summary>
    /// Paired with OnDisable so that only active rows react to wanted-use broadcasts.
    /// </summary>
    private void OnEnable()
    {
        EventCenter.AddListener("OnWantedUse", OnWantedUsed);
    }

    private void OnDisable() 
    {
        EventCenter.RemoveListener("OnWantedUse", OnWantedUsed);    
    }

    /// <summary>
    /// The steps run in this order on purpose: SetSex writes ShowName first, and SetupByType may
    /// then overwrite it with a title for system, VIP and editable-reward rows.
    /// </summary>
    public void SetItem(MessageData data)
    {
        _messageData = data;
        SetRightIconImage();
        SetSex(_messageData.ShowName, data._sex);
        _timeText.text = _messageData.timeString;
        // Each ordinary space is replaced with a full-width space before display.
        _msgText.text = _messageData.msg.Replace(" ", "　");
        // Shows or hides the star badge through the parent of its Text; the number is written only
        // when the badge is shown.
        _starNumText.transform.parent.gameObject.SetActive(_messageData.IsShowStarNum());
        if (_messageData.IsShowStarNum())
        {
            _starNumText.text = _messageData.starNum.ToString();
        }
        SetHead();
        SetButton();
        SetupByType();
        SetPetIcon();
    }

    /// <summary>
    /// When the message center window has no instance, the sprite from the previous item stays as
    /// it was.
    /// </summary>
    private void SetRightIconImage()
    {
        UIWin win = MonoSingleton<UIManager>.Instance.GetWinInstance(WinID.UIMessageCenter);
        if (null != win)
        {
            _rightIconImage.sprite = (win as UIMessageCenter).GetSprite(_messageData.iconKey);
            _rightIconImage.SetNativeSize();
        }
    }

    private void SetHead()
    {
        // A row shows either the player head or the family icon, never both at once.
        if (_messageData.HeadNeedStarAndBound())
        {
            _headRootGO.SetActive(true);
            _head.SetHead(0, _messageData.headPic);
            _familyIconImage.gameObject.SetActive(false);
        }
        else
        {
            _headRootGO.SetActive(false);
            _familyIconImage.gameObject.SetActive(true);
            if (_messageData.IsUnionType())
            {
                // Union rows take their flag from UnionManager at 0.8 scale. Other rows look up
                // headPic in the message center's sprites, at scale 1 and native size.
                _familyIconImage.sprite = UnionManager.Instance.Utils.GetUnionFlage((_messageData as MessageData_Union).unionIcon);
                _familyIconImage.transform.localScale = Vector3.one * 0.8f;
            }
            else
            {
                _familyIconImage.sprite = (MonoSingleton<UIManager>.Instance.GetWinInstance(WinID.UIMessageCenter) as UIMessageCenter).GetSprite(_messageData.headPic);
                _familyIconImage.transform.localScale = Vector3.one;
                _familyIconImage.SetNativeSize();
            }
        }
        // int.Parse throws on a non-numeric uid. The head click is set up only for a uid above
        // zero, for example "12" but not "0".
        if (!string.IsNullOrEmpty(_messageData.uid) && int.Parse(_messageData.uid) > 0)
        {
            _headClicker.Init(() =>
            {
                // The lambda reads _messageData when the head is clicked, so it uses whatever item
                // the row holds at that moment.
                CheckIslandInfo info = new CheckIslandInfo(int.Parse(_messageData.uid), _messageData.name, _messageData.headPic, _messageData.isVip, _messageData.starNum);
                info.CheckJumpInfo.SetOpenPanel(new Action[] { () => CoroutineProxy.Start(MonoSingleton<MessageCenterMgr>.Instance.ShowByClick(false)) });
                info.CheckJumpInfo.SetClosePanel(new Action[] { () => MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIMessageCenter) });
                return info;
            });
        }

        // Every SetItem call overwrites this global, so the last row filled decides its value.
        Global.currentFriendsHeadData.head = 0;
        Global.currentFriendsHeadData.headUrl = _messageData.headPic;
    }

    private void SetButton()
    {
        _handleButtonText.text = _messageData.GetHandleButtonText();
        _wantedButtonGO.SetActive(_messageData.canBeWanted);
        _handleButtonGO.SetActive(_messageData.IsShowHandleButton());
        _askButtonGO.SetActive(_messageData.IsAskType());

        // For example, a Steal row with canBeWanted true turns the special background on and hides
        // both the normal background and the right content.
        bool isSpecialState = _messageData.canBeWanted || _messageData.IsShowHandleButton() || _messageData.IsAskType();
        _specialBgGO.SetActive(isSpecialState);
        _normalBgGO.SetActive(!isSpecialState);
        _rightContentGO.SetActive(!isSpecialState);
    }

    /// <summary>
    /// Each case casts to the subclass that matches the type. The CanEditReward case uses a direct
    /// cast, so it throws if the data is not that subclass.
    /// </summary>
    private void SetupByType()
    {
        switch (_messageData.type)
        {
            case MessageDataType.InviteReward:
                break;
            case MessageDataType.InviteActionReward:
                break;
            case MessageDataType.InviteFollowUpReward:
                _rewardID = (_messageData as MessageData_InviteFollowUpReward).id;
                break;
            case MessageDataType.SystemReward1:
                _rewardID = (_messageData as MessageData_SystemReward1).id;
                break;
            case MessageDataType.SystemReward2:
                _rewardID = (_messageData as MessageData_SystemReward2).id;
                break;
            case MessageDataType.DungeonInvite:
                break;
            case MessageDataType.DungeonReward:
                break;
            case MessageDataType.Steal:
                _wantedType = (_messageData as MessageData_Steal).wantedType;
                break;
            case MessageDataType.SystemMessage:
                SetSex((_messageData as MessageData_SystemMessage).title, -1);
                break;
            case MessageDataType.RecallReward:
                _rewardID = (_messageData as MessageData_RecallReward).id;
                break;
            case MessageDataType.Ask:
                break;
            case MessageDataType.WantedByOthers:
                _wantedType = (_messageData as MessageData_WantedByOthers).wantedType.ToString();
                break;
            case MessageDataType.VIPClaim:
                SetSex((_messageData as MessageData_VIPClaim).title, -1);
                break;
            case MessageDataType.CanEditReward:
                MessageData_CanEditReward messageData = (MessageData_CanEditReward)_messageData;
                SetSex(messageData.title, -1);
                _rewardID = messageData.id;
                break;
        }
        // Runs for every type after the switch, so the clicker always gets this item's sub
        // messages.
        _itemClicker.SetupSubMsg(_messageData.subMessageList);
    }

    /// <summary>
    /// With 3 pet images and 1 sub message, image 0 gets that sprite and images 1 and 2 are hidden.
    /// With 5 sub messages, only the first 3 are shown.
    /// </summary>
    private void SetPetIcon()
    {
        int i = 0;
        for (; i < Mathf.Min(_petImageList.Count, _messageData.subMessageList.Count); i++)
        {
            _petImageList[i].sprite = _messageData.subMessageList[i].IconSprite;
            _petImageList[i].gameObject.SetActive(true);
        }
        for (; i < _petImageList.Count; i++)
        {
            _petImageList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The click is reported before the guest check, so guests who are sent to the connect window
    /// are still counted.
    /// </summary>
    private void OnWantedButtonClick()
    {
        MonoSingleton<MessageCenterMgr>.Instance.ReportClickWanted(_wantedType);
        if (Global.isGuest && !Global.GuestOpenWanted)
        {
            CoroutineProxy.Start(UIWantedConnectFB.Show());
            return;
        }
        MonoSingleton<MessageCenterMgr>.Instance.ReportOpenBuyWanted();
        // With no wanted items left, the buy window opens, and UseImmediately is set before it is
        // shown. Otherwise the use window opens directly.
        if (Global.userData.Wanted.Value <= 0)
        {
            UIWantedBuy.UseImmediately = true;
            CoroutineProxy.Start(UIWantedBuy.Show(_messageData.uid, _messageData.name, "msgCenter"));
        }      
        else
        {
            CoroutineProxy.Start(UIWantedUse.Show(_messageData.uid, _messageData.name));
        }           
    }

    private void OnAskButtonClick()
    {
        // The ask button is visible only for ask-type rows (SetButton), which makes this cast
        // meaningful. Nothing happens when askUrl is empty.
        if (!string.IsNullOrEmpty((_messageData as MessageData_Ask).askUrl))
        {
            CoroutineProxy.Start(MonoSingleton<MessageCenterMgr>.Instance.Ask((_messageData as MessageData_Ask).id, OnAskCallback));
        }
    }

    /// <summary>
    /// Runs after the manager's Ask finishes: it hides the button, closes the message center,
    /// refreshes the notice count, and then opens the url on the current login platform.
    /// </summary>
    private void OnAskCallback()
    {
        _askButtonGO.SetActive(false);
        MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIMessageCenter);
        EventCenter.Invoke("UpdateNoticeNum");
        LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl((_messageData as MessageData_Ask).askUrl);
    }

    /// <summary>
    /// Types without a case here, such as Steal or Ask, do nothing when the handle button is
    /// pressed.
    /// </summary>
    private void OnHandleButtonClick()
    {
        switch (_messageData.type)
        {
            case MessageDataType.InviteReward:
                CoroutineProxy.Start(MonoSingleton<MessageCenterMgr>.Instance.GetInviteReward(_messageData.uid, OnGetRewardCallback));
                break;
            case MessageDataType.SystemReward1:
                CoroutineProxy.Start(MonoSingleton<MessageCenterMgr>.Instance.GetReward(_rewardID, OnGetRewardCallback));
                break;
            case MessageDataType.SystemReward2:
                CoroutineProxy.Start(MonoSingleton<MessageCenterMgr>.Instance.GetReward(_rewardID, OnGetRewardCallback));
                break;
            case MessageDataType.InviteActionReward:
                CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UITaskCenter, null, new TaskCenterOpenParam(UITaskCenter.TabType.Invite)));
                break;
            case MessageDataType.DungeonInvite:
                MessageData_DungeonInvite data = _messageData as MessageData_DungeonInvite;
                // A dungeon invite acts only while it is open. DungeonReward below closes the
                // window and enters without that check.
                if (data.isOpen)
                {
                    MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIMessageCenter);
                    // The numeric value of the message type is passed as the dungeon argument.
                    CoroutineProxy.Start(DungeonSceneManager.EnterDungeon((int)(_messageData.type)));
                }
                break;
            case MessageDataType.DungeonReward:
                MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIMessageCenter);
                CoroutineProxy.Start(DungeonSceneManager.EnterDungeon((int)(_messageData.type)));
                break;
            case MessageDataType.RecallReward:
                // While the "callBack" activity is running, the recall tab of the task center
                // opens; otherwise the reward is claimed directly by _rewardID.
                if (ActivityModule.instance.HaveActivity("callBack"))
                {
                    CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UITaskCenter, null, new TaskCenterOpenParam(UITaskCenter.TabType.Recall)));
                }
                else
                {
                    CoroutineProxy.Start(MonoSingleton<MessageCenterMgr>.Instance.GetReward(_rewardID, OnGetRewardCallback));
                }
                break;
            case MessageDataType.InviteFollowUpReward:
                CoroutineProxy.Start(MonoSingleton<MessageCenterMgr>.Instance.GetReward(_rewardID, OnGetRewardCallback));
                break;
            case MessageDataType.CanEditReward:
                CoroutineProxy.Start(MonoSingleton<MessageCenterMgr>.Instance.GetReward(_rewardID, OnGetRewardCallback));
                break;
        }
    }

    /// <summary>
    /// Runs for each claim result. For example, with systemRewardCount at 2, it drops to 1 and
    /// "OnHandleMessageData" is broadcast so the list can rebuild. At 1 it drops to 0 and the whole
    /// message center closes.
    /// </summary>
    private void OnGetRewardCallback(bool success)
    {
        MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount--;
        MonoSingleton<MessageCenterMgr>.Instance.messageDataList.Remove(_messageData);
        if (MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount <= 0)
        {
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIMessageCenter);
        }
        else
        {
            EventCenter.Invoke("OnHandleMessageData");
        }
    }

    /// <summary>
    /// The payload is cast to string, so any other payload type throws. A matching uid clears
    /// canBeWanted, re-runs SetButton so the row returns to the plain layout, and swaps the right
    /// icon to the "wanted" sprite.
    /// </summary>
    private void OnWantedUsed(object obj)
    {
        string uid = (string)obj;
        if (uid.Equals(_messageData.uid))
        {
            _messageData.canBeWanted = false;
            SetButton();
            _messageData.iconKey = "wanted";
            SetRightIconImage();
        }
    }

    /// <summary>
    /// Sex 1 is male and 2 is female; either one shifts the name 24 units right. Any other value,
    /// such as the -1 that SetupByType passes for titles, puts the name back at zero and sets no
    /// sex.
    /// </summary>
    private void SetSex(string name, int sex)
    {
        NickAndIconsUtil.NickInfo nickInfo = new NickAndIconsUtil.NickInfo(name, -1);
        if (sex == 1 || sex == 2)
        {
            _nameAndSex.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.right * 24f;
            nickInfo.SetSex(sex == 1 ? SexClassify.Sex.male : SexClassify.Sex.female);
        }
        else
        {
            _nameAndSex.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        }
        _nameAndSex.Init(nickInfo);
    }
}
