/// <summary>
/// 腾讯支付结果
/// </summary>
public class TencentPayResult
{
    /// <summary>
    /// 成功
    /// </summary>
    public const int Success = 0;
    /// <summary>
    /// 取消
    /// </summary>
    public const int Cancel = -1;
    /// <summary>
    /// 失败
    /// </summary>
    public const int Error = -2;
    /// <summary>
    /// token验证失败
    /// </summary>
    public const int TokenInvalid = -3;
}
