using GCloud.GCloudCore;

namespace GCloud
{
    /// <summary>
    /// 支付服务接口
    /// </summary>
    public interface IPayService : IServiceBase
    {
        /// <summary>
        /// 充值事件
        /// </summary>
        event OnApolloPaySvrEvenHandle PayEvent;

        /// <summary>
        /// 初始化完成后的回调
        /// </summary>
        event OnApolloPayInitHandle InitializeEvent;

        /// <summary>
        /// 初始化服务
        /// </summary>
        /// <param name="initInfo"></param>
        /// <returns></returns>
        bool Initialize(ApolloBufferBase initInfo);

        /// <summary>
        /// 充值
        /// </summary>
        /// <param name="payInfo"></param>
        /// <returns></returns>
        bool Pay(ActionBufferBase payInfo);

        /// <summary>
        /// 通用行为接口
        /// </summary>
        /// <param name="info"></param>
        /// <param name="callback"></param>
        void Action(ActionBufferBase info, ActionDelegate callback);

        /// <summary>
        /// 清除支付相关回调
        /// </summary>
        void ClearPayEvent();

        /// <summary>
        /// 销毁所有支付资源
        /// </summary>
        /// <returns></returns>
        bool Dipose();

        /// <summary>
        /// Exposes the extended payment service through IExtendPayServiceBase.
        /// </summary>
        IExtendPayServiceBase GetExtendService();
    }
}
