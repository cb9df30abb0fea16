/*
 * Popup for rating feedback whose prefab is loaded and instantiated on the first Show and then
 * reused through a static instance. Showing posts "WindowChange" with a back action. Both buttons
 * and that back action lead to the same hide path, which posts "CloseWindow" before playing the
 * hide animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIRatingFeedback : MonoBehaviour
{
    private static UIRatingFeedback mInstance;

    private static GameAssetRequest requestMain;

    public Button CloseBtn;
    public Button SureBtn;

    private Popup popup;

    private void Awake()
    {
        popup = GetComponent<Popup>();
        CloseBtn.onClick.AddListener(OnCloseBtn);
        SureBtn.onClick.AddListener(OnSureBtn);
    }

    public static void Show()
    {
        CoroutineProxy.Start(ShowCoroutine());
    }

    public static IEnumerator ShowCoroutine()
    {
        if (!mInstance)
        {
            // Locked only while the first asynchronous load and instantiation run. Later shows
            // skip this branch.
            Global.locked = true;
            yield return Initialize();
            Global.locked = false;
        }

        mInstance.ShowInternal();
    }

    public static IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            requestMain = GameAssets.LoadAsync<GameObject>("Rating/UI_RatingFeedback");
            yield return requestMain;
            var goj = Instantiate(requestMain.asset as GameObject);
            goj.name = "UI_RatingFeedback";
            // The prefab's root must carry this component, otherwise mInstance stays null and
            // ShowInternal fails.
            mInstance = goj.GetComponent<UIRatingFeedback>();
        }
    }

    private void ShowInternal()
    {
        CoroutineProxy.Start(popup.Show());
        var bk = new BackInfo(name);
        // Routing the back action here makes a back press close the popup the same way the buttons
        // do.
        bk.close = OnBtnBackHide;
        EventCenter.Invoke("WindowChange", bk);
    }

    private void OnCloseBtn()
    {
        OnBtnBackHide();
    }

    private void OnSureBtn()
    {
        OnBtnBackHide();
    }

    public void OnBtnBackHide()
    {
        // Checks the static instance rather than this object.
        if (mInstance != null)
            CoroutineProxy.Start(HideInternal());
    }

    public IEnumerator HideInternal()
    {
        // Hides and posts "CloseWindow" only while the popup reports visible, so a call on a
        // hidden popup does nothing.
        if (popup != null && popup.visible)
        {
            var bk = new BackInfo(name);
            EventCenter.Invoke("CloseWindow", bk);
            yield return popup.Hide();
        }
    }
}
