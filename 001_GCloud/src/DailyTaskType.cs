/// <summary>
/// active is 0 and is the default.
/// </summary>
public enum DailyTaskType
{
	active, //活跃值，
	consume, //金币消耗,
	pay,  //充值
}
