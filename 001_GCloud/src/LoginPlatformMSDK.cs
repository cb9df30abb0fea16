using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sign-in through MSDK (QQ or WeChat, by LoginPlatformType) with TencentDelegate, and the
/// platform's sharing calls.
/// </summary>
public abstract class LoginPlatformMSDK : LoginPlatformBase
{
    /// <summary>
    /// Extra data of the wake-up that started the game from a platform game center, if any.
    /// </summary>
    public string WakeUpMessageExt { get; set; }

    public override void Login(UnityAction<LoginUserDataBase> onSuccess, UnityAction<bool, string> onFail, bool isAutoLogin = false)
    {
        TencentDelegate.Instance.Login(LoginPlatformType,
            user => { if (onSuccess != null) onSuccess(user); },
            isCancel => { if (onFail != null) onFail(isCancel, null); },
            isAutoLogin);
    }

    public override WWWForm CreateLoginForm(LoginUserDataBase userData)
    {
        WWWForm form = TencentDelegate.CreateMsdkLoginForm((TencentUserData)userData);
        Global.loginType = LoginPlatformType;
        return form;
    }

    public override void Logout()
    {
        TencentDelegate.Instance.OnLogout();
    }

    public override void OpenUrl(string url)
    {
        TencentDelegate.Instance.OpenUrl(url);
    }

    public void InviteFriend(string title, string desc, Action<bool> onShareResult)
    {
        TencentDelegate.Instance.InviteFriend(title, desc, onShareResult);
    }

    /// <summary>
    /// TencentDelegate picks the picture by share type itself, so picName is that same name.
    /// </summary>
    public void SharePhoto(TencentShareType type, string picName, Action<bool> onShareResult)
    {
        TencentDelegate.Instance.SharePhoto(type, onShareResult);
    }

    public void SharePhotoSession(TencentShareType type, string picName, Action<bool> onShareResult)
    {
        TencentDelegate.Instance.SharePhotoSession(type, onShareResult);
    }

    public void SendHeartToFriend(string openid, string title, string desc, string feedType, Action<bool> onFinish)
    {
        TencentDelegate.Instance.SendHeartToFriend(openid, title, desc, feedType, onFinish);
    }

    public void SendHeartToFriend(List<string> openidList, string title, string desc, string feedType, Action<bool> onFinish)
    {
        TencentDelegate.Instance.SendHeartToFriend(openidList, title, desc, feedType, onFinish);
    }
}
