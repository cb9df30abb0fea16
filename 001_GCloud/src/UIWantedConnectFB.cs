/*
 * Shows a popup that offers to connect an account, where the connect button raises the
 * "BindAccount" event. Show loads the prefab asynchronously only while no instance is cached,
 * instantiates it once, and keeps its component in a static field for later calls. ShowInternal
 * then shows the popup and raises "WindowChange" with OnNotNowClick as the close callback, so a
 * back action closes it the same way the button does.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIWantedConnectFB : MonoBehaviour
{

    /// <summary>
    /// Cached across Show calls; a new load and instantiation happen only while this is null.
    /// </summary>
    private static UIWantedConnectFB mInstance;
    private static GameAssetRequest request;
    public Popup popup;
    public Button connectFBButton;
    public Button weixinButton;
    public Button qqButton;

    public static IEnumerator Show()
    {
        if (mInstance == null)
        {
            yield return 0;
            request = GameAssets.LoadAsync<GameObject>("Wanted/UI_Wanted_ConnectFB");
            yield return request;
            GameObject prefab = request.asset as GameObject;
            GameObject gameObject = GameObject.Instantiate(prefab);
            mInstance = gameObject.GetComponent<UIWantedConnectFB>();
        }
        yield return 0;
        yield return mInstance.ShowInternal();
    }

    private IEnumerator ShowInternal()
    {
        yield return popup.Show();

        BackInfo backInfo = new BackInfo(name);
        // A back action on this window routes to OnNotNowClick.
        backInfo.close = OnNotNowClick;
        EventCenter.Invoke("WindowChange", backInfo);


    }

    void Awake()
    {
        // Only the connect button stays visible; the other two are hidden whenever an instance
        // wakes.
        connectFBButton.gameObject.SetActive(true);
        weixinButton.gameObject.SetActive(false);
        qqButton.gameObject.SetActive(false);
    }


    public void OnNotNowClick()
    {
        StartCoroutine(popup.Hide());
        BackInfo backInfo = new BackInfo(name);

        EventCenter.Invoke("CloseWindow", backInfo);
    }

    public void OnConnectClick()
    {
        // Passes 1 as the event argument; binding itself is handled by whoever listens for
        // "BindAccount".
        EventCenter.Invoke("BindAccount", 1);
    }

    public void OnInviteTencent()
    {
    }

    private void OnDestroy()
    {
        // Releases the request kept in the static field when this instance is destroyed.
        request.Unload();
    }

}
