using LitJson;

/// <summary>
/// The umbrella card, used on a friend: it is either unused, protecting a friend, or the player
/// is under a friend's umbrella.
/// </summary>
public class FunPropData_Protect : FunPropData
{
    public enum StatusType
    {
        NotInUse,
        ProtectingFriend,
        BeProtected
    }

    public StatusType statusType = StatusType.NotInUse;

    public FunPropData_Protect()
    {
        type = FunPropType.Protect;
    }

    public FunPropData_Protect(JsonData json) : base(json)
    {
        type = FunPropType.Protect;
    }

    /// <summary>
    /// secondsLeft is how long the umbrella still holds; 0 for NotInUse.
    /// </summary>
    public void RefreshTypeForStatus(StatusType type, int secondsLeft)
    {
        statusType = type;
        switch (type)
        {
            case StatusType.ProtectingFriend:
                Status = FunPropStatus.Using;
                break;
            case StatusType.BeProtected:
                Status = FunPropStatus.BeUsed;
                break;
            default:
                Status = FunPropStatus.NotInUse;
                break;
        }
        SetExpire(secondsLeft);
    }
}
