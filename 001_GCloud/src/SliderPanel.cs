/*
 * Awake stores the laid-out position as the shown one, parks the page one width to the right and
 * deactivates it. Show and Hide are coroutines that tween between the two positions.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A page that slides in from the right over its panel and out again, like a change of scene.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class SliderPanel : MonoBehaviour
{
    public float duration = 0.3f;

    private RectTransform _rect;
    private Vector2 _shownPosition;
    private Tween _tween;

    public bool visible { get; private set; }

    private void Awake()
    {
        _rect = GetComponent<RectTransform>();
        _shownPosition = _rect.anchoredPosition;
        _rect.anchoredPosition = HiddenPosition;
        gameObject.SetActive(false);
    }

    private Vector2 HiddenPosition
    {
        // The hidden position is one panel width to the right: shown (0,0) with width 720 gives
        // (720,0).
        get { return _shownPosition + Vector2.right * _rect.rect.width; }
    }

    public IEnumerator Show()
    {
        visible = true;
        gameObject.SetActive(true);
        yield return Slide(_shownPosition);
    }

    public IEnumerator Hide()
    {
        visible = false;
        yield return Slide(HiddenPosition);
        // If Show ran during the slide out, the page stays active.
        if (!visible)
            gameObject.SetActive(false);
    }

    private IEnumerator Slide(Vector2 target)
    {
        if (_tween != null)
            _tween.Kill(false);
        _tween = _rect.DOAnchorPos(target, duration).SetEase(Ease.OutQuad);
        yield return new WaitForSeconds(duration);
    }
}
