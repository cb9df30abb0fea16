/*
 * Holds mini-shield counts read from a server JSON object and keeps the protected-building list in
 * step with attack events. ParseData fills the counters, copies the amount into the user data and
 * rebuilds the list. The constructor subscribes to the attack event, whose handler drops a
 * building index and asks the view to refresh.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniShieldData
{
    public int Amount;
    public int UsedAmountToday;
    public int TimeLimitDaily;
    public int InsetAmountLimit;
    public List<int> ProtectedBuildings = new List<int>();

    public MiniShieldData()
    {
        EventCenter.AddListener("MiniShieldBeAttacked", OnMiniShieldBeAttacked);
    }

    ~MiniShieldData()
    {
        EventCenter.RemoveListener("MiniShieldBeAttacked", OnMiniShieldBeAttacked);
    }

    public void ParseData(JsonData json)
    {
        Amount = JsonUtils.GetInt(json, "miniShield");
        Global.userData.MiniShield.realValue = Amount;

        UsedAmountToday = JsonUtils.GetInt(json, "mini_d_s");
        TimeLimitDaily = JsonUtils.GetInt(json, "daily_max");
        InsetAmountLimit = JsonUtils.GetInt(json, "max_protect");

        ParseProtectedBuildings(JsonUtils.GetArray(json, "mini_p"));
    }

    private void ParseProtectedBuildings(JsonData[] list)
    {
        // Cleared first so that a repeat parse replaces the previous list instead of appending to
        // it.
        ProtectedBuildings.Clear();
        for(int i = 0; i < list.Length; ++i)
        {
            ProtectedBuildings.Add(JsonUtils.ToInt(list[i]));
        }
    }

    private void OnMiniShieldBeAttacked(object _buildingindex)
    {
        // The event argument is unboxed as an int and removed by value.
        ProtectedBuildings.Remove((int)_buildingindex);
        EventCenter.Invoke("MiniShieldViewUpdate", null);
    }
}
