/*
 * Runs a program-only update check and download through the GCloud Dolphin manager and reports the
 * outcome to a caller. StartCheckUpdate creates the manager and enters Checking. Update then pumps
 * DriveUpdateService every frame, and gives up with a null result after MaxTimeOfCheckUpdate
 * seconds. The manager answers through the callback methods: a version notice builds _versionInfo
 * and either ends the check or resumes a pending download, progress notices fill DownloadProgress,
 * and install or success notices advance _curUpdateStatus. Most paths read _curUpdateStatus to
 * decide whether to finish, resume or ignore a notice.
 */
using UnityEngine;
using System;


/// <summary>
/// 增量更新服务
/// </summary>
public class DolphinUpdateService : MonoBehaviour, GCloud.Dolphin.DolphinCallBackInterface, GCloud.Dolphin.DolphinDateInterface, UpdateServiceInterface
{
	#region Manager
	/// <summary>
	/// Set in Awake, so the most recently awakened instance is the one exposed.
	/// </summary>
	public static DolphinUpdateService Instance { get; private set; }
	#endregion

	#region DolphinDateInterface

	/// <summary>
	/// All three update paths use the same persistent data folder.
	/// </summary>
	public string GetUpdateTempPath() { return Application.persistentDataPath; }
	public string GetUpdateSourceSavePath() { return Application.persistentDataPath; }
	public string GetUpdateApolloPath() { return Application.persistentDataPath; }
	public string GetUserDateString() { return string.Empty; }

	public string GetCurrentSourceVersion() { return string.Empty; }
	public string GetCurrentProgramVersion() 
	{
		return Global.fullVersion; }

	#endregion

	#region DolphinCallBackInterface
	/// <summary>
	/// Resets the timeout counter so a notice that arrives late in Checking is not also cut off by
	/// Update.
	/// </summary>
	public void OnNoticeNewVersionInfo(GCloud.Dolphin.NewVersionInfo info)
	{
		_checkUpdateDuration = 0f;

		_versionInfo = new VersionInfoOfUpdate();
		_versionInfo.isNeedUpdate = !info.isCurrentNewest;
		_versionInfo.isForce = info.isForce;
		_versionInfo.newVersionDesc = ExtractVersionDesc(info.userDefineStr);
		_versionInfo.version = info.versionStr;

		// if local version is bigger than new one, no not update
		if (Utils.GetVersionCode(Global.fullVersion) > Utils.GetVersionCode(info.versionStr))
		{
			// A local version code above the server's clears both flags, so a downgrade is neither
			// offered nor forced; equal codes keep the server's isNeedUpdate.
			_versionInfo.isNeedUpdate = false;
			_versionInfo.isForce = false;
		}

		// continue update when server returns
		if (IsOnDownloading)
		{
			// While Downloading, this notice means the manager is resuming, so the update
			// continues and the check callback is not invoked again.
			ContinueUpdate();
			return;
		}

		OnCheckFinish(_versionInfo);
	}

	/// <summary>
	/// Treats userDefineStr as JSON and reads m_description_str, falling back to an empty string.
	/// </summary>
	private string ExtractVersionDesc(string msg) { return JsonUtils.GetString(LitJson.JsonMapper.ToObject(msg), "m_description_str", string.Empty); }

	public void OnUpdateProgressInfo(string msg, uint nowSize, uint totalSize, bool isDownloading)
	{
		if (isDownloading)
		{
			// A zero total would divide to NaN, so progress becomes 0 instead; 256 of 1024 gives
			// 0.25. Notices without isDownloading leave the last value.
			if (totalSize > 0)
            {
                DownloadProgress = (float)nowSize/(float)totalSize;
            }
            else
            {
                DownloadProgress = 0f;
            }
        }
    }

    public void OnUpdateMessageBoxInfo(string msg, GCloud.Dolphin.MessageBoxType msgBoxType, bool isError, uint errorCode)
    {
        if (IsOnDownloading)
        {
			// Messages are shown only during a download, and OK resumes it; in any other status
			// the message is dropped.
			TipsPanel.Param p = new TipsPanel.Param(msg);
			p.onOkClick = ContinueUpdate;
			TipsPanel.Show(p);
        }
    }

    public void OnNoticeInstallApk(string apkPath)
    {
        Debug.Log("OnNoticeInstallApk: apkPath=" + apkPath);

        InstallApk(apkPath);

        // Status becomes Installing whatever InstallApk returned.
        _curUpdateStatus = UpdateStatus.Installing;
    }

	/// <summary>
	/// Calls the Java installAPK method with the current Unity activity and reports success only
	/// when it returns 0.
	/// </summary>
	public bool InstallApk(string path)
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if (unityPlayer == null)
			return false;

		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		if (currentActivity == null)
			return false;

		AndroidJavaObject javaObject = new AndroidJavaObject("com.tencent.gcloud.dolphin.CuIIPSMobile");
		if (javaObject == null)
			return false;

		int ret = javaObject.Call<int>("installAPK", path, currentActivity);

