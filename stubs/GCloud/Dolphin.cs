// Stand-in for the GCloud SDK's update service (GCloud.Dolphin): there is no update server, so a check finds the running version the newest and the update finishes, reported through the game's callbacks from the frame that drives the service.
namespace GCloud.Dolphin
{
    public enum UpdateInitType
    {
        UpdateInitType_OnlyProgram
    }

    public enum StringInitType
    {
        Chinese
    }

    public enum MessageBoxType
    {
    }

    public class UpdateInitInfo
    {
        public UpdateInitType updateInitType;
        public string gameUpdateUrl;
        public uint updateChannelId;
        public string userId;
        public string worldId;
        public bool grayUpdate;
    }

    public class NewVersionInfo
    {
        public bool isCurrentNewest;
        public bool isForce;
        public string versionStr;
        public string userDefineStr;
    }

    public interface DolphinCallBackInterface
    {
        void OnNoticeNewVersionInfo(NewVersionInfo info);
        void OnNoticeUpdateSuccess();
    }

    public interface DolphinDateInterface
    {
        string GetCurrentProgramVersion();
    }

    public interface DolphinMgrInterface
    {
        void InitUpdateMgr(UpdateInitInfo initInfo, bool isMenu, StringInitType stringType);
        void StartUpdateService();
        void DriveUpdateService();
        void Continue();
        void StopUpdateService();
    }

    public class DolphinFactory
    {
        public DolphinMgrInterface CreateDolphinMgr(DolphinCallBackInterface callBack, DolphinDateInterface data)
        {
            return new UpdateMgr(callBack, data);
        }
    }

    internal sealed class UpdateMgr : DolphinMgrInterface
    {
        private readonly DolphinCallBackInterface callBack;
        private readonly DolphinDateInterface data;
        private bool checkPending;

        public UpdateMgr(DolphinCallBackInterface callBack, DolphinDateInterface data)
        {
            this.callBack = callBack;
            this.data = data;
        }

        public void InitUpdateMgr(UpdateInitInfo initInfo, bool isMenu, StringInitType stringType)
        {
        }

        public void StartUpdateService()
        {
            checkPending = true;
        }

        public void DriveUpdateService()
        {
            if (!checkPending)
            {
                return;
            }
            checkPending = false;

            NewVersionInfo info = new NewVersionInfo();
            info.isCurrentNewest = true;
            info.versionStr = data.GetCurrentProgramVersion();
            // The game reads this as JSON text.
            info.userDefineStr = "{}";
            callBack.OnNoticeNewVersionInfo(info);
            callBack.OnNoticeUpdateSuccess();
        }

        // Nothing is ever downloaded, so there is nothing to resume.
        public void Continue()
        {
        }

        public void StopUpdateService()
        {
            checkPending = false;
        }
    }
}
