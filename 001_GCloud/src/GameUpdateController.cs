using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Owns the game's program update service: starts it at launch, runs the version check (again on
/// demand when it failed), and before login offers UIUpgrade and waits for the download.
/// </summary>
public class GameUpdateController : CSharpSingleton<GameUpdateController>
{
    private UpdateServiceInterface _service;
    private VersionInfoOfUpdate _versionInfo;
    private bool _isChecking;

    /// <summary>
    /// True once a check has returned version data; a timed-out check leaves it false.
    /// </summary>
    public bool IsCheckUpdateSuccess { get; private set; }

    /// <summary>
    /// Puts the service on the GameManager object (the SDK one on devices) and starts the first check.
    /// </summary>
    public void StartUpdateService()
    {
        if (_service == null)
        {
            GameObject root = GameManager.Instance.gameObject;
            if (Application.isEditor || !Application.isMobilePlatform)
                _service = root.AddComponent<FakeUpdateService>();
            else
                _service = root.AddComponent<DolphinUpdateService>();
        }
        CoroutineProxy.Start(SendCheckUpdateRequest(null));
    }

    /// <summary>
    /// Starts a check unless one is running, waits for it and hands its result (null on failure) on.
    /// </summary>
    public IEnumerator SendCheckUpdateRequest(Action<VersionInfoOfUpdate> onFinish)
    {
        if (!_isChecking)
        {
            _isChecking = true;
            _service.StartCheckUpdate(OnCheckFinish);
        }
        while (_isChecking)
            yield return null;

        if (onFinish != null)
            onFinish(_versionInfo);
    }

    private void OnCheckFinish(VersionInfoOfUpdate info)
    {
        _versionInfo = info;
        IsCheckUpdateSuccess = info != null;
        _isChecking = false;
    }

    /// <summary>
    /// When a newer version exists, shows UIUpgrade; if the player takes it (a forced update leaves
    /// no other choice) the download runs with its progress on the login screen.
    /// </summary>
    public IEnumerator CheckUpdateOnStartUp()
    {
        if (_isChecking || !IsCheckUpdateSuccess)
            yield return SendCheckUpdateRequest(null);

        if (_versionInfo == null || !_versionInfo.isNeedUpdate)
            yield break;

        bool closed = false;
        bool upgrade = false;
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUpgrade, msg =>
        {
            closed = true;
            upgrade = msg is bool && (bool)msg;
        }, _versionInfo);
        while (!closed)
            yield return null;

        if (!upgrade)
            yield break;

        _service.StartDownloadNewVersion(null);
        while (_service.IsOnDownloading)
        {
            LoginMgr.Instance.SetupDownloadProcess(_service.DownloadProgress, null);
            yield return null;
        }
    }
}
