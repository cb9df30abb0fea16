// Stand-in for the GCloud SDK's core (GCloud, GCloud.GCloudCore): the types the game's service declarations name, start-up and the log level.
namespace GCloud
{
    public class InitializeInfo
    {
        public InitializeInfo(ulong gameId, string gameKey)
        {
        }
    }

    public class IGCloud
    {
        private static readonly IGCloud instance = new IGCloud();

        public static IGCloud Instance
        {
            get { return instance; }
        }

        // There is no cloud to reach here.
        public void Initialize(InitializeInfo initInfo)
        {
        }
    }

    public static class ADebug
    {
        public enum LogPriority
        {
            Error
        }

        public static LogPriority Level { get; set; }
    }

    public class Result
    {
    }

    public class ConnectedInfo
    {
    }

    public abstract class ActionBufferBase
    {
    }
}

namespace GCloud.GCloudCore
{
    public interface IServiceBase
    {
    }

    public interface IExtendPayServiceBase
    {
    }

    public abstract class ApolloBufferBase
    {
    }

    public class AccountInfo
    {
    }

    public enum NetworkState
    {
    }

    public delegate void NetworkStateChanged(NetworkState state);

    public delegate void RefreshAccessTokenHandler(Result result);

    public delegate void OnApolloPaySvrEvenHandle(ApolloBufferBase payResponse);
}
