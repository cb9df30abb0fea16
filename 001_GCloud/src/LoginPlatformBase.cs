/*
 * Abstract base for login platforms that implement ILoginPlatform. Subclasses must supply the
 * platform type number and can override any other member. By default, the other members do
 * nothing, the login form is null, and URLs open through Unity.
 */
using UnityEngine.Events;
using UnityEngine;
using XLua;

/// <summary>
/// 登陆平台基类
/// </summary>
public abstract class LoginPlatformBase : ILoginPlatform
{
    public abstract int LoginPlatformType { get; }
    // 登录失败提示 
    public virtual string GetLoginFailTipsKey(bool isCancel)
    {
        // Picks a tip key by outcome: for example, isCancel true gives Common.loginCancel and
        // false gives Common.loginFail.
        return isCancel ? "Common.loginCancel" : "Common.loginFail";
    }

    /// <summary>
    /// 初始化登录平台(启动时会被调用)
    /// </summary>
    public virtual void InitializePlatform()
    {

    }

    public virtual void DestroyPlatform()
    {
    }

    /// <summary>
    /// 平台登录
    /// </summary>
    public virtual void Login(UnityAction<LoginUserDataBase> onSuccess, UnityAction<bool, string> onFail, bool isAutoLogin = false)
    {

    }

    public virtual void PostProcessLoginFail()
    {

    }

    /// <summary>
    /// 退出登录
    /// </summary>
    public virtual void Logout()
    {
    }

    /// <summary>
    /// 创建发送到服务器的登录请求数据
    /// </summary>
    public virtual WWWForm CreateLoginForm(LoginUserDataBase userData)
    {
        // A null result means no form is built; the guest platform overrides this to return a
        // filled WWWForm.
        return null;
    }

    /// <summary>
    /// 发送完成登录请求必需的数据
    /// </summary>
    public virtual void FulfilLoginRequestForm(WWWForm form)
    {

    }

    public virtual void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }
}
