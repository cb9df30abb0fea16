/*
 * Fades a CanvasGroup in and out with DOTween. The object is activated before a fade-in and
 * deactivated only after a fade-out completes.
 */
using UnityEngine;
using DG.Tweening;

public class WheelMask : MonoBehaviour
{
    public CanvasGroup canvasGroup;

    public static float duration = 0.5f;

    void Awake()
    {
        canvasGroup.alpha = 0;
    }

    public void Show(bool animation = true)
    {
        gameObject.SetActive(true);
        // Kills any running fade first, so an earlier Hide's completion cannot deactivate the
        // object after this Show.
        canvasGroup.DOKill();

        if(animation)
        {
            canvasGroup.DOFade(1, duration);
        }
        else
        {
            canvasGroup.alpha = 1;
        }
    }

    public void Hide(bool animation = true)
    {
        canvasGroup.DOKill();

        if (animation)
        {
            canvasGroup.DOFade(0, duration).OnComplete(OnHideComplete);
        }
        else
        {
            canvasGroup.alpha = 0;
            OnHideComplete();
        }
    }

    void OnHideComplete()
    {
        gameObject.SetActive(false);
    }
}
