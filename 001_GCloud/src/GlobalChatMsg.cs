/*
 * Adds sender nick, avatar link, VIP flag and star to ChatMsg, read from the same decoded "ext"
 * data. It also classifies the content as chat or a system event. UnionChatMsg adds a position,
 * and each constructor parses msg and decodes ext on its own.
 */
using YIMEngine;
using LitJson;


public class GlobalChatMsg : ChatMsg
{
    public enum MatchMsgType
    {
        chat,   // 聊天信息
        join,   // 加入
        exit,   // 退出
        attacked,   // 被打劫
        cashKing,   // 财神
        maxMoney,   // 最富
        rollAttack,  // 滚蛋
        rollSteal,   // 滚珠
    }

    public string nick;
    public string headUrl;
    public bool isVIP;
    public int star;
    public MatchMsgType matchMsgType;

    public GlobalChatMsg(int senderID, ulong requestID, string msg, ErrorCode status = ErrorCode.Success)
        : base(senderID, requestID, LitJson.JsonMapper.ToObject(msg).ToJson(), status)
    {
        LitJson.JsonData json = LitJson.JsonMapper.ToObject(msg);
        LitJson.JsonData extData = LitJson.JsonMapper.ToObject(Utils.DecodeChatData(JsonUtils.GetString(json, "ext", string.Empty)));

        this.nick = JsonUtils.GetString(extData, "nick", string.Empty);
        this.headUrl = JsonUtils.GetString(extData, "headUrl", string.Empty);
        this.isVIP = JsonUtils.GetBool(extData, "vip", false);
        this.star = JsonUtils.GetInt(extData, "star", 0);
        // Runs after the base constructor, so the classification sees the inner text, not the raw
        // JSON.
        SetMatchMsgType();
    }

    /// <summary>
    /// matchMsgType stays at its default, chat, the first enum member.
    /// </summary>
    public GlobalChatMsg() : base() { }

    private void SetMatchMsgType()
    {
        matchMsgType = RoomChatSystemMsgHelper.GetMsgTypeFromContent(msg);
    }
}

public class UnionChatMsg : GlobalChatMsg
{
    public int position;
    
    public UnionChatMsg(int senderID, ulong requestID, string msg, ErrorCode status = ErrorCode.Success)
        : base(senderID, requestID, msg, status)
    {
        LitJson.JsonData json = LitJson.JsonMapper.ToObject(msg);
        LitJson.JsonData extData = LitJson.JsonMapper.ToObject(Utils.DecodeChatData(JsonUtils.GetString(json, "ext", string.Empty)));

        // Falls back to 0 when "position" is absent.
        this.position = JsonUtils.GetInt(extData, "position", 0);
    }
}
