/*
 * Drives one expandable message row in a Unity UI list. Clicking the row's background opens or
 * closes a drop-down panel of sub-message entries; the animation uses DOTween to grow or shrink
 * the row's LayoutElement preferred height while sliding the panel's anchored y position.
 * SetupSubMsg receives the parsed entries, creates the panel once, and precomputes the heights and
 * positions that ShowSubMsg and HideSubMsg tween between. A static setter collapses the previously
 * opened row when another one opens. SubMessageData.ParseSubMessage turns a JSON array into typed
 * subclasses chosen by "subType"; each subclass reads its own fields and supplies an icon sprite
 * and localized text.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MessageItemClicker : MonoBehaviour
{
    /// <summary>
    /// Prefab for the drop-down panel; InitDropDownItem instantiates it under DropDownParent only
    /// on the first SetupSubMsg call that has entries.
    /// </summary>
    [SerializeField]
    private GameObject _dropDownItemPrefab;

    /// <summary>
    /// Set by InitUI from the "DropDownParent" child; SetupSubMsg writes its LayoutElement height.
    /// </summary>
    private Transform _dropDownRootTrans;
    private GameObject _arrowGO;
    private GameObject _dropDownGO;
    private MessageDropDownItem _dropDownItem;

    /// <summary>
    /// Starts empty so the Count checks in OnClickBackground work before SetupSubMsg; SetupSubMsg
    /// replaces it with the caller's list reference.
    /// </summary>
    private List<SubMessageData> _subMsgList = new List<SubMessageData>();

    /// <summary>
    /// Turns true at the start of ShowSubMsg and false at the start of HideSubMsg, not when the
    /// tweens finish.
    /// </summary>
    private bool _isShowingSubMsg;
    /// <summary>
    /// Panel anchored y when open and when closed, set in InitDropDownSize; with 2 entries, show is
    /// 10 and hide is 10 + 110 * 2 = 230.
    /// </summary>
    private float _showDropDownGOPosition_y;
    private float _hideDropDownGOPosition_y;
    /// <summary>
    /// Row preferred heights when open and when closed; with 2 entries these are 345 and 125 (see
    /// GetMessageItemHeight).
    /// </summary>
    private float _showHeight;
    private float _hideHeight;

    /// <summary>
    /// Static, so one slot is shared by every MessageItemClicker instance.
    /// </summary>
    private static MessageItemClicker _currentOpenItem;
    /// <summary>
    /// Write-only. Assigning a row hides the stored row first, but only if the two GameObject names
    /// differ; a row with the same name just replaces the reference.
    /// </summary>
    private static MessageItemClicker CurrentOpenItem
    {
        set
        {
            if (null != _currentOpenItem 
                && _currentOpenItem.name != value.name)
            {
                _currentOpenItem.HideSubMsg();
            }
            _currentOpenItem = value;
        }
    }

    private readonly float MinDropDownGoPosition_y = 10;
    private readonly int MinHeight = 125;

    void Awake()
    {
        _isShowingSubMsg = false;

        // Expects a direct child named "Container" that holds the named parts InitUI looks for.
        InitUI(transform.Find("Container"));
    }

    /// <summary>
    /// Matches direct children by exact name and ignores any other names; a part that is absent
    /// leaves its field null.
    /// </summary>
    private void InitUI(Transform parentTrans)
    {
        for (int i = 0; i < parentTrans.childCount; i++)
        {
            Transform childTrans = parentTrans.GetChild(i);
            switch (childTrans.name)
            {
                case "DropDownParent":
                    _dropDownRootTrans = childTrans;
                    break;
                case "NormalBg":
                case "SpecialBg":
                    //默认的点击只是显示一条消息，如果想配置更详细的超链接或效果，处理相关协议，在toClick函数里点击后设置_subMsgList
                    childTrans.GetComponentInChildren<Button>().onClick.AddListener(OnClickBackground);
                    break;
                case "Arrow":
                    _arrowGO = childTrans.gameObject;
                    break;
            }
        }
    }

    /// <summary>
    /// A collapsed row opens only when it has entries or its arrow is visible; an open row closes;
    /// a collapsed row with neither stays silent.
    /// </summary>
    private void OnClickBackground()
    {
        if (!_isShowingSubMsg
            && (_subMsgList.Count > 0 || _arrowGO.activeSelf))
        {
            AudioPlayer.Play("UIClick.mp3");
            ShowSubMsg();
        }
        else if(_isShowingSubMsg)
        {
            AudioPlayer.Play("UIClick.mp3");
            HideSubMsg();
        }
    }

    /// <summary>
    /// The panel is activated and snapped to the hidden y before tweening, so each opening starts
    /// from the same place no matter where an earlier tween stopped.
    /// </summary>
    private void ShowSubMsg()
    {
        _isShowingSubMsg = true;

        _dropDownGO.SetActive(true);

        float animTime = 0.2f;

        //预降位置，配合彩条宽度延展给错觉
        var rt = _dropDownGO.GetComponent<RectTransform>();
        Vector3 pos = rt.anchoredPosition3D;

        pos.y = _hideDropDownGOPosition_y;
        rt.anchoredPosition3D = pos;

        pos.y = _showDropDownGOPosition_y;

        // Runs Utils.KeepLocked through CoroutineProxy for the same 0.2 s that the tweens last.
        CoroutineProxy.Start(Utils.KeepLocked(animTime));

        var element = transform.GetComponent<LayoutElement>();
        // Keeps the current width and animates only the height toward _showHeight.
        element.DOPreferredSize(new Vector2(element.preferredWidth, _showHeight), animTime).SetEase(Ease.OutCubic);

        // On each tween frame this raises "UpdateUIMessageSize" with this transform, so listeners
        // can re-layout while the row height changes.
        _dropDownGO.GetComponent<RectTransform>().DOAnchorPos3D(pos, animTime)
            .SetEase(Ease.OutCubic).
            OnUpdate(() =>{
                 EventCenter.Invoke("UpdateUIMessageSize", transform);
            });

        // The arrow stays hidden while the row is open; HideSubMsg's OnComplete shows it again.
        _arrowGO.SetActive(false);

        // Assigned last, so the previously opened row begins collapsing after this row's opening
        // tweens have started.
        CurrentOpenItem = this;
    }

    /// <summary>
    /// Given to the drop-down item in InitDropDownItem as its hide action, so a close control
    /// inside the panel plays the click sound and collapses the row.
    /// </summary>
    private void OnClickHideSubMsg()
    {
        AudioPlayer.Play("UIClick.mp3");

        HideSubMsg();
    }

    private void HideSubMsg()
    {
        // Cleared before the tweens, so a click during the closing animation counts as a click on
        // a collapsed row and reopens it when entries exist.
        _isShowingSubMsg = false;

        // The lock is released when the tween ends, whether it completes or is killed early.
        Global.locked = true;
        //DropDown消失时，消息整体向外上侧移出
        Vector3 pos = _dropDownGO.GetComponent<RectTransform>().anchoredPosition3D;
        // The panel slides back to the hidden y while the row shrinks to _hideHeight, both over
        // the same 0.2 s.
        pos.y = _hideDropDownGOPosition_y;
        float animTime = 0.2f;

        var element = transform.GetComponent<LayoutElement>();
        element.DOPreferredSize(new Vector2(element.preferredWidth, _hideHeight), animTime).SetEase(Ease.OutCubic);

        _dropDownGO.GetComponent<RectTransform>().DOAnchorPos3D(pos, animTime)
            .SetEase(Ease.OutCubic).
            OnUpdate(() =>{
               EventCenter.Invoke("UpdateUIMessageSize", transform);
            }).
            OnComplete(() =>{
                // The panel is deactivated and the arrow restored only on normal completion; a
                // final size event lets listeners settle on the collapsed height.
                _dropDownGO.SetActive(false);
                _arrowGO.SetActive(true);

                EventCenter.Invoke("UpdateUIMessageSize", transform);
                Global.locked = false;
            }).
            OnKill(() =>{
                Global.locked = false;
            });
    }

    /// <summary>
    /// 接收目前的下拉消息子条目
    /// </summary>
    public void SetupSubMsg(List<SubMessageData> subMsgList)
    {
        // Stores the caller's list. An empty list only hides the arrow and leaves any earlier
        // panel, sizes and positions as they were.
        _subMsgList = subMsgList;
        _arrowGO.SetActive(_subMsgList.Count > 0);

        if (_subMsgList.Count > 0)
        {
            InitDropDownItem(_dropDownItemPrefab);
            InitDropDownSize(_subMsgList.Count);

            _dropDownItem.SetItem(_subMsgList);

            var element = _dropDownRootTrans.GetComponent<LayoutElement>();
            // The panel root gets 53 plus SubItemHeight per entry, using the SubItemHeight
            // reported by the drop-down item after SetItem has run.
            element.preferredHeight = 53 + _dropDownItem.SubItemHeight * _subMsgList.Count;
        }
    }

    /// <summary>
    /// Runs its body only once, while _dropDownGO is null. SetParent with false keeps the prefab's
    /// local layout under the root, and the panel starts inactive until ShowSubMsg.
    /// </summary>
    private void InitDropDownItem(GameObject dropDownItemPrefab)
    {
        if (null == _dropDownGO)
        {
            _dropDownGO = GameObject.Instantiate(dropDownItemPrefab);
            _dropDownGO.transform.SetParent(_dropDownRootTrans, false);

            _dropDownItem = _dropDownGO.GetComponent<MessageDropDownItem>();
            _dropDownItem.SetupHideAction(OnClickHideSubMsg);

            _dropDownGO.SetActive(false);
        }
    }

    private void InitDropDownSize(int count)
    {
        _showDropDownGOPosition_y = MinDropDownGoPosition_y;
        // The hidden y moves up 110 per entry, so a longer panel starts and ends further out of
        // view; for 3 entries it is 10 + 330 = 340.
        _hideDropDownGOPosition_y = (MinDropDownGoPosition_y + 110 * count);

        _showHeight = GetMessageItemHeight(count);
        _hideHeight = GetMessageItemHeight(0);
    }

    /// <summary>
    /// 该UI整体高度，不止唯一显示下拉一条，还会结合订阅内容长度而定
    /// </summary>
    private int GetMessageItemHeight(int subItemCount)
    {
        //常规高度 + 副条目高度常值 + 副条目数量变化值
        return (MinHeight + (subItemCount < 1 ? 0 : 115) 
                          + (subItemCount < 2 ? 0 : (subItemCount - 1) * 105));
    }
}

/// <summary>
/// Base type for one drop-down entry; subclasses fill their own fields from JSON and override the
/// icon and text.
/// </summary>
public class SubMessageData
{
    /// <summary>
    /// Set only by the MiniShield, BeProtectedTakeEffect and ProtectFriendTakeEffect constructors
    /// from "name"; the other subclasses leave it null.
    /// </summary>
    public string name; //包含了name长度值界定

    /// <summary>
    /// Null JSON yields an empty list. Each element's "subType" (default 0) picks a subclass, and
    /// elements that match no case are skipped. The bool argument is passed only to Wanted entries.
    /// </summary>
    public static List<SubMessageData> ParseSubMessage(JsonData json, bool isWantedEqualsAttacker)
    {
        List<SubMessageData> subMsgList = new List<SubMessageData>();

        if(null == json)
        {
            return subMsgList;
        }

        for (int i = 0; i < json.Count; i++)
        {
            SubMsgType subType = (SubMsgType)JsonUtils.GetInt(json[i], "subType", 0);

            switch (subType)
            {
                case SubMsgType.Wanted:
                    subMsgList.Add(new SubMessageData_Wanted(json[i], isWantedEqualsAttacker)); break;
                case SubMsgType.GoldFish:
                    subMsgList.Add(new SubMessageData_GoldFish(json[i])); break;
                case SubMsgType.ElectricEel:
                    subMsgList.Add(new SubMessageData_ElectricEel(json[i])); break;
                case SubMsgType.Turtle:
                    subMsgList.Add(new SubMessageData_Turtle(json[i])); break;
                case SubMsgType.Octopus:
                    subMsgList.Add(new SubMessageData_Octopus(json[i])); break;
                case SubMsgType.PetStar:
                    subMsgList.Add(new SubMessageData_PetStar(json[i])); break;
                case SubMsgType.Shark:
                    subMsgList.Add(new SubMessageData_Shark(json[i])); break;
                case SubMsgType.Manta:
                    subMsgList.Add(new SubMessageData_Manta(json[i])); break;
                case SubMsgType.MiniShield:
                    subMsgList.Add(new SubMessageData_MiniShield(json[i])); break;
                case SubMsgType.BeProtectedTakeEffect:
                    subMsgList.Add(new SubMessageData_BeProtectedTakeEffect(json[i])); break;
                case SubMsgType.ProtectFriendTakeEffect:
                    subMsgList.Add(new SubMessageData_ProtectFriendTakeEffect(json[i])); break;
                case SubMsgType.MercyTrigger:
                    subMsgList.Add(new SubMessageData_MercyTrigger(json[i])); break;
                case SubMsgType.PoliceTrigger:
                    subMsgList.Add(new SubMessageData_PoliceTrigger(json[i])); break;
            }
        }

        return subMsgList;
    }

    /// <summary>
    /// Passes name and the length 5 to Utils.ShortenNick; the base icon is null and the base text
    /// is empty unless a subclass overrides them.
    /// </summary>
    public string ShowName { get { return Utils.ShortenNick(name, 5); } }
    public virtual Sprite IconSprite { get { return null; } }
    public virtual string MsgContent { get { return string.Empty; } }

}

/// <summary>
/// The flag is true only when "tj" equals 1. MsgContent appends "_self" to the localization key
/// when the constructor's bool was true, then formats in "tName" shortened to 5.
/// </summary>
public class SubMessageData_Wanted : SubMessageData
{
    public bool hasTongJiLing;
    public string userName;

    private bool _isAttackByWanteder;

    public SubMessageData_Wanted(JsonData json, bool isWantedEqualsAttacker)
    {
        hasTongJiLing = (1 == JsonUtils.GetInt(json,"tj", 0));
        userName = JsonUtils.GetString(json, "tName", string.Empty);
        _isAttackByWanteder = isWantedEqualsAttacker;
    }

    public override Sprite IconSprite { get { return Global.assets.petAndPropIcon.GetSprite(ConfirmMsgType.wanted); } }
    public override string MsgContent { get { return string.Format(Language.GetText("UI.msg.wantedBeAttacked" + (_isAttackByWanteder ? "_self" : string.Empty)), Utils.ShortenNick(userName, 5)); } }
}

/// <summary>
/// The icon comes from casting "petId" to ConfirmMsgType; the text formats in "petAddMoney", which
/// defaults to 0.
/// </summary>
public class SubMessageData_GoldFish : SubMessageData
{
    public int petID;
    public int petAddMoney;

    public SubMessageData_GoldFish(JsonData json)
    {
        petID = JsonUtils.GetInt(json, "petId", 0);
        petAddMoney = JsonUtils.GetInt(json, "petAddMoney", 0);
    }

    public override Sprite IconSprite { get { return Global.assets.petAndPropIcon.GetSprite((ConfirmMsgType)petID); } }
    public override string MsgContent { get { return string.Format(Language.GetText("UI.msg.GoldFish"), petAddMoney); } }
}

/// <summary>
/// The icon comes from the "petId" cast, and the text is the fixed ElectricEelAttack string.
/// </summary>
public class SubMessageData_ElectricEel : SubMessageData
{
    public int petID;
    public bool hasShield;

    public SubMessageData_ElectricEel(JsonData json)
    {
        petID = JsonUtils.GetInt(json, "petId", 0);
        hasShield = (1 == JsonUtils.GetInt(json, "shield", 0));
    }

    public override Sprite IconSprite { get { return Global.assets.petAndPropIcon.GetSprite((ConfirmMsgType)petID); } }
    public override string MsgContent { get { return Language.GetText("UI.msg.ElectricEelAttack"); } }
}

/// <summary>
/// A "dfType" of 2 selects the TurtleProtect text; any other value, including the default 0,
/// selects ShieldProtect.
/// </summary>
public class SubMessageData_Turtle : SubMessageData
{
    public int petID;
    public int defenseType; //2是乌龟，其他是减防盾

    public SubMessageData_Turtle(JsonData json)
    {
        petID = JsonUtils.GetInt(json, "petId", 0);
        defenseType = JsonUtils.GetInt(json, "dfType", 0);
    }

    public override Sprite IconSprite { get { return Global.assets.petAndPropIcon.GetSprite((ConfirmMsgType)petID); } }
    public override string MsgContent { get {
            if(2  == defenseType)
            {
                return Language.GetText("UI.msg.TurtleProtect");
            }
            else
            {
                return Language.GetText("UI.msg.ShieldProtect");
            }
        }
    }
}

/// <summary>
/// The icon comes from the "petId" cast; the Octopus text is formatted with no arguments.
/// </summary>
public class SubMessageData_Octopus : SubMessageData
{
    public int petID;

    public SubMessageData_Octopus(JsonData json)
    {
        petID = JsonUtils.GetInt(json, "petId", 0);
    }

    public override Sprite IconSprite { get { return Global.assets.petAndPropIcon.GetSprite((ConfirmMsgType)petID); } }
    public override string MsgContent { get { return string.Format(Language.GetText("UI.msg.Octopus")); } }
}

/// <summary>
/// The icon comes from the "petId" cast, and the text is the fixed repairBuilding string.
/// </summary>
public class SubMessageData_PetStar : SubMessageData
{
    public int petID;

    public SubMessageData_PetStar(JsonData json)
    {
        petID = JsonUtils.GetInt(json, "petId", 0);
    }

    public override Sprite IconSprite { get { return Global.assets.petAndPropIcon.GetSprite((ConfirmMsgType)petID); } }
    public override string MsgContent { get { return Language.GetText("UI.msg.repairBuilding"); } }
}

/// <summary>
/// The icon comes from the "petId" cast, and the text is the fixed SharkAttack string.
/// </summary>
public class SubMessageData_Shark : SubMessageData
{
    public int petID;

    public SubMessageData_Shark(JsonData json)
    {
        petID = JsonUtils.GetInt(json, "petId", 0);
    }

    public override Sprite IconSprite { get { return Global.assets.petAndPropIcon.GetSprite((ConfirmMsgType)petID); } }
    public override string MsgContent { get { return Language.GetText("UI.msg.SharkAttack"); } }
}

/// <summary>
/// The icon comes from the "petId" cast, and the text is the fixed MantaAttack string.
/// </summary>
public class SubMessageData_Manta : SubMessageData
{
    public int petID;

    public SubMessageData_Manta(JsonData json)
    {
        petID = JsonUtils.GetInt(json, "petId", 0);
    }

    public override Sprite IconSprite { get { return Global.assets.petAndPropIcon.GetSprite((ConfirmMsgType)petID); } }
    public override string MsgContent { get { return Language.GetText("UI.msg.MantaAttack"); } }
}

/// <summary>
/// Reads "name" into the base field; the text formats in ShowName, which is the name shortened to
/// 5.
/// </summary>
public class SubMessageData_MiniShield : SubMessageData
{
    public SubMessageData_MiniShield(JsonData json)
    {
        name = JsonUtils.GetString(json, "name", string.Empty);
    }

    public override Sprite IconSprite { get { return Global.assets.petAndPropIcon.GetSprite(ConfirmMsgType.miniShield); } }
    public override string MsgContent { get { return string.Format(Language.GetText("UI.msg.miniShieldProtect"), ShowName); } }
}

/// <summary>
/// Uses the protect icon and the unformatted BeProtectedTakeEffect text.
/// </summary>
public class SubMessageData_BeProtectedTakeEffect : SubMessageData
{
    public SubMessageData_BeProtectedTakeEffect(JsonData json)
    {
        name = JsonUtils.GetString(json, "name", string.Empty);
    }

    public override Sprite IconSprite { get { return Global.assets.petAndPropIcon.GetSprite(ConfirmMsgType.protect); } }
    public override string MsgContent { get { return Language.GetText("UI.msg.SubMsg.BeProtectedTakeEffect"); } }
}

/// <summary>
/// Shares the protect icon with BeProtectedTakeEffect but formats ShowName into its text.
/// </summary>
public class SubMessageData_ProtectFriendTakeEffect : SubMessageData
{
    public SubMessageData_ProtectFriendTakeEffect(JsonData json)
    {
        name = JsonUtils.GetString(json, "name", string.Empty);
    }

    public override Sprite IconSprite { get { return Global.assets.petAndPropIcon.GetSprite(ConfirmMsgType.protect); } }
    public override string MsgContent { get { return string.Format(Language.GetText("UI.msg.SubMsg.ProtectTakeEffect"), ShowName); } }
}

/// <summary>
/// The constructor reads nothing from the JSON; the icon and text are fixed.
/// </summary>
public class SubMessageData_MercyTrigger : SubMessageData
{
    public SubMessageData_MercyTrigger(JsonData json)
    {

    }

    public override Sprite IconSprite { get { return Global.assets.petAndPropIcon.GetSprite(ConfirmMsgType.mercy); } }
    public override string MsgContent { get { return Language.GetText("UI.msg.SubMsg.mercy"); } }
}

/// <summary>
/// The constructor reads nothing from the JSON; the police icon and text are fixed.
/// </summary>
public class SubMessageData_PoliceTrigger : SubMessageData
{
    public SubMessageData_PoliceTrigger(JsonData json)
    {

    }

    public override Sprite IconSprite { get { return Global.assets.petAndPropIcon.GetSprite(ConfirmMsgType.police); } }
    public override string MsgContent { get { return Language.GetText("UI.msg.SubMsg.police"); } }
}
