/// <summary>
/// Result codes ("ret") of game server replies.
/// </summary>
public enum Ret
{
    Ok = 0,
}
