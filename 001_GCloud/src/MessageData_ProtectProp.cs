/*
 * Chooses the protect-prop message text by the JSON subType, from 0 to 5. Depending on the case,
 * it fills in ShowName, a shortened friend name, or up to two friend names with a count. Any other
 * subType leaves msg as this constructor found it.
 */
using LitJson;

/// <summary>
/// 保护道具
/// </summary>
public class MessageData_ProtectProp : MessageData
{

	public MessageData_ProtectProp(JsonData json) : base(json)
	{
        iconKey = "ProtectProp";
		int subType = JsonUtils.GetInt(json, "subType", 0);
		switch (subType)
		{
			case 0:
                msg = string.Format(Language.GetText("UI.msg.UsingProtectProp"), ShowName);
				break;
			case 1:
                msg = string.Format(Language.GetText("UI.msg.BeUsedProtectProp"), ShowName);
				break;
			case 2:
				msg = string.Format(Language.GetText("UI.msg.ProtectTakeEffect"), Utils.ShortenNick(JsonUtils.GetString(json, "fname", string.Empty), 5));
				break;
			case 3:
                msg = string.Format(Language.GetText("UI.msg.BeProtectedTakeEffect"),ShowName);
				break;
			case 4:
				int count = JsonUtils.GetInt(json, "count", 0);
				JsonData[] names = JsonUtils.GetArray(json, "names");
				// With count 3 and names [A, B], the multi-friend text gets A, B and 3; a count of
				// 0 or 1 uses only the first name.
				if (count > 1)
				{
					msg = string.Format(Language.GetText("UI.msg.MyProtectUsingOutMultiFriend"), GetProtectFriendName(names, 0),
						GetProtectFriendName(names, 1), count);
				}
				else
				{
					msg = string.Format(Language.GetText("UI.msg.MyProtectUsingOut"),
						GetProtectFriendName(names, 0));
				}
				break;
			case 5:
				msg = Language.GetText("UI.msg.FriendProtectUsedOut");
				break;
		}
	}

	private string GetProtectFriendName(JsonData[] names, int index)
	{
		// An index past the end of the array gives an empty name, so a count larger than the names
		// array never indexes out of range.
		if (index >= names.Length)
		{
			return string.Empty;
		}
		return Utils.ShortenNick(JsonUtils.ToString(names[index]), 5);
	}
}
