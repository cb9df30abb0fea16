/*
 * Guest login platform with type number 0. Login succeeds immediately with one fixed user data
 * object. The login form carries loginType 0 and also sets Global.loginType.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// LoginPlatformGuest
/// </summary>
public class LoginPlatformGuest : LoginPlatformBase
{
    private PlatformUserDataGuest _userData = new PlatformUserDataGuest();

    public override int LoginPlatformType { get { return 0; } }


    public override void Login(UnityAction<LoginUserDataBase> onSuccess, UnityAction<bool, string> onFail, bool isAutoLogin = false)
    {
        if (onSuccess != null)
        {
            // onFail is never called here; if onSuccess is null, the login call does nothing.
            onSuccess(_userData);
        }
    }

    public override WWWForm CreateLoginForm(LoginUserDataBase userData)
    {
        WWWForm data = new WWWForm();
        data.AddField("loginType", 0);
        Global.loginType = 0;

        return data;
    }
}
