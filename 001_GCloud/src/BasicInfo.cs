/// <summary>
/// The wheel's cash king (the richest raid target): name, money, head and union.
/// </summary>
public class BasicInfo
{
	public string name;
	public long money;
	public int cur_pic;
	public string fbpic;
	public int union_flag;
	public string union_name;
}
