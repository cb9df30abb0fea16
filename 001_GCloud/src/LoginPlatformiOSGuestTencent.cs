using UnityEngine;

/// <summary>
/// Guest login on the Tencent build (login type 10); the server tells it apart from a plain guest.
/// </summary>
public class LoginPlatformiOSGuestTencent : LoginPlatformGuest
{
    public override int LoginPlatformType { get { return LoginType.iOSGuestTencent; } }

    public override WWWForm CreateLoginForm(LoginUserDataBase userData)
    {
        WWWForm data = new WWWForm();
        data.AddField("loginType", LoginType.iOSGuestTencent);
        Global.loginType = LoginType.iOSGuestTencent;
        return data;
    }
}
