/*
 * Shows one shared popup that displays a message for two seconds, then hides it and runs an
 * optional callback. The first Show loads and instantiates the prefab asynchronously through Init,
 * and later calls reuse the stored static instance. ShowPanel registers a back handler through the
 * WindowChange event, so an early close goes through OnBtnBackHide, which runs the stored action.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class UIWantedError : MonoBehaviour
{
	static UIWantedError uiWantedError = null;
	private Popup popUp;
    private System.Action action;

    /// <summary>
    /// Kept static so that OnDestroy can unload the asset that Init loaded.
    /// </summary>
    static GameAssetRequest request = null;

	public static void Show (string content, System.Action callback = null)
	{
		if (uiWantedError == null) {

            CoroutineProxy.Start(Init(content, callback));
		} else {
			CoroutineProxy.Start (uiWantedError.ShowPanel (content, callback));
		}
	}

	static IEnumerator Init(string content, System.Action callback)
    {
        request = GameAssets.LoadAsync<GameObject>("Wanted/UI_WantedError");
        yield return request;
        GameObject goodUI = (GameObject)Instantiate(request.asset as GameObject);
        uiWantedError = goodUI.GetComponent<UIWantedError>();
        uiWantedError.popUp = goodUI.GetComponent<Popup>();
        CoroutineProxy.Start(uiWantedError.ShowPanel(content, callback));
    }

    void OnDestroy()
    {
        request.Unload();
    }

	IEnumerator ShowPanel (string content, System.Action callback)
	{
        action = callback;
		while (uiWantedError == null) {
			yield return 0;
		}
		// Moves the panel to the end of its sibling list so that it draws above its siblings.
		transform.SetAsLastSibling ();
		BackInfo backInfo = new BackInfo (name);
		backInfo.close = OnBtnBackHide;
		EventCenter.Invoke ("WindowChange", backInfo);
		CoroutineProxy.Start (popUp.Show());
		GetComponentInChildren<Text> ().text = content;
		transform.SetAsLastSibling ();
		// After the fixed two-second display, it closes the window and runs the callback that was
		// passed in.
		yield return new WaitForSeconds (2f);
		EventCenter.Invoke ("CloseWindow", backInfo);
		CoroutineProxy.Start (popUp.Hide());
        if (callback != null)
        {
            callback();
        }
        callback = null;
	}

    void OnBtnBackHide()
    {
        StartCoroutine(popUp.Hide());
        if (action != null)
        {
            action();
        }
        // Cleared so the stored action runs at most once per back press.
        action = null;
        BackInfo backInfo = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", backInfo);
    }
}
