// Stand-in for the Tencent sign-in and social SDK (Msdk): there is no platform to sign in to, so a login answers "not logged in" through the SDK's events.
using System.Collections.Generic;
using UnityEngine;

namespace Msdk
{
    public enum ePlatform
    {
        ePlatform_None,
        ePlatform_Weixin,
        ePlatform_QQ
    }

    public class LoginRet
    {
        // 0 is success; NotLoggedIn when no account is signed in.
        public const int NotLoggedIn = 1;

        public int flag;
        public int platform;
        public string openId = string.Empty;
        public string accessToken = string.Empty;
        public string payToken = string.Empty;
        public string pf = string.Empty;
        public string pfKey = string.Empty;
    }

    public class PersonInfo
    {
        public string gender;
        public string nickName;
        public string pictureLarge;
    }

    public class RelationRet
    {
        public int flag;
        public List<PersonInfo> persons = new List<PersonInfo>();
    }

    public class WakeupRet
    {
    }

    public class ShareRet
    {
        public int flag;
    }

    public delegate void LoginDelegate(LoginRet ret);
    public delegate void WakeupDelegate(WakeupRet ret);
    public delegate void RelationDelegate(RelationRet ret);
    public delegate void ShareDelegate(ShareRet ret);
    public delegate string CrashReportMessageDelegate();

    public class MsdkEvent
    {
        private static readonly MsdkEvent instance = new MsdkEvent();

        public static MsdkEvent Instance
        {
            get { return instance; }
        }

        public event LoginDelegate LoginEvent;
        public event WakeupDelegate WakeupEvent;
        public event RelationDelegate RelationEvent;
        public event ShareDelegate ShareEvent;
        public event CrashReportMessageDelegate CrashReportMessageEvent;

        internal void RaiseLogin(LoginRet ret)
        {
            if (LoginEvent != null)
            {
                LoginEvent(ret);
            }
        }

        internal void RaiseRelation(RelationRet ret)
        {
            if (RelationEvent != null)
            {
                RelationEvent(ret);
            }
        }

        internal void RaiseShare(ShareRet ret)
        {
            if (ShareEvent != null)
            {
                ShareEvent(ret);
            }
        }
    }

    public class WGPlatform
    {
        private static readonly WGPlatform instance = new WGPlatform();

        public static WGPlatform Instance
        {
            get { return instance; }
        }

        public static void SetPCDebug(bool debug)
        {
        }

        public void Init()
        {
        }

        // Whatever the platform, no account signs in.
        public void WGLogin(ePlatform platform)
        {
            MsdkEvent.Instance.RaiseLogin(WGGetLoginRecord());
        }

        public LoginRet WGGetLoginRecord()
        {
            LoginRet ret = new LoginRet();
            ret.flag = LoginRet.NotLoggedIn;
            return ret;
        }

        public void WGLogout()
        {
        }

        // No platform app is on this device.
        public bool WGIsPlatformInstalled(ePlatform platform)
        {
            return false;
        }

        // No install channel: the game was not installed from a store package.
        public string WGGetChannelId()
        {
            return string.Empty;
        }

        public string WGGetRegisterChannelId()
        {
            return string.Empty;
        }

        public void WGOpenUrl(string url)
        {
            Application.OpenURL(url);
        }
    }
}
