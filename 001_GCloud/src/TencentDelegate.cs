/*
 * Wraps the Msdk SDK in a Unity singleton that handles QQ and Weixin login, friend messages, photo
 * sharing and opening URLs. Login runs as a state machine kept in CurLoginStatus: Login stores the
 * callbacks and starts authorisation with LocalAuth, LoginCallback either retries with the
 * platform's own Auth or moves to FetchInfo, and RelationCallback delivers the profile that
 * completes the login through HandleLoginSuccess. Update checks timeouts on every frame while a
 * login is running, retrying the profile fetch and failing the login when time runs out. Share and
 * invite calls use the helper created during Login and report back through one shared pending
 * callback that ShareCallback fires and clears.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
public partial class TencentDelegate : MonoBehaviour
{
    /// <summary>
    /// Number of extra profile fetches allowed after timeouts: the post-increment check in Update
    /// passes at counts 0 and 1, and the third timeout completes the login with placeholder data;
    /// the counter is reset only when a profile arrives.
    /// </summary>
    private const int FetchInfoMaxReTryTimes = 2;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before the component wakes and after it
    /// is destroyed.
    /// </summary>
    public static TencentDelegate Instance { get; private set; }

    // 当前账号登录信息
    public TencentLoginStatus CurLoginStatus = TencentLoginStatus.Init;

    // 当前登录的平台
    public Msdk.ePlatform CurPlatform { get; protected set; }
    /// <summary>
    /// First person from the relation reply, or a placeholder whose fields are all "none" once the
    /// fetch retries are used up.
    /// </summary>
    public Msdk.PersonInfo UserInfo { get; private set; }

    #region 平台登录

    /// <summary>
    /// Both callbacks belong to one login attempt and are cleared on success or failure, so each
    /// attempt reports at most once.
    /// </summary>
    private UnityAction<TencentUserData> _loginSuccessCallback;
    private UnityAction<bool> _loginFailCallback;
    /// <summary>
    /// Update measures both the authorisation timeout and the profile fetch timeout from this
    /// value; it is restarted at each stage and when the app pauses.
    /// </summary>
    private float _loginStartTime = 0f;           // 获取授权起始时间，0表示当前不处于授权流程
    /// <summary>
    /// Update uses this to treat an authorisation still pending 6 seconds after the app resumes as
    /// a cancel.
    /// </summary>
    private float _gameResumeTime = 0f;           // 游戏恢复时间，即SDK授权界面消失的时刻
    private int _curFetchInfoReTryTimes = 0;      // 当前获取用户信息失败已重试的次数
    /// <summary>
    /// Per-platform helper, created in Login and created again once authorisation reports the real
    /// platform.
    /// </summary>
    private MSDKHelper _msdk;

    /// <summary>
    /// Runs before any Start, so Instance and the SDK event handlers are ready before another
    /// component can call Login.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        SetupMSDK();
    }

    private void Start()
    {
        // 拷贝图片到内存卡,供QQ分享使用
        CopyPicToSDCard("icon");
    }

    private void OnDestroy()
    {
        Instance = null;
        ClearMSDK();
    }

    private void SetupMSDK()
    {
        Msdk.WGPlatform.SetPCDebug(true);

        Msdk.MsdkEvent.Instance.LoginEvent += LoginCallback;
        Msdk.MsdkEvent.Instance.WakeupEvent += this.WakeupCallback;
        Msdk.MsdkEvent.Instance.RelationEvent += this.RelationCallback;
        Msdk.MsdkEvent.Instance.ShareEvent += ShareCallback;
        Msdk.MsdkEvent.Instance.CrashReportMessageEvent += GameCrashHelper.OnGameCrashReport;

        // Init runs after the handlers are attached.
        Msdk.WGPlatform.Instance.Init();
    }

    private void ClearMSDK()
    {
        Msdk.MsdkEvent.Instance.LoginEvent -= LoginCallback;
        Msdk.MsdkEvent.Instance.WakeupEvent -= this.WakeupCallback;
        Msdk.MsdkEvent.Instance.RelationEvent -= this.RelationCallback;
        Msdk.MsdkEvent.Instance.ShareEvent -= ShareCallback;
    }

    /// <summary>
    /// Maps QQ to 3 and Weixin to 4, and every other platform to -1; ConvertToePlatform is its
    /// inverse, e.g. 4 gives Weixin and back gives 4.
    /// </summary>
    public static int ConvertToLoginType(Msdk.ePlatform platform)
    {
        switch (platform)
        {
            case Msdk.ePlatform.ePlatform_QQ:
                return 3;
            case Msdk.ePlatform.ePlatform_Weixin:
                return 4;

            default:
                return -1;
        }
    }

    public static Msdk.ePlatform ConvertToePlatform(int loginType)
    {
        switch(loginType)
        {
            case 3:
                return Msdk.ePlatform.ePlatform_QQ;
            case 4:
                return Msdk.ePlatform.ePlatform_Weixin;
            default:
                return Msdk.ePlatform.ePlatform_None;
        }
    }

    /// <summary>
    /// Starts a login attempt or resumes one, replacing any callbacks already pending.
    /// </summary>
    public void Login(int loginType, UnityAction<TencentUserData> onSuccess, UnityAction<bool> onFail, bool isAutoLogin = false)
    {
        Global.userData.UpdateChannelFromTencent();

        // 标记授权起始时间
        _loginStartTime = Time.time;
        _gameResumeTime = 0f;
        _loginSuccessCallback = onSuccess;
        _loginFailCallback = onFail;

        CurPlatform = ConvertToePlatform(loginType);
        // The helper follows the requested type; LoginCallback replaces it with the platform the
        // SDK actually used.
        _msdk = MSDKHelper.CreateHelper(CurPlatform);

        // 如果已经有了用户信息，但是在流程中断
        if (CurLoginStatus == TencentLoginStatus.AutoAuth)
        {
            // In AutoAuth the authorisation step is skipped and only the profile is fetched again.
            GetUserInfoOnLogin();
            return;
        }

        // The first attempt always goes through LocalAuth; LoginCallback falls back to the
        // platform's own authorisation.
        LoginWithSDK(true);
    }

    /// <summary>
    /// Builds the server login form. The signature is the MD5 of
    /// "loginType|openid|accessToken|key", e.g. "3|&lt;openid&gt;|&lt;token&gt;|&lt;key&gt;" for
    /// QQ, and it includes the access token even when the token fields are left out.
    /// </summary>
    public static WWWForm CreateMsdkLoginForm(TencentUserData user)
    {
        WWWForm form = new WWWForm();
        int loginType = ConvertToLoginType((Msdk.ePlatform)user.Platform);

        form.AddField("loginType", loginType.ToString());
        form.AddField("openid", user.OpenID);

        if(Global.platform == Platform.Tencent)
        {
            form.AddField("payToken", user.PayToken);
            form.AddField("accessToken", user.AccessToken);
        }
        form.AddField("pf", user.Pf);
        form.AddField("pfKey", user.PfKey);
        form.AddField("gender", user.Gender);
        form.AddField("name", user.NickName);
        form.AddField("pictureLarge", user.PictureLarge);

        form.AddField("sig", Utils.StringToMD5(string.Format("{0}|{1}|{2}|{3}",
            loginType, user.OpenID, user.AccessToken, Config.UserDataKey)));

        return form;
    }

    #region 私有方法

    /// <summary>
    /// 当前处于授权过程中
    /// </summary>
    private bool IsOnAuthProcess()
    {
        return
            CurLoginStatus == TencentLoginStatus.Auth ||
            CurLoginStatus == TencentLoginStatus.LocalAuth;
    }

    /// <summary>
    /// 当前处于登录过程中
    /// </summary>
    private bool IsOnLoginProcess()
    {
        return
            IsOnAuthProcess() ||
            CurLoginStatus == TencentLoginStatus.FetchInfo;
    }

    /// <summary>
    /// LocalAuth passes ePlatform_None and Auth passes CurPlatform; both restart the timeout clock
    /// that Update checks.
    /// </summary>
    private void LoginWithSDK(bool isUseLocalRecord = false)
    {
        _loginStartTime = Time.time;
        if (isUseLocalRecord)
        {
            CurLoginStatus = TencentLoginStatus.LocalAuth;
            Msdk.WGPlatform.Instance.WGLogin(Msdk.ePlatform.ePlatform_None);
        }
        else
        {
            CurLoginStatus = TencentLoginStatus.Auth;
            Msdk.WGPlatform.Instance.WGLogin(CurPlatform);
        }
    }

    /// <summary>
    /// The callback is copied and both fields are cleared before it is invoked, so the handler can
    /// call Login again without its new callbacks being wiped.
    /// </summary>
    private void HandleLoginFail(bool isCancel = false)
    {
        // Failed lies outside both process checks, so Update and LoginCallback ignore this attempt
        // from here on.
        CurLoginStatus = TencentLoginStatus.Failed;
        _loginStartTime = 0f;
        UnityAction<bool> onFail = _loginFailCallback;
        _loginFailCallback = null;
        _loginSuccessCallback = null;

        if (onFail != null)
            onFail.Invoke(isCancel);
    }

    /// <summary>
    /// Sets Finish, builds the user data from the login record and the profile, and publishes it as
    /// Global.tencentUserData before notifying the caller.
    /// </summary>
    private void HandleLoginSuccess(Msdk.LoginRet loginRet, Msdk.PersonInfo person)
    {
        CurLoginStatus = TencentLoginStatus.Finish;

        TencentUserData user = TencentUserData.MarkupUser(loginRet, person);

        Global.tencentUserData = user;

        if (_loginSuccessCallback != null)
            _loginSuccessCallback.Invoke(user);

        _loginFailCallback = null;
        _loginSuccessCallback = null;
    }

    private void UpdateGlobalLoginType(int loginType)
    {
        // Recreates the helper for the platform the SDK reported and saves the type under
        // "AutoLoginType"; an unmapped platform is saved as -1.
        _msdk = MSDKHelper.CreateHelper(CurPlatform);
        Global.loginType = loginType;
        PlayerPrefs.SetInt("AutoLoginType", Global.loginType);
    }


    #endregion

    #region 平台回调

    /// <summary>
    /// An authorised login goes on to fetch the profile; a stored record that fails falls back to
    /// the platform's own authorisation, any other failure ends the login.
    /// </summary>
    private void LoginCallback(Msdk.LoginRet ret)
    {
        // Drops login events that arrive outside Auth or LocalAuth, for example after a timeout
        // has already set Failed.
        if (!IsOnAuthProcess())
            return;

        if (ret.flag == 0)
        {
            // The platform comes from the SDK result because LocalAuth requested ePlatform_None.
            CurPlatform = (Msdk.ePlatform)ret.platform;
            UpdateGlobalLoginType(ConvertToLoginType(CurPlatform));
            GetUserInfoOnLogin();
        }
        else if (CurLoginStatus == TencentLoginStatus.LocalAuth && CurPlatform != Msdk.ePlatform.ePlatform_None)
        {
            // The fallback happens at most once: the status becomes Auth, so a second failure goes
            // to HandleLoginFail. It only happens when Login was given type 3 or 4.
            LoginWithSDK(false);
        }
        else
        {
            HandleLoginFail();
        }
    }

    private void WakeupCallback(Msdk.WakeupRet ret)
    {
    }

    private void RelationCallback(Msdk.RelationRet ret)
    {
        // Failed or empty replies are ignored, which leaves Update's timeout to retry the fetch.
        if (ret.flag != 0 || ret.persons == null || ret.persons.Count <= 0)
            return;

        Msdk.LoginRet loginRet = Msdk.WGPlatform.Instance.WGGetLoginRecord();

        // Replies count only after a fetch has been started through GetUserInfo.
        if (_isFetchingUserInfo)
        {
            HandleUserInfoCallback(loginRet, ret);
        }
    }

    #endregion

    private bool _isFetchingUserInfo = false;

    private void GetUserInfo()
    {
        _isFetchingUserInfo = true;
        _msdk.GetUserInfo();
    }

    /// <summary>
    /// Entry point for the first fetch and for every retry from Update; each call restarts the
    /// timeout.
    /// </summary>
    private void GetUserInfoOnLogin()
    {
        CurLoginStatus = TencentLoginStatus.FetchInfo;
        // 标记批量获取用户信息起始时间
        _loginStartTime = Time.time;


        // 调起MSDK获取用户信息
        GetUserInfo();
    }

    private void HandleUserInfoCallback(Msdk.LoginRet loginRet, Msdk.RelationRet relationRet)
    {
        if (relationRet.persons.Count <= 0)
            return;

        // 重置重试次数
        _curFetchInfoReTryTimes = 0;

        // The profile is stored even when the login has already moved on, e.g. after a placeholder
        // success; only a reply that arrives during FetchInfo completes the login.
        UserInfo = relationRet.persons[0];

        if (CurLoginStatus != TencentLoginStatus.FetchInfo) return;

        HandleLoginSuccess(loginRet, UserInfo);
    }

    // 使用默认用户信息
    private void HandleLoginSuccessWithoutUserInfo()
    {
        UserInfo = new Msdk.PersonInfo();
        UserInfo.gender = "none";
        UserInfo.nickName = "none";
        UserInfo.pictureLarge = "none";

        // Uses the SDK's stored login record together with the placeholder profile.
        HandleLoginSuccess(Msdk.WGPlatform.Instance.WGGetLoginRecord(), UserInfo);
    }

    #region 登录超时判定

    /// <summary>
    /// When the timeout expires during FetchInfo the fetch is retried and then completed with
    /// placeholders; during authorisation the login fails. Before the timeout, an authorisation
    /// with no answer more than 6 seconds after a resume is reported as a cancel, e.g. resumed at
    /// 100 and still in Auth at 106.1.
    /// </summary>
    private void Update()
    {
        if (!IsOnLoginProcess())
            return;

        float curTime = Time.time;

        // A status of Failed or Finish never reaches this check, so a finished attempt cannot time
        // out.
        if (curTime - _loginStartTime > Config.DefaultTimeout)
        {
            if (CurLoginStatus == TencentLoginStatus.FetchInfo)
            {
                if (_curFetchInfoReTryTimes++ < FetchInfoMaxReTryTimes)
                {
                    GetUserInfoOnLogin();
                }
                else
                {
                    HandleLoginSuccessWithoutUserInfo();
                }
            }
            else
            {
                HandleLoginFail();
            }
        }
        else if (
            IsOnAuthProcess() &&
            _gameResumeTime > 0f &&
            curTime - _gameResumeTime > 6f)
        {
            HandleLoginFail(true);
        }
    }

    /// <summary>
    /// 超时计算判定
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        // 游戏恢复阶段
        if (!pause)
        {
            // Records the resume moment for the cancel check in Update.
            _gameResumeTime = Time.time;
        }
        // 游戏暂停时刻窗口也许不会被卡太久
        else if (IsOnLoginProcess())
        {
            // Pausing during a login restarts the timeout clock from the moment of the pause.
            _loginStartTime = Time.time;
        }
    }

    #endregion

    #endregion

    #region 登出

    public void OnLogout()
    {
        // Only the clock is cleared; CurLoginStatus keeps its value.
        _loginStartTime = 0f;
        Msdk.WGPlatform.Instance.WGLogout();
    }

    public void PayCallback(string result)
    {
    }

    #region 分享

    /// <summary>
    /// One pending slot shared by every share and invite call; starting another call replaces the
    /// callback that is waiting.
    /// </summary>
    private System.Action<bool> _onShareResult;
    private void ShareCallback(Msdk.ShareRet ret)
    {
        // Reports success when flag is 0, then clears the slot so each callback fires once.
        if (_onShareResult != null)
            _onShareResult(ret.flag == 0);

        _onShareResult = null;
    }

    public void SendHeartToFriend(string openid, string title, string desc, string feedType, System.Action<bool> onFinish = null)
    {
        // With a null onFinish the slot keeps whatever callback was already pending.
        if (onFinish != null)
        {
            _onShareResult = onFinish;
        }
        _msdk.SendToFriend(openid, title, desc, feedType);
    }

    public void SendHeartToFriend(List<string> openidList, string title, string desc, string feedType, System.Action<bool> onFinish = null)
    {
        StartCoroutine(SendHeartToFriendList(openidList, title, desc, feedType, onFinish));
    }

    /// <summary>
    /// Sends to each openid in order. With onFinish given, each send waits for its ShareCallback
    /// before the next one starts; without it, one send goes out per frame and the final report is
    /// skipped.
    /// </summary>
    private IEnumerator SendHeartToFriendList(List<string> openidList, string title, string desc, string feedType, System.Action<bool> onFinish = null)
    {
        bool _isFinsish = false;
        System.Action<bool> onSingleFinish = (ret) => { _isFinsish = true; };
        if (onFinish == null)
        {
            onSingleFinish = null;
        }

        for (int i = 0; i < openidList.Count; i++)
        {
            string openid = openidList[i];
            SendHeartToFriend(openid, title, desc, feedType, onSingleFinish);
            yield return onSingleFinish == null ? null : new WaitUntil(() => _isFinsish);
            _isFinsish = false;
        }

        if (onFinish != null)
        {
            // Reports true whatever the individual results were, e.g. three sends with one failure
            // still give true.
            onFinish(true);
        }
    }

    /// <summary>
    /// Names the share image; types without a mapping use "common".
    /// </summary>
    public string GetPicNameByShareType(TencentShareType type)
    {
        switch (type)
        {
            case TencentShareType.Destroyed:
                return "destroyed";
            case TencentShareType.Defensed:
                return "defensed";
            case TencentShareType.Damaged:
                return "damaged";
            case TencentShareType.FindIsland:
                return "findIsland";
            case TencentShareType.WantedOrder:
                return "wantedOrder";
            case TencentShareType.WantedIn:
                return "wantedIn";
            case TencentShareType.StealCK:
                return "stealCk";
            case TencentShareType.StealNoCk:
                return "stealNoCk";
            case TencentShareType.KillBoss:
                return "killBoss";
            case TencentShareType.HelpKillBoss:
                return "helpKillBoss";
            case TencentShareType.PuzzleFinish:
                return "puzzleFinish";
            case TencentShareType.PuzzleOnline:
                return "puzzleOnline";
            case TencentShareType.Lottery:
                return "lottery";
            case TencentShareType.BeyondFriend:
                return "beyondFriend";
            default:
                return "common";
        }

    }

    public void SharePhoto(TencentShareType type, System.Action<bool> onShareResult = null)
    {
        string picName = GetPicNameByShareType(type);
        _onShareResult = onShareResult;
        // Weixin and iOS get the image bytes read from persistent storage; other cases get a file
        // path.
        if (CurPlatform == Msdk.ePlatform.ePlatform_Weixin || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            byte[] image = GetLocalImgDataNew(picName);
            _msdk.SharePhoto(image, image.Length);
        }
        else
        {
            _msdk.SharePhoto(GetSharePicLocalPathNew(picName));
        }
    }

    public void SharePhotoSession(TencentShareType type, System.Action<bool> onShareResult = null)
    {
        string picName = GetPicNameByShareType(type);
        _onShareResult = onShareResult;
        if (CurPlatform == Msdk.ePlatform.ePlatform_Weixin || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            byte[] image = GetLocalImgDataNew(picName);
            _msdk.SharePhotoSession(image, image.Length);
        }
        else
        {
            _msdk.SharePhotoSession(GetSharePicLocalPathNew(picName));
        }
    }

    public void InviteFriend(string title, string desc, System.Action<bool> onShareResult = null)
    {
        _onShareResult = onShareResult;
        if (CurPlatform == Msdk.ePlatform.ePlatform_Weixin || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Both branches share the "icon" image: bytes from Resources, or the SD card copy,
            // which is written again if it is missing.
            byte[] image = GetLocalImgData("icon");
            _msdk.ShareStructMsg(title, desc, image, image.Length);
        }
        else
        {
            string picLocalPath = GetSharePicLocalPath("icon");
            if (File.Exists(picLocalPath) == false)
                CopyPicToSDCard("icon");
            _msdk.ShareStructMsg(title, desc, picLocalPath, picLocalPath.Length);
        }
    }

    #region 安卓，私有分享方法
    private string _androidSDCardPath = string.Empty;
    /// <summary>
    /// Asks Android's Environment class for the external storage path once and caches it; on other
    /// platforms it stays empty.
    /// </summary>
    private string AndroidSDCardPath
    {
        get
        {
            if (string.IsNullOrEmpty(_androidSDCardPath) && (Application.platform == RuntimePlatform.Android))
            {
                var clazz = new AndroidJavaClass("android.os.Environment");
                _androidSDCardPath = clazz.CallStatic<AndroidJavaObject>("getExternalStorageDirectory").Call<string>("getPath");
            }
            return _androidSDCardPath;
        }
    }

    private string GetSharePicLocalPath(string type)
    {
        // The full version is part of the name, so each version writes its own copy, e.g.
        // "<sd>/syhm_share_icon_<version>.jpg".
        return AndroidSDCardPath + "/syhm_share_" + type + "_" + Utils.GetFullVersion() + ".jpg";
    }

    private string GetSharePicLocalPathNew(string fileName)
    {
        // Only builds the path; nothing here creates the file or the tempShare folder.
        string output = Path.Combine(Application.persistentDataPath, "tempShare");
        fileName = string.Format("syhm_share_{0}.jpg", fileName);
        output = Path.Combine(output, fileName);
        return output;
    }

    private byte[] GetLocalImgDataNew(string fileName)
    {
        string output = Path.Combine(Application.persistentDataPath, "tempShare");
        fileName = string.Format("syhm_share_{0}.jpg", fileName);
        output = Path.Combine(output, fileName);

        byte[] image;
        // Opened outside the try, so a missing file throws to the caller instead of returning
        // null.
        FileStream fileStream = new FileStream(output, FileMode.Open, FileAccess.Read);
        try
        {
            image = new byte[fileStream.Length];
            fileStream.Read(image, 0, (int)fileStream.Length);
            return image;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
            return null;
        }
        finally
        {
            if (fileStream != null)
                fileStream.Close();
        }
    }
    #endregion


    private byte[] GetLocalImgData(string name)
    {
        // The image is stored as a TextAsset under Resources/TencentShare; returns null with an
        // error log when it is not found.
        TextAsset textAsset = Resources.Load<TextAsset>("TencentShare/" + name);

        if (null == textAsset)
        {
            Debug.LogError("Load local icon image from Resources failed: " + name);
            return null;
        }

        return textAsset.bytes;
    }

    /// <summary>
    /// 拷贝图片到内存卡,供QQ分享使用
    /// </summary>
    private void CopyPicToSDCard(string type)
    {
        string output = GetSharePicLocalPath(type);
        // Copies only on Android and only if this version's file is absent, so it runs once per
        // install version.
        if (Application.platform != RuntimePlatform.Android || File.Exists(output))
        {
            return;
        }
        var image = GetLocalImgData(type);
        if (image == null)
            return;

        try
        {
            // Write failures are logged and skipped, and InviteFriend still passes the path
            // afterwards.
            File.WriteAllBytes(output, image);
        }
        catch (System.Exception e)
        {
            Debug.LogError("copy pic to sd card failed:" + e.Message);
        }
    }

    #endregion

    public void OpenUrl(string url)
    {
        Msdk.WGPlatform.Instance.WGOpenUrl(url);
    }
    #endregion

}
