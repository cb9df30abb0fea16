/*
 * Show runs on CoroutineProxy. It loads and instantiates the prefab once, registers the window
 * with a back handler and opens the popup. Go hides the prompt, moves the camera to the island and
 * then opens the island upgrade panel. OnDestroy clears the cached instance and unloads the
 * prefab, so a later Show loads it again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prompt that sends the player to the island to build when enough money is saved; GuideToIsland
/// counts how often the wheel has found a build possible, kept per player across launches.
/// </summary>
public class UIToIsland : MonoBehaviour
{
    public static int GuideToIsland
    {
        get { return UserPrefs.GetInt(PrefsKeys.GuideToIsland); }
        set { UserPrefs.SetInt(PrefsKeys.GuideToIsland, value); }
    }

    private static UIToIsland mInstance;
    private static GameAssetRequest request;

    public Popup popup;
    public Button goBtn;
    public Button closeBtn;

    public static void Show()
    {
        CoroutineProxy.Start(ShowInternal());
    }

    static IEnumerator ShowInternal()
    {
        // Later calls reuse the cached instance, and only the popup is shown again.
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Island/UIToIsland");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIToIsland>();
        }
        BackInfo info = new BackInfo(mInstance.name);
        // The window system closes this prompt through Hide on back.
        info.close = mInstance.Hide;
        EventCenter.Invoke("WindowChange", info);
        yield return mInstance.popup.Show();
    }

    void Awake()
    {
        goBtn.onClick.AddListener(OnGo);
        closeBtn.onClick.AddListener(Hide);
    }

    void OnDestroy()
    {
        mInstance = null;
        // The request is nulled after unloading so that it is unloaded only once.
        if (request != null)
        {
            request.Unload();
            request = null;
        }
    }

    void Hide()
    {
        StartCoroutine(popup.Hide());
        EventCenter.Invoke("CloseWindow", new BackInfo(name));
    }

    void OnGo()
    {
        Hide();
        // The camera move and the upgrade panel run on CoroutineProxy, not on this component,
        // which Hide has just started hiding.
        CoroutineProxy.Start(GoToIsland());
    }

    static IEnumerator GoToIsland()
    {
        yield return Global.camera.Play(CameraStatus.Island);
        UIIslandUpgrade.Show();
    }
}
