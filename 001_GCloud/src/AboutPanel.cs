/*
 * Loads the about popup from game assets on first request, keeps one shared instance and shows its
 * version text. Show is a coroutine that loads once, then reuses mInstance on later calls. Showing
 * and hiding report to the window event channel and to SettingsPanel as a child view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AboutPanel : MonoBehaviour 
{
	static AboutPanel mInstance;
    static GameAssetRequest request;
    
	public Popup popup;
	public Button closeButton;
	public Text version;
	
	private void Awake()
    {
        popup.independent = true;
    }

	private void Start()
    {
		// The localized template's {VERSION} placeholder is replaced with Global.fullVersion.
		version.text = Language.GetText("About.version").Replace("{VERSION}", Global.fullVersion);
		closeButton.onClick.AddListener(HideInternal);
	}

	private void OnDestroy() 
	{
        // Releases the asset loaded in Show; request is static and shared with the single
        // instance.
        request.Unload();
	}

	public static IEnumerator Show()
    {
		if (mInstance == null)
        {
            // Global.locked stays true across the asynchronous load and instantiation, and is
            // cleared before showing.
            Global.locked = true;
            request = GameAssets.LoadAsync<GameObject>("Settings/AboutPanel");
            yield return request;
            GameObject asset = request.asset as GameObject;
            GameObject go = Instantiate(asset);
			mInstance = go.GetComponent<AboutPanel>();
            Global.locked = false;
        }
        yield return mInstance.ShowInternal();
	}

    IEnumerator ShowInternal()
    {
        BackInfo backInfo = new BackInfo(name);
        backInfo.close = HideInternal;
        EventCenter.Invoke("WindowChange", backInfo);

        SettingsPanel.OnChildShow(true);

        yield return popup.Show();
    }

    void HideInternal()
    {
        SettingsPanel.OnChildHide(true);
        CoroutineProxy.Start(popup.Hide());
        BackInfo backInfo = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", backInfo);
    }
}
