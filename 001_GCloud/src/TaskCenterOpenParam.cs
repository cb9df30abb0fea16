/// <summary>
/// Carries a UITaskCenter.TabType chosen by the caller and set through the constructor.
/// </summary>
public class TaskCenterOpenParam
{
	public UITaskCenter.TabType tabType;

	public TaskCenterOpenParam(UITaskCenter.TabType selectType)
	{
		tabType = selectType;
	}
}
