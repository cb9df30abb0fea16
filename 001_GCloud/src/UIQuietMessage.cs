/*
 * Confirmation popup for sending either hearts or a quiet message to a list of friends' ids. Both
 * static Show methods store the type, feed type, ids, callback and mode in static fields before
 * ShowPanel runs. ShowPanel loads and instantiates the prefab once, sets the description text for
 * the mode, and shows the popup. The send and quit buttons both close it through
 * TweenPanel(false). Send first calls FriendsController. The callback then receives whether the
 * send was confirmed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIQuietMessage : MonoBehaviour
{
    public enum SureQuietMessageType
    {
        None,
        SendHeart,
        SendQuiet
    }

    [SerializeField] private Popup popup;

    [SerializeField] private Button SendBtn;

    [SerializeField] private Button quit;

    [SerializeField] private Text descText;

    private static Action<bool> _onClose;

    private static UIQuietMessage uiQuiet;
    private static string quietType;

    private static string _feedType;

    private static List<string> _openIdList;
    private Tween tween;
    private bool isSure;
    private static GameAssetRequest request;

    /// <summary>
    /// Static, so it keeps the mode from the last Show call. InitData and OnSureSendClick both read
    /// it.
    /// </summary>
    private static SureQuietMessageType SureSendType = SureQuietMessageType.None;

    private void Awake()
    {
        quit.onClick.AddListener(OnQuitClick);
        SendBtn.onClick.AddListener(OnSureSendClick);
    }

    private void OnSureSendClick()
    {
        // Must be set before hiding, because TweenPanel passes isSure to the callback during the
        // hide.
        isSure = true;
        OnClickBlock();
        // Any mode other than SendHeart goes to SendQuietMessage, which also uses the stored type
        // and feed type.
        if (SureSendType == SureQuietMessageType.SendHeart)
             FriendsController.GetInstance().SendHeartToFriendList(_openIdList);
        else
             FriendsController.GetInstance().SendQuietMessage(quietType, _openIdList, _feedType);
    }

    private void OnQuitClick()
    {
        isSure = false;
        OnClickBlock();
    }


    private void OnClickBlock()
    {
        TweenPanel(false);
    }

    private void SetForceState()
    {
        var backinfo = new BackInfo(null);
        backinfo.isCleanList = true;
        EventCenter.Invoke("CloseWindow", backinfo);
    }

    public static void ShowSendHeart(string type,List<string> openIds, string feedType,Action<bool> onClose = null)
    {
        _onClose = onClose;
        quietType = type;
        _feedType = feedType;
        _openIdList = openIds;
        SureSendType = SureQuietMessageType.SendHeart;
        CoroutineProxy.Start(ShowPanel());
    }

    public static void ShowSendQuietMessage(string type,List<string> openIds, string feedType, Action<bool> onClose = null)
    {
        _onClose = onClose;
        quietType = type;
        _feedType = feedType;
        _openIdList = openIds;
        SureSendType = SureQuietMessageType.SendQuiet;
        CoroutineProxy.Start(ShowPanel());
    }

    private static IEnumerator ShowPanel()
    {
        if (uiQuiet == null)
        {
            yield return Init();
        }
        // Yields once more after any load, then fills the text and shows the popup.
        yield return 0;
            uiQuiet.InitData();
            uiQuiet.TweenPanel(true);
    }

    void InitData()
    {
        switch (SureSendType)
        {
            case SureQuietMessageType.SendHeart:
                descText.text = Language.GetText("UI.quietMessage.energy");
                break;
            case SureQuietMessageType.SendQuiet:
                // Only the exact type "WantedSend" gets the wanted text. Every other quiet type
                // falls back to the boss text.
                if (quietType == "WantedSend")
                    descText.text = Language.GetText("UI.quietMessage.wanted");
                else
                    descText.text = Language.GetText("UI.quietMessage.boss");
                break;
        }
    }

    static IEnumerator Init()
    {
        if (uiQuiet == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Common/UI_QuietMessage");
            yield return request;
            var obj = Instantiate(request.asset as GameObject);
            uiQuiet = obj.GetComponent<UIQuietMessage>();
        }
    }

    private void TweenPanel(bool isShow)
    {
        var backinfo = new BackInfo(name);
        // Back navigation closes through OnClickBlock without touching isSure, so the callback
        // then gets the value that was last set.
        backinfo.close = OnClickBlock;
        // Showing raises WindowChange and hiding raises CloseWindow, with the same BackInfo built
        // from this object's name.
        EventCenter.Invoke(!isShow ? "CloseWindow" : "WindowChange",backinfo);
        var coroutine = isShow ? popup.Show() : popup.Hide();
        CoroutineProxy.StartWithoutStop(coroutine);
        // The callback runs in the same call that starts the hide coroutine, so it does not wait
        // for the hide to finish. The tip appears only after a confirmed send.
        if (!isShow && _onClose != null)
        {
            _onClose(isSure);
            if (isSure)
                TopTip.Show(Language.GetText("UI.quietMessage.tips"));
        }
    }

    private void OnDestroy()
    {
        // Unloads the prefab asset that Init loaded. The static request is what ties this instance
        // to that load.
        request.Unload();
    }
}
