/*
 * Builds an ask message with localized title and body, reads askUrl and id from the JSON, and adds
 * one to the message center's system reward count for each one built.
 */
using System;
using LitJson;
using UnityEngine;

public class MessageData_Ask:MessageData
{
    public MessageData_Ask(JsonData json)
        : base(json)
    {
        name = Language.GetText("UI.msg.askTitle");
        headPic = "head/27";
        msg = Language.GetText("UI.msg.askContent");
        askUrl = JsonUtils.GetString(json, "askUrl", String.Empty);
        // A missing id gives an empty string, and Convert.ToInt32 throws FormatException on it.
        id = Convert.ToInt32(JsonUtils.GetString(json, "id", String.Empty));
        MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount += 1;
    }

    public override bool IsShowStarNum()
    {
        return false;
    }

    public override string ShowName
    {
        get
        {
            return name;
        }
    }

    public string askUrl;

    public int id;
}
