/*
 * Renders one row of an attack-target list and turns a press on its button into an
 * "AttackSwitchTarget" event. Awake caches the child widgets by name once. SetItem then stores the
 * row's data and fills in the nickname, level, union, attacked-me badge, button style and news
 * line, so it must run after Awake and can be called again to refill the same row. The button's
 * look depends on the data's type and on whether this row is the panel's current target. OnAttack
 * repeats the protection and parent-friend checks before it raises the event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AttackTargetListItem : MonoBehaviour
{
    [SerializeField]
    private Sprite _blueButtonSprite;
    [SerializeField]
    private Sprite _yellowButtonSprite;
    [SerializeField]
    private Sprite _redButtonSprite;

    private Transform _transform;
    
    private GameObject _itemGapFullLineGO;
    private GameObject _itemGapGO;

    private HeadImage _head;
    private Text _starText;
    private Text _nameText;

    private GameObject _unionGO;
    private Image _unionFlagImage;
    private Text _unionNameText;

    private Text _newsText;

    private GameObject _attackedMeGO;
    private Text _attackedMeCountText;

    private GameObject _emptyIslandGO;

    private Button _attackButton;
    private Image _buttonImage;
    private Text _buttonText;
    private GameObject _wantedFlagGO;
    
    private AttackTargetData _data;

    private void Awake()
    {
        InitUI();
    }

    private void InitUI()
    {
        _transform = transform;
        // Children are matched by exact name and any other child is ignored. If an expected child
        // is missing, its field stays null and the setters below would throw.
        for (int i = 0, count = _transform.childCount; i < count; i++)
        {
            Transform child = _transform.GetChild(i);
            switch (child.name)
            {
                case "ItemGapFullLine":
                    _itemGapFullLineGO = child.gameObject;
                    break;

                case "ItemGap":
                    _itemGapGO = child.gameObject;
                    break;

                case "AttackButton":
                    _attackButton = child.GetComponent<Button>();
                    // The listener is added only once, so OnAttack always reads whatever _data the
                    // latest SetItem call stored.
                    _attackButton.onClick.AddListener(OnAttack);
                    _buttonImage = child.GetComponent<Image>();
                    _buttonText = child.Find("Text").GetComponent<Text>();
                    _wantedFlagGO = child.Find("WantedFlag").gameObject;
                    break;

                case "HeadContainer":
                    _head = child.Find("Head").GetComponent<HeadImage>();
                    _starText = child.Find("Star/Text").GetComponent<Text>();
                    break;

                case "Nick":
                    _nameText = child.GetComponent<Text>();
                    break;

                case "Layout":
                    Transform layoutTransform = child.Find("Union");
                    _unionGO = layoutTransform.gameObject;
                    _unionFlagImage = layoutTransform.Find("Flag").GetComponent<Image>();
                    _unionNameText = layoutTransform.Find("Name").GetComponent<Text>();
                    _newsText = child.Find("News").GetComponent<Text>();
                    break;

                case "EmptyIslandFlag":
                    _emptyIslandGO = child.gameObject;
                    break;

                case "AttackedMe":
                    _attackedMeGO = child.gameObject;
                    _attackedMeCountText = child.Find("Count").GetComponent<Text>();
                    break;
            }
        }
    }

    /// <summary>
    /// Exactly one of the two gap objects ends up active: the full-line gap when isFullLine is
    /// true, the short gap otherwise.
    /// </summary>
    public void SetItemGapStyle(bool isFullLine)
    {
        _itemGapGO.gameObject.SetActive(!isFullLine);
        _itemGapFullLineGO.gameObject.SetActive(isFullLine);
    }

    public void SetItem(AttackTargetData data)
    {
        _data = data;

        SetBaseInfo();
        // The row counts as selected when the panel's current target has the same uid; a null
        // current target means no row is selected.
        SetButton(null != AttackTargetPanel.Instance.currentTargetUser && AttackTargetPanel.Instance.currentTargetUser.uid == _data.uid);
        SetNewsText();

        // 复仇好友，新手引导
        if (_data.type == 1 && Global.userData.guide != 0)
        {
            // Only type 1 rows register their button as the "RevengeButton" guide target, and only
            // while the user's guide value is nonzero.
            GuideMgr.Instance.SetTarget("RevengeButton", _attackButton.transform, Vector2.one * 2.0f);
        }
    }

    private void SetBaseInfo()
    {
        // The nickname, VIP state and sex go into one NickInfo, which the NickAndIconsUtil on the
        // name text uses to build the displayed name.
        NickAndIconsUtil.NickInfo info = new NickAndIconsUtil.NickInfo(_data.nick, 5);
        info.SetVipStatus(_data.isVIP, true);
        info.SetSex(_data.sex);
        _nameText.GetComponent<NickAndIconsUtil>().Init(info);
        _starText.text = _data.level.ToString();
        _emptyIslandGO.SetActive(_data.isShowEmpty);
        _attackedMeCountText.text = _data.attackCount.ToString();
        // The count text is always written, but the badge shows only for a positive attackCount.
        _attackedMeGO.SetActive(_data.attackCount > 0);

        _head.SetHead(_data.head, _data.headUrl);
        // Union text and flag are written only when a name exists; otherwise the next line hides
        // the whole union group, so a reused row never shows stale union details.
        if (!string.IsNullOrEmpty(_data.unionName))
        {
            _unionNameText.text = Utils.ShortenNick(_data.unionName, 6);
            _unionFlagImage.sprite = UnionManager.Instance.Utils.GetUnionFlage(_data.unionFlag);
        }
        _unionGO.gameObject.SetActive(!string.IsNullOrEmpty(_data.unionName));
    }

    private void SetButton(bool isSelect)
    {
        // Types 0, 1, 2, 3 and 5 each set the sprite, label and wanted flag. Any other type leaves
        // these as the previous SetItem call set them. Type 3 uses the red sprite with an empty
        // label and shows the wanted flag instead.
        switch (_data.type)
        {
            case 0:
                _buttonImage.sprite = _blueButtonSprite;
                _buttonText.text = Language.GetText("AttackTarget.randomButton");
                _wantedFlagGO.SetActive(false);
                break;

            case 1:
                _buttonImage.sprite = _yellowButtonSprite;
                _buttonText.text = Language.GetText("AttackTarget.revengeButton");
                _wantedFlagGO.SetActive(false);
                break;

            case 2:
                _buttonImage.sprite = _yellowButtonSprite;
                _buttonText.text = Language.GetText("AttackTarget.attackButton");
                _wantedFlagGO.SetActive(false);
                break;

            case 3:
                _buttonImage.sprite = _redButtonSprite;
                _buttonText.text = string.Empty;
                _wantedFlagGO.SetActive(true);
                break;

            case 5:     // 父节点好友
                _buttonImage.sprite = _yellowButtonSprite;
                _buttonText.text = Language.GetText("AttackTarget.attackButton");
                _wantedFlagGO.SetActive(false);
                break;
        }
        // Only the selected row is made non-interactable; other greyed rows stay clickable, so
        // OnAttack can show the tip that explains why.
        _attackButton.interactable = !isSelect;

        // 当前选中的好友不可点击
        bool isGray = isSelect ||
            IsProtectByMyself ||
            _data.type == 5 && (!FriendMgr.Instance.HasAnyoneFriendInUidList(_data.parentFriendUidList) || _data.hasBeenAttacked);
        Utils.SetGreyStatusRecursively(_attackButton.gameObject, !isGray);
    }

    private void SetNewsText()
    {
        string newsText;
        // The list is read for every type, not only type 5, so it must never be null.
        int parentFriendCount = _data.parentFriendUidList.Count;
        // 双层小岛可攻击父节点好友
        if (_data.type == 5 && parentFriendCount > 0)
        {
            // One parent friend uses the single-name tip. Two or more use the multi tip with the
            // first friend's name and the total, so three parent friends show the first name and
            // 3.
            if (parentFriendCount == 1)
            {
                newsText = string.Format(Language.GetText("AttackTarget.parentFriendTips"), Utils.ShortenNick(_data.GetParentFriendName(0), 3));
            }
            else
            {
                newsText = string.Format(Language.GetText("AttackTarget.multiParentFriendTips"), Utils.ShortenNick(_data.GetParentFriendName(0), 3), parentFriendCount);
            }
        }
        // 有人追杀我
        else if (!string.IsNullOrEmpty(_data.srcname))
        {
            // When the wanted source is the current user, a fixed text replaces the one that names
            // the source.
            if (_data.srcuid == Global.userData.uid)
            {
                newsText = Language.GetText("AttackTarget.wantedMySelf");
            }
            else
            {
                newsText = string.Format(Language.GetText("AttackTarget.wanted"), Utils.ShortenNick(_data.srcname, 4));
            }
        }
        // 有人攻击了我
        else if (_data.attackCount > 0)
        {
            newsText = string.Format(Language.GetText("AttackTarget.attackNews"), _data.attackCount);
        }
        // 抢劫了
        else if (_data.stealMoney > 0)
        {
            newsText = Language.GetText("AttackTarget.stealNews");
        }
        else
        {
            string[] jokes = Language.GetArray("AttackTarget.jokeNews");
            // The int overload of Random.Range excludes the upper bound, so the index runs from 0
            // to Length-1; an empty array would throw.
            newsText = jokes[UnityEngine.Random.Range(0, jokes.Length)];
        }

        _newsText.text = newsText;
    }

    private bool IsProtectByMyself
    {
        get { return FunPropMgr.Instance.IsFriendProtectByMe(_data.uid); }
    }

    private void OnAttack()
    {
        // Checks run in order: protection first, then for type 5 the friendship check and then the
        // already-attacked check. The first one that fails shows a tip and stops.
        if (IsProtectByMyself)
        {
            TopTip.Show(Language.GetText("AttackTarget.FriendProtectedByMyself"), 2);
            return;
        }
        if (_data.type == 5)
        {
            if (!FriendMgr.Instance.HasAnyoneFriendInUidList(_data.parentFriendUidList))
            {
                TopTip.Show(Language.GetText("AttackTarget.FriendChanged"), 2);
                return;
            }
            if (_data.hasBeenAttacked)
            {
                // A random suffix of 0 or 1 is appended to the key, which picks one of two tip
                // texts.
                TopTip.Show(Language.GetText("AttackTarget.canAttackOnceTips" + UnityEngine.Random.Range(0, 2)), 2);
                return;
            }
        }

        // The whole data object is passed as the event argument; this row does not change the
        // selection itself.
        EventCenter.Invoke("AttackSwitchTarget", _data);
    }

    public Button GetShowBtn()
    {
        return _attackButton;
    }
}
