using LitJson;

/// <summary>
/// A fun prop card (mercy, police, umbrella): how many the player holds, whether one is running
/// and until when, and what one card gives: its duration and how many times it takes effect.
/// </summary>
public class FunPropData
{
    public FunPropType type { get; protected set; }
    public bool isOpen;
    public FunPropStatus Status = FunPropStatus.None;
    // Local time stamp (s) at which the running card expires.
    public long timeoutTimestamp;
    // Seconds one card lasts and times it takes effect; effectiveCount is what is left of it.
    public int maxEffectiveTime;
    public int maxEffectiveCount;
    public int effectiveCount;

    public FunPropData()
    {
    }

    public FunPropData(JsonData json)
    {
        SetupData(json);
    }

    /// <summary>
    /// Cards held, kept in the user's properties.
    /// </summary>
    public int ItemNum
    {
        get { return Property.ValueInt; }
    }

    protected virtual UserPropertyData Property
    {
        get { return Global.userData.FunProp_Protect; }
    }

    /// <summary>
    /// A pushed notice about the card (it took effect, or caught a raider) carries its new state.
    /// </summary>
    public void RefreshData(JsonData json)
    {
        SetupData(json);
    }

    /// <summary>
    /// Missing fields keep their current values; "expire" counts the seconds left.
    /// </summary>
    public virtual void SetupData(JsonData json)
    {
        if (json == null)
            return;
        Status = (FunPropStatus)JsonUtils.GetInt(json, "status", (int)Status);
        maxEffectiveTime = JsonUtils.GetInt(json, "time", maxEffectiveTime);
        maxEffectiveCount = JsonUtils.GetInt(json, "count", maxEffectiveCount);
        effectiveCount = JsonUtils.GetInt(json, "remain", effectiveCount);
        if (json.Keys.Contains("expire"))
            SetExpire(JsonUtils.GetInt(json, "expire", 0));
    }

    protected void SetExpire(int secondsLeft)
    {
        timeoutTimestamp = NewDays.LocalTimeStamp + secondsLeft;
    }

    public string GetMaxEffectiveTime()
    {
        return Utils.SecondToHMS(maxEffectiveTime);
    }

    public string GetMaxEffectiveCount()
    {
        return maxEffectiveCount.ToString();
    }

    public string GetEffectiveCount()
    {
        return effectiveCount + "/" + maxEffectiveCount;
    }

    public string GetCountdownString()
    {
        return Utils.SecondToHMS(timeoutTimestamp - NewDays.LocalTimeStamp);
    }
}
