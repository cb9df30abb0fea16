/*
 * Cuts a hole in a full-screen dim overlay around a tutorial target so only that spot stays
 * visible and clickable. LateUpdate follows the assigned GuideTarget and sizes and places
 * clickArea over it, using different math for overlay canvases and camera or world canvases. When
 * the root size or the click area changes, Reposition resizes the four panels top, bottom, left
 * and right to fill the space around the hole. A panel can itself be a GuideMaskNew, such as
 * topMask, which is laid out the same way in turn. Show and Hide fade a CanvasGroup, and Hide
 * turns the object off at the end.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class GuideMaskNew : MonoBehaviour
{
    public RectTransform top;
    public RectTransform bottom;
    public RectTransform right;
    public RectTransform left;
    public RectTransform clickArea;
    public RectTransform clickAreaChild;
    /// <summary>
    /// Height in the child image's own units; when the hole is wider than it is tall and lower than
    /// this, Reposition scales the child down instead of squashing it.
    /// </summary>
    private float clickAreaChildImageHeight = 190f;
    public GuideMaskNew topMask;
    public RectTransform maskNormalTop;

    private Vector2 totalSize;
    private Vector2 clickSize;
    private Vector2 clickAnchoredPosition;
    /// <summary>
    /// Backing field of target; write it only through the property so the cached values below are
    /// reset.
    /// </summary>
    private GuideTarget mTarget;

    #region refresh
    /// <summary>
    /// Last seen position, scale and rect of the target, used by LateUpdate to skip the resize when
    /// nothing has moved.
    /// </summary>
    private Vector3 targetPosition;
    private Vector3 targetLossyScale;
    private Rect targetRect;
    #endregion

    private CanvasGroup canvasGroup;
    private static float duration = 0.5f;
    private bool isHidden = false;

    #region properity
    public bool hidden { get { return isHidden; } }
    #endregion

    void Start()
    {
        Reposition();
    }

    void OnDisable()
    {
        // Clears the target so a re-enabled mask does not follow a stale one; callers must assign
        // the target again after re-enabling.
        target = null;
    }

    void LateUpdate()
    {
        if (mTarget != null && mTarget.rectTransform != null && mTarget.canvas != null)
        {
            Vector3 nPos = mTarget.rectTransform.position;
            Vector3 nLocalScale = mTarget.rectTransform.lossyScale;
            Rect nRect = mTarget.rectTransform.rect;
            // Recompute only on a change; after the target setter clears these fields, the first
            // frame compares against zeros.
            if (targetPosition != nPos || targetLossyScale != nLocalScale || targetRect != nRect)
            {
                targetPosition = nPos;
                targetLossyScale = nLocalScale;
                targetRect = nRect;
                Vector2 deltaSize = new Vector2();
                var center = mTarget.rectTransform.TransformPoint(targetRect.center + mTarget.screenOffset);
                sliced = mTarget.maskImageType;
                if (mTarget.canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                {
                    // Converts the target's world size into clickArea's own units, so a 200-wide
                    // rect at lossy scale 2 under a clickArea at scale 1 gives 400.
                    deltaSize.x = targetRect.width * targetLossyScale.x / clickArea.lossyScale.x;
                    deltaSize.y = targetRect.height * targetLossyScale.y / clickArea.lossyScale.y;
                    clickArea.sizeDelta = Vector2.Scale(deltaSize, mTarget.scale);
                    clickArea.position = center;
                }
                else
                {
                    Rect rect;
                    // The helper picks the conversion that fits the canvas's layer; either way the
                    // result is a screen rect, so the hole is centred on rect.center and not on
                    // the transform point.
                    if (UIUtils.IsUILayer(mTarget.canvas.gameObject))
                    {
                        rect = UIUtils.UISpaceToScreen(mTarget.rectTransform);
                    }
                    else
                    {
                        rect = UIUtils.WorldSpaceToScreen(mTarget.rectTransform);
                    }
                    deltaSize.x = rect.width / clickArea.lossyScale.x;
                    deltaSize.y = rect.height / clickArea.lossyScale.y;
                    // mTarget.scale stretches the hole per axis on top of the measured size, and
                    // screenOffset shifts it.
                    clickArea.sizeDelta = Vector2.Scale(deltaSize, mTarget.scale);
                    clickArea.position = rect.center + mTarget.screenOffset;
                }

            }
        }
        var mySize = transform as RectTransform;
        // Runs Reposition whenever the root resizes or the hole changes size or place, whether the
        // cause is target tracking or outside code.
        if (totalSize != mySize.sizeDelta || clickSize != clickArea.sizeDelta
            || clickAnchoredPosition != clickArea.anchoredPosition)
        {
            Reposition();
        }
    }
    #region public mothod
    public void ShowByKey(string key, bool animation)
    {
        GuideTarget tempTarget = GuideMgr.Instance.GetTarget(key);
        target = tempTarget;
        Show(animation);
    }

    public void Show(GuideTarget target, bool animation)
    {
        this.target = target;
        Show(animation);
    }

    public void SetTopMaskTarget(string key)
    {
        topMask.target = GuideMgr.Instance.GetTarget(key);
    }

    public void SetTopMaskActive(bool value)
    {
        // Swaps which object counts as the top panel, so the next Reposition lays out either the
        // nested mask or the plain panel.
        top = value ? topMask.transform as RectTransform : maskNormalTop;
        topMask.gameObject.SetActive(value);
        maskNormalTop.gameObject.SetActive(!value);
    }

    #endregion

    #region private method

    public void Show(bool animation)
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
                // Kills any running fade first so a Hide tween cannot finish later and deactivate
                // a mask that was just shown.
                DG.Tweening.DOTween.Kill(canvasGroup);
                // An animated show ends at 0.8 alpha, while an instant show goes to full opacity.
                canvasGroup.DOFade(0.8f, duration);
            }
            else
            {
                DG.Tweening.DOTween.Kill(canvasGroup);
                canvasGroup.alpha = 1f;
            }
        }
    }

    public void Hide(bool animation)
    {
        if (canvasGroup != null)
        {
            if (animation)
            {
                DG.Tweening.DOTween.Kill(canvasGroup);
                // The object is turned off and marked hidden only when the fade completes, so
                // hidden stays false during the fade.
                canvasGroup.DOFade(0f, duration).OnComplete(Deactive);
            }
            else
            {
                canvasGroup.alpha = 0f;
                Deactive();
            }
        }
        else
        {
            Deactive();
        }
    }
    private void HideTopMask()
    {
        if (topMask.gameObject.activeSelf)
        {
            SetTopMaskActive(false);
        }
    }

    private void Deactive()
    {
        gameObject.SetActive(false);
        isHidden = true;
    }

    #endregion

    #region properity

    public bool sliced
    {
        set
        {
            var img = clickAreaChild.GetComponent<Image>();
            img.type = value ? Image.Type.Sliced : Image.Type.Simple;
        }
    }
    public GuideTarget target
    {
        get
        {
            return mTarget;
        }
        set
        {
            // Assigning the same target does nothing, which keeps the cache and clickArea as they
            // are.
            if (mTarget == value)
                return;
            targetPosition = Vector3.zero;
            targetLossyScale = Vector3.zero;
            targetRect = new Rect();
            clickArea.anchoredPosition = Vector2.zero;
            clickArea.sizeDelta = Vector2.zero;
            mTarget = value;
            if (mTarget != null && mTarget.rectTransform != null)
            {
                // Caches the target's canvas, which LateUpdate needs before it will track the
                // target.
                mTarget.canvas = mTarget.rectTransform.GetComponentInParent<Canvas>();
            }
        }
    }

    #endregion

    protected void Reposition()
    {
        var root = transform as RectTransform;
        root.sizeDelta = new Vector2(root.sizeDelta.x, root.sizeDelta.y);

        // Rounds size and position to whole units so the panels meet the hole without sub-pixel
        // gaps.
        clickArea.sizeDelta = new Vector2(Mathf.Round(clickArea.sizeDelta.x), Mathf.Round(clickArea.sizeDelta.y));
        clickArea.anchoredPosition = new Vector2(Mathf.Round(clickArea.anchoredPosition.x), Mathf.Round(clickArea.anchoredPosition.y));
        clickAreaChild.anchoredPosition = Vector2.zero;

        float resizeCoefficient = 1;
        // For example, a 400 by 95 hole gives 95 / 190 = 0.5, so the child is laid out at 800 by
        // 190 and scaled by 0.5 back to 400 by 95.
        if (clickArea.sizeDelta.y < clickAreaChildImageHeight
            && clickArea.sizeDelta.x > clickArea.sizeDelta.y)
        {
            resizeCoefficient = clickArea.sizeDelta.y / clickAreaChildImageHeight;
            clickAreaChild.sizeDelta = new Vector2(clickArea.sizeDelta.x / resizeCoefficient, clickAreaChildImageHeight);
        }
        else
        {
            clickAreaChild.sizeDelta = new Vector2(clickArea.sizeDelta.x, clickArea.sizeDelta.y);
        }
        clickAreaChild.localScale = resizeCoefficient * Vector3.one;

        // Stores the values that LateUpdate checks, so the same layout does not trigger Reposition
        // again.
        totalSize = root.sizeDelta;
        clickSize = clickArea.sizeDelta;
        clickAnchoredPosition = clickArea.anchoredPosition;
        // Panel sizes are measured from the centre-anchored hole; with a 1080 by 1920 root and a
        // 200 by 100 hole at (0,0), top is 1080 by 910 and left and right are each 440 by 100.
        var vTotalSize = new Vector2(totalSize.x, totalSize.y / 2 - clickAnchoredPosition.y - clickSize.y / 2);
        var vButtomSize = new Vector2(totalSize.x, totalSize.y / 2 + clickAnchoredPosition.y - clickSize.y / 2);
        var hLeftSize = new Vector2(totalSize.x / 2 - clickAnchoredPosition.x - clickSize.x / 2, clickSize.y);
        var hRightSize = new Vector2(totalSize.x / 2 + clickAnchoredPosition.x - clickSize.x / 2, clickSize.y);

        // Each panel is centred in its strip, so in the example above top sits at y = (1920 - 910)
        // / 2 = 505 and covers 50 up to 960.
        var vTotalPosition = new Vector2(0, (totalSize.y - vTotalSize.y) / 2);
        var vButtomPosition = new Vector2(0, -(totalSize.y - vButtomSize.y) / 2);
        var hLeftPosition = new Vector2((totalSize.x - hLeftSize.x) / 2, clickAnchoredPosition.y);
        var hRightPosition = new Vector2(-(totalSize.x - hRightSize.x) / 2, clickAnchoredPosition.y);

        RepositionChild(top, vTotalSize, vTotalPosition);
        RepositionChild(bottom, vButtomSize, vButtomPosition);
        // The panel passed as right gets the strip from the hole's right edge to the root's right
        // edge, placed at positive x, and left gets the opposite strip.
        RepositionChild(right, hLeftSize, hLeftPosition);
        RepositionChild(left, hRightSize, hRightPosition);
    }

    private void RepositionChild(RectTransform child, Vector2 sizeDelta, Vector2 anchoredPosition)
    {
        var guideMaskNew = child.GetComponent<GuideMaskNew>();
        if (guideMaskNew != null)
        {
            // A nested mask keeps its own hole fixed in world space while its rect is moved and
            // resized, then lays out its own panels again.
            var position = guideMaskNew.clickArea.position;
            child.sizeDelta = sizeDelta;
            child.anchoredPosition = anchoredPosition;
            guideMaskNew.clickArea.position = position;
            guideMaskNew.Reposition();
        }
        else
        {
            child.sizeDelta = sizeDelta;
            child.anchoredPosition = anchoredPosition;
        }
    }
}
