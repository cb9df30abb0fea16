/// <summary>
/// A QQ or WeChat account from the MSDK login record and profile, as sent to the game server.
/// </summary>
public class TencentUserData : LoginUserDataBase
{
    public int Platform;
    public string OpenID = string.Empty;
    public string AccessToken = string.Empty;
    public string PayToken = string.Empty;
    public string Pf = string.Empty;
    public string PfKey = string.Empty;
    public string Gender = string.Empty;
    public string NickName = string.Empty;
    public string PictureLarge = string.Empty;

    public static TencentUserData MarkupUser(Msdk.LoginRet loginRet, Msdk.PersonInfo person)
    {
        TencentUserData user = new TencentUserData();
        user.Platform = loginRet.platform;
        user.OpenID = loginRet.openId;
        user.AccessToken = loginRet.accessToken;
        user.PayToken = loginRet.payToken;
        user.Pf = loginRet.pf;
        user.PfKey = loginRet.pfKey;
        user.Gender = person.gender;
        user.NickName = person.nickName;
        user.PictureLarge = person.pictureLarge;
        return user;
    }
}
