/*
 * A confirmation window that shows a formatted money amount and a shortened name, and reports the
 * player's choice through two callbacks. Show packs the arguments into MercyConfirmParms and opens
 * the window through UIManager. OnOpen chains the window's own Agree and Refuse handlers onto
 * those callbacks and binds them to the buttons. OnClose unbinds the very same combined delegates
 * stored in parms.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class UIMercyConfirm : UIWin
{
    private class MercyConfirmParms
    {
        public string name;
        public string text;
        public UnityAction refuseEvent;
        public UnityAction agreeEvent;
    }

	public static void Show(int money, string name, UnityAction refuseEvent, UnityAction agreeEvent)
	{
        MercyConfirmParms conParms = new MercyConfirmParms();
        conParms.text = Utils.FormatMoneyString(money.ToString());
        conParms.name = name;
        conParms.refuseEvent = refuseEvent;
        conParms.agreeEvent = agreeEvent;

        CoroutineProxy.Start(UIManager.Instance.OpenWin(WinID.UIMercyConfirm, null, conParms));
	}


    [SerializeField] private Text       content;
    [SerializeField] private Image      _img;
    [SerializeField] private Button     okButton;
    [SerializeField] private Button     cancelButton;
    [SerializeField] private Button     closeButton;

    private MercyConfirmParms parms;

	protected override void OnInit()
	{
	}

    protected override void OnStart()
    {
        _img.sprite = Global.assets.rewardAssets.get("mercy");
        _img.SetNativeSize();
    }

	protected override void OnOpen(object openParams)
	{
        parms = openParams as MercyConfirmParms;

        // Using += stores a new combined delegate in parms, so the caller's action runs before
        // Agree or Refuse. Even when a callback is null, the buttons still close the window.
        parms.agreeEvent += Agree;
        parms.refuseEvent += Refuse;
		okButton.onClick.AddListener(parms.agreeEvent);
		cancelButton.onClick.AddListener(parms.refuseEvent);
		closeButton.onClick.AddListener(parms.refuseEvent);
        content.text = string.Format(Language.GetText("Funprop.Mercy.desc"),Utils.ShortenNick(parms.name),parms.text);
	}
	
	protected override void OnClose()
	{
        okButton.onClick.RemoveListener(parms.agreeEvent);
        cancelButton.onClick.RemoveListener(parms.refuseEvent);
        closeButton.onClick.RemoveListener(parms.refuseEvent);
	}

    protected override void OnWinDestroy()
    {
    }

    /// <summary>
    /// Closing through the generic path counts as a refusal and runs the whole refuse chain,
    /// including the MercyAttack message.
    /// </summary>
    public override void Close()
    {
        if (parms.refuseEvent != null)
            parms.refuseEvent();
        base.Close();
    }

    private void Agree()
    {
        base.Close(null);
    }

    /// <summary>
    /// Sends a quiet "MercyAttack" message addressed to the platform uid of AttackController's
    /// current island, then closes the window.
    /// </summary>
    private void Refuse()
    {
        FriendsController.GetInstance().SendQuietMessage("MercyAttack",
            new List<string>() {
                AttackController.Instance.currentIslandData.platformUid
            }, "common");
        base.Close(null);
    }
}
