using System.Collections.Generic;
using LitJson;
using XLua;


[Hotfix]
public class TaskFoodData
{
    public int FoodId { get; private set; }
    public int Num { get; private set; }
    public string FoodName { get; private set; }
}

[Hotfix]
public class UnionTaskData
{
    private List<UnionTaskInfoData> TaskList;
    public bool IsDinner { get; private set; }

    public UnionTaskData()
    {
        TaskList = new List<UnionTaskInfoData>();
    }

    /// <summary>
    /// Returns the live list, so callers that change it change this object's state.
    /// </summary>
    public List<UnionTaskInfoData> GetTaskData()
    {
        return TaskList;
    }

    /// <summary>
    /// Leaves TaskList and IsDinner unchanged, so GetTaskData keeps returning the same list
    /// instance.
    /// </summary>
    public void SetTaskData(JsonData json)
    {
    }
}
