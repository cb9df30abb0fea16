using UnityEngine;
using System.Collections;

/// <summary>
/// QQ privilege gift screen where the player picks the gift of the QQ member level.
/// </summary>
public class UIBenefitQQSelector : MonoBehaviour
{
    [SerializeField]
    Popup popUp;
    static GameAssetRequest _request;
    static UIBenefitQQSelector _benefit;

    public static void Show()
    {
        CoroutineProxy.Start(ShowPanel());
    }

    static IEnumerator ShowPanel()
    {
        if (_benefit == null)
        {
            Global.locked = true;
            _request = GameAssets.LoadAsync<GameObject>("Benefit/UI_BenefitQQSelector");
            yield return _request;
            _benefit = Instantiate(_request.asset as GameObject).GetComponent<UIBenefitQQSelector>();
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
