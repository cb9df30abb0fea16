using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstSceneMakesTheManagersAndPointsTheGameAtTheTestersHost()
    {
        EngineLoop.Reset();
        PlayerPrefs.SetString("Debug.Cgi", "127.0.0.1:5999");
        GameObject canvas = new GameObject("StartScene", typeof(RectTransform));
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        StartScene start = canvas.AddComponent<StartScene>();
        start.canvasScaler = canvas.AddComponent<CanvasScaler>();
        start.splash = new GameObject("Splash", typeof(RectTransform)).AddComponent<Image>();
        canvas.SetActive(true);

        EngineLoop.RunFrames(5);
        Assert.NotNull(Object.FindObjectOfType<GameManager>());
        Assert.NotNull(Object.FindObjectOfType<LoginMgr>());
        // The tester's host from the local cache wins over the build's own (a QA build)
        Assert.Equal("http://127.0.0.1:5999/islandwg/m/", Global.CgiBaseUrl);
        PlayerPrefs.DeleteKey("Debug.Cgi");
    }
}
