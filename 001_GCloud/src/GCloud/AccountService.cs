using GCloud.GCloudCore;

namespace GCloud
{
    /// <summary>
    /// Signature of LoginEvent: the outcome plus the account info it produced.
    /// </summary>
    public delegate void AccountLoginHandle(Result result, AccountInfo accountInfo);

    /// <summary>
    /// LogoutEvent and ResetEvent both carry only a Result.
    /// </summary>
    public delegate void AccountLogoutHandle(Result result);

    /// <summary>
    /// Carries an ApolloBufferBase, the same type that Initialize takes.
    /// </summary>
    public delegate void AccountInitializeHandle(Result result, ApolloBufferBase initInfo);

    /// <summary>
    /// Result only, like AccountLogoutHandle.
    /// </summary>
    public delegate void AccountResetHandle(Result result);

    /// <summary>
    /// 账户服务接口, 目前提供微信，QQ账户登录服务。
    /// </summary>
    public interface IAccountService : IServiceBase
    {
        /// <summary>
        /// 登陆事件
        /// </summary>
        event AccountLoginHandle LoginEvent;

        /// <summary>
        /// 登出事件
        /// </summary>
        event AccountLogoutHandle LogoutEvent;

        /// <summary>
        /// 初始化事件
        /// </summary>
        event AccountInitializeHandle InitializeEvent;

        /// <summary>
        /// Reset event, the counterpart of Reset() at the end of this interface.
        /// </summary>
        event AccountResetHandle ResetEvent;

        /// <summary>
        /// 刷新token回调
        /// </summary>
        event RefreshAccessTokenHandler RefreshAtkEvent;

        /// <summary>
        /// 初始化账号服务
        /// </summary>
        /// <param name="initInfo"></param>
        /// <returns></returns>
        bool Initialize(ApolloBufferBase initInfo);

        /// <summary>
        /// 登录账号服务
        /// </summary>
        /// <param name="channel">平台类型</param>
        void Login(ChannelType channel);

        /// <summary>
        /// 登出账号
        /// </summary>
        void Logout();

        /// <summary>
        /// 获取账号记录信息
        /// </summary>
        /// <param name="accountInfo"></param>
        /// <returns></returns>
        Result GetRecord(ref AccountInfo accountInfo);

        /// <summary>
        /// 获取账号appid
        /// </summary>
        /// <param name="platform"></param>
        /// <returns></returns>
        string GetAppId(ChannelType platform);

        /// <summary>
        /// 刷新token,不刷新只能把上次的token返回给第三方
        /// </summary>
        void RefreshAccessToken();

        /// <summary>
        /// 检查是否安装对应平台的app
        /// </summary>
        /// <param name="platform"></param>
        /// <returns></returns>
        bool IsPlatformInstalled(ChannelType platform);

        /// <summary>
        /// 检查是否支持对应平台的拉起功能
        /// 腾讯在qq更新后有些老版本手机进行扫码会失败，用此接口判断下
        /// </summary>
        /// <returns></returns>
        bool IsPlatformSupportApi(ChannelType platform);

        /// <summary>
        /// 初始化状态密钥状态
        /// </summary>
        void Reset();
    }
}
