using GCloud.GCloudCore;

namespace GCloud
{
    /// <summary>
    /// 网络服务
    /// </summary>
    public interface INetworkService : IServiceBase
    {
        /// <summary>
        /// Raised when the state changes, while GetNetworkState reads it on demand.
        /// </summary>
        event NetworkStateChanged NetworkChangedEvent;
        /// <summary>
        /// 获取网络状态
        /// </summary>
        /// <returns></returns>
        NetworkState GetNetworkState();
    }
}
