/*
 * Animates a hanging star: a line grows downward with the star at its end, then the star's alpha
 * pulses until it is hidden. Init must run before Show or Hide, because it sets the target height
 * and the setter. Show and Hide each kill any running tween and pulse and restore full alpha. They
 * then tween a 0–1 progress through SetHeight, which maps it along a curve to a height.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

public class NightSceneHangingStarItem : MonoBehaviour
{
    [SerializeField]
    private RectTransform line;
    [SerializeField]
    private RectTransform star;
    [SerializeField]
    private Image starImage;

    private float percent;
    private float hight;
    private float endHight;
    /// <summary>
    /// The line's width stays 1; only its y is rewritten for each height.
    /// </summary>
    private Vector2 lineSizeDeltaDefault = Vector2.right * 1f;
    private Vector3 starAnchoredPosition3DDefault = Vector3.up * 33f;
    private Tween tween;
    private DOSetter<float> setter;

    private static Vector3 v0 = new Vector3(0f, 2.49f, 0f);
    private static Vector3 v1 = new Vector3(0f, 2f, 0f);
    private static Vector3 v2 = new Vector3(0f, 1.63f, 0f);
    private static Vector3 v3 = new Vector3(0f, 1.16f, 0f);
    private static Vector3 v4 = new Vector3(0f, 0.4f, 0f);
    private static Vector3 v5 = new Vector3(0f, 0f, 0f);
    private static System.Random _random = new System.Random();

    public void Init(float mHight)
    {
        endHight = mHight;
        setter = SetHeight;
    }

    public void Show(float deley = 0f)
    {
        StopCurAnimation();
        gameObject.SetActive(true);
        tween = DOTween.To(setter, 0f, 1f, 0.3f)
            .SetDelay(deley)
            .SetEase(Ease.OutCubic)
            .OnComplete(OnShowComplete);
    }

    public void Hide(float deley = 0f)
    {
        StopCurAnimation();
        tween = DOTween.To(setter, 1f, 0f, 0.4f)
            .SetDelay(deley)
            .SetEase(Ease.InCubic)
            .OnComplete(OnHideComplete);
    }

    private void SetHeight(float value)
    {
        if (percent != value)
        {
            percent = value;
            float y = Bezier.GetPoint(v0, v1, v2, v3, v4, v5, percent).y;
            // Height is the curve's drop from v0.y, scaled so that a drop of v0.y − v4.y (2.09
            // units) equals endHight; a drop of 1.045 gives half of endHight.
            hight = (v0.y - y) / (v0.y - v4.y) * endHight;
            SetLineAndStarHight(hight);
        }
    }

    private void Idle()
    {
        // The pulse fades to half alpha over 1.00–2.99 s after a random 0–0.99 s delay and yoyos
        // forever; only StopCurAnimation ends it.
        starImage.DOFade(0.5f, _random.Next(100, 300) / 100f)
            .SetEase(Ease.InQuad)
            .SetDelay(_random.Next(0, 100) / 100f)
            .SetLoops(-1, LoopType.Yoyo);
    }

    private void StopCurAnimation()
    {
        starImage.DOKill(false);
        tween.Kill(false);
        Color color = starImage.color;
        color.a = 1f;
        starImage.color = color;
    }

    private void SetLineAndStarHight(float mHight)
    {
        lineSizeDeltaDefault.y = mHight;
        line.sizeDelta = lineSizeDeltaDefault;
        // The star starts at y 33 and drops by the same amount the line grows, so a height of 50
        // puts it at −17.
        starAnchoredPosition3DDefault.y = -mHight + 33f;
        star.anchoredPosition3D = starAnchoredPosition3DDefault;
    }

    private void OnShowComplete()
    {
        Idle();
    }

    private void OnHideComplete()
    {
        gameObject.SetActive(false);
    }
}
