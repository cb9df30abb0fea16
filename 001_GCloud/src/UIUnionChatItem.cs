/*
 * Fills one pooled union chat row from a message. System messages get a text-only bubble sized to
 * the wrapped text, while the player's own and others' messages get nickname, union position
 * badge, head and star level. A click on another member's head opens that player's info view.
 * Layout limits for system rows live in static fields that all rows share and that are set on
 * first use.
 */
using UnityEngine;
using UnityEngine.UI;

[XLua.Hotfix]
public class UIUnionChatItem : UIMyFriendsChat
{
    [SerializeField]
    Text postion;
    [SerializeField]
    Image postionBG;
    [SerializeField]
    Sprite[] positionSprites;

    static Vector2 textMin;
    static Vector2 textMax;

    void Awake()
    {
        // Listens for failed chat requests for as long as the row exists, and unsubscribes in
        // OnDestroy.
        EventCenter.AddListener("ChatRequestFail", OnRequestFail);
        // The nickname width is static, so it is read from the first row's layout and reused by
        // later rows.
        if (nickWidth == 0)
        {
            Vector2 nickSizeDelta = nick.rectTransform.sizeDelta;
            nickWidth = nickSizeDelta.x;
        }
        // Sets the inherited per-row field, not the static backgroundDeltaSize below: the text's
        // horizontal offset plus 10 wide, 20 high.
        _backgroundDeltaSize = new Vector2(Mathf.Abs(text.rectTransform.anchoredPosition.x) + 10, 20);
    }

    static Vector2 backgroundDeltaSize = Vector2.zero;
    static float nickWidth = 0;

    public void Init(UnionChatMsg msg, UIUnionPanel uiUnionPanel)
    {
        _uid = msg.senderID;
        _requestId = msg.requestID;

        //system
        if (msg.isSystem)
        {
            // System rows return here and skip ChangeSize and the fail icon.
            SetSystemMsg(msg);

            return;
        }
        //self
        if (_uid == Global.userData.uid)
        {
            SetSelfMsg(msg);
        }
        else
        {
            SetOtherMsg(msg, uiUnionPanel);
        }

        ChangeSize(msg.msg, 30);
        if(failIcon != null)
        failIcon.SetActive(msg.status != YIMEngine.ErrorCode.YIMErrorcode_Success);
    }
    
    void SetSystemMsg(UnionChatMsg msg)
    {
        text.text = msg.msg;
        // Zero marks the shared limits as unset; the first system row captures its own height,
        // with text up to 264 wide and unlimited in height.
        if (backgroundDeltaSize == Vector2.zero)
        {
            backgroundDeltaSize = new Vector2(0,rect.sizeDelta.y);
            textMin = Vector2.zero;
            textMax = new Vector2(264, int.MaxValue);
        }
        // The width is set before preferredHeight is read so the height reflects wrapping; e.g. a
        // preferred width of 400 is clamped to 264 and the text wraps.
        float nx = Mathf.Clamp(text.preferredWidth + 10, textMin.x, textMax.x);
        Vector2 textDeltaSize = new Vector2(nx, rect.sizeDelta.y);
        text.rectTransform.sizeDelta = textDeltaSize;
        textDeltaSize.y = Mathf.Clamp(text.preferredHeight + 10, textMin.y, textMax.y);
        text.rectTransform.sizeDelta = textDeltaSize;

        rect.sizeDelta = new Vector2(textDeltaSize.x + 30, backgroundDeltaSize.y + 10); ;
    }

    void SetSelfMsg(UnionChatMsg msg)
    {
        SetNick(Global.userData.nick, Global.userData.Vip.Status == VIPStatus.vip, UnionManager.Instance.UnionData.GetMemberType());
        head.SetHead(Global.userData.head, Global.userData.headUrl);
        lv.SetActive(true);
        lv.GetComponentInChildren<Text>().text = Global.userData.stars.ToString();
    }

    void SetOtherMsg(UnionChatMsg msg, UIUnionPanel uiUnionPanel)
    {
        sex.SetSex(msg.sex == "m" ? SexClassify.Sex.male : SexClassify.Sex.female);
        // A position of 0 is shown as member type 4.
        SetNick(msg.nick, msg.isVIP, (UnionMemberType)(msg.position == 0 ? 4 : msg.position));
        head.SetHead(0, msg.headUrl);
        lv.GetComponentInChildren<Text>().text = msg.star.ToString();
        //打开其他玩家的信息面板
        if (headClick != null)
        {
            // The info object is built only on click, capturing this message's sender data and the
            // panel used to close it.
            headClick.Init(() =>
            {
                var checkInfo = new CheckIslandInfo(_uid, msg.nick, msg.headUrl, msg.isVIP, msg.star);
                checkInfo.CheckJumpInfo.SetOpenPanel(OnCheckIslandBack2Private);
                checkInfo.CheckJumpInfo.SetClosePanel(uiUnionPanel.OnCloseBtn);

                return checkInfo;
            });
        }
    }


    void OnCheckIslandBack2Private()
    {
        // The lock is cleared once the coroutine has been handed to the proxy, not when it
        // finishes.
        Global.locked = true;
        if (UnionManager.Instance.IsHaveUnion)
        {
            CoroutineProxy.Start(UnionUIManager.GetInstance().ShowUnionPanel(0));
        }
        Global.locked = false;
    }

    void SetNick(string name, bool isVIP, UnionMemberType memberType)
    {
        SetNick(name, isVIP);
        string unionMemberDesc = UnionManager.Instance.Utils.GetUnionMemberTypeDesc(memberType);
        // The badge is hidden for plain members, and the sprites are indexed from type 1, so type
        // 1 uses the first sprite.
        postionBG.gameObject.SetActive(memberType != UnionMemberType.Member);
        postion.text = unionMemberDesc;
        postionBG.sprite = positionSprites[(int)memberType-1];
    }
    
    void OnDestroy()
    {
        EventCenter.RemoveListener("ChatRequestFail", OnRequestFail);
    }
}
