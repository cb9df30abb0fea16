/*
 * Shows a standalone speaker tip popup, loaded once from a prefab and cached in the static _tip.
 * ShowTip waits for loading and starts the popup show. It registers HidePanel as the close
 * callback, resets the toggle and increments speakerTipCount on MyChatMgr. Both the confirm button
 * and the window system close the popup through HidePanel. HidePanel plays the hide trigger,
 * starts the popup hide and raises "CloseWindow".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///小喇叭独立提示弹窗
/// </summary>
public class UISpeakerTip : MonoBehaviour
{
    [SerializeField]
    private Popup popUp;
    [SerializeField]
    private Text btn;
    [SerializeField]
    private Toggle toggle;
    [SerializeField]
    private Animator animtor;

    private static UISpeakerTip _tip;
    private static GameAssetRequest _request;
    private ShopListItem item;

    private static IEnumerator Initialize()
    {
        if (null == _tip)
        {
            _request = GameAssets.LoadAsync<GameObject>("MyFriends/UI_SpeakerTip");
            yield return _request;

            _tip = Object.Instantiate(_request.asset as GameObject).GetComponent<UISpeakerTip>();
        }
    }

    private void Awake()
    {
        // This assigns the cache as soon as the instance wakes, before Initialize reads the
        // component.
        _tip = this;
        popUp.independent = true;
    }

    /// <summary>
    /// 显示小喇叭独立提示弹窗
    /// </summary>
    /// <returns></returns>
    public static IEnumerator ShowTip()
    {
        yield return Initialize();

        // The show coroutine is started but not awaited, so the setup below runs right away.
        CoroutineProxy.Start(_tip.popUp.Show());

        var close = new BackInfo(_tip.name);
        close.close = _tip.HidePanel;
        EventCenter.Invoke("WindowChange", close);

        _tip.btn.text = Language.GetText("UI.Speaker.Confirm");
        _tip.toggle.gameObject.SetActive(true);
        _tip.toggle.isOn = false;

        // Each display adds one to the count; the confirm button sets it straight to 3.
        MyChatMgr.instance.speakerTipCount++;
    }

    public void OnBtnClick()
    {
        //点确定按钮，记录喇叭提示次数为3
        MyChatMgr.instance.speakerTipCount = 3;

        HidePanel();
    }

    public void HidePanel()
    {
        PlayHideAnimation();

        StartCoroutine(popUp.Hide());

        var close = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", close);
    }

    //动画播完后回卸载asset包
    private void OnDestroy()
    {
        // Unloads the shared static request when this instance is destroyed.
        if (_request != null) _request.Unload();
    }

    private void PlayHideAnimation()
    {
        animtor.SetTrigger("xiaoshi");
    }
}