		bool success = 0 == ret;
		return success;
	}

    public void OnNoticeUpdateSuccess()
    {
        // Finish makes ContinueUpdate stop calling Continue.
        _curUpdateStatus = UpdateStatus.Finish;
    }
    public void OnNoticeChangeSourceVersion(string newVersionStr)
    {
    }
    public void OnNoticeFirstExtractSuccess() 
    {
    }
	#endregion

	#region External
	// true when start and before first notice
	public bool IsOnCheckingUpdate { get { return UpdateStatus.Checking == _curUpdateStatus; } }
	public bool IsOnDownloading { get { return UpdateStatus.Downloading == _curUpdateStatus; } }
	public float DownloadProgress { get; private set; }

	public VersionInfoOfUpdate VersionData 
	{ 
		get 
		{
			return _versionInfo; 
		} 
	}
	#endregion

	/// <summary>
	/// Seconds allowed in Checking before Update ends the check with null.
	/// </summary>
	private const float MaxTimeOfCheckUpdate = 5f;

	public enum UpdateStatus
	{
		None = 0,

		Checking,
		CheckFinish,

		Downloading,

		Installing,

		Finish,

		Max
	}

	#region MonoBehaviour
	private void Awake()
	{
		GCloud.ADebug.Level = GCloud.ADebug.LogPriority.Error;

		Instance = this;

		InitGameCloud();

		ResetStatus();
	}
	#endregion

	#region GameCloud
	void InitGameCloud()
	{
		GCloud.InitializeInfo initInfo = new GCloud.InitializeInfo(0, "YOUR_APP_KEY");
		GCloud.IGCloud.Instance.Initialize(initInfo);
	}

	string GetGameUpdateUrl() { return GameSettings.Instance.IsReleaseEnv ? "download.1.YOUR_APP_ID.cs.gcloud.qq.com" : "pre-download.2.YOUR_APP_ID.cs.gcloud.qq.com";  }
	/// <summary>
	/// Flags are tested in order dev, QA, release; when none is set the ID is 0.
	/// </summary>
	uint GetChannelID() { return GameSettings.Instance.IsWgDevEnv ? 575u : (GameSettings.Instance.IsQAEnv ? 576u : (GameSettings.Instance.IsReleaseEnv ? 577u : 0u)); }

	public void StartCheckUpdate(Action<VersionInfoOfUpdate> onCheckFinish)
	{
		var dolphinFactory = new GCloud.Dolphin.DolphinFactory();
		// This object serves as both the callback and the data interface for the manager.
		_dolphinMgr = dolphinFactory.CreateDolphinMgr(this, this);

		var initInfo = new GCloud.Dolphin.UpdateInitInfo();
		initInfo.updateInitType = GCloud.Dolphin.UpdateInitType.UpdateInitType_OnlyProgram;
		initInfo.gameUpdateUrl = GetGameUpdateUrl();
		initInfo.updateChannelId = GetChannelID();
		initInfo.userId = string.Empty;
		initInfo.worldId = string.Empty;
		initInfo.grayUpdate = false;

		// Stored before the service starts, so a version notice can already reach it.
		_onCheckUpdateFinish = onCheckFinish;

		// init and start
		_dolphinMgr.InitUpdateMgr(initInfo, /*isMenu*/false, GCloud.Dolphin.StringInitType.Chinese);
		_dolphinMgr.StartUpdateService();

		_curUpdateStatus = UpdateStatus.Checking;
		_checkUpdateDuration = 0f;
	}

	public void StartDownloadNewVersion(Action<bool> onDownloadFinish)
	{
        // client will download data automatically. just wait to finish
        _curUpdateStatus = UpdateStatus.Downloading;

        ContinueUpdate();
	}

	void ContinueUpdate()
	{
		if (_dolphinMgr != null && UpdateStatus.Finish != _curUpdateStatus)
		{
			_dolphinMgr.Continue();
			Debug.Log("Continue Update, status=" + _curUpdateStatus);
		}
	}

	void OnCheckFinish(VersionInfoOfUpdate data)
	{
        _curUpdateStatus = UpdateStatus.CheckFinish;
		if (_onCheckUpdateFinish != null)
			_onCheckUpdateFinish(data);
		// Cleared after the call, so each StartCheckUpdate fires its callback at most once.
		_onCheckUpdateFinish = null;
	}
	#endregion

	#region MonoBehaviour
	void Update()
	{
		if (_curUpdateStatus == UpdateStatus.Checking)
		{
			_checkUpdateDuration += Time.deltaTime;
			if (_checkUpdateDuration >= MaxTimeOfCheckUpdate)
            {
                Debug.Log("Dolphin check update timeout!");
				// Callers receive null on timeout and must handle it. The status then moves on to
				// Finish, so later ContinueUpdate calls do nothing.
				OnCheckFinish(null);

                _curUpdateStatus = UpdateStatus.Finish;
                return;
            }
		}

		// Once a manager exists, it is driven every frame, whatever the status.
		if (_dolphinMgr != null)
			_dolphinMgr.DriveUpdateService();
	}

    void ResetStatus()
    {
        _curUpdateStatus = UpdateStatus.None;
        _checkUpdateDuration = 0f;
        DownloadProgress = 0f;

		// Stops any running service before dropping the manager reference.
		if (_dolphinMgr != null)
			_dolphinMgr.StopUpdateService();
		_dolphinMgr = null;
    }
    #endregion

    private GCloud.Dolphin.DolphinMgrInterface _dolphinMgr;

	private Action<VersionInfoOfUpdate> _onCheckUpdateFinish;
	private float _checkUpdateDuration;
    private UpdateStatus _curUpdateStatus;
	private VersionInfoOfUpdate _versionInfo;
}
