/*
 * Holds one union task row read from JSON: description, level, counts, scene, type and condition
 * behind private setters, plus a public Index that InitData does not set.
 */
using LitJson;
using XLua;


[Hotfix]
public class UnionTaskInfoData
{
    #region Property
    public int Index;
    public int CompleteNum { get; private set; }

    public string TaskDesc { get; private set; }

    public int Level { get; private set; }

    public int Times { get; private set; }

    public int RealTimes { get; private set; }

    public int Scene { get; private set; }

    public string type { get; private set; }

    public string condition { get; private set; }
    #endregion

    public void InitData(JsonData json)
    {
        TaskDesc = JsonUtils.GetString(json, "content", string.Empty);
        // CompleteNum starts equal to Times because both read "times"; SetCompletNum later
        // overwrites only CompleteNum, so the two can differ.
        CompleteNum = JsonUtils.GetInt(json, "times", 0);
        Level = JsonUtils.GetInt(json, "level", 0);
        Times = JsonUtils.GetInt(json, "times", 0);
        RealTimes = JsonUtils.GetInt(json, "realTimes", 0);
        Scene = JsonUtils.GetInt(json, "scenes", 0);
        type = JsonUtils.GetString(json, "type", string.Empty);
        condition = JsonUtils.GetString(json, "condition", string.Empty);
    }

    public void SetCompletNum(int num)
    {
        CompleteNum = num;
    }
}
