/// <summary>
/// The platform while nobody is signed in: every call keeps the base behaviour.
/// </summary>
public class LoginPlatformNone : LoginPlatformBase
{
    public override int LoginPlatformType { get { return -1; } }
}
