// Stand-in for the Tencent sign-in and social SDK (Msdk): a QQ or WeChat login signs in one local account (an openid made from the device's id, tokens made here) and answers through the SDK's events; the record lasts until logout, within the process.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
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
        public const int Success = 0, NotLoggedIn = 1;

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

        // The signed-in account and its profile; null before a login and after logout.
        private LoginRet m_record;
        private PersonInfo m_profile;

        // ePlatform_None asks for the stored record; a platform signs in its local account.
        public void WGLogin(ePlatform platform)
        {
            if (platform != ePlatform.ePlatform_None)
            {
                SignIn(platform);
            }
            MsdkEvent.Instance.RaiseLogin(WGGetLoginRecord());
        }

        public LoginRet WGGetLoginRecord()
        {
            if (m_record != null)
            {
                return m_record;
            }
            LoginRet ret = new LoginRet();
            ret.flag = LoginRet.NotLoggedIn;
            return ret;
        }

        public void WGLogout()
        {
            m_record = null;
            m_profile = null;
        }

        internal PersonInfo Profile
        {
            get { return m_profile; }
        }

        // One account per platform and device: its openid is a digest of both; the tokens are new at each sign-in.
        private void SignIn(ePlatform platform)
        {
            LoginRet ret = new LoginRet();
            ret.flag = LoginRet.Success;
            ret.platform = (int)platform;
            ret.openId = Digest(platform + ":" + SystemInfo.deviceUniqueIdentifier);
            ret.accessToken = Digest(Guid.NewGuid().ToString());
            ret.payToken = Digest(Guid.NewGuid().ToString());
            ret.pf = platform == ePlatform.ePlatform_QQ ? "qq" : "wechat";
            ret.pfKey = Digest(Guid.NewGuid().ToString());
            m_record = ret;
            m_profile = new PersonInfo();
            m_profile.gender = string.Empty;
            m_profile.nickName = ret.pf + "-" + ret.openId.Substring(0, 6);
            m_profile.pictureLarge = string.Empty;
        }

        private static string Digest(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", string.Empty);
            }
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
