/*
 * Holds three dinner requirement amounts read from JSON and a map, Cgf, from slot key 1, 2 or 3 to
 * each positive amount. GetCgfCount rebuilds that map, and both SetData and GetNumByIndex call it
 * first. Add sums another item's amounts but leaves Cgf as it was until the next rebuild.
 */
using System.Collections.Generic;
using LitJson;
using XLua;


[Hotfix]
public class DinnerCfgItem
{

    public int AftEnergy;
    public int GoodMood;
    public int Seasoning;
    public int TaskId;

    public Dictionary<int, int> Cgf;
    public DinnerCfgItem()
    {
        Cgf = new Dictionary<int, int>();
    }

    public void SetData(JsonData json)
    {
        Cgf.Clear();

        AftEnergy = JsonUtils.GetInt(json, "aftEnergy", 0);
        GoodMood = JsonUtils.GetInt(json, "goodMood", 0);
        Seasoning = JsonUtils.GetInt(json, "seasoning", 0);
        TaskId = JsonUtils.GetInt(json, "taskId", 0);

        GetCgfCount();
    }

    /// <summary>
    /// Only positive amounts get keys; for example AftEnergy 5, GoodMood 0, Seasoning 2 gives {1:5,
    /// 3:2} and returns 2.
    /// </summary>
    public int GetCgfCount()
    {
        Cgf.Clear();

        if (AftEnergy > 0)
        {
            Cgf.Add(1, AftEnergy);
        }

        if (GoodMood > 0)
        {
            Cgf.Add(2, GoodMood);
        }

        if (Seasoning > 0)
        {
            Cgf.Add(3, Seasoning);
        }

        return Cgf.Count;
    }

    public void Add(DinnerCfgItem item)
    {
        AftEnergy += item.AftEnergy;
        GoodMood += item.GoodMood;
        Seasoning += item.Seasoning;
    }

    /// <summary>
    /// 获取的是指定位置的需求量
    /// </summary>
    public int GetNumByIndex(int index = 0)
    {
        // Walks keys in Cgf's enumeration order; with {1:5, 3:2}, index 1 stops at key 3 and
        // returns 2. An index past the end gives the last entry's amount, and with an empty Cgf, i
        // stays 0 and the lookup throws KeyNotFoundException.
        int i = 0, cIndex = 0;
        GetCgfCount();

        foreach (var item in Cgf.Keys)
        {
            i = item;
            if (cIndex == index)
            {
                break;
            }

            ++cIndex;
        }

        return Cgf[i];
    }

    public void ResetData()
    {
        // TaskId keeps its value here.
        AftEnergy = 0;
        GoodMood = 0;
        Seasoning = 0;
        Cgf.Clear();
    }
}
