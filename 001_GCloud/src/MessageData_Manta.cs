/*
 * Chooses the localized text by decShield, e.g. 2 reads key UI.msg.manta2.
 */
using LitJson;

/// <summary>
/// 魔盾消息
/// </summary>
public class MessageData_Manta : MessageData
{
	public MessageData_Manta(JsonData json) : base(json)
	{
		msg = Language.GetText(string.Format("UI.msg.manta{0}", JsonUtils.GetInt(json, "decShield", 0)));
        iconKey = "defensed";
	}
}
