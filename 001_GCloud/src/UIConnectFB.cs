/*
 * Loads the connect prompt once and keeps it as a shared instance, then shows its popup. The back
 * system learns of the window through a WindowChange event whose close action is the Not Now
 * handler. Both buttons end in that handler, so onClose runs however the prompt is left.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Asks a guest to connect a Facebook account before the friends screens open; onClose runs when
/// the window closes.
/// </summary>
public class UIConnectFB : MonoBehaviour
{
    private static UIConnectFB mInstance;
    private static GameAssetRequest request;

    public Popup popup;

    private UnityAction _onClose;

    public static void Show(UnityAction onClose = null, bool inviteImmediate = false)
    {
        // The coroutine runs on CoroutineProxy, so Show works from static code before any instance
        // exists.
        CoroutineProxy.Start(ShowCoroutine(onClose));
    }

    private static IEnumerator ShowCoroutine(UnityAction onClose)
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("InviteFriend/UI_friends_ConnectFB");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIConnectFB>();
        }
        // Each Show replaces the stored callback, so only the latest caller's onClose runs.
        mInstance._onClose = onClose;
        yield return mInstance.popup.Show();
        BackInfo backInfo = new BackInfo(mInstance.name);
        backInfo.close = mInstance.OnNotNowClick;
        EventCenter.Invoke("WindowChange", backInfo);
    }

    public void OnNotNowClick()
    {
        StartCoroutine(popup.Hide());
        EventCenter.Invoke("CloseWindow", new BackInfo(name));
        if (_onClose != null)
        {
            _onClose();
            // The callback is cleared after it runs, so a second close does not call it again.
            _onClose = null;
        }
    }

    public void OnConnectClick()
    {
        // Binding is asked for through an event, and the prompt then closes the same way as Not
        // Now.
        EventCenter.Invoke("BindAccount", 1);
        OnNotNowClick();
    }

    private void OnDestroy()
    {
        request.Unload();
    }
}
