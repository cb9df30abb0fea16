/*
 * Parses a chat payload that is JSON with a "msg" text and an encoded "ext" string. ext is decoded
 * by Utils.DecodeChatData and parsed again for sex and recordTime.
 */
using System;
using YIMEngine;


[Serializable]
public class ChatMsg
{
    public ulong requestID;
    public int senderID;
    public string sex;
    public string msg;
    public ErrorCode status;
    public int recordTime;
    public bool isSystem;

    public ChatMsg(int senderID, ulong requestID, string msg, ErrorCode status = ErrorCode.Success)
    {
        LitJson.JsonData json = LitJson.JsonMapper.ToObject(msg);
        this.msg = JsonUtils.GetString(json, "msg", string.Empty);
        // An absent "ext" gives an empty string before decoding.
        LitJson.JsonData extData = LitJson.JsonMapper.ToObject(Utils.DecodeChatData(JsonUtils.GetString(json, "ext", string.Empty)));
        this.sex = JsonUtils.GetString(extData, "sex", string.Empty);

        this.requestID = requestID;
        this.senderID = senderID;
        this.status = status;
        this.recordTime = JsonUtils.GetInt(extData, "recordTime", 0);
    }

    /// <summary>
    /// Leaves msg as an empty string rather than null.
    /// </summary>
    public ChatMsg()
    {
        this.msg = string.Empty;
    }
}
