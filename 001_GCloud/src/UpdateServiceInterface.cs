/*
 * Update checker: results arrive through the callbacks, while the two flags and DownloadProgress
 * can be polled during a check or download.
 */
using System;

public interface UpdateServiceInterface
{
    bool IsOnCheckingUpdate { get; }
    bool IsOnDownloading { get; }
    float DownloadProgress { get; }
    VersionInfoOfUpdate VersionData { get; }
    void StartCheckUpdate( Action<VersionInfoOfUpdate> onCheckFinish );
    void StartDownloadNewVersion(Action<bool> onDownloadFinish);
}
