/*
 * Base MonoBehaviour for union windows. Awake caches an optional Popup; InitData brings the window
 * to the front and shows it; Hiding posts a CloseWindow event and hides it; OnDestroy unregisters
 * it from UnionUIManager. With a Popup, showing and hiding run its coroutines. Without one, the
 * main UI is switched off on show, and on hide the object is deactivated and the main UI switched
 * back on.
 */
using UnityEngine;
using UnityEngine.Events;
using XLua;


[Hotfix]
public class UnionUIBase : MonoBehaviour
{
    private Popup _popup;
    private string _uiPath;

    public virtual void Awake()
    {
        _popup = gameObject.GetComponent<Popup>();
    }

    public void SetBackInfo(UnityAction onClose = null)
    {
        // The BackInfo is named after this GameObject and carries the optional close callback.
        BackInfo info = new BackInfo(name);
        info.close = onClose;
        EventCenter.Invoke("WindowChange", info);
    }

    public virtual void InitData(params object[] args)
    {
        // Moving to last sibling draws this window above others under the same parent.
        transform.SetAsLastSibling();
        Display();
        if (Debug.enabled)
            Debug.LogFormat("Union UI is Show :{0}", _uiPath);
    }

    public void SetUiPath(string path)
    {
        _uiPath = path;
    }

    public string GetUiPath()
    {
        return _uiPath;
    }

    public void Display()
    {
        if (_popup != null)
        {
            StartCoroutine(_popup.Show());
        }
        else
        {
            UIMainContext.Instance.SetActive(false, UIMainActiveChannel.Union);
        }
    }

    public virtual void Hiding()
    {
        BackInfo info = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", info);

        if (_popup != null)
        {
            // Unlike Show, Hide runs on CoroutineProxy rather than on this component.
            CoroutineProxy.Start(_popup.Hide());
        }
        else
        {
            gameObject.SetActive(false);
            UIMainContext.Instance.SetActive(true, UIMainActiveChannel.Union);
        }

        if (Debug.enabled)
            Debug.LogFormat("Union UI is hide :{0}", _uiPath);
    }

    public virtual void OnDestroy()
    {
        UnionUIManager.GetInstance().Remove(this);
    }
}
