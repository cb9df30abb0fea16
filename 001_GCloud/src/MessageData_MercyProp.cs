/*
 * Formats the mercy-prop message from ShowName and the JSON money amount, which defaults to 0.
 */
using LitJson;

/// <summary>
/// 仁慈道具
/// </summary>
public class MessageData_MercyProp : MessageData
{

	public MessageData_MercyProp(JsonData json) : base(json)
	{
        iconKey = "MercyProp";
		msg = string.Format(Language.GetText("UI.msg.UsingMercyProp"), ShowName, Utils.FormatMoneyString(JsonUtils.GetInt(json, "money", 0).ToString()));
	}
}
