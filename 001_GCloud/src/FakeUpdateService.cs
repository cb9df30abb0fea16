using System;
using UnityEngine;

/// <summary>
/// Update service for builds without the update SDK (editor, desktop): every check reports the
/// running version as the newest, and there is never anything to download.
/// </summary>
public class FakeUpdateService : MonoBehaviour, UpdateServiceInterface
{
    private VersionInfoOfUpdate _versionInfo;

    public bool IsOnCheckingUpdate { get { return false; } }
    public bool IsOnDownloading { get { return false; } }
    public float DownloadProgress { get { return 0f; } }
    public VersionInfoOfUpdate VersionData { get { return _versionInfo; } }

    public void StartCheckUpdate(Action<VersionInfoOfUpdate> onCheckFinish)
    {
        _versionInfo = new VersionInfoOfUpdate();
        _versionInfo.version = Global.fullVersion;
        if (onCheckFinish != null)
            onCheckFinish(_versionInfo);
    }

    public void StartDownloadNewVersion(Action<bool> onDownloadFinish)
    {
        if (onDownloadFinish != null)
            onDownloadFinish(false);
    }
}
