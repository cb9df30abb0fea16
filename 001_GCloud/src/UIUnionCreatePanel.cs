/*
 * Lets the player either create a new union or edit an existing one in the same panel, and picks
 * the mode by whether InitData receives a UnionInfoData. The approve type and required-star
 * controls step through index ranges supplied by UnionManager.Instance.Utils. The flag is chosen
 * in a separate flag panel, and its choice comes back through the "UnionFlagChange" event. On
 * create or modify, the inputs are validated, copied into _data and sent through UnionRequest, and
 * the response callback updates shared union state, raises events and hides the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using UnityEngine.Events;
public class UIUnionCreatePanel : UnionUIBase
{
    public Text UnionNameLabel;
    public Text UnionFlagLabel;
    public Text UnionNoticeLabel;
    public Text UnionApproveLabel;
    public Text UnionStarsLabel;
    public Text DiamondText;
    public Text UnionTittleLabel; //联盟Panel类型文字

    public Text UnionApproveCurrentLabel;
    public Text UnionNeedStarCurrentLabel;

    public InputField UnionNameInput;
    public InputField UnionNoticeInput;

    public Button CreateButton;

    public Button ApproveLeftBtn;
    public Button ApproveRightBtn;

    public Button NeedStarLeftBtn;
    public Button NeedStarRightBtn;

    public Button ModifyButton;
    public Button CloseBtn;


    public Image FlagImage;
    public Button FlagEditorBtn;

    /// <summary>
    /// Enum form of the approve type. It starts as the default from Awake and is overwritten from
    /// the union being edited, then converted to the index kept in currentApproveType.
    /// </summary>
    private UnionApproveType _approveType = UnionApproveType.AnyOne;
    /// <summary>
    /// Index into the required-star list, kept between UnionDefine.UnionMinNeedStarIndex and the
    /// max index by CurrentNeedStar; the label shows the value this index maps to.
    /// </summary>
    private int _currentNeedStarIndex;
    /// <summary>
    /// Flag number shown in FlagImage and sent on submit; flag panel tiles carry numbers starting
    /// at 1.
    /// </summary>
    private int currentFlagIndex = 1;

    /// <summary>
    /// Null in create mode; in modify mode it is the UnionInfoData passed to InitData, which
    /// SetCreateOrModifyData then edits in place.
    /// </summary>
    UnionInfoData _data;
    /// <summary>
    /// Index form of the approve type, which the arrow buttons step and SetCreateOrModifyData turns
    /// back into the enum.
    /// </summary>
    private int currentApproveType;
    /// <summary>
    /// Number of approve types, used as the wrap bound in OnApprove.
    /// </summary>
    private int _approveTypeCount;

    public override void Awake()
    {
        base.Awake();
        ButtonListener();
        AddListener();

        InitApproveData();
    }

    /// <summary>
    /// 初始化对应的数据
    /// </summary>
    private void InitApproveData()
    {
        _approveType = UnionDefine.UnionDefaultApprove;
        // Read once here, so OnApprove does not query the count on each click.
        _approveTypeCount = UnionManager.Instance.Utils.GetApproveTypeListCount();
    }

    void AddListener()
    {
        EventCenter.AddListener("UnionFlagChange", OnUnionFlagChange);
    }

    void ButtonListener()
    {
        ApproveLeftBtn.onClick.AddListener(OnApproveLeftBtn);
        ApproveRightBtn.onClick.AddListener(OnApproveRightBtn);


        NeedStarLeftBtn.onClick.AddListener(OnNeedStarLeftBtn);
        NeedStarRightBtn.onClick.AddListener(OnNeedStarRightBtn);

        CreateButton.onClick.AddListener(OnCreateUnion);
        FlagEditorBtn.onClick.AddListener(OnFlagEditorBtn);
        ModifyButton.onClick.AddListener(OnModifyBtn);
        CloseBtn.onClick.AddListener(OnCloseBtn);

    }

    //返回对应索引的审批类型
    public int GetApproveType(UnionApproveType type)
    {
        return UnionManager.Instance.Utils.GetArrpoveTypeIndex(type);
    }

    public UnionApproveType GetApproveType(int index)
    {
        return UnionManager.Instance.Utils.GetArrpoveType(index);
    }
    public override void InitData(params object[] args)
    {
        base.InitData(args);
        // The back action just hides the panel, the same as the close button.
        SetBackInfo(OnCloseBtn);
        // Reset first so that opening without arguments is create mode, even after an earlier
        // edit.
        _data = null;
        if (args.Length > 0)
        {
            _data = (UnionInfoData)args[0];
        }

        // Only one submit button is visible: Modify when editing, Create when creating.
        ModifyButton.gameObject.SetActive(_data != null);
        CreateButton.gameObject.SetActive(_data == null);
        if (_data != null)
        {
            _approveType = _data.ApproveType;
            // The stored NeedStar value is mapped back to its list index so the arrow buttons can
            // step from it.
            _currentNeedStarIndex = UnionManager.Instance.Utils.GetUnionNeedStarIndex(_data.NeedStar);
            currentApproveType = GetApproveType(_approveType); 
            SetPanelData(_data.ApproveType, _currentNeedStarIndex);
            // The diamond cost display, two parents above DiamondText, is only shown when
            // creating.
            DiamondText.transform.parent.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            InitDada();
            ClearPanelData();
            DiamondText.transform.parent.transform.parent.gameObject.SetActive(true);
        }

        DiamondText.text = Global.userData.Diamond.realValue.ToString();
    }

    /// <summary>
    /// 设置面板数据
    /// </summary>
    /// <param name="approvetype"></param>
    /// <param name="starIndex"></param>
    private void SetPanelData(UnionApproveType approvetype, int starIndex)
    {
        // Fills the form from _data, so it needs _data to be set; the name field becomes read-only
        // with its background image hidden.
        UnionApproveCurrentLabel.text = UnionManager.Instance.Utils.GetUnionApproveTypeDesc(approvetype);
        UnionNeedStarCurrentLabel.text = UnionManager.Instance.Utils.GetUnionNeedStarDesc(starIndex).ToString();
        UnionNameInput.text = _data.Name;
        UnionNameInput.gameObject.GetComponent<Image>().enabled = false;
        UnionNoticeInput.text = _data.Notice;
        currentFlagIndex = _data.Flag;
        FlagImage.sprite = UnionManager.Instance.Utils.GetUnionFlage(_data.Flag);
        UnionNameInput.interactable = false;

        UnionTittleLabel.text = Language.GetText("UI.union.modify.tittle");
    }

    private void ClearPanelData()
    {
        // Empties the form, re-enables name editing and selects UnionDefine.UnionDefaultFlag.
        UnionNameInput.text = string.Empty;
        UnionNoticeInput.text = string.Empty;
        UnionNameInput.gameObject.GetComponent<Image>().enabled = true;
        currentFlagIndex = UnionDefine.UnionDefaultFlag;
        FlagImage.sprite = UnionManager.Instance.Utils.GetUnionFlage(UnionDefine.UnionDefaultFlag);
        UnionNameInput.interactable = true;

        UnionTittleLabel.text = Language.GetText("UI.union.create.titile");
    }

    /// <summary>
    /// 初始化默认数据
    /// </summary>
    private void InitDada()
    {
        // Syncs the approve index with _approveType and writes both current-value labels without
        // touching the inputs.
        currentApproveType = GetApproveType(_approveType);
        UnionApproveCurrentLabel.text = UnionManager.Instance.Utils.GetUnionApproveTypeDesc(_approveType);
        UnionNeedStarCurrentLabel.text = UnionManager.Instance.Utils.GetUnionNeedStarDesc(_currentNeedStarIndex).ToString();
    }

    //创建联盟
    public void OnCreateUnion()
    {
        // Passing true also requires enough diamonds; each failed check shows its own tip or pay
        // dialog.
        if (!CheckCreateUnion(true))
        {
            return;
        }

        SetCreateOrModifyData();
        UnionRequest.CreateUnionRequest(_data, OnCreateUnionCallBack);
    }

    private void OnCreateUnionCallBack(JsonData _json)
    {
        // Reads data.familyId (0 if absent) and data.diamond, falling back to the current diamond
        // count so a missing field leaves it unchanged.
        var dataJson = JsonUtils.GetJson(_json, "data");
        int familyID = JsonUtils.GetInt(dataJson, "familyId", 0);
        UnionManager.Instance.SetDiamaond(JsonUtils.GetInt(dataJson, "diamond",Global.userData.Diamond.ValueInt));
        // UnionJoin receives the new id before OpenUnion fires; then the success tip shows and the
        // panel hides.
        EventCenter.Invoke("UnionJoin", familyID);
        EventCenter.Invoke("OpenUnion", null);
        TopTip.Show(Language.GetText("UI.union.create.succ"));
        OnCloseBtn();
    }

    void OnModifyBtn()
    {
        // False skips the diamond check, since only creation costs diamonds.
        if (!CheckCreateUnion(false))
        {
            return;
        }
        SetCreateOrModifyData();
        UnionRequest.ModifyUnionRequest(_data, OnModifyUnionCallBack);
    }

    /// <summary>
    /// 设置创建或修改联盟数据 
    /// </summary>
    private void SetCreateOrModifyData()
    {
        // A new object is built only in create mode; when editing, the instance passed to InitData
        // is changed directly.
        if (_data == null) _data = new UnionInfoData();
        _data.SetName(UnionNameInput.text);
        _data.SetNotice(UnionNoticeInput.text);
        _data.SetFlag(currentFlagIndex);
        // currentApproveType is an index, so it is mapped back to the enum here.
        _data.SetApprove(GetApproveType(currentApproveType));
        // The star value is read back from the label text, so that text must be something
        // int.Parse accepts, or a FormatException is thrown.
        _data.SetNeedStar(int.Parse(UnionNeedStarCurrentLabel.text));
    }

    /// <summary>
    /// 检查是否符合创建条件
    /// </summary>
    /// <returns></returns>
    bool CheckCreateUnion(bool isCreate = false)
    {
        // Checks run in order and stop at the first failure: empty name, name altered by
        // Utils.FilterText, notice altered by it, then diamonds for creation only.
        if (string.IsNullOrEmpty(UnionNameInput.text))
        {
            TopTip.Show(Language.GetText("UI.union.create.inputName"));
            return false;
        }
        else if (!Utils.FilterText(UnionNameInput.text).Equals(UnionNameInput.text))
        {
            // The filtered text is written back into the field so the player sees what was changed
            // before retrying.
            UnionNameInput.text = Utils.FilterText(UnionNameInput.text);
            TopTip.Show(Language.GetText("ui.union.create.nameError"));
            return false;
        }
        else if (!Utils.FilterText(UnionNoticeInput.text).Equals(UnionNoticeInput.text))
        {
            UnionNoticeInput.text = Utils.FilterText(UnionNoticeInput.text);
            TopTip.Show(Language.GetText("ui.union.create.noticeError"));
            return false;
        }
        else
        {
            if (!isCreate) return true;
            //创建
            if (Global.userData.Diamond.Value < UnionDefine.UnionCreateNeedDiamond)
            {
                // Too few diamonds opens the payment dialog for UnionDefine.UnionCreateNeedDiamond
                // instead of sending the request.
                UIPayVerify.Show(UnionDefine.UnionCreateNeedDiamond, "family", string.Empty);
                return false;
            }
            return true;
        }
    }

    private void OnModifyUnionCallBack(JsonData _json)
    {
        TopTip.Show(Language.GetText("UI.union.modify.succ"));
        // The edited _data becomes the stored union info before UnionModify is raised, so
        // listeners read the new values.
        UnionManager.Instance.UnionData.SetMyUnionInfoData(_data);
        EventCenter.Invoke("UnionModify", null);
        OnCloseBtn();
    }

    void OnApproveLeftBtn()
    {
        OnApprove(false);
    }

    void OnApproveRightBtn()
    {
        OnApprove(true);
    }
    void OnApprove(bool isRight)
    {
        if (isRight)
        {
            currentApproveType++;
        }
        else
        {
            currentApproveType--;
        }


        // Wraps both ways: with three types, stepping left from 0 gives 2 and stepping right from
        // 2 gives 0.
        if (currentApproveType < 0)
        {
            currentApproveType = _approveTypeCount - 1;
        }
        else if (currentApproveType > _approveTypeCount - 1)
        {
            currentApproveType = 0;
        }

        UnionApproveCurrentLabel.text = UnionManager.Instance.Utils.GetUnionApproveTypeDesc(GetApproveType(currentApproveType));
    }

    void OnNeedStarLeftBtn()
    {
        OnNeedStar(false);
    }
    void OnNeedStarRightBtn()
    {
        OnNeedStar(true);
    }
    void OnNeedStar(bool isRight)
    {
        _currentNeedStarIndex = CurrentNeedStar(isRight, _currentNeedStarIndex);
        UnionNeedStarCurrentLabel.text = UnionManager.Instance.Utils.GetUnionNeedStarDesc(_currentNeedStarIndex).ToString();
    }

    private int CurrentNeedStar(bool isRight, int currentIndex)
    {
        if (isRight)
        {
            currentIndex++;
        }
        else
        {
            currentIndex--;
        }


        // Wraps between the minimum and GetMaxUnionNeedStarIndex; for example, with min 0 and max
        // 4, left from 0 gives 4 and right from 4 gives 0.
        if (currentIndex < UnionDefine.UnionMinNeedStarIndex)
        {
            currentIndex = UnionManager.Instance.Utils.GetMaxUnionNeedStarIndex();
        }
        else if (currentIndex > UnionManager.Instance.Utils.GetMaxUnionNeedStarIndex())
        {
            currentIndex = UnionDefine.UnionMinNeedStarIndex;
        }
        return currentIndex;
    }

    void OnFlagEditorBtn()
    {
        // Opens the flag picker; its choice returns through the UnionFlagChange event handled by
        // OnUnionFlagChange.
        UnionUIManager.GetInstance().Load(UnionUIName.UnionFlagPanel);
    }


    void OnCloseBtn()
    {
        Hiding();
    }

    void OnUnionFlagChange(object obj)
    {
        // The event payload must be the boxed int flag number sent by the flag panel.
        int flag = (int)obj;
        currentFlagIndex = flag;
        FlagImage.sprite = UnionManager.Instance.Utils.GetUnionFlage(flag);
    }

    public override void OnDestroy()
    {
        // Matches the AddListener in Awake so the event center keeps no handler for a destroyed
        // panel.
        EventCenter.RemoveListener("UnionFlagChange", OnUnionFlagChange);
        base.OnDestroy();
    }
}
