/*
 * Private chat window with one other player, built on UIMyChatBase's pooled list. OnOpen stores
 * the CheckIslandInfo passed in and shows its shortened nick. ChatingUid then exposes that uid
 * statically while the window is active and returns 0 otherwise. Once chat login has succeeded,
 * LateUpdate rebuilds the list from MyChatMgr's record for that uid and scrolls to the bottom.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 私聊界面
/// </summary>
public class UIMyPrivateChat : UIMyChatBase
{
    [SerializeField] private Text _nick;

    /// <summary>
    /// Last instance that ran OnStart; all the static members read through it.
    /// </summary>
    private static UIMyPrivateChat s_myChat;
    
    //对方的UID，如果没有UID，那就是聊天公屏，私聊私聊，必须有UID
    public static int ChatingUid
    {
        // Returns 0 when no instance exists, when its object is inactive in the hierarchy, or when
        // no info has been opened.
        get { return (s_myChat != null && s_myChat.gameObject.activeInHierarchy && s_myChat._checkIslandInfo != null) ? s_myChat._checkIslandInfo.uid : 0; }
    }

    private static GameAssetRequest s_request;
    protected override void OnStart()
    {
        s_myChat = this;
    }

    private CheckIslandInfo _checkIslandInfo;
    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        _checkIslandInfo = (CheckIslandInfo)openParams;
        _nick.text = Utils.ShortenNick(_checkIslandInfo.nick, 6);
    }

    void LateUpdate()
    {
        //聊天频道的“新消息”按钮，需要手动控制显示状态
        CheckHideNewMsgBtn();

        if (!_refresh || !MyChatMgr.isChatLoginSucc)
        {
            return;
        }

        if (!MyChatMgr.isChatLoginSucc)
        {
            return;
        }

        _refresh = false;

        var privateChat = MyChatMgr.instance.GetPersonalChatByUID(ChatingUid);
        // A missing record rebuilds an empty list rather than failing.
        _vlist.Rebuild(privateChat != null ? privateChat.msgs.Count : 0);
        _vlist.ForceRebuildLayout();

        // In a ScrollRect, 0 is the bottom of the vertical range, where the list ends.
        _scrollRect.verticalNormalizedPosition = 0;
        _loading.SetActive(false);
    }

    public static void HideNotAutoDestory()
    {
        // This check also guards s_myChat, because ChatingUid is nonzero only when s_myChat is
        // non-null and active.
        if (ChatingUid == 0)
        {
            return;
        }

        s_myChat._popup.autoDestory = false;
        s_myChat.Close();
    }

    public void OnBtnCloseClick()
    {
        _popup.autoDestory = true;
        Close();
    }
    protected override bool NeedResetBottom(Hashtable ht)
    {
        // Only a message whose uid is the open partner or the local player resets the bottom. A
        // null table or a missing uid key never does.
        if (ht == null || !ht.ContainsKey("uid") || ((int)ht["uid"] != ChatingUid && (int)ht["uid"] != Global.userData.uid))
        {
            return false;
        }
        return true;
    }

    protected override Transform RequestListItem(int index)
    {
        PersonalChatRecord personalChat = MyChatMgr.instance.GetPersonalChatByUID(ChatingUid);
        if (index < 0 || personalChat == null||index >= personalChat.msgs.Count)
        {
            Debug.LogError(string.Format("读取{0}的第{1}条数据越界", personalChat != null ? personalChat.uid : ChatingUid, index));
            return null;
        }

        var data = personalChat.msgs[index];
        Transform it;
        // Messages sent by the local player come from the mine pool and all others from the others
        // pool, so the two row styles stay separate.
        if (data.senderID == Global.userData.uid)
        {
            it = _chatMinePool.Retrive().transform;
        }
        else
        {
            it = _chatOthersPool.Retrive().transform;
        }
        it.GetComponent<UIMyFriendsChat>().Init(data, _checkIslandInfo);
        return it;
    }

    private void OnDestroy()
    {
        if (s_request != null)
        {
            s_request.Unload();
        }
    }


}
