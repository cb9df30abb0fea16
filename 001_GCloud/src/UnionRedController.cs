/*
 * Tracks which union red-dot notices are lit and broadcasts changes through EventCenter. RedList
 * holds one flag per notice type, ShowCount rises or falls with each accepted flag change, and
 * IsRed reports whether ShowCount is positive. Add raises only the per-type "UnionRed" event,
 * while AddRed, ResetData, FindIsland and NewDays also raise "ActivitiesUpdate" for the family
 * entry.
 */
using System.Collections.Generic;

public class UnionRedController
{
    public Dictionary<UnionRedType, bool> RedList;  //UnionRedType:true显示红点，false隐藏红点
    public int ShowCount;
    public bool IsRed
    {
        get { return ShowCount > 0; }
    }

    public UnionRedController()
    {
        RedList = new Dictionary<UnionRedType, bool>();
        ShowCount = 0;
        InitData();
    }

    private void InitData()
    {
        RedList.Add(UnionRedType.TaskUpdate, false);
        RedList.Add(UnionRedType.TaskReward, false);
        RedList.Add(UnionRedType.SystemMssage, false);
        RedList.Add(UnionRedType.ApplyMessage, false);
        RedList.Add(UnionRedType.UnionChat, false);
    }

    /// <summary>
    /// Any types added later through Add are dropped by Clear. The five defaults come back as false
    /// with ShowCount at zero, so the closing ActivitiesUpdate always carries false.
    /// </summary>
    public void ResetData()
    {
        RedList.Clear();
        ShowCount = 0;
        InitData();
        foreach (var unionRed in RedList)
        {
            EventCenter.Invoke("UnionRed", Utils.Hash(new object[] {"type", unionRed.Key, "show", false}));
        }
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash(new object[] {"id", "family", "notice", IsRed }));
    }

    public void Add(UnionRedType type, bool isShow)
    {
        if (!RedList.ContainsKey(type))
        {
            RedList.Add(type, isShow);
        }
        else
        {
            // An unchanged flag returns early without moving ShowCount or raising events; for
            // example, TaskReward going from false to true takes ShowCount from 0 to 1, and a
            // second true call does nothing.
            if (isShow != RedList[type])
            {
                RedList[type] = isShow;
            }
            else
            {
                return;
            }
        }

        if (isShow)
        {
            ShowCount++;
        }
        else
        {
            ShowCount--;
        }
        EventCenter.Invoke("UnionRed", Utils.Hash(new object[] {"type", type, "show", isShow}));
    }

    public void AddRed(UnionRedType type, bool isShow)
    {
        Add(type, isShow);
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash(new object[] {"id", "family", "notice", IsRed}));
    }

    public bool GetUnionRedByType(UnionRedType type)
    {
        // The dictionary indexer throws KeyNotFoundException for a type that is neither a default
        // nor added through Add.
        return RedList[type];
    }

    public void FindIsland()
    {
        if (Global.islandData.islandId == UnionDefine.UnlockUnionIslandId)
        {
            EventCenter.Invoke("ActivitiesUpdate", Utils.Hash(new object[] { "id", "family", "notice", true }));
        }
    }

    /// <summary>
    /// Sends notice true without consulting IsRed or ShowCount.
    /// </summary>
    public void NewDays()
    {
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash(new object[] { "id", "family", "notice", true }));
    }
}
