/*
 * Shows a quit dialog with quit, logout and continue buttons, loaded from an asset on first use
 * and kept as one static instance. Show chooses a path by source: from Settings, or from the
 * Android back button when Global.busy is false, it hides the settings panel and opens
 * UIQuitPreEvent when Global.isShowQuitPreEvent is set. Every other case runs ShowPanel as a
 * coroutine, which waits for Init if no instance exists, waits one frame, then tweens the popup
 * in. Showing and hiding each raise a window event carrying a BackInfo whose close callback hides
 * the panel again.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIQuit : MonoBehaviour
{
    #region Inspector Settings

    [SerializeField]
    private Popup popup;

    [SerializeField]
    private Button logoutBtn;

    [SerializeField]
    private Button quitBtn;

    [SerializeField]
    private Button continueBtn;

    #endregion

    #region Fields & Objects

    private static UIQuit s_uiQuit;

    private static GameAssetRequest s_request;

    private Tween _tween;

    #endregion

    #region MonoBehaviour Functions

    private void Awake()
    {
        quitBtn.onClick.AddListener(OnQuitClick);
        logoutBtn.onClick.AddListener(OnLogoutClick);
        // Continue only hides the panel and takes no other action.
        continueBtn.onClick.AddListener(OnClickBlock);

        // Passing false means the panel keeps its local layout values under the shared canvas
        // instead of its world position.
        this.transform.SetParent(CanvasSingleton.GetCanvas(), false);
    }

    #endregion

    #region Member Functions

    void OnQuitClick()
    {
        Utils.QuitGame();
    }

    void OnLogoutClick()
    {
        // Logout raises the event and then closes this panel; the game keeps running.
        EventCenter.Invoke("Logout");
        OnClickBlock();
    }

    void OnClickBlock()
    {
        TweenPanel(false);
    }

    #endregion

    #region Static Functions

    public static void Show(QuitSource qSource = QuitSource.Normal)
    {
        switch (qSource)
        {
            case QuitSource.Setting:
                {
                    // On this path ShowPanel never runs, so this dialog stays hidden and the
                    // pre-event panel replaces it.
                    if (Global.isShowQuitPreEvent)
                    {
                        SettingsPanel.Hide();
                        UIQuitPreEvent.Show(qSource);
                    }
                    else
                    {
                        CoroutineProxy.Start(ShowPanel());
                    }
                }
                break;

            case QuitSource.AndroidBackBtn:
                {
                    // While Global.busy is true, the back button falls through to the plain quit
                    // dialog even when the pre-event flag is set.
                    if (Global.isShowQuitPreEvent && !Global.busy)
                    {
                        SettingsPanel.Hide();

                        UIQuitPreEvent.Show(qSource);
                    }
                    else
                    {
                        CoroutineProxy.Start(ShowPanel());
                    }
                }
                break;

            default:
                {
                    CoroutineProxy.Start(ShowPanel());
                }
                break;


        }

       
    }

    static IEnumerator ShowPanel()
    {
        // The prefab is loaded and instantiated only once, and later calls reuse the cached
        // instance.
        if (s_uiQuit == null)
        {
            yield return Init();
        }

        // Waits one frame before tweening, whether the instance was just created or already
        // cached.
        yield return 0;

        s_uiQuit.TweenPanel(true);
    }

    static IEnumerator Init()
    {
        s_request = GameAssets.LoadAsync<GameObject>("Quit/UI_Quit");
        // Yielding the request suspends the coroutine until the load finishes, after which the
        // asset is used.
        yield return s_request;

        var go = GameObject.Instantiate(s_request.asset as GameObject);
        s_uiQuit = go.GetComponent<UIQuit>();
    }

    void TweenPanel(bool isShow)
    {
        // The BackInfo is keyed by this object's name, and its close callback lets event listeners
        // dismiss the panel through OnClickBlock.
        var data = new BackInfo(name);
        data.close = OnClickBlock;
        EventCenter.Invoke(isShow ? "WindowChange" : "CloseWindow", data);
        CoroutineProxy.StartWithoutStop(isShow ? popup.Show() : popup.Hide());
    }

    void OnDestroy()
    {
        s_request.Unload();
    }

    #endregion
}
