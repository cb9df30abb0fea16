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
}
