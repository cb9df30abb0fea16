/*
 * Coroutines that run the later stages of login loading: loading assets and switching to the main
 * scene, building the main UI windows, then starting the game modules and the player's island.
 * Each takes the shared GameLoadingProgress and, when it finishes, marks one sub-progress slot (0,
 * 1 or 4) as complete with 1.0. The caller runs them one after another. Between steps they yield a
 * 0.2 second pause, which spreads the work across frames.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

using DG.Tweening;

public class AssetsLoaderOnLogin
{
    /// <summary>
    /// One WaitForSeconds instance is reused for every pause, so no new object is allocated for
    /// each yield.
    /// </summary>
    private WaitForSeconds _waitInterval = new WaitForSeconds(0.2f);

    //加载本地AssetBundle
    public IEnumerator LoadAssetsAndGoToMainScene(GameLoadingProgress loader)
    {
        AudioPlayer.Instance.Preload();         //预加载选船菜单的音效
        yield return Global.assets.LoadAssets();

        CubeApmAgent.MarkLoadlevel("Main", 0);
        // The scene load is awaited before the background object is created and its
        // MainSceneLoader is run.
        yield return SceneManager.LoadSceneAsync((int)SceneType.Main);
        CubeApmAgent.MarkLoadlevelCompleted();
        var bgGo = new GameObject("Background");
        bgGo.transform.SetParent(Global.mainScene);
        var sceneInitializer = bgGo.AddComponent<MainSceneLoader>();
        yield return sceneInitializer.Initialize();

        loader.SetSubProgress(0, 1.0f);
    }

    public IEnumerator LoadAndInitializeMainUI(GameLoadingProgress loader)
    {
        yield return _waitInterval;

        UIMain.Initialize();

        yield return _waitInterval;
        UIMenu.Initialize();

        yield return _waitInterval;

        loader.SetSubProgress(1, 1.0f);
    }

    //加载游戏中需要一开始就用到的脚本和数据
    public IEnumerator LoadAndInitGameModules(GameLoadingProgress loader)
    {
        yield return UIGuide.Initialize();
        yield return GuideMgr.Instance.InitMapView();
        yield return _waitInterval;
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIsland, null, null);
        yield return Wheel.Initialize();      //解析superWheel.txt成superWheel.data，然后创建SuperWheel.cs加载和处理superWheel.data
        yield return _waitInterval;

        // The island object gets its data before CreatIsland is awaited on it.
        Global.selfIsland.data = Global.islandData;
        yield return Global.selfIsland.CreatIsland();     //创建mainIsland,载入数据

        yield return _waitInterval;
        yield return UIIslandUpgrade.Initialize();
        yield return _waitInterval;
        yield return BigMapScene.Init();
        yield return _waitInterval;
        yield return SharkAssistant.Init();
        yield return _waitInterval;
        yield return ActivityCenter.Initialize();
        yield return _waitInterval;

        loader.SetSubProgress(4, 1.0f);
    }
}
