using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One chat row: the sender's head, nick and level beside a bubble sized to the text; a failed
/// send shows the fail icon, which resends the text.
/// </summary>
public class UIMyFriendsChat : MonoBehaviour
{
    [SerializeField] protected Text nick;
    [SerializeField] protected Text text;
    //气泡背景
    [SerializeField] protected RectTransform rect;
    [SerializeField] protected HeadImage head;
    [SerializeField] protected SexClassify sex;
    [SerializeField] protected GameObject lv;
    [SerializeField] protected GameObject failIcon;
    [SerializeField] protected HeadClickUtils headClick;

    protected int _uid;
    protected ulong _requestId;
    /// <summary>
    /// What the bubble adds around its text.
    /// </summary>
    protected Vector2 _backgroundDeltaSize;
    private float _textMaxWidth;

    public int SenderID
    {
        get { return _uid; }
    }

    void Awake()
    {
        EventCenter.AddListener("ChatRequestFail", OnRequestFail);
        _backgroundDeltaSize = new Vector2(Mathf.Abs(text.rectTransform.anchoredPosition.x) + 10, 20);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("ChatRequestFail", OnRequestFail);
    }

    /// <summary>
    /// Friends window row: a room message carries its sender's card, a private one takes it from
    /// the conversation record.
    /// </summary>
    public void Init(ChatMsg msg, UIMyFriends uiMyFriends)
    {
        var global = msg as GlobalChatMsg;
        if (global == null)
        {
            var record = MyChatMgr.instance.GetPersonalChatByUID(msg.senderID);
            Init(msg, record != null ? new CheckIslandInfo(record.uid, record.nick, record.headUrl, record.isVIP, 0) : null);
            return;
        }
        var info = new CheckIslandInfo(global.senderID, global.nick, global.headUrl, global.isVIP, global.star);
        if (uiMyFriends != null)
        {
            info.CheckJumpInfo.SetOpenPanel(() => CoroutineProxy.Start(UIMyFriends.Show(UIMyFriends.showType.chatList, false)));
            info.CheckJumpInfo.SetClosePanel(uiMyFriends.OnCheckIsland);
        }
        SetRow(msg, global.nick, global.headUrl, global.isVIP, global.star, info);
    }

    /// <summary>
    /// Private chat row; info is the partner the window was opened on.
    /// </summary>
    public void Init(ChatMsg msg, CheckIslandInfo info)
    {
        var record = info != null ? MyChatMgr.instance.GetPersonalChatByUID(info.uid) : null;
        SetRow(msg, info != null ? info.nick : string.Empty, record != null ? record.headUrl : string.Empty,
            record != null && record.isVIP, 0, info);
    }

    private void SetRow(ChatMsg msg, string name, string headUrl, bool isVIP, int star, CheckIslandInfo info)
    {
        _uid = msg.senderID;
        _requestId = msg.requestID;
        if (_uid == Global.userData.uid)
        {
            SetNick(Global.userData.nick, Global.userData.Vip.Status == VIPStatus.vip);
            head.SetHead(Global.userData.head, Global.userData.headUrl);
            star = Global.userData.stars;
        }
        else
        {
            SetNick(name, isVIP);
            head.SetHead(0, headUrl);
            if (headClick != null)
            {
                headClick.Init(() => info);
            }
        }
        if (sex != null)
        {
            sex.SetSex(msg.sex == "m" ? SexClassify.Sex.male : SexClassify.Sex.female);
        }
        if (lv != null)
        {
            // Private partners have no level on record, so the level shows only when it is known.
            lv.SetActive(star > 0);
            lv.GetComponentInChildren<Text>().text = star.ToString();
        }
        ChangeSize(msg.msg, 35f);
        if (failIcon != null)
        {
            failIcon.SetActive(msg.status != YIMEngine.ErrorCode.Success);
        }
    }

    protected void SetNick(string name, bool isVIP)
    {
        var vipName = nick.GetComponent<VIPName>();
        if (vipName == null)
        {
            nick.text = Utils.ShortenNick(name, 8);
            return;
        }
        vipName.SetNick(name);
        vipName.SetVIPStatus(isVIP);
    }

    /// <summary>
    /// Wraps the text at its prefab width, fits the bubble around it and makes the row that much
    /// taller than the bubble (room for the nick).
    /// </summary>
    protected void ChangeSize(string msg, float top)
    {
        text.text = msg;
        if (_textMaxWidth == 0)
        {
            _textMaxWidth = text.rectTransform.sizeDelta.x;
        }
        var size = new Vector2(Mathf.Min(text.preferredWidth, _textMaxWidth), text.rectTransform.sizeDelta.y);
        text.rectTransform.sizeDelta = size;
        size.y = text.preferredHeight;
        text.rectTransform.sizeDelta = size;
        rect.sizeDelta = size + _backgroundDeltaSize;
        var row = transform as RectTransform;
        row.sizeDelta = new Vector2(row.sizeDelta.x, rect.sizeDelta.y + top);
    }

    public virtual void OnFailIconClick()
    {
        failIcon.SetActive(false);
        if (UIMyPrivateChat.ChatingUid > 0)
        {
            MyChatMgr.instance.SendMessagePersonal(text.text);
        }
        else
        {
            MyChatMgr.instance.SendMessageRoom(MyChatMgr.RoomType.global, text.text, _requestId);
        }
    }

    protected void OnRequestFail(object obj)
    {
        if (failIcon != null && (ulong)obj == _requestId)
        {
            failIcon.SetActive(true);
        }
    }
}
