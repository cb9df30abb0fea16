/*
 * Formats the police-prop message from the JSON money amount, shown as 0 when missing.
 */
using LitJson;

/// <summary>
/// 警察道具
/// </summary>
public class MessageData_PoliceProp : MessageData
{

	public MessageData_PoliceProp(JsonData json) : base(json)
	{
        iconKey = "steal";
		msg = string.Format(Language.GetText("UI.msg.UsingPoliceProp"), Utils.FormatMoneyString(JsonUtils.GetInt(json, "money", 0).ToString()));
	}
}
