using System.Collections.Generic;
using LitJson;

/// <summary>
/// Prize tables of the super wheels, one per wheel type ("tili", "money", "fire"), each parsed from
/// its own config file. The current table follows superWheelData.wheelType.
/// </summary>
public class SuperWheelConfig
{
	private Dictionary<string, SuperWheelItemData[]> _items = new Dictionary<string, SuperWheelItemData[]>();

	public void Parse(JsonData json)
	{
		// A config that failed to download stays null and is skipped.
		if (json == null)
			return;
		JsonData[] infos = JsonUtils.GetArray(json, "info");
		if (infos == null)
			return;
		SuperWheelItemData[] items = new SuperWheelItemData[infos.Length];
		for (int i = 0; i < infos.Length; i++)
		{
			items[i] = new SuperWheelItemData(JsonUtils.GetString(infos[i], "type"), JsonUtils.GetLong(infos[i], "value"));
		}
		_items[JsonUtils.GetString(json, "type")] = items;
	}

	/// <summary>
	/// An unknown or empty wheel type gives an empty table.
	/// </summary>
	public SuperWheelItemData[] GetItems()
	{
		SuperWheelItemData[] items;
		if (_items.TryGetValue(Global.wheelData.superWheelData.wheelType, out items))
			return items;
		return new SuperWheelItemData[0];
	}

	public SuperWheelItemData GetItemFromIndex(int index)
	{
		return GetItems()[index];
	}

	public int CurrentWheelTypeItemCount
	{
		get { return GetItems().Length; }
	}
}
