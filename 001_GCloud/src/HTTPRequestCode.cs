/// <summary>
/// Result codes ("ret") of the game server that the client acts on.
/// </summary>
public enum HTTPRequestCode
{
    rcOK = 0,
    noService = -100,
    reLoggedByOtherOne = -101,
}
