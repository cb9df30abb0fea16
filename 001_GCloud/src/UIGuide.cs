/*
 * Wraps one overlay prefab holding the tutorial mask, finger, swipe hint, dialog, wheel mask and
 * two demonstration objects, and forwards show and hide calls to each of them. Initialize must
 * finish before Instance is set, and it builds the overlay only once. The "Syn" calls start their
 * effect and return at once, while ShowDialog, ShowShield and ShowSteal are coroutines that
 * callers wait on.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The tutorial overlay: a mask cut around a target, a pointing finger, a swipe hint, the guide
/// dialog, a mask over the wheel and the shield and steal demonstrations. Targets are the keys
/// registered with GuideMgr.SetTarget.
/// </summary>
public class UIGuide : MonoBehaviour
{
    public static UIGuide Instance { get; private set; }

    /// <summary>
    /// Id of the running guide, empty when none runs.
    /// </summary>
    public static string CurrentGuide = string.Empty;

    private static GameAssetRequest s_request;

    [SerializeField] private GuideMaskNew _mask;
    [SerializeField] private GuideFinger _finger;
    [SerializeField] private GuideSwipe _swipe;
    [SerializeField] private GuideDialogNew _dialog;
    [SerializeField] private GameObject _wheelMask;
    [SerializeField] private GameObject _shield;
    [SerializeField] private GameObject _steal;

    /// <summary>
    /// A second call after Instance is set yields nothing; the overlay survives scene loads and
    /// starts with every piece hidden.
    /// </summary>
    public static IEnumerator Initialize()
    {
        if (Instance == null)
        {
            s_request = GameAssets.LoadAsync<GameObject>("Guide/UIGuide");
            yield return s_request;
            var go = Instantiate(s_request.asset as GameObject);
            DontDestroyOnLoad(go);
            Instance = go.GetComponent<UIGuide>();
            Instance.Hide();
        }
    }

    /// <summary>
    /// Resets every piece at once, masks without their animation, so a guide can start from a blank
    /// overlay.
    /// </summary>
    public void Hide()
    {
        HideMask(false);
        HideTopMask();
        HideFinger();
        HideSwipe();
        HideDialog();
        HideWheelMask(false);
        _shield.SetActive(false);
        _steal.SetActive(false);
    }

    public void ShowMask(bool animation)
    {
        _mask.Show(animation);
    }

    public void ShowMaskBykey(bool animation, string key)
    {
        _mask.ShowByKey(key, animation);
    }

    public void HideMask(bool animation)
    {
        _mask.Hide(animation);
    }

    public void ShowTopMask(string key)
    {
        _mask.SetTopMaskTarget(key);
        _mask.SetTopMaskActive(true);
    }

    public void HideTopMask()
    {
        _mask.SetTopMaskActive(false);
    }

    public void ShowFinger(string key, float delay = 0f)
    {
        _finger.ShowFinger(key, delay);
    }

    public void ShowFingerSyn(string key, float delay = 0f)
    {
        _finger.ShowFingerSyn(key, delay);
    }

    public void HideFinger()
    {
        _finger.Hide();
    }

    public bool FingerHidden()
    {
        return _finger.hidden;
    }

    public void ShowSwipe(bool isLeft, float delay = 0f)
    {
        _swipe.Show(isLeft, delay);
    }

    public void HideSwipe()
    {
        _swipe.Hide();
    }

    public bool SwipeHidden()
    {
        return _swipe.hidden;
    }

    /// <summary>
    /// Waits until the line is done.
    /// </summary>
    public IEnumerator ShowDialog(DialogConfigItem item)
    {
        yield return _dialog.Show(item);
    }

    /// <summary>
    /// Starts the dialog on this object and returns without waiting; the dialog coroutine stops if
    /// this object is deactivated.
    /// </summary>
    public void ShowDialogSyn(DialogConfigItem item)
    {
        StartCoroutine(_dialog.Show(item));
    }

    public void HideDialog()
    {
        _dialog.Hide();
    }

    /// <summary>
    /// The animation flag is ignored here; the wheel mask switches on or off at once.
    /// </summary>
    public void ShowWheelMask(bool animation)
    {
        _wheelMask.SetActive(true);
    }

    public void HideWheelMask(bool animation)
    {
        _wheelMask.SetActive(false);
    }

    /// <summary>
    /// Plays the shield demonstration for the given seconds.
    /// </summary>
    public IEnumerator ShowShield(float duration)
    {
        // Returns the iterator unstarted, so the shield appears only when the caller yields on it
        // or starts it.
        return ShowFor(_shield, duration);
    }

    public IEnumerator ShowSteal(float duration)
    {
        return ShowFor(_steal, duration);
    }

    /// <summary>
    /// The object stays up for duration seconds, then hides; a zero duration still waits one frame.
    /// </summary>
    private IEnumerator ShowFor(GameObject go, float duration)
    {
        go.SetActive(true);
        yield return new WaitForSeconds(duration);
        go.SetActive(false);
    }
}
