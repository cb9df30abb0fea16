/*
 * Parses a union task reply into a reused list of UnionTaskInfoData, one per element of its "list"
 * array, plus a dinner flag. TaskFoodData only exposes a food ID, count and name, whose setters
 * are private.
 */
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
    /// Returns the live list rather than a copy, so a later SetTaskData call changes what earlier
    /// callers hold.
    /// </summary>
    public List<UnionTaskInfoData> GetTaskData()
    {
        return TaskList;
    }

    /// <summary>
    /// Refills the same list, in server order, and the dinner flag from the reply.
    /// </summary>
    public void SetTaskData(JsonData json)
    {
        TaskList.Clear();
        foreach (JsonData taskJson in JsonUtils.GetArray(json, "list"))
        {
            UnionTaskInfoData task = new UnionTaskInfoData();
            task.InitData(taskJson);
            TaskList.Add(task);
        }
        IsDinner = JsonUtils.GetBool(json, "isDinner", false);
    }
}
