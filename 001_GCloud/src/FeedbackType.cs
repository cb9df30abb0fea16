/// <summary>
/// Defines two integer constants, User as 0 and Admin as 1.
/// </summary>
public class FeedbackType
{
    public const int User  = 0;
    public const int Admin = 1;
}
