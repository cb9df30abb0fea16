/// <summary>
/// 船的数据类。
/// </summary>
public class MapIslandItemShipData
{
    /// <summary>
	/// 船一次的费用
	/// </summary>
	/// <value>The money.</value>
    public int Money { get; set; }
    /// <summary>
	/// 奖励的次数
	/// </summary>
	/// <value>The reward.</value>
    public int Reward { get; set; }
}
