/*
 * Pairs a UI path with a food reward and a task ID taken from the union system message at
 * construction, and passes itself to the UnionUIManager singleton to start or complete the task.
 */
using UnityEngine;
using XLua;


[Hotfix]
public class UnionGameTask
{
    private string uipath;
    private UnionFoodRewrad rward;
    public int taskID;

    public UnionGameTask(string path, UnionFoodRewrad rward)
    {
        uipath = path;
        this.rward = rward;
        taskID = UnionManager.Instance.SystemMessage.GetTaskID();
    }

    public string UIPath => uipath;

    public UnionFoodRewrad Reward => rward;

    public void Invoke()
    {
        UnionUIManager.GetInstance().InvokeGameTask(this);
    }

    public void Complete()
    {
        UnionUIManager.GetInstance().CompleteGameTask(this);
    }
}
