/*
 * Shows and hides the pet entrance by toggling its object and fading a canvas group. Show can
 * schedule FadeOut after four seconds, and each entry point first kills tweens on the canvas group
 * so fades never overlap.
 */
using DG.Tweening;
using UnityEngine;

public class UIMapPetEntranceController : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup _canvasGroupPetEntrace;

    [SerializeField]
    private GameObject _objPetEntrance;

    public void Hide()
    {
        DOTween.Kill(_canvasGroupPetEntrace);
        _canvasGroupPetEntrace.alpha = 0.0f;
        MapUtil.SetGameObjectActiveStateSafe(false, _objPetEntrance.gameObject);
    }

    public void FadeOut()
    {
        DOTween.Kill(_canvasGroupPetEntrace);
        // The object is deactivated only after the 1.5 second fade ends, so IsShow stays true
        // while it fades.
        _canvasGroupPetEntrace.DOFade(0.0f, 1.5f).SetEase(Ease.InSine).OnComplete(
            () =>
            {
                MapUtil.SetGameObjectActiveStateSafe(false, _objPetEntrance.gameObject);
            }
            );
    }

    public void Show(bool autoFade = true)
    {
        MapUtil.SetGameObjectActiveStateSafe(true, _objPetEntrance.gameObject);
        DOTween.Kill(_canvasGroupPetEntrace);
        _canvasGroupPetEntrace.alpha = 1.0f;
        if (autoFade)
        {
            Invoke("FadeOut", 4.0f);
        }
    }

    public bool IsShow()
    {
        return _objPetEntrance.activeSelf;
    }
}
