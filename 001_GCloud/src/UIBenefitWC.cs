using UnityEngine;
using System.Collections;

/// <summary>
/// WeChat privilege gift screen.
/// </summary>
public class UIBenefitWC : MonoBehaviour
{
    [SerializeField]
    Popup popUp;
    static GameAssetRequest _request;
    static UIBenefitWC _benefit;

    public static void Show()
    {
        CoroutineProxy.Start(ShowPanel());
    }

    static IEnumerator ShowPanel()
    {
        if (_benefit == null)
        {
            Global.locked = true;
            _request = GameAssets.LoadAsync<GameObject>("Benefit/UI_BenefitWC");
            yield return _request;
            _benefit = Instantiate(_request.asset as GameObject).GetComponent<UIBenefitWC>();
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
