/*
 * Shows one union member's profile and offers management actions on that member. InitData takes
 * the member from args[0] and SetData fills the head, name, position badge, stars, join time,
 * weekly contribution and rank. It shows the post, demote, fire and transfer buttons only where
 * UnionData allows them for that member's type. Each action button passes the stored member to
 * HandleController.AddSelf with the matching UnionHandleType. EventCenter listeners added in Awake
 * and removed in OnDestroy keep the panel in sync: a position change for this member refreshes it,
 * and a member exit hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using LitJson;

/// <summary>
/// 军团成员信息
/// </summary>
public class UIUnionMemberInfoPanel : UnionUIBase {
    public HeadImage HeadImage;
    public NickAndIconsUtil Name;
    public Text MemberLabel;
    public Text JoinTimeLabel;
    public Text StarLabel;
    public Text ContriLabel;
    public Text RankLabel;
    public Button PostButton;
    public Button DemationButton;
    public Button FireButton;
	public Button CloseBtn;
    public Button LookIslandBtn;
    public Button TransferBtn;
    [SerializeField]
    private Sprite[] positionSprites=null;
    [SerializeField]
    private Image postionBG=null;

    /// <summary>
    /// Static, so every instance shares the member set by the latest InitData, and the static
    /// OnLookIslandClosed can reach it.
    /// </summary>
    static UnionMemberData memberData;

    public override void Awake()
    {
        base.Awake();
        CloseBtn.onClick.AddListener(OnCloseButton);
        PostButton.onClick.AddListener(OnPostButton);
        DemationButton.onClick.AddListener(OnDemationButton);
        FireButton.onClick.AddListener(OnFireButton);
        LookIslandBtn.onClick.AddListener(LookIsland);
        TransferBtn.onClick.AddListener(OnTransferBtn);
        EventCenter.AddListener("PositionChangeMember", UpdataMemeberInfoChange);
        EventCenter.AddListener("UnionMemberExit",UpdataMemeberInfo);
    }
   

    public override void InitData(params object[] args)
    {
        base.InitData(args);
		SetBackInfo (OnCloseButton);
        // args[0] must be a UnionMemberData; any other first argument makes this cast throw.
        memberData = (UnionMemberData)args[0];
        SetData(memberData);
    }

    private void UpdataMemeberInfoChange(object obj)
    {
        // The event payload must be a Hashtable whose "id" and "position" entries hold boxed ints;
        // otherwise the unboxing casts throw.
        Hashtable hashtable =(Hashtable)obj;

        if (memberData.Uid == (int)hashtable["id"])
        {
            memberData.SetMemberType((UnionMemberType)(int)hashtable["position"]);
            // The badge row is hidden when the incoming position value is 4.
            postionBG.transform.parent.gameObject.SetActive((int)hashtable["position"] != 4);
            MemberLabel.text = memberData.PositionName();
            postionBG.sprite= positionSprites[memberData.SpriteIndex()];
        } 
        // SetData runs whether or not the id matched, so label, sprite and badge visibility are
        // rebuilt from memberData either way.
        SetData(memberData);
    }

    public void SetData(UnionMemberData data)
    {       
        this.HeadImage.SetHead(data.Head,data.HeadUrl);

        NickAndIconsUtil.NickInfo info = new NickAndIconsUtil.NickInfo(data.Name, 5);
        info.SetVipStatus(data.IsVip,true,false);
        // Sex "m" maps to 0; any other value, including null, maps to 1.
        info.SetSex((SexClassify.Sex)(data.Sex == "m" ? 0 : 1));
        this.Name.Init(info);

        this.MemberLabel.text = data.PositionName();
        postionBG.sprite = positionSprites[data.SpriteIndex()];

        this.StarLabel.text = data.Star.ToString(); 

        // The join time is formatted with a 24-hour clock and seconds before being placed into the
        // localized join text.
        string date = data.JoinTime.ToString("yyyy-MM-dd HH:mm:ss");
        this.JoinTimeLabel.text = string.Format(Language.GetText("UI.union.memberinfo.join"), date);
        this.ContriLabel.text = string.Format(Language.GetText("UI.union.memberinfo.contri"), data.ContributeWeeky);
        this.RankLabel.text = string.Format(Language.GetText("UI.union.memberinfo.rank"), data.Rank);

        // Each button's visibility comes from the matching UnionData check on this member's type.
        this.PostButton.gameObject.SetActive(UnionManager.Instance.UnionData.Post(data.GetMemberType()));
        this.DemationButton.gameObject.SetActive(UnionManager.Instance.UnionData.Demation(data.GetMemberType()));
        this.FireButton.gameObject.SetActive(UnionManager.Instance.UnionData.Fire(data.GetMemberType()));
        this.TransferBtn.gameObject.SetActive(UnionManager.Instance.UnionData.Transfer(data.GetMemberType()));
        this.postionBG.transform.parent.gameObject.SetActive(data.GetMemberType() != UnionMemberType.Member);
    }

    public void LookIsland()
    {
        // The head argument is HeadUrl when Head is 0 or negative; otherwise it is a path built
        // from the number, so Head 12 gives "head/12".
        CheckIslandInfo checkInfo = new CheckIslandInfo(
            memberData.Uid,
            memberData.Name,
            memberData.Head <= 0 ? memberData.HeadUrl : string.Format("head/{0}", memberData.Head),
            memberData.IsVip,
            memberData.Star);
        checkInfo.CheckJumpInfo.SetOpenPanel(new Action[] { UnionManager.Instance.LookIsland.LookIslandBack });
        // When the island view closes, OnLookIslandClosed calls SetLookislandHide with
        // LookIslandType.UnionMemberInfo and the stored member.
        checkInfo.CheckJumpInfo.SetClosePanel(new Action[] { OnLookIslandClosed });
        // CoroutineProxy starts the island-check coroutine with the prepared info.
        CoroutineProxy.Start(UICheckIsland.CheckIsland(checkInfo, false));
    }

    private void OnPostButton()
    {
        // Passes the stored member to the handle controller as a Post request; the other three
        // action buttons follow the same pattern with their own types.
        UnionManager.Instance.HandleController.AddSelf(UnionHandleType.Post, memberData);
    }

    private void OnDemationButton()
    {
        UnionManager.Instance.HandleController.AddSelf(UnionHandleType.Demation, memberData);
    }

    private void OnFireButton()
    {
        UnionManager.Instance.HandleController.AddSelf(UnionHandleType.Fire, memberData);
    }

    private void OnTransferBtn()
    {
        UnionManager.Instance.HandleController.AddSelf(UnionHandleType.Transfer, memberData);
    }

    private void OnCloseButton()
    {
        Hiding();
    }

    private void UpdataMemeberInfo(object obj)
    {
        // A member-exit event hides the panel whatever its payload.
        OnCloseButton();
    }

   public override void OnDestroy() 
    {
        base.OnDestroy();
        EventCenter.RemoveListener("PositionChangeMember", UpdataMemeberInfoChange);
        EventCenter.RemoveListener("UnionMemberExit", UpdataMemeberInfo);
    }

    private static void OnLookIslandClosed()
    {
        // Reads the static memberData, so it reports whichever member was shown last.
        UnionManager.Instance.LookIsland.SetLookislandHide(LookIslandType.UnionMemberInfo, memberData);
    }
}
