/*
 * Contract for a login platform. Login reports through onSuccess with user data, or through onFail
 * with a bool and a string. CreateLoginForm builds a new WWWForm, while FulfilLoginRequestForm
 * fills one passed in.
 */
using UnityEngine;
using UnityEngine.Events;

public interface ILoginPlatform
{
    int LoginPlatformType { get; }
    string GetLoginFailTipsKey(bool isCancel);
    void InitializePlatform();
    void DestroyPlatform();
    void Login(UnityAction<LoginUserDataBase> onSuccess, UnityAction<bool, string> onFail, bool isAutoLogin = false);
    void PostProcessLoginFail();
    void Logout();

    WWWForm CreateLoginForm(LoginUserDataBase userData);
    void FulfilLoginRequestForm(WWWForm form);
    void OpenUrl(string url);
}
