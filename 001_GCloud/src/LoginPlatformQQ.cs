/// <summary>
/// QQ sign-in (login type 3).
/// </summary>
public class LoginPlatformQQ : LoginPlatformMSDK
{
    public override int LoginPlatformType { get { return LoginType.QQ; } }
}
