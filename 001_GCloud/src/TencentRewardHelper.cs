using UnityEngine;

/// <summary>
/// Adds the signed-in QQ/WeChat account to a request that grants rewards or pays, so the server
/// can reach the account on the platform. Other logins add nothing.
/// </summary>
public class TencentRewardHelper
{
    public static void Report(ref WWWForm form)
    {
        if (Global.platform != Platform.Tencent)
        {
            return;
        }
        TencentUserData user = Global.tencentUserData;
        form.AddField("openid", user.OpenID);
        form.AddField("payToken", user.PayToken);
        form.AddField("accessToken", user.AccessToken);
        form.AddField("pf", user.Pf);
        form.AddField("pfKey", user.PfKey);
    }
}
