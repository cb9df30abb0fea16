/*
 * One row in the union application list: SetData stores the applicant and its owning list panel,
 * then fills head, name and stars. It turns on each status badge whose apply type matches. The
 * agree and cancel buttons appear only while the applicant still needs approval. Clicks forward
 * the stored applicant to the parent panel, so SetData must run before a click.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UIUnionMessageItem : MonoBehaviour
{
    public HeadImage HeadImage;
    public NickAndIconsUtil NameLabel;
    public Text StarLabel;
    public Button AgreeBtn;
    public Button CanceBtn;
    public Text AgreeLabel;
    public Text CanceLabel;
    public Text NoLabel;

    UnionMemberData _data;

    UIUnionMessagePanel mparent;
    void Awake()
    {
        AgreeBtn.onClick.AddListener(OnAgreeBtn);
        CanceBtn.onClick.AddListener(OnCanceBtn);
    }

    public void SetData(UnionMemberData data, UIUnionMessagePanel _parent)
    {
        _data = data;
        mparent = _parent;
        StarLabel.text = data.Star.ToString();
        this.HeadImage.SetHead(data.Head, data.HeadUrl);
        NickAndIconsUtil.NickInfo info = new NickAndIconsUtil.NickInfo(data.Name, 6);
        info.SetVipStatus(data.IsVip,true,false);
        info.SetSex((SexClassify.Sex)(data.Sex == "m" ? 0 : 1));
        this.NameLabel.Init(info);

        // Each badge's parent object is toggled separately by its own IsApplyType check.
        NoLabel.transform.parent.gameObject.SetActive(data.IsApplyType(UnionApplyType.No));
        AgreeLabel.transform.parent.gameObject.SetActive(data.IsApplyType(UnionApplyType.Agree));
        CanceLabel.transform.parent.gameObject.SetActive(data.IsApplyType(UnionApplyType.Cancel));

        this.AgreeBtn.gameObject.SetActive(data.IsNeedApprove);
        this.CanceBtn.gameObject.SetActive(data.IsNeedApprove);

        // Clears any grey state left on the No badge's parent.
        Utils.SetGreyStatusRecursively(this.NoLabel.transform.parent.gameObject,false);
    }

    void OnAgreeBtn()
    {//同意入会
        mparent.OnAgreeBtn(_data);
    }

    void OnCanceBtn()
    {//取消
        mparent.OnCanceBtn(_data);
    }
}
