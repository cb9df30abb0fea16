/*
 * Receives union system notifications. Position changes are wrapped in UnionSysHandleInfo, routed
 * to the panel's handle list or a red dot, processed, and forwarded to chat. Food rewards are
 * queued as UnionGameTask entries keyed by task id and run one at a time. TaskFoodMessage invokes
 * a queued task, and Route removes a finished one and starts the next.
 */
using LitJson;
using System.Collections.Generic;

public class UnionSystemMessage
{
    public Dictionary<int, UnionGameTask>  GameTaskList;
    private int currentTaskId;

    public UnionSystemMessage()
    {
        GameTaskList = new Dictionary<int, UnionGameTask>();
    }

    /// <summary>
    /// Post-increment: the first call returns 0, then 1, and so on.
    /// </summary>
    public int GetTaskID()
    {
        return currentTaskId++;
    }

    /// <summary>
    /// 权限改变系统信息
    /// </summary>
    /// <param name="json"></param>
    public void PositionMessage(JsonData json)
    {
        if (!UnionDefine.IsUnionOpen)
            return;

        UnionSysHandleInfo sysHandleinfo = new UnionSysHandleInfo(json);
        PositionHandler(sysHandleinfo);
    }
    /// 处理权限改变系统信息
    private void PositionHandler(UnionSysHandleInfo PosMsg)
    {
        // Self-exit messages stop here and are never processed or sent to chat.
        if (PosMsg.IsSelfExit)
            return;

        if (PosMsg.IsMySelf && UnionManager.Instance.IsUnionPanel)  //如果是自己的相关权限 且处于联盟界面
        {
            // While ApplyUnionApproveType is AnyOne, the player's own join messages are not added
            // to the handle list; all other own messages are.
            if (UnionManager.Instance.ApplyUnionApproveType != UnionApproveType.AnyOne || PosMsg.HandleType != UnionHandleType.Join)
            {
                UnionManager.Instance.HandleController.AddSystem(PosMsg);
            }

            PosMsg.ProcessData();
        }
        else  //不是自己的处理信息 和 自己的问题但是不再联盟界面内
        {
            // The red dot is added only when the union panel is closed. Another player's message
            // arriving with the panel open gets neither a red dot nor a handle list entry.
            if(!UnionManager.Instance.IsUnionPanel)
                UnionManager.Instance.RedController.AddRed(UnionRedType.SystemMssage, true);

            PosMsg.ProcessData();
        }

        MyChatMgr.instance.OnNewUnionMsgFormSystem(PosMsg.GetMsg());
    }
    /// <summary>
    /// 加食材系统消息
    /// </summary>
    /// <param name="json"></param>
    public void AddFoodMessage(JsonData json)
    {
        UnionFoodRewrad foodrewrad = new UnionFoodRewrad();
        foodrewrad.SetData(json);
        UnionGameTask gameTask = new UnionGameTask(UnionUIName.UnionGetFoodReward, foodrewrad);

        // A task whose id is already queued is dropped.
        if (!GameTaskList.ContainsKey(gameTask.taskID))
            GameTaskList.Add(gameTask.taskID, gameTask);
    }
    /// 消息执行完成后的回掉
    public void Route(int currentId)
    {
        GameTaskList.Remove(currentId);
        if (GameTaskList.Count == 0)
            return;

        TaskFoodMessage();
    }
    public void TaskFoodMessage()
    {
        if (GameTaskList.Count == 0)
            return;

        UnionGameTask data = GetGameTask();
        if (data == null)
            return;

        // The task is invoked but stays in the list until Route removes it, so calling this again
        // before then invokes the same task again.
        data.Invoke();
    }

    private UnionGameTask GetGameTask()
    {
        // Returns whichever entry the dictionary enumerates first, which is not necessarily the
        // lowest id.
        foreach(var item in GameTaskList)
        {
            return item.Value;
        }

        return null;
    }
    
}
