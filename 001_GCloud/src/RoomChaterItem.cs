/*
 * Drives one seat in the room's player list, showing loading, empty or occupied depending on
 * RoomChatMgr state and the seat's index into chaterList. InitItem must set the index before
 * SetItem fills the seat. An occupied seat shows the player's head, and a details panel with an
 * add-friend button that reflects FriendMgr state. Items coordinate through EventCenter: a
 * "RoomChatCheckPlayerInfo" index opens the details panel on the matching seat only.
 * "RoomChatNewMsg" from this seat's player shows a 3-second chat bubble for chat messages and
 * queues other non-join/exit types for animation. A coroutine plays those animations one at a time
 * while the item is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoomChaterItem : MonoBehaviour
{
    // UI
    private Transform _transform;
    private PlayerInfoUI _infoUI;
    private HeadImage _headImage;
    private GameObject _iconGO;
    private GameObject _frameGO;
    private GameObject _loadingGO;
    private GameObject _emptyGO;
    private GameObject _checkInfoGO;
    private GameObject _addButtonGO;
    private GameObject _addedTipsGO;
    private Text _addButtonText;
    private Language _addButtonLanguage;
    private GameObject _bubbleGO;
    private Text _bubbleText;
    private Coroutine _hideBubbleCoroutine;
    private DynamicSpine _spine;
    /// <summary>
    /// Filled by OnReceiveMsg, drained one entry at a time by PlaySpine, and emptied by
    /// ClearStatus.
    /// </summary>
    private Queue<GlobalChatMsg.MatchMsgType> _spineMsgTypeQueue = new Queue<GlobalChatMsg.MatchMsgType>();

    // Data
    private int _index;
    /// <summary>
    /// Null for loading or empty seats, which makes OnReceiveMsg ignore every message.
    /// </summary>
    private FriendData _chaterData;

    private void InitUI()
    {
        _transform = transform;
        // Children are found by name. Missing children leave their fields null, and later
        // SetActive calls on them would throw.
        for (int i = 0, imax = _transform.childCount; i < imax; ++i)
        {
            Transform child = _transform.GetChild(i);
            switch (child.name)
            {
                case ("Icon"):
                    _iconGO = child.gameObject;
                    _headImage = child.GetComponent<HeadImage>();
                    child.GetComponent<Button>().onClick.AddListener(OnClickIcon);
                    break;

                case ("Frame"):
                    _frameGO = child.gameObject;
                    break;

                case ("Loading"):
                    _loadingGO = child.gameObject;
                    break;

                case ("Empty"):
                    _emptyGO = child.gameObject;
                    break;

                case ("CheckInfo"):
                    _checkInfoGO = child.gameObject;
                    _infoUI = child.Find("Name").GetComponent<PlayerInfoUI>();
                    Transform addT = child.Find("Add");
                    _addButtonGO = addT.gameObject;
                    addT.GetComponent<Button>().onClick.AddListener(OnClickAdd);
                    _addButtonText = addT.Find("Text").GetComponent<Text>();
                    _addButtonLanguage = _addButtonText.GetComponent<Language>();
                    _addedTipsGO = child.Find("AddedTips").gameObject;
                    break;

                case ("Bubble"):
                    _bubbleGO = child.gameObject;
                    _bubbleText = child.Find("Content").GetComponent<Text>();
                    child.GetComponent<Button>().onClick.AddListener(OnClickBubble);
                    break;

                case ("Spine"):
                    _spine = child.GetComponent<DynamicSpine>();
                    break;

                default:
                    break;
            }
        }
    }

    private void OnEnable()
    {
        // Deactivating the GameObject stops its coroutines, so the animation loop is started again
        // here.
        StartCoroutine(PlaySpine());
        EventCenter.AddListener("RoomChatCheckPlayerInfo", OnCheckInfo);
        EventCenter.AddListener("RoomChatNewMsg", OnReceiveMsg);
    }

    private void OnDisable()
    {
        // Drops queued animations and hides the bubble and details panel, so a reused seat shows
        // nothing stale.
        ClearStatus();
        EventCenter.RemoveListener("RoomChatCheckPlayerInfo", OnCheckInfo);
        EventCenter.RemoveListener("RoomChatNewMsg", OnReceiveMsg);
    }

    // Methods
    public void InitItem(int index)
    {
        // A null _transform marks the UI as not yet wired, so InitUI runs only on the first
        // InitItem.
        if (null == _transform) { InitUI(); }
        _index = index;
        ClearStatus();
    }

    public void ClearStatus()
    {
        // Called from OnDisable, which can happen before InitItem has wired anything.
        if (null == _transform) { return; }
        _spineMsgTypeQueue.Clear();
        _checkInfoGO.SetActive(false);
        _bubbleGO.SetActive(false);
        _spine.gameObject.SetActive(false);
    }

    public IEnumerator SetItem()
    {
        ClearStatus();
        // Cleared first so a seat that turns empty or loading stops reacting to its previous
        // player's messages.
        _chaterData = null;

        // Loading takes priority over the index check. For example, with 3 players, index 3 shows
        // empty and index 2 shows player data.
        if (MonoSingleton<RoomChatMgr>.Instance.IsRequestingRoom)
        {
            SetStatus(false, false, true);
        }
        else if (_index >= MonoSingleton<RoomChatMgr>.Instance.chaterList.Count)
        {
            SetStatus(false, true, false);
        }
        else
        {
            SetStatus(true, false, false);
            _chaterData = MonoSingleton<RoomChatMgr>.Instance.chaterList[_index];
            _headImage.SetHead(_chaterData.headUrl);
            SetInfoUI();
            // Only the occupied branch yields a 0.1s wait, so iterating an empty or loading seat
            // finishes immediately.
            yield return new WaitForSeconds(.1f);
        }
    }

    private void SetStatus(bool showIcon, bool showEmpty, bool showLoading)
    {
        _iconGO.SetActive(showIcon);
        // The frame is shown and hidden together with the icon.
        _frameGO.SetActive(showIcon);
        _emptyGO.SetActive(showEmpty);
        _loadingGO.SetActive(showLoading);
    }

    private void SetInfoUI()
    {
        _infoUI.SetContentForOthers(_chaterData, PlayerInfoUIType.RoomChat);
        // Shows either the add button or the "added" tip. When not friends, the label and colour
        // show whether an application is already pending: blue and apply text before one is sent,
        // grey and "HasApplyAdd" after.
        bool hasFriend = MonoSingleton<FriendMgr>.Instance.HasFriendButUnion(_chaterData.uid);
        _addButtonGO.SetActive(!hasFriend);
        _addedTipsGO.SetActive(hasFriend);

        if (!hasFriend)
        {
            bool hasApplierd = MonoSingleton<FriendMgr>.Instance.HasApplyAddFriend(_chaterData.uid);
            _addButtonText.text = Language.GetText(!hasApplierd ? "RoomChat.Button.ApplyAddFriend" : "RoomChat.Button.HasApplyAdd");
            _addButtonLanguage.color = !hasApplierd ? new Color(0f, 137f / 255f, 201f / 255f) : Color.grey;
            _addButtonLanguage.SetEffectType(Language.TextEffectType.OutlineCustom);
            Utils.SetGreyStatusRecursively(_addButtonGO, !hasApplierd);
        }
    }

    // Events
    private void OnClickIcon()
    {
        if (Wheel.playing) { return; }
        // Every item receives this broadcast, including this one, so clicking a head also closes
        // any other seat's open details panel.
        EventCenter.Invoke("RoomChatCheckPlayerInfo", _index);
    }

    private void OnClickAdd()
    {
        if (Wheel.playing) { return; }
        // A pending application shows a tip instead of sending again.
        if (MonoSingleton<FriendMgr>.Instance.HasApplyAddFriend(_chaterData.uid))
        {
            TopTip.Show(Language.GetText("UI.MyFriends.addSended"));
            return;
        }

        MonoSingleton<FriendMgr>.Instance.ApplyAddFriend(_chaterData.uid, FriendType.Search, false, (bool success)=>
        {
            // The button is refreshed whether or not the request succeeded.
            SetInfoUI();
        }, true);
    }

    private void OnCheckInfo(object args)
    {
        // Shown only on the seat whose index matches and hidden on all others.
        _checkInfoGO.SetActive((int)args == _index);
    }

    private void OnClickBubble()
    {
        if (Wheel.playing) { return; }
        if (MonoSingleton<RoomChatMgr>.Instance.IsRequestingRoom) { return; }
        // Sends false, while the chat panel's hide button sends true on the same event.
        EventCenter.Invoke("RoomChatShowChaterList", false);
    }

    private void OnReceiveMsg(object args)
    {
        if (null == _chaterData || null == args) { return; }
        GlobalChatMsg msg = (GlobalChatMsg)args;
        // Only messages from this seat's own player are handled.
        if (msg.senderID != _chaterData.uid) { return; }
        switch (msg.matchMsgType)
        {
            case GlobalChatMsg.MatchMsgType.chat:
                _bubbleGO.SetActive(true);
                // Text is shortened with ShortenNick using 6. Any running hide timer is stopped,
                // so the newest message stays up for a full 3 seconds.
                _bubbleText.text = Utils.ShortenNick(msg.msg, 6);
                if (null != _hideBubbleCoroutine)
                {
                    StopCoroutine(_hideBubbleCoroutine);
                }
                _hideBubbleCoroutine = StartCoroutine(AutoHideBubble());
                break;

            case GlobalChatMsg.MatchMsgType.join:
            case GlobalChatMsg.MatchMsgType.exit:
                break;

            default:
                // Types other than chat, join and exit are queued for animation.
                _spineMsgTypeQueue.Enqueue(msg.matchMsgType);
                break;
        }
    }

    // Coroutines
    private IEnumerator AutoHideBubble()
    {
        yield return new WaitForSeconds(3f);
        if (null != _bubbleGO)
        {
            _bubbleGO.SetActive(false);
        }
    }

    private IEnumerator PlaySpine()
    {
        while (true)
        {
            // Waits for each animation to finish before taking the next. When the queue is empty,
            // it checks again every 0.1s.
            if (_spineMsgTypeQueue.Count > 0)
            {
                GlobalChatMsg.MatchMsgType type = _spineMsgTypeQueue.Dequeue();
                yield return RoomChatSystemMsgHelper.PlaySpine(type, _spine);
                continue;
            }

            yield return new WaitForSeconds(.1f);
        }
    }
}
