/// <summary>
/// 登录类别，负责解析登录响应信息。
/// </summary>
public class LoginType
{
    /// <summary>
    /// 空登录
    /// </summary>
    public const int None = -1;
    /// <summary>
    /// 游客登录
    /// </summary>
    public const int Guest = 0;
    /// <summary>
    /// Facebook登录
    /// </summary>
    public const int Facebook = 1;
    /// <summary>
    /// Line登录
    /// </summary>
    public const int Line = 2;
    /// <summary>
    /// QQ登录
    /// </summary>
    public const int QQ = 3;
    /// <summary>
    /// 微信登录
    /// </summary>
    public const int WX = 4;
    /// <summary>
    /// 游客登录（带设备信息）
    /// </summary>
    public const int iOSGuestTencent = 10;
}
