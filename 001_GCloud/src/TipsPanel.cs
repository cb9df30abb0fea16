using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's message box: a text with an OK button, and a cancel button when the caller gives
/// onCancelClick. Tips are shown one at a time in the order they come.
/// </summary>
public class TipsPanel : MonoBehaviour
{
    public enum TipsPanelType
    {
        Normal,
        /// <summary>
        /// Asks the player to log in again; the back button cannot close it.
        /// </summary>
        Relogin,
    }

    public class Param
    {
        public string content;
        public Action onOkClick;
        public Action onCancelClick;
        public TipsPanelType tipsType = TipsPanelType.Normal;

        public Param(string content)
        {
            this.content = content;
        }
    }

    private static GameAssetRequest s_request;
    private static int s_showingCount;
    private static int s_reloginCount;

    public Popup popup;
    public Text content;
    public Button okButton;
    public Button cancelButton;

    private Param _param;

    public static bool IsDisableBackbtn
    {
        get { return s_reloginCount > 0; }
    }

    public static void Show(string content, Action onOkClick)
    {
        Param param = new Param(content);
        param.onOkClick = onOkClick;
        Show(param);
    }

    public static void Show(Param param)
    {
        if (param.tipsType == TipsPanelType.Relogin)
            ++s_reloginCount;
        CoroutineProxy.StartWithoutStop(ShowCoroutine(param));
    }

    private static IEnumerator ShowCoroutine(Param param)
    {
        // Waits for the tip before it, so answers are not mixed up.
        while (s_showingCount > 0)
            yield return null;
        ++s_showingCount;

        if (s_request == null)
        {
            s_request = GameAssets.LoadAsync<GameObject>("Common/TipsPanel");
            yield return s_request;
        }
        GameObject go = Instantiate(s_request.asset as GameObject);
        go.transform.SetParent(Global.canvas.transform, false);
        go.transform.SetAsLastSibling();
        TipsPanel panel = go.GetComponent<TipsPanel>();
        panel.Setup(param);
        yield return panel.popup.Show();
    }

    private void Setup(Param param)
    {
        _param = param;
        content.text = param.content;
        okButton.onClick.AddListener(() => Close(_param.onOkClick));
        cancelButton.gameObject.SetActive(param.onCancelClick != null);
        cancelButton.onClick.AddListener(() => Close(_param.onCancelClick));
    }

    private void Close(Action action)
    {
        okButton.interactable = false;
        cancelButton.interactable = false;
        CoroutineProxy.StartWithoutStop(CloseCoroutine(action));
    }

    private IEnumerator CloseCoroutine(Action action)
    {
        yield return popup.Hide();
        if (_param.tipsType == TipsPanelType.Relogin)
            --s_reloginCount;
        --s_showingCount;
        Destroy(gameObject);
        if (action != null)
            action();
    }
}
