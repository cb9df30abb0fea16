/*****************************************

 * @ Description: 荣誉之路任务的数据

*****************************************/

using LitJson;
using UnityEngine;

public class MainMissionData
{
    public string id;
    public string type;
    public string key;
    public long current;
    public long target;
    public JumpType jumpType;
    public RewardData reward;

    public MainMissionData(JsonData json)
    {
        id = JsonUtils.GetString(json, "id");
        type = JsonUtils.GetString(json, "type");
        key = JsonUtils.GetString(json, "condition");
        // current and target are long and read as long, so values beyond int range are kept.
        current = JsonUtils.GetLong(json, "real");
        target = JsonUtils.GetLong(json, "target");       
        // The go field is cast straight to JumpType, so any integer from the server becomes a
        // value of that enum, even one with no named member.
        jumpType = (JumpType)JsonUtils.GetInt(json, "go");
        reward = new RewardData(JsonUtils.GetJson(json, "reward"), false);
    }

    public string Name
    {
        get
        {
            return Language.GetText($"MainMissionName_{id}");
        }
    }

    public string Description
    {
        get
        {
            return Language.GetText($"MainMissionDescription_{id}");
        }
    }

    public string Target
    {
        get
        {
            return Language.GetText($"MainMissionTarget_{id}");
        }
    }

    public string ProgressText
    {
        get
        {
            // Uses the clamped current value, so an overshoot never reads past the target.
            return $"{CurrentValueOnShow.ShortenMoney(false)}/{target.ShortenMoney(false)}";
        }
    }

    public float Progress
    {
        get
        {
            // Unclamped ratio: current 1500 of target 1000 gives 1.5; with target 0 the float
            // division gives Infinity, or NaN when current is also 0.
            return current / (float)target;
        }
    }

    private long CurrentValueOnShow
    {
        get
        {
            // Caps the displayed value at the target; for example, current 1500 with target 1000
            // shows 1000.
            return current < target ? current : target;
        }
    }

    public bool IsDone()
    {
        return current >= target;
    }

    public void RecordProgress(string recordType, long count, string recordKey)
    {
        if (!string.Equals(recordType, type))
        {
            return;
        }

        // An empty mission key accepts any record key; otherwise the keys must match exactly.
        if (!string.IsNullOrEmpty(key) && !string.Equals(recordKey, key))
        {
            return;
        }

        // Progress only grows here, and count is added even after the target is passed.
        current += count;
        Report(recordType);
    }

    private void Report(string recordType)
    {
        // Only useBetPlay records are reported to the server; other types change progress locally
        // only.
        switch (recordType)
        {
            case "useBetPlay":
                {
                    var form = new WWWForm();
                    form.AddField("id", recordType);
                    HTTP.Submit("task/report/", form, MissionReportCallback);
                    break;
                }
        }
    }

    private static void MissionReportCallback(JsonData json)
    {
    }
}
