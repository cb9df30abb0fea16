/*
 * Shows a single reusable dialog that names an item with some text and an optional confirm action.
 * Callers go through the context singleton, which stores the item name, text and callback before
 * starting the panel's Show coroutine. The panel prefab is loaded on the first Show, kept in a
 * static Instance and reused afterwards. ShowInternal reads the stored values, so they must be set
 * before it runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PropertyDialogContext {
    private static PropertyDialogContext mInstance;

    public string propertyName;
    public string content;
    public UnityAction onConfirm;

    public static PropertyDialogContext Instance {
        get {
            return mInstance ?? (mInstance = new PropertyDialogContext());
        }
    }

    public void Show(string propertyName, string content, UnityAction onConfirm = null) {
        this.propertyName = propertyName;
        this.content = content;
        this.onConfirm = onConfirm;
        CoroutineProxy.Start(PropertyDialogPanel.Show() );
    }

    public void Hide() {
        if (PropertyDialogPanel.Instance != null) {
            PropertyDialogPanel.Instance.Hide();
        }
    }
}

public class PropertyDialogPanel : MonoBehaviour {
    /// <summary>
    /// Static so that OnDestroy can unload the request that loaded this panel.
    /// </summary>
    private static GameAssetRequest request;

    public Popup popup;
    public Text conent;
    public PropSpineController propertySpine;

    private PropertyDialogContext context {
        get {
            return PropertyDialogContext.Instance;
        }
    }

    private static PropertyDialogPanel _instance;
    public static PropertyDialogPanel Instance {
        get {
            return _instance;
        }
        private set {
            _instance = value;
        }
    }

    void OnDestroy() {
        request.Unload();
    }

    /// <summary>
    /// Only the first call loads the prefab, and it holds Global.locked while loading. Later calls
    /// go straight to ShowInternal on the existing panel.
    /// </summary>
    public static IEnumerator Show() {
        if (Instance == null) {
            Global.locked = true;
            request = GameAssets.LoadAsync<GameObject>("Common/Shop/PropertyDialogPanel");
            yield return request;
            GameObject obj = Instantiate(request.asset as GameObject) as GameObject;
            Instance = obj.GetComponent<PropertyDialogPanel>();
            Global.locked = false;
        }
        Instance.ShowInternal();
    }
    
    void ShowInternal() {
        // If the popup is already visible it returns at once, so the text and item shown are not
        // updated.
        if (popup.visible) return;
        BackInfo info = new BackInfo(this.name);
        // The window system receives Hide as this window's close action.
        info.close = Hide;
        EventCenter.Invoke("WindowChange", info);
        CoroutineProxy.Start( popup.Show() );

        conent.text = context.content;
        propertySpine.Play(context.propertyName);
    }
    
    public void Hide() {
        BackInfo info = new BackInfo(Instance.name);
        EventCenter.Invoke("CloseWindow", info);
        CoroutineProxy.Start( popup.Hide() );
    }
    
    /// <summary>
    /// When a callback is given it replaces Hide, so closing the panel is then up to the callback,
    /// for example through PropertyDialogContext.Hide.
    /// </summary>
    public void OnConfirm() {
        if(context.onConfirm != null) {
            context.onConfirm();
        } else {
            Hide();
        }
    }
}
