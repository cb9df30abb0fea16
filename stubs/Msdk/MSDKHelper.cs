// Stand-in for the sign-in SDK's per-platform helper (MSDKHelper): a profile fetch answers the signed-in local account through the SDK's events; shares, which need the platform, answer failed.
using Msdk;

public class MSDKHelper
{
    private const int NotLoggedIn = LoginRet.NotLoggedIn;

    public static MSDKHelper CreateHelper(ePlatform platform)
    {
        return new MSDKHelper();
    }

    public void GetUserInfo()
    {
        RelationRet ret = new RelationRet();
        PersonInfo profile = WGPlatform.Instance.Profile;
        ret.flag = profile != null ? LoginRet.Success : NotLoggedIn;
        if (profile != null)
        {
            ret.persons.Add(profile);
        }
        MsdkEvent.Instance.RaiseRelation(ret);
    }

    public void SendToFriend(string openId, string title, string desc, string feedType)
    {
        ShareFailed();
    }

    public void SharePhoto(byte[] image, int length)
    {
        ShareFailed();
    }

    public void SharePhoto(string imagePath)
    {
        ShareFailed();
    }

    public void SharePhotoSession(byte[] image, int length)
    {
        ShareFailed();
    }

    public void SharePhotoSession(string imagePath)
    {
        ShareFailed();
    }

    public void ShareStructMsg(string title, string desc, byte[] image, int length)
    {
        ShareFailed();
    }

    public void ShareStructMsg(string title, string desc, string imagePath, int length)
    {
        ShareFailed();
    }

    private void ShareFailed()
    {
        ShareRet ret = new ShareRet();
        // Every share answers with the not-signed-in flag, even when an account is signed in. The
        // SDK would share through the platform's app instead.
        ret.flag = NotLoggedIn;
        MsdkEvent.Instance.RaiseShare(ret);
    }
}
