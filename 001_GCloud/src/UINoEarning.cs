/*
 * Shows a popup with the no-earning message and the time left, both read from
 * UINoEarningEntrance's static state. Show loads and instantiates the prefab only if no cached
 * instance exists. It then fills the text and registers a close callback through the
 * "WindowChange" event, and waits for the popup to appear. Update refreshes the text about once a
 * second and closes the panel when the no-earning state ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// task获得收益相关
/// </summary>
public class UINoEarning : MonoBehaviour
{
    [SerializeField]
    private Popup popUp;
    [SerializeField]
    private Text context;

    private float time;
    private static GameAssetRequest _request;
    private static UINoEarning _noEarning;

    public static IEnumerator Show()
    {
        if (_noEarning == null)
        {
            _request = GameAssets.LoadAsync<GameObject>("NoEarning/UI_NoEarning");
            yield return _request;

            // Later calls to Show reuse this cached instance.
            _noEarning = Object.Instantiate(_request.asset as GameObject).GetComponent<UINoEarning>();
        }
        _noEarning.ShowPanel();

        yield return _noEarning.popUp.Show();
    }

    private void ShowPanel()
    {
        SetText();

        // The close delegate lets the window system close this panel from outside.
        var close = new BackInfo(name);
        close.close = OnClose;
        EventCenter.Invoke("WindowChange", close);
    }

    private void SetText()
    {
        context.text = string.Format("{0}\n距离状态解除还剩余时间：<color=#f74432>{1}</color>", UINoEarningEntrance.msg, UINoEarningEntrance.countDown);
    }

    private void Update()
    {
        // time starts at 0, so the first frame refreshes the text and sets the timer to 1. It
        // counts down by frame time, so the text is refreshed about once per second.
        if (time <= 0)
        {
            SetText();
            time = 1;
        }

        time -= Time.deltaTime;

        if (!UINoEarningEntrance.isNoEarning)
        {
            OnClose();
            // The one-second delay gives the hide coroutine time to run. Disabling the component
            // stops Update from calling OnClose again.
            Destroy(gameObject, 1);
            enabled = false;
        }
    }

    public void OnClose()
    {
        CoroutineProxy.Start(popUp.Hide());

        var close = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", close);
    }

}
