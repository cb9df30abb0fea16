/*
 * Shows a popup with two invite messages, choosing its title and texts by platform. It follows the
 * same lazy single-instance flow: Initialize loads and instantiates the prefab, ShowCoroutine
 * locks Global during loading, and ShowInternal stores the close callback in a static field, shows
 * the popup and posts WindowChange. OnClose posts ExitUIFriendClick and starts HideInternal, which
 * posts CloseWindow, waits for the hide and then invokes the stored callback. OnDestroy unloads
 * the asset request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XLua;

[Hotfix]
public class UIfriendsInviteAll : UnityEngine.MonoBehaviour {

    public GameObject itemPrefab;

    /// <summary>
    /// Static and never cleared after it runs, so each later hide invokes the same callback until
    /// Show replaces it.
    /// </summary>
    static UnityAction _onClose = null;

    static GameAssetRequest requestMain = null;
    static UIfriendsInviteAll mInstance = null;
    public Text tittleText;
    Popup popup = null;

    public static bool active {
        get {
            return mInstance != null && mInstance.gameObject.activeInHierarchy;
        }
    }

    void Awake() {
        popup = gameObject.GetComponent<Popup>();
        ShowInviteDescList();
    }
    void ShowInviteDescList() {
        String[] strs = new String[2];
        // Tencent builds take the title and both rows from Tencent-specific keys; other platforms
        // use general keys.
        if( Global.platform == Platform.Tencent )
        {
            tittleText.text = Language.GetText( "Tencent.InviteFriend.tittle" );

            strs[0] = Language.GetText( "Tencent.InviteFriend.finish0" );
            strs[1] = Language.GetText( "Tencent.InviteFriend.finish1" );
        }
        else
        {
            tittleText.text = Language.GetText( "UI.FreeSpins.Title2" );

            strs[0] = Language.GetText( "UI.friends.inviteAll.tip" );
            strs[1] = Language.GetText( "UI.friends.inviteAll.imgText" );
        }
        
        Transform contentTransform = this.transform.FindChild("Content");
        Hashtable data = new Hashtable();
        GameObject item = null;

        UIGroupAppear uiga = this.GetComponent<UIGroupAppear>();
        // One slot per message row plus a last slot for the OK button. There is no heading slot
        // here, unlike the reward popup.
        uiga.items = new GameObject[strs.Length + 1];
        for (int i = 0, num = strs.Length; i < num; ++i) {
            item = GameObject.Instantiate(itemPrefab);
            item.name = i.ToString();
            data["text"] = strs[i];
            item.BroadcastMessage("updateData", data);
            item.transform.SetParent(contentTransform, false);
            // Rows fill slots 0 to n-1 in order, and the OK button then takes slot n. With two
            // rows, slots 0 and 1 hold rows and slot 2 holds OK.
            uiga.items[i] = item;
        }
        uiga.items[uiga.items.Length - 1] = transform.FindChild("OK").gameObject;
    }

    public static IEnumerator Initialize() {
        if (mInstance == null) {
            requestMain = GameAssets.LoadAsync<GameObject>("InviteFriendAll/UI_friends_InvitedAll");
            yield return requestMain;

            GameObject go = (GameObject)GameObject.Instantiate(requestMain.asset as GameObject);
            go.name = "UI_friends_InvitedAll";
            mInstance = go.GetComponent<UIfriendsInviteAll>();
        }
    }
    public static void Show(UnityEngine.Events.UnityAction onClose = null, bool inviteImmediate = false) {
        CoroutineProxy.Start(ShowCoroutine(onClose, inviteImmediate));
    }
    public static IEnumerator ShowCoroutine(UnityEngine.Events.UnityAction onClose = null, bool inviteImmediate = false) {
        if (mInstance == null) {
            Global.locked = true;
            yield return Initialize();
            // The lock is released only after loading completes and only on the path that created
            // the instance.
            Global.locked = false;
        }

        mInstance.ShowInternal(onClose, inviteImmediate);
    }

    void ShowInternal(UnityEngine.Events.UnityAction onClose = null, bool inviteImmediate = false) {
        _onClose = onClose;
        CoroutineProxy.Start(popup.Show());

        BackInfo info = new BackInfo(this.name);
        info.close = OnClose;
        EventCenter.Invoke("WindowChange", info);

        EventCenter.Invoke("UpdateNoticeNum", null);
    }

    void OnDestroy() {
        // Releases the asset request that Initialize stored in the static requestMain when this
        // instance is destroyed.
        requestMain.Unload();
    }

    public IEnumerator HideInternal() {
        if (popup != null && popup.visible) {
            BackInfo info = new BackInfo(this.name);
            EventCenter.Invoke("CloseWindow", info);

            yield return popup.Hide();

            // Runs only after the hide animation has finished.
            if (_onClose != null) {
                _onClose();
            }
        }
    }

    public void OnClose() {
        EventCenter.Invoke("ExitUIFriendClick", null);

        // The hide starts only when an instance exists; HideInternal itself ignores a popup that
        // is not visible.
        if (mInstance != null) {
        	CoroutineProxy.Start(HideInternal());
        }
    }
}
