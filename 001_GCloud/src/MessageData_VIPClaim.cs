/*
 * Builds a VIP credit message with a localized title and a body picked by cType, e.g. cType 1
 * reads key UI.msg.vipClaim1, filled with the formatted money amount.
 */
using LitJson;

/// <summary>
/// VIP到账
/// </summary>
public class MessageData_VIPClaim : MessageData
{

    public MessageData_VIPClaim(JsonData json)
        : base(json)
    {
        iconKey = "Vip";
        headPic = "head/27";
        title = Language.GetText("UI.msg.vipClaim");
        string __text = string.Format("UI.msg.vipClaim{0}", JsonUtils.GetInt(json, "cType", 0));
        msg = string.Format(Language.GetText(__text), Utils.FormatNum(JsonUtils.GetInt(json, "money", 0)));
    }

    public override bool IsShowStarNum()
    {
        return false;
    }
    public string title { get; private set; }
}
