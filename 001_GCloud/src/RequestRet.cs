/// <summary>
/// Result codes ("ret") of game server replies, as ints.
/// </summary>
public static class RequestRet
{
    public const int SUCCESS = 0;
}
