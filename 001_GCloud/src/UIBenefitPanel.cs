using UnityEngine;
using System.Collections;

/// <summary>
/// A platform privilege gift screen: one popup per screen type T, loaded from its prefab on first
/// show and kept until destroyed.
/// </summary>
public class UIBenefitPanel<T> : MonoBehaviour where T : UIBenefitPanel<T>
{
    [SerializeField]
    Popup popUp;
    static GameAssetRequest _request;
    static T _benefit;

    protected static IEnumerator ShowPanel(string prefabPath)
    {
        if (_benefit == null)
        {
            Global.locked = true;
            _request = GameAssets.LoadAsync<GameObject>(prefabPath);
            yield return _request;
            _benefit = Instantiate(_request.asset as GameObject).GetComponent<T>();
            Global.locked = false;
        }
        BackInfo bf = new BackInfo(_benefit.name);
        bf.close = _benefit.Hide;
        EventCenter.Invoke("WindowChange", bf);
        yield return _benefit.popUp.Show();
    }

    public void Hide()
    {
        EventCenter.Invoke("CloseWindow", new BackInfo(name));
        CoroutineProxy.Start(popUp.Hide());
    }

    void OnDestroy()
    {
        if (_request != null)
            _request.Unload();
    }
}
