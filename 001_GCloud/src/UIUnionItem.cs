/*
 * One row of a union list showing flag, name shortened to 8, total stars, member count, and either
 * an Apply button or a finished marker. Applying is delegated to a callback from the list owner,
 * while the row listens for UnionApplyBack to swap the button for the marker when the id matches.
 * Tapping the row opens the info panel with this union's data.
 */
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIUnionItem : MonoBehaviour
{
    public Text NameLabel;
    public Text TotalStarLabel;
    public Text MembersLabel;
    public Image FlagImage;
    public Button ApplyBtn;
    public Button SelfButton;
    public Image FinishObj;

    UnionInfoData _data;
    UnityAction<UIUnionItem> _applyCallBack;
    private bool isRequeting = false;

    void Awake()
    {
        ApplyBtn.onClick.AddListener(OnApply);
        SelfButton.onClick.AddListener(OnSelfClick);
        EventCenter.AddListener("UnionApplyBack", UnionApplyEvent);
    }

    public int GetUnionId()
    {
        return _data.UnionId;
    }

    public UnionApproveType GetApproveType()
    {
        return _data.ApproveType;
    }

    void UnionApplyEvent(object obj)
    {
        // Cleared for any id, so a response for another union also re-enables this row.
        isRequeting = false;
        int id = (int)obj;
        if (id == _data.UnionId)
        {
            FinishObj.gameObject.SetActive(_data.UnionId == id);
            ApplyBtn.gameObject.SetActive(_data.UnionId != id);
        }
    }

    public void InitData(UnionInfoData data, UnityAction<UIUnionItem> applyCallBack, bool isRank = false)
    {
        // data.IsApply decides which of the marker and the button is visible.
        _data = data;
        _applyCallBack = applyCallBack;
        isRequeting = false;

        FlagImage.sprite = UnionManager.Instance.Utils.GetUnionFlage(data.Flag);
        NameLabel.text = Utils.ShortenNick(data.Name, 8);
        TotalStarLabel.text = data.TotalStars.ToString();
        MembersLabel.text = string.Format("{0}/{1}",data.CurrentMeberNum, data.MaxMemberNum);
        FinishObj.gameObject.SetActive(data.IsApply);
        ApplyBtn.gameObject.SetActive(!data.IsApply);
    }

    #region BUTTON EVENT

    void OnSelfClick()
    {
        var unionInfo = _data;
        // Stored on LookIsland before the info panel opens with the same data.
        UnionManager.Instance.LookIsland.RankLookIslandData = _data;
        UnionUIManager.GetInstance().Load(UnionUIName.UnionInfoPanel, unionInfo);
    }

    void OnApply()
    {
        // Blocks repeat taps while the flag is set; it clears when UnionApplyBack arrives or the
        // row is set up again.
        if (isRequeting)
        {
            return;
        }
        // Checked before the flag is set, so a star failure leaves the button usable.
        if (_data.NeedStar > Global.userData.stars)
        {
            TopTip.Show(Language.GetText("ui.union.nonunion.noMorestar"), 2f, null);
            return;
        }

        if (_applyCallBack != null)
        {
            isRequeting = true;
            _applyCallBack(this);
        }
    }


    #endregion

    void OnDestroy()
    {
        EventCenter.RemoveListener("UnionApplyBack", UnionApplyEvent);
    }
}
