/*
 * Animates a RectTransform's scale according to shakeType. listItemAppearScale pops the item in
 * with a DOTween tween from half size to full size. gapScaleWithRedPoint and UIMainAppear repeat a
 * squash-and-stretch along a Bezier curve in Update. The Animator is disabled while the code
 * drives the scale, so the two never write to it at once, and it is re-enabled afterwards.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(RectTransform))]
public class ButtonShaker : MonoBehaviour
{
    [SerializeField] private ShakeType shakeType;

    public enum ShakeType
    {
        None,
        gapScaleWithRedPoint,
        listItemAppearScale,
        UIMainAppear
    }

    RectTransform rect
    {
        get
        {
            if (_rect == null)
            {
                _rect = GetComponent<RectTransform>();
            }
            return _rect;
        }
    }

    /// <summary>
    /// Countdown in seconds that drives the shake: Update subtracts frame time each frame and
    /// resets it to 5 after each cycle.
    /// </summary>
    float gap = 2f;
    Vector3 scaleMin;
    Vector3 scaleMax;

    RectTransform _rect;
    Animator ani;

    void Awake()
    {
        ani = GetComponent<Animator>();
    }

    void OnEnable()
    {
        StartCoroutine(Enable());
    }


    IEnumerator Enable()
    {
        switch (shakeType)
        {
            case ShakeType.gapScaleWithRedPoint:
                scaleMin = new Vector3(0.7f,1.2f,1);
                scaleMax = new Vector3(1.2f,0.8f,1);
                break;
            case ShakeType.listItemAppearScale:
                OnAppearScale();
                break;
            case ShakeType.UIMainAppear:
                // Waits one frame before setting the UIMainAppear extremes.
                yield return null;
                scaleMin = new Vector3(0.95f,1.1f,1);
                scaleMax = new Vector3(1.03f,0.9f,1);
                break;
        }
    }
    /// <summary>
    /// Starts at 0.5 and tweens to 1 over 0.5 s with OutBack overshoot; DOKill first drops any
    /// running tween, so re-enabling restarts the pop-in cleanly.
    /// </summary>
    void OnAppearScale(bool isDelay = false)
    {
        rect.localScale = Vector3.one * 0.5f;
        if (ani == null)
        {
            ani = rect.GetComponent<Animator>();
        }
        if (ani != null)
        {
            ani.enabled = false;
        }
        rect.DOKill();
        rect.DOScale(1, 0.5f).SetEase(Ease.OutBack).OnComplete(()=>
        {
            if (ani != null)
            {
                ani.enabled = true;
            }
        });
    }

    void Update()
    {
        // Only the two shake types use the timer; the others return here every frame.
        if (shakeType != ShakeType.gapScaleWithRedPoint && shakeType != ShakeType.UIMainAppear)
            return;
        gap -= Time.deltaTime;

        if (!canScaleWithRedPoint()) return;
        if (ani != null)
        {
            ani.enabled = false;
        }
        // The curve runs from Vector3.one through scaleMin and scaleMax back to one, with t = -2 *
        // gap; for example gap = -0.25 gives t = 0.5.
        rect.localScale = Bezier.GetPoint(Vector3.one, scaleMin, scaleMax, Vector3.one, -1 * gap * 2);
        // gap reaching -0.5 means t = 1, the end of the curve, where the scale is back to one.
        if (gap <= -0.5f)
        {
            if (ani != null)
            {
                ani.enabled = true;
            }
            gap = 5f;
            // Clearing ani means later cycles no longer touch the Animator.
            ani = null;
        }
    }

    public void OnBecameVisible()
    {
        Debug.LogError("OnBecameVisible:" + Utils.GetTransformPath(this.transform));
    }

    private bool canScaleWithRedPoint()
    {
        return true;

    }
    void OnDisable()
    {
        // Stops Enable if the object is disabled during its one-frame wait.
        StopAllCoroutines();
    }

    public void SetShakeType(ShakeType mShakeType)
    {
        shakeType = mShakeType;
    }
}
