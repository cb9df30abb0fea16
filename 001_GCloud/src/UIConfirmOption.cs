using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Two-button dialog opened with a ConfirmOptionParam; the handler gets true for the confirm
/// button and false for cancel or close, then the window closes.
/// </summary>
public class UIConfirmOption : UIWin
{
    [SerializeField] private Text titleText;
    [SerializeField] private Text contentText;
    [SerializeField] private Text confirmText;
    [SerializeField] private Text cancelText;
    [SerializeField] private Button confirmButton;
    [SerializeField] private Button cancelButton;
    [SerializeField] private Button closeButton;

    private ConfirmOptionParam param;

    protected override void OnInit()
    {
        confirmButton.onClick.AddListener(() => Answer(true));
        cancelButton.onClick.AddListener(() => Answer(false));
        if (closeButton != null)
        {
            closeButton.onClick.AddListener(() => Answer(false));
        }
    }

    protected override void OnOpen(object openParams)
    {
        param = openParams as ConfirmOptionParam;
        titleText.text = param.titleText;
        contentText.text = param.contentText;
        confirmText.text = param.confirmText;
        cancelText.text = param.cancelText;
    }

    private void Answer(bool confirmed)
    {
        // The handler is cleared first, so a second click while the window hides answers nothing.
        ConfirmOptionParam answered = param;
        param = null;
        base.Close(null);
        if (answered != null && answered.handler != null)
        {
            answered.handler(confirmed);
        }
    }
}
