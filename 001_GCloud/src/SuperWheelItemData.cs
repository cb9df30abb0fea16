/// <summary>
/// One prize slot of a super wheel: a type code as in WheelItemType and an amount.
/// </summary>
public class SuperWheelItemData
{
	public string type;
	public long value;

	public SuperWheelItemData(string type, long value)
	{
		this.type = type;
		this.value = value;
	}
}
