/*
 * Checks the game's update check. One test runs the whole check through the update service that
 * the controller adds to the game manager and expects nothing to install. The other feeds the
 * service version notices directly, comparing builds one below and one above the running build.
 */
using UnityEngine;
using Xunit;

public class UpdateTests
{
    [Fact]
    public void OnAPhoneTheCheckRunsThroughTheUpdateServiceAndFindsNothingToInstall()
    {
        Launch.New();
        new GameObject("GameManager").AddComponent<GameManager>();
        GameUpdateController.Instance.StartUpdateService();
        VersionInfoOfUpdate found = null;
        CoroutineProxy.Start(GameUpdateController.Instance.SendCheckUpdateRequest(info => found = info));

        Assert.True(EngineLoop.RunUntil(() => found != null, 600));
        Assert.NotNull(GameManager.Instance.GetComponent<DolphinUpdateService>());
        Assert.True(GameUpdateController.Instance.IsCheckUpdateSuccess);
        Assert.False(found.isNeedUpdate);
    }

    [Fact]
    public void AnOlderBuildOfTheRunningVersionIsNoUpdateButANewerBuildIs()
    {
        EngineLoop.Reset();
        DolphinUpdateService service = new GameObject("GameManager").AddComponent<DolphinUpdateService>();
        int build = GameSettings.Instance.versionCode;      // the fourth part of Global.fullVersion
        foreach (int offered in new[] { build - 1, build + 1 })
        {
            VersionInfoOfUpdate found = null;
            service.StartCheckUpdate(info => found = info);
            // The offered version is the running version with the offered build appended as its
            // last part, so only that build number differs.
            service.OnNoticeNewVersionInfo(new GCloud.Dolphin.NewVersionInfo { versionStr = Global.version + "." + offered, userDefineStr = "{}" });
            // The answer is read without waiting, so the notice delivers the callback during this
            // same call.
            Assert.Equal(offered > build, found.isNeedUpdate);
        }
    }
}
