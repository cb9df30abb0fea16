/*
 * Shows a confirmation dialog for the union handle request held in HandleController.InfoBase,
 * fills its labels from that request, and finishes the request when OK is pressed. InitData must
 * run before any button press, because it captures the request into _base and the click handlers
 * read it. Title, description, tips and time each come from the request; an empty description,
 * tips or time hides its element. The request's SourceType controls whether Cancel is offered and
 * how OK finishes the request.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LitJson;

public class UIUnionMemberHandlePanel : UnionUIBase {
	public Text DescLabel;
	public Text TipsLabel;
	public Text TimeLabel;
    public Text TittleLabel;
    public Button OkButton;
    public Button CancelButton;

	UnionHandleType _handleType = UnionHandleType.None;

	HandleInfoBase _base;

	public override void Awake () 
	{
		base.Awake ();
		OkButton.onClick.AddListener (onOkButton);
        CancelButton.onClick.AddListener(OnCloseBtn);

		// The time row stays hidden until InitData finds a non-empty time string for the current
		// request.
		TimeLabel.transform.parent.gameObject.SetActive (false);

	}

    public override void InitData(params object[] args)
    {
        base.InitData(args);

        SetBackInfo(OnCloseBtn);
		// Moving the panel last among its siblings makes it draw above the other children of the
		// same parent.
		this.transform.SetAsLastSibling();

        _base = UnionManager.Instance.HandleController.InfoBase;
        // Cancel is offered only for Self-sourced requests; other requests can only be confirmed.
        CancelButton.gameObject.SetActive(_base.SourceType == HandleSourceType.Self);

        if (!string.IsNullOrEmpty(_base.GetTittle()))
        {
            this.TittleLabel.text = _base.GetTittle();
        }
        else
        {
            // An empty title falls back to a localized default, so the title label is never left
            // blank.
            TittleLabel.text = Language.GetText("UI.quietMessage.tittle");
        }

        if (!string.IsNullOrEmpty(_base.GetDesc()))
        {
            this.DescLabel.text = _base.GetDesc();
            DescLabel.gameObject.SetActive(true);
        }
        else 
        {
            DescLabel.gameObject.SetActive(false);
        }

		if (!string.IsNullOrEmpty(_base.GetTips()))
		{
			this.TipsLabel.text = _base.GetTips();
			TipsLabel.transform.parent.gameObject.SetActive(true);
		}
		else 
		{
			TipsLabel.transform.parent.gameObject.SetActive(false);
		}

		if (!string.IsNullOrEmpty(_base.GetTime()))
		{
			this.TimeLabel.text = _base.GetTime();
			TimeLabel.transform.parent.gameObject.SetActive(true);
		}
		else 
		{
			TimeLabel.transform.parent.gameObject.SetActive(false);
		}
    }

    void onOkButton() 
    {
        // A Self request waits for FinishHandle to call OnUpdateInfo, which shows top tips and
        // then hides the panel; any other source finishes with no callback and hides at once.
        if (_base.SourceType == HandleSourceType.Self)
            _base.FinishHandle(OnUpdateInfo);
        else
        {
            _base.FinishHandle(null);
            this.OnCloseBtn();
        }
    }

    //拉取完成之后刷新面板展示相关提示
    void ShowToptips()
    {
        _base.ShowTopTips();
    }

    void OnUpdateInfo()
    {
        ShowToptips();
        this.OnCloseBtn();
    }

    //超时不应该弹出， 这里只用于主动关闭时发送告知消息
    void Close()
    {
        if (_base.SourceType == HandleSourceType.System)
        {
            _base.FinishHandle(null);
        }
        OnCloseBtn();
    }

    void OnCloseBtn()
    {
        Hiding();
    }

}
