/// <summary>
/// WeChat sign-in (login type 4).
/// </summary>
public class LoginPlatformWX : LoginPlatformMSDK
{
    public override int LoginPlatformType { get { return LoginType.WX; } }
}
