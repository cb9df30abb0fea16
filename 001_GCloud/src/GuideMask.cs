/*
 * Covers the screen with four panels laid around a rectangular hole that follows a target UI
 * element. Each LateUpdate re-measures the target only when its position, lossy scale or rect
 * changed, sizes and places the hole from it, and calls Reposition when the mask or hole differs
 * from the values stored by the previous layout. Reposition rounds the hole, fits its image, then
 * tiles the top, bottom, right and left panels around it, recursing into panels that are masks
 * themselves. Show and Hide fade a CanvasGroup, and hiding deactivates the object, which drops the
 * target.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 引导遮罩
/// </summary>
[ExecuteInEditMode]
public class GuideMask : MonoBehaviour
{
    public RectTransform top;
    public RectTransform bottom;
    public RectTransform right;
    public RectTransform left;
    public RectTransform clickArea;
    public RectTransform clickAreaChild;

    private float clickAreaChildImageHeight = 190;
    /// <summary>
    /// Copies taken at the end of Reposition, after rounding, so LateUpdate can skip layout when
    /// nothing has changed.
    /// </summary>
    private Vector2 totalSize;
    private Vector2 clickSize;
    private Vector2 clickAnchoredPosition;

    private GuideMaskTarget mTarget;
    private Vector3 targetPosition;
    private Vector3 targetLossyScale;
    private Rect targetRect;

    private static float duration = 0.5f;

    private CanvasGroup canvasGroup;

    private bool isHidden = false;

    public bool hidden
    {
        get
        {
            return isHidden;
        }
    }

    void Start()
    {
        Reposition();
    }

    /// <summary>
    /// Hide ends in deactivation, so this clears the target and, through its setter, collapses the
    /// hole to zero size.
    /// </summary>
    void OnDisable()
    {
        target = null;
    }

    void LateUpdate()
    {
        if (mTarget != null && mTarget.rectTransform != null && mTarget.canvas != null)
        {
            Vector3 newTargetPosition = mTarget.rectTransform.position;
            Vector3 newTargetLossyScale = mTarget.rectTransform.lossyScale;
            Rect newTargetRect = mTarget.rectTransform.rect;

            if (targetPosition != newTargetPosition || targetLossyScale != newTargetLossyScale || targetRect != newTargetRect)
            {
                targetPosition = newTargetPosition;
                targetLossyScale = newTargetLossyScale;
                targetRect = newTargetRect;

                Vector2 sizeDelta = new Vector2();
                // The target's rect centre, shifted by screenOffset in the target's own units,
                // converted to world space; only the overlay branch uses it.
                Vector3 screenOffset = mTarget.rectTransform.TransformPoint(targetRect.center + mTarget.screenOffset);
                if (mTarget.canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                {
                    // Multiplying by the target's lossy scale gives a world size, and dividing by
                    // the click area's gives its local units: a width of 100 at lossy scale 2
                    // under a click area at lossy scale 0.5 gives 100*2/0.5 = 400, which
                    // target.scale then multiplies.
                    sizeDelta.x = targetRect.width * targetLossyScale.x / clickArea.lossyScale.x;
                    sizeDelta.y = targetRect.height * targetLossyScale.y / clickArea.lossyScale.y;
                    clickArea.sizeDelta = Vector2.Scale(sizeDelta, mTarget.scale);
                    clickArea.position = screenOffset;
                }
                else
                {
                    // Other render modes measure the target as a screen rectangle through UIUtils,
                    // picked by whether its canvas object is on the UI layer; here screenOffset is
                    // added to the screen-space centre.
                    Rect screenRect = new Rect();
                    if (UIUtils.IsUILayer(mTarget.canvas.gameObject))
                    {
                        screenRect = UIUtils.UISpaceToScreen(mTarget.rectTransform);
                    }
                    else
                    {
                        screenRect = UIUtils.WorldSpaceToScreen(mTarget.rectTransform);
                    }

                    sizeDelta.x = screenRect.width / clickArea.lossyScale.x;
                    sizeDelta.y = screenRect.height / clickArea.lossyScale.y;
                    clickArea.sizeDelta = Vector2.Scale(sizeDelta, mTarget.scale);
                    clickArea.position = screenRect.center + mTarget.screenOffset;
                }
            }
        }

        RectTransform rectTransform = transform as RectTransform;
        // Reposition stores rounded values, so these compare equal on later frames and layout runs
        // only after a real change, including size edits in the editor, since the class runs in
        // edit mode.
        if (totalSize != rectTransform.sizeDelta ||
            clickSize != clickArea.sizeDelta ||
            clickAnchoredPosition != clickArea.anchoredPosition)
        {
            Reposition();
        }
    }

    public void Show(GuideMaskTarget target, bool animation = true)
    {
        this.target = target;
        Show(animation);
    }

    public void Show(bool animation = true)
    {
        gameObject.SetActive(true);

        isHidden = false;

        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }
        if (canvasGroup != null)
        {
            if (animation)
            {
                // Killing tweens on the canvas group stops a pending Hide fade, whose completion
                // would otherwise deactivate the mask that was just shown.
                DOTween.Kill(canvasGroup);
                canvasGroup.DOFade(0.8f, duration);
            }
            else
            {
                DOTween.Kill(canvasGroup);
                canvasGroup.alpha = 1;
            }
        }
    }

    public void Hide(bool animation = true)
    {
        // The canvas group is only looked up in Show, so a Hide before any Show deactivates at
        // once without fading.
        if (canvasGroup != null)
        {
            if (animation)
            {
                DOTween.Kill(canvasGroup);
                canvasGroup.DOFade(0, duration).OnComplete(() =>
                {
                    Deactive();
                });
            }
            else
            {
                canvasGroup.alpha = 0;
                Deactive();
            }
        }
        else
        {
            Deactive();
        }
    }

    /// <summary>
    /// Deactivation runs OnDisable, which clears the target; hidden turns true only here, so it
    /// stays false during a fade-out.
    /// </summary>
    void Deactive()
    {
        gameObject.SetActive(false);
        isHidden = true;
    }

    public bool sliced
    {
        set
        {
            Image image = clickAreaChild.GetComponent<Image>();
            image.type = value ? Image.Type.Sliced : Image.Type.Simple;
        }
    }

    public GuideMaskTarget target
    {
        get
        {
            return mTarget;
        }
        set
        {
            if (mTarget == value)
            {
                return;
            }

            targetPosition = Vector3.zero;
            targetLossyScale = Vector3.zero;
            targetRect = new Rect();
            clickArea.anchoredPosition = Vector2.zero;
            clickArea.sizeDelta = Vector2.zero;
            mTarget = value;
            if (mTarget != null && mTarget.rectTransform != null)
            {
                mTarget.canvas = mTarget.rectTransform.GetComponentInParent<Canvas>();
            }
        }
    }

    protected void Reposition()
    {
        RectTransform rectTransform = transform as RectTransform;
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.y);
        // Rounding to whole units lets the stored copies match the live values on later frames.
        clickArea.sizeDelta = new Vector2(Mathf.Round(clickArea.sizeDelta.x), Mathf.Round(clickArea.sizeDelta.y));
        clickArea.anchoredPosition = new Vector2(Mathf.Round(clickArea.anchoredPosition.x), Mathf.Round(clickArea.anchoredPosition.y));

        clickAreaChild.anchoredPosition = Vector2.zero;
        float clickAreaChildScale = 1;
        // A short, wide hole keeps the image at its 190-unit design height and scales it down, so
        // the sliced borders keep their proportions: a 400x95 hole gives scale 0.5 and a child of
        // 800x190, drawn at 400x95. Otherwise the image matches the hole at scale 1.
        if (clickArea.sizeDelta.y < clickAreaChildImageHeight && clickArea.sizeDelta.x > clickArea.sizeDelta.y)
        {
            sliced = true;
            clickAreaChildScale = clickArea.sizeDelta.y / clickAreaChildImageHeight;
            clickAreaChild.sizeDelta = new Vector2(clickArea.sizeDelta.x / clickAreaChildScale, clickAreaChildImageHeight);
        }
        else
        {
            sliced = false;
            clickAreaChild.sizeDelta = new Vector2(clickArea.sizeDelta.x, clickArea.sizeDelta.y);
        }
        clickAreaChild.localScale = clickAreaChildScale * Vector3.one;

        totalSize = rectTransform.sizeDelta;
        clickSize = clickArea.sizeDelta;
        clickAnchoredPosition = clickArea.anchoredPosition;

        // The formulas treat anchored positions as offsets from the mask's centre. With a
        // 1000x2000 mask and a 200x100 hole at (100, 300): top is 650 high at y 675, spanning 350
        // to 1000; bottom is 1250 high at y -375, ending at 250; right is 300 wide at x 350,
        // starting at 200; left is 500 wide at x -250, ending at 0.
        Vector2 topSize = new Vector2(totalSize.x, totalSize.y / 2.0f - clickAnchoredPosition.y - clickSize.y / 2.0f);
        Vector2 bottomSize = new Vector2(totalSize.x, totalSize.y / 2.0f + clickAnchoredPosition.y - clickSize.y / 2.0f);
        Vector2 rightSize = new Vector2(totalSize.x / 2.0f - clickAnchoredPosition.x - clickSize.x / 2.0f, clickSize.y);
        Vector2 leftSize = new Vector2(totalSize.x / 2.0f + clickAnchoredPosition.x - clickSize.x / 2.0f, clickSize.y);

        Vector2 topPos = new Vector2(0, (totalSize.y - topSize.y) / 2.0f);
        Vector2 bottomPos = new Vector2(0, -(totalSize.y - bottomSize.y) / 2.0f);
        Vector2 rightPos = new Vector2((totalSize.x - rightSize.x) / 2.0f, clickAnchoredPosition.y);
        Vector2 leftPos = new Vector2(-(totalSize.x - leftSize.x) / 2.0f, clickAnchoredPosition.y);

        RepositionChild(top, topSize, topPos);
        RepositionChild(bottom, bottomSize, bottomPos);
        RepositionChild(right, rightSize, rightPos);
        RepositionChild(left, leftSize, leftPos);
    }

    private void RepositionChild(RectTransform child, Vector2 sizeDelta, Vector2 anchoredPosition)
    {
        // For a panel that is itself a GuideMask, its hole's world position is saved before
        // resizing and restored after, since moving the panel would shift it; that mask then lays
        // out its own panels.
        GuideMask mask = child.GetComponent<GuideMask>();
        if (mask != null)
        {
            Vector3 clickposition = mask.clickArea.position;
            child.sizeDelta = sizeDelta;
            child.anchoredPosition = anchoredPosition;
            mask.clickArea.position = clickposition;
            mask.Reposition();
        }
        else
        {
            child.sizeDelta = sizeDelta;
            child.anchoredPosition = anchoredPosition;
        }
    }
}

/// <summary>
/// Describes what the mask surrounds: the RectTransform to track, a multiplier on the measured hole
/// size, and an offset added to the hole's position; canvas is filled in by the GuideMask.target
/// setter.
/// </summary>
public class GuideMaskTarget
{
    public RectTransform rectTransform;
    public Canvas canvas;
    public Vector2 scale;
    public Vector2 screenOffset;

    public GuideMaskTarget(RectTransform rectTransform) : this(rectTransform, Vector2.one)
    {
    }

    public GuideMaskTarget(RectTransform rectTransform, Vector2 scale)
    {
        this.rectTransform = rectTransform;
        this.scale = scale;
    }

    public GuideMaskTarget(RectTransform rectTransform, Vector2 scale, Vector2 screenOffset)
    {
        this.rectTransform = rectTransform;
        this.scale = scale;
        this.screenOffset = screenOffset;
    }
}
