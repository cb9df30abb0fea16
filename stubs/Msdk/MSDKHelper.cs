// Stand-in for the sign-in SDK's per-platform helper (MSDKHelper): with no account signed in, profile fetches and shares answer failed through the SDK's events.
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
        ret.flag = NotLoggedIn;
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
        ret.flag = NotLoggedIn;
        MsdkEvent.Instance.RaiseShare(ret);
    }
}
