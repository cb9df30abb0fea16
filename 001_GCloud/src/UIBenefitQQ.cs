/*
 * Loads the QQ benefit popup prefab the first time it is needed. Each Show registers the window
 * through "WindowChange" with Hide as its close action, then shows the popup. Hide sends
 * "CloseWindow" and hides it.
 */
using UnityEngine;
using System.Collections;

public class UIBenefitQQ : MonoBehaviour
{
    [SerializeField]
    Popup popUp;
    static GameAssetRequest _request;
    static UIBenefitQQ _benefit;

    public static void Show()
    {
        CoroutineProxy.Start(ShowPanel("Benefit/UI_BenefitQQ"));
    }

    protected static IEnumerator ShowPanel(string prefabPath)
    {
        yield return Instantiate(prefabPath);
        BackInfo bf = new BackInfo(_benefit.name);
        bf.close = _benefit.Hide;
        EventCenter.Invoke("WindowChange", bf);
        yield return _benefit.popUp.Show();
    }

    static IEnumerator Instantiate(string prefabPath)
    {
        if (_benefit == null)
        {
            // Global.locked is held only while the first load runs.
            global::Global.locked = true;
            _request = GameAssets.LoadAsync<GameObject>(prefabPath);
            yield return _request;
            _benefit = Instantiate(_request.asset as GameObject).GetComponent<UIBenefitQQ>();
            global::Global.locked = false;
        }
    }

    public void Hide()
    {
        BackInfo bf = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", bf);
        CoroutineProxy.Start(popUp.Hide());
    }

    void OnDestroy()
    {
        if (_request != null)
            _request.Unload();
    }
}
