/// <summary>
/// Holds one wheel entry as an id, a type string and a long value, alongside named string constants
/// for six item types.
/// </summary>
public class WheelItem
{
	public int id;
	public string type;
	public long value;

	public WheelItem(int id, string type, long value)
	{
		this.id = id;
		this.type = type;
		this.value = value;
	}
}

public class WheelItemType
{
	public const string Money = "money";
	public const string Star = "starMutiple";
	public const string Attack = "fire";
	public const string Steal = "steal";
	public const string Energy = "tili";
	public const string Shield = "shield";
}
