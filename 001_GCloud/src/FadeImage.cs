/*
 * Fades a UI Image's alpha with a DOTween tween. The object is activated before a fade-in and
 * deactivated when a fade-out completes. Only one tween runs at a time, because every entry point
 * kills the previous one first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades its Image between transparent and maxAlpha over duration seconds; hidden when transparent.
/// </summary>
[RequireComponent(typeof(Image))]
public class FadeImage : MonoBehaviour
{
    public float maxAlpha = 1f;
    public float duration = 0.3f;

    private Image _image;
    private Tween _tween;

    private Image image
    {
        get
        {
            if (_image == null)
                _image = GetComponent<Image>();
            return _image;
        }
    }

    private float alpha
    {
        get { return image.color.a; }
        set
        {
            Color color = image.color;
            color.a = value;
            image.color = color;
        }
    }

    /// <summary>
    /// Shows or hides at once, stopping a running fade.
    /// </summary>
    public bool visible
    {
        // Needs both an active object and nonzero alpha, so an active object faded to 0 reads as
        // hidden.
        get { return gameObject.activeSelf && alpha > 0f; }
        set
        {
            KillTween();
            alpha = value ? maxAlpha : 0f;
            gameObject.SetActive(value);
        }
    }

    public void FadeIn()
    {
        KillTween();
        gameObject.SetActive(true);
        // Tweens from the current alpha, so a fade-in that interrupts a fade-out resumes from
        // there but still takes the full duration.
        _tween = DOTween.To(() => alpha, x => alpha = x, maxAlpha, duration);
    }

    public void FadeOut()
    {
        KillTween();
        _tween = DOTween.To(() => alpha, x => alpha = x, 0f, duration).OnComplete(() => gameObject.SetActive(false));
    }

    private void KillTween()
    {
        // Kill(false) stops without jumping to the end value, so alpha stays put and a pending
        // fade-out's deactivation does not run.
        if (_tween != null)
            _tween.Kill(false);
        _tween = null;
    }
}
