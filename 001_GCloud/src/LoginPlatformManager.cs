/*
 * Lazily created singleton that maps integer login types to platform classes and owns the single
 * current platform. The first access to Instance fills the type map and creates the default (-1)
 * platform. SwitchPlatform logs out and destroys the current platform before creating and
 * initializing the next one. Once AddEventListeners has been called, a Logout event switches back
 * to the default platform. Unknown types fall back to the default.
 */
using XLua;
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class LoginPlatformManager
{
    const int DefaultLoginType = -1;

    static LoginPlatformManager s_instance = null;

    static readonly Dictionary<int, Type> s_platformTypeMap = new Dictionary<int, Type>();

    public static LoginPlatformManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new LoginPlatformManager();
                // This runs only once, inside the null check, because Dictionary.Add throws on a
                // duplicate key.
                InitializePlatformMap();
                s_instance.Initialize();
            }

            return s_instance;
        }
    }

    static void InitializePlatformMap()
    {
        s_platformTypeMap.Add(DefaultLoginType, typeof(LoginPlatformNone));
        s_platformTypeMap.Add(0, typeof(LoginPlatformGuest));
        s_platformTypeMap.Add(3, typeof(LoginPlatformQQ));
        s_platformTypeMap.Add(4, typeof(LoginPlatformWX));


        s_platformTypeMap.Add(10, typeof(LoginPlatformiOSGuestTencent));
    }

    public ILoginPlatform CurrentLoginPlatform { get; private set; }

    void Initialize()
    {
        if (CurrentLoginPlatform == null)
        {
            CurrentLoginPlatform = CreatePlatform(DefaultLoginType);
            CurrentLoginPlatform.InitializePlatform();
        }
    }

    public void AddEventListeners()
    {
        EventCenter.AddListener("Logout", new UnityAction<object>(OnLogout));
    }

    void Destroy()
    {
        EventCenter.RemoveListener("Logout", new UnityAction<object>(OnLogout));

        DestroyCurrentPlatform();

    }

    public ILoginPlatform SwitchPlatform(int loginType)
    {
        // Requesting the type that is already active returns it unchanged, with no logout or
        // reinitialization.
        if (CurrentLoginPlatform != null && CurrentLoginPlatform.LoginPlatformType == loginType)
        {
            return CurrentLoginPlatform;
        }

        DestroyCurrentPlatform();

        CurrentLoginPlatform = CreatePlatform(loginType);
        CurrentLoginPlatform.InitializePlatform();

        return CurrentLoginPlatform;
    }

    public void DestroyCurrentPlatform()
    {
        if (CurrentLoginPlatform != null)
        {
            CurrentLoginPlatform.Logout();
            CurrentLoginPlatform.DestroyPlatform();
            CurrentLoginPlatform = null;
        }
    }

    ILoginPlatform CreatePlatform(int loginType)
    {
        int s_loginType = loginType;
        // An unmapped type falls back to -1; for example, type 7 yields LoginPlatformNone. The
        // throw below is reached only if -1 is missing from the map too.
        if (!s_platformTypeMap.ContainsKey(loginType))
        {
            s_loginType = DefaultLoginType;
        }

        Type type;
        s_platformTypeMap.TryGetValue(s_loginType, out type);
        if (type == null)
        {
            throw new ArgumentException("loginType invalid");
        }

        return (ILoginPlatform)Activator.CreateInstance(type);
    }

    void OnLogout(object args)
    {
        // Going through SwitchPlatform also logs out and destroys the previous platform, unless it
        // is already the default.
        SwitchPlatform(DefaultLoginType);
    }

    public LoginPlatformMSDK Msdk
    {
        // This is null unless the current platform derives from LoginPlatformMSDK; it reads
        // through the static Instance rather than this object.
        get { return Instance.CurrentLoginPlatform as LoginPlatformMSDK; }
    }

    /// <summary>
    /// 启动前预加载登录插件
    /// </summary>
    public void PreloadPlatform()
    {
        MsdkUtil.InitMsdk();
    }
}
