/*
 * Shows an alternative quit panel with a fish Spine animation and a build button, used in place of
 * UIQuit. Show stores the source in a static field that the logout-or-quit button reads later.
 * From Settings that button logs out and closes the panel, and from the back button it quits the
 * game. The panel is loaded lazily and tweened like UIQuit, and then FishAni plays an intro clip
 * once before switching to a looping clip. The build button closes the panel and, if anything can
 * be built, moves the camera to the island and opens the upgrade panel.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class UIQuitPreEvent : MonoBehaviour
{
    #region Inspector Settings
    [SerializeField]
    private Popup _popup;

    [SerializeField]
    private Button _logoutOrquit;

    [SerializeField]
    private Button _buildOrminer;

    [SerializeField]
    private SkeletonGraphic _FishSkeleton;

    #endregion

    #region Fields & Objects

    private static QuitSource s_quitSource;

    private static UIQuitPreEvent s_uiQuitPreEvent;

    private static GameAssetRequest s_request;

    private Tween _tween;

    #endregion

    #region MonoBehaviour Functions

    private void Awake()
    {
        _logoutOrquit.onClick.AddListener(OnLogoutOrQuit);
        _buildOrminer.onClick.AddListener(OnBuild);
    }

    #endregion

    #region Member Functions

    void OnLogoutOrQuit()
    {
        // For any source other than these two, the button does nothing.
        if (s_quitSource == QuitSource.Setting)
        {
            EventCenter.Invoke("Logout");
            OnClickBlock();
        }
        else if (s_quitSource == QuitSource.AndroidBackBtn)
        {
            Utils.QuitGame();
        }
    }

    void OnBuild()
    {
        CoroutineProxy.Start(Build());
    }

    IEnumerator Build()
    {
        // The panel closes first, even when nothing can be built.
        TweenPanel(false);

        if (UIIslandUpgrade.CanBuildNum > 0)
        {
            yield return Global.camera.Play(CameraStatus.Island);

            // The upgrade panel opens only if the camera's status is Island once the move
            // finishes.
            if (Global.camera.status == CameraStatus.Island)
            {
                UIIslandUpgrade.Show(null);
            }
        }
    }

    void OnClickBlock()
    {
        TweenPanel(false);
    }

    #endregion

    #region Static Functions

    public static void Show(QuitSource qSource)
    {
        // Each call overwrites the stored source, so the buttons act on the most recent one.
        s_quitSource = qSource;

        CoroutineProxy.Start(ShowPanel());

    }

    static IEnumerator ShowPanel()
    {
        if (s_uiQuitPreEvent == null)
        {
            yield return Init();
        }

        yield return 0;

        s_uiQuitPreEvent.TweenPanel(true);

        // The fish animation runs as a separate coroutine alongside the popup's show tween.
        CoroutineProxy.Start(FishAni());

    }

    static IEnumerator FishAni()
    {
        // Plays the intro clip once without looping and waits for it to complete, then switches to
        // the looping clip.
        s_uiQuitPreEvent._FishSkeleton.ChangeAnimation("chuxian", false, 1f);
        yield return s_uiQuitPreEvent._FishSkeleton.WaitForCompletion();


        s_uiQuitPreEvent._FishSkeleton.ChangeAnimation("loop", true, 1f);
    }



    static IEnumerator Init()
    {
        s_request = GameAssets.LoadAsync<GameObject>("Quit/UI_QuitPreEvent");
        yield return s_request;

        var go = GameObject.Instantiate(s_request.asset as GameObject);
        // The static reference is set here and reused by every later Show.
        s_uiQuitPreEvent = go.GetComponent<UIQuitPreEvent>();

    }

    void TweenPanel(bool isShow)
    {
        var data = new BackInfo(name);
        data.close = OnClickBlock;
        EventCenter.Invoke(isShow ? "WindowChange" : "CloseWindow", data);

        CoroutineProxy.StartWithoutStop(isShow ? _popup.Show() : _popup.Hide());
    }

    void OnDestroy()
    {
        // Unloads the shared static request when this instance is destroyed.
        s_request.Unload();
    }

    #endregion
}
