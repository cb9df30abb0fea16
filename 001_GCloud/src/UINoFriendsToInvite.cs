/*
 * Loads this popup's prefab on first use, keeps the component in a static field, and reuses it for
 * every later show. Show starts ShowCoroutine, which sets Global.locked to true while Initialize
 * loads the prefab. It then stores the close callback, plays the popup and raises WindowChange
 * with OnBtnBackHide as the back action. Hiding raises CloseWindow, waits for the popup to finish
 * hiding, and only then calls the stored callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.Networking;

public class UINoFriendsToInvite : MonoBehaviour
{
    /// <summary>
    /// Held so OnDestroy can unload the asset that Initialize loaded.
    /// </summary>
    static private GameAssetRequest requestMain;

    static private UINoFriendsToInvite mInstance;

    Popup popup;

    void Awake()
    {
        popup = gameObject.GetComponent<Popup>();
    }

    void OnDestroy()
    {
        requestMain.Unload();
    }

    /// <summary>
    /// 关闭按钮事件响应
    /// </summary>
    public void OnClose()
    {
        OnBtnBackHide();
    }

    static public IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            requestMain = GameAssets.LoadAsync<GameObject>("InviteFriend/UI_friends_NoFriendsToInvite");
            // The request must finish before its asset can be cast and instantiated below.
            yield return requestMain;
            var obj = GameObject.Instantiate(requestMain.asset as GameObject);
            obj.name = "UI_friends_NoFriendsToInvite";
            mInstance = obj.GetComponent<UINoFriendsToInvite>();
        }
    }

    public static void Show(UnityAction onClose = null, bool inviteImmediate = false)
    {
        CoroutineProxy.Start(ShowCoroutine(onClose, inviteImmediate));
    }
    //显示界面
    public static IEnumerator ShowCoroutine(UnityAction onClose = null, bool inviteImmediate = false)
    {
        if (mInstance == null)
        {
            Global.locked = true;
            // Global.locked stays true across the whole asynchronous load and is cleared once it
            // ends.
            yield return Initialize();
            Global.locked = false;
        }
        mInstance.ShowInternal(onClose, inviteImmediate);
    }

    void ShowInternal(UnityAction onClose = null, bool inviteImmediate = false)
    {
        _onClose = onClose;
        CoroutineProxy.Start(popup.Show());
        BackInfo backinfo = new BackInfo(gameObject.name);
        // Registered as the back action, so leaving the window by back navigation also hides it
        // and fires the callback.
        backinfo.close = OnBtnBackHide;
        EventCenter.Invoke("WindowChange", backinfo);
        EventCenter.Invoke("UpdateNoticeNum");

    }

    public void OnBtnBackHide()
    {
        if (mInstance != null)
        {
            CoroutineProxy.Start(HideInternal());
        }
    }

    public IEnumerator HideInternal()
    {
        // If the popup is missing or already hidden, nothing happens and the callback is not
        // called again.
        if (popup != null && popup.visible)
        {
            BackInfo backinfo = new BackInfo(gameObject.name);
            EventCenter.Invoke("CloseWindow", backinfo);
            yield return popup.Hide();
            if (_onClose != null)
                _onClose();
        }
    }

    /// <summary>
    /// Static and overwritten by each ShowInternal, so only the callback from the latest Show
    /// survives.
    /// </summary>
    static private UnityAction _onClose;
}
