/// <summary>
/// Values of user fields as the server sends them.
/// </summary>
public class UserInfo
{
    // "police" of a raid reply: whether the raided player's police card caught the raider.
    public enum Police
    {
        No = 0,
        Yes = 1,
    }

    // "guide": 0 once the tutorial is done.
    public enum Guide
    {
        Complete = 0,
    }
}
