/*
 * Opens help pages for failed operations, only when Global.platform is Platform.Tencent. Each
 * FeedBackController method checks that value first, logs an error and returns if it differs, and
 * otherwise passes a fixed address to OpenUrl on the current login platform.
 * OperationFailureFeedbackController does nothing unless Global.OpenCustomerServiceEntrance is
 * true. When it is, its constructor opens a confirm dialog with localized text for the failure
 * type. Pressing the help button sends the stored type through BtnHandleSwitch to the login or pay
 * page method.
 */
using UnityEngine;

/// <summary>
/// 当前平台不是腾讯平台，点击后没有响应
/// 意见反馈--->平台反馈
/// </summary>
public class FeedBackController
{
    /// <summary>
    /// 腾讯平台反馈
    /// </summary>
    /// <date>2017/2/20 15:40:58</date>
    public static void TencentFeedback()
    {
        if (Global.platform != Platform.Tencent)
        {
            Debug.LogError("当前平台不是腾讯平台，当前平台是：" + Global.platform);
            return;
        }
        LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("https://kf.qq.com/touch/scene_product.html?scene_id=kf4108");
    }

    /// <summary>
    /// 打开支付失败url
    /// </summary>
    public static void OpenTencentPayFaileURL()
    {
        if (Global.platform != Platform.Tencent)
        {
            Debug.LogError("当前平台不是腾讯平台，当前平台是：" + Global.platform);
            return;
        }

        // The page depends on the runtime. A runtime other than Android or iPhone player passes
        // both checks and opens nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("https://kf.qq.com/touch/scene_faq.html?scene_id=kf4110");
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("https://kf.qq.com/touch/scene_faq.html?scene_id=kf4112");
        }
    }

    /// <summary>
    /// 打开登录失败url
    /// </summary>
    public static void OpenTencentLoginFaileURL()
    {
        if (Global.platform != Platform.Tencent)
        {
            Debug.LogError("当前平台不是腾讯平台，当前平台是：" + Global.platform);
            return;
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("https://kf.qq.com/touch/scene_faq.html?scene_id=kf4114");
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("https://kf.qq.com/touch/scene_faq.html?scene_id=kf4116");
        }
    }

    /// <summary>
    /// 进入微信游戏圈
    /// </summary>
    public static void OpenWeiXGameCircleURL()
    {
        if (Global.platform != Platform.Tencent)
        {
            Debug.LogError("当前平台不是腾讯平台，当前平台是：" + Global.platform);
            return;
        }

        // The app id text is placed into the {0} slot of the address by string.Format.
        string tempURL = string.Format("https://game.weixin.qq.com/cgi-bin/h5/static/circle/index.html?jsapi=1&appid={0}&auth_type=2&ssid=12", "YOUR_WX_APP_ID");
        LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl(tempURL);
    }

    /// <summary>
    /// 打开手Q兴趣部落
    /// </summary>
    public static void OpenQQInterestTribeURL()
    {
        if (Global.platform != Platform.Tencent)
        {
            Debug.LogError("当前平台不是腾讯平台，当前平台是：" + Global.platform);
            return;
        }
        // Both runtime branches open the same address, so the checks only keep other runtimes from
        // opening anything.
        if (Application.platform == RuntimePlatform.Android)
        {
            LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("https://buluo.qq.com/cgi-bin/bar/qqgame/handle_ticket?redirect_url=https%3A%2F%2Fbuluo.qq.com%2Fmobile%2Fbarindex.html%3F%26_wv%3D1027%26from%3Dgameblog_syhm%26bid%3D380978&sourcetype=1");
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("https://buluo.qq.com/cgi-bin/bar/qqgame/handle_ticket?redirect_url=https%3A%2F%2Fbuluo.qq.com%2Fmobile%2Fbarindex.html%3F%26_wv%3D1027%26from%3Dgameblog_syhm%26bid%3D380978&sourcetype=1");
        }
    }
}

/// <summary>
/// 反馈控制器
/// </summary>
public class OperationFailureFeedbackController
{
    private OperationFailureFeedbackType _curruntType;

    public OperationFailureFeedbackController(OperationFailureFeedbackType type)
    {
        // When the flag is false, the constructor returns before storing the type, and no dialog
        // is shown.
        if (Global.OpenCustomerServiceEntrance==false)
        {
            return;
        }
        _curruntType = type;
        // For a type other than Login or Pay, GetContent returns an empty string, and the dialog
        // body is empty.
        string tempStr = GetContent(type);
        // OpenWin is an enumerator run through CoroutineProxy, so the dialog may appear after the
        // constructor returns. BtnHandle is the dialog's bool callback, and the three extra texts
        // are the help label, close label and title.
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIConfirmOption, null, new ConfirmOptionParam(tempStr, BtnHandle, Language.GetText("ui.OperationFailureFeedback.help"), Language.GetText("ui.OperationFailureFeedback.close"), Language.GetText("ui.OperationFailureFeedback.title"))));
    }

    /// <summary>
    /// 得到内容
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    /// <date>2017/2/21 10:42:17</date>
    private string GetContent(OperationFailureFeedbackType type)
    {
        switch (type)
        {
            case OperationFailureFeedbackType.Login:
                return Language.GetText("ui.OperationFailureFeedback.loginfaile");
            case OperationFailureFeedbackType.Pay:
                return Language.GetText("ui.OperationFailureFeedback.payfaile");
            default:
                break;
        }
        return string.Empty;   
    }

    /// <summary>
    /// 按钮相应
    /// </summary>
    /// <param name="isHelp"></param>
    /// <date>2017/2/21 10:42:14</date>
    private void BtnHandle(bool isHelp)
    {
        // Only a true argument leads to a page. A false argument is ignored.
        if (isHelp)
        {
            // Uses the type stored by the constructor, because the callback takes only the bool.
            BtnHandleSwitch(_curruntType);
        }
    }


    /// <summary>
    /// 支付失败
    /// </summary>
    /// <date>2017/2/21 16:48:50</date>
    private static void PayFaile()
    {
        FeedBackController.OpenTencentPayFaileURL();
    }

    /// <summary>
    /// 登录失败
    /// </summary>
    /// <date>2017/2/21 16:48:47</date>
    private static void LoginFaile()
    {
        FeedBackController.OpenTencentLoginFaileURL();
    }

    /// <summary>
    /// 处理类型
    /// </summary>
    /// <param name="type"></param>
    /// <date>2017/2/21 16:46:24</date>
    public static void BtnHandleSwitch(OperationFailureFeedbackType type)
    {
        // Public and static, so a page can be opened by failure type without creating the dialog.
        // Types other than Login and Pay do nothing.
        switch (type)
        {
            case OperationFailureFeedbackType.Login:
                LoginFaile();
                break;
            case OperationFailureFeedbackType.Pay:
                PayFaile();
                break;
            default:
                break;
        }
    }
}
