/*
 * Loads a platform-specific login button prefab under this object and wires its buttons to the
 * parent LoginController's login handlers. Awake finds the controller, and Load is a coroutine
 * that waits for the asset, instantiates it and keeps the request so OnDestroy can unload it.
 */
using System.Collections;
using UnityEngine;

public class LoginButtons : MonoBehaviour
{
    /// <summary>
    /// Only the latest request is held; OnDestroy unloads just that one.
    /// </summary>
    private GameAssetRequest request;
    private LoginController controller;
    private FacebookButtons facebookButtons;
    private TencentButtons tencentButtons;
    private LineButtons lineButtons;

    private void Awake()
    {
        controller = gameObject.GetComponentInParent<LoginController>();
    }

    public IEnumerator Load()
    {
        GameObject buttons = null;
        // A branch is skipped once its component is cached, so repeated Load calls don't add a
        // second copy.
        if (Global.platform == Platform.Tencent && tencentButtons == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Login/TencentButtons");
            yield return request;
            buttons = Instantiate(request.asset as GameObject);
            // Passing false keeps the prefab's local layout rather than its world position.
            buttons.transform.SetParent(transform, false);
            tencentButtons = buttons.GetComponent<TencentButtons>();
            tencentButtons.QQButton.onClick.AddListener(controller.OnQQLogin);
            tencentButtons.WXButton.onClick.AddListener(controller.OnWXLogin);
        }
        else if (Global.platform != Platform.Tencent && facebookButtons == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Login/FacebookButtons");
            yield return request;
            buttons = Instantiate(request.asset as GameObject);
            buttons.transform.SetParent(transform, false);
            facebookButtons = buttons.GetComponent<FacebookButtons>();
            facebookButtons.guestButton.onClick.AddListener(controller.OnGuestLogin);
            facebookButtons.facebookButton.onClick.AddListener(controller.OnFBLogin);
        }
    }

    private void OnDestroy()
    {
        if (request != null)
        {
            request.Unload();
        }
    }
}
