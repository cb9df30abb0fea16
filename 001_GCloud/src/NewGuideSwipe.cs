/*
 * Plays a looping swipe hint: a hand fades in beside a start point, slides to an end point while a
 * line stretches behind it, fades out, waits and repeats. The static Show coroutine loads and
 * instantiates the prefab once under the guide UI, stores the component in Instance, maps the two
 * target transforms into its local space, then cycles ShowHand, MoveHand and HideHand. Hide fades
 * the whole group out, kills the stored tweeners and destroys the object, and OnDestroy unloads
 * the shared asset request. Every method first checks a static delegate field and, when it is set,
 * returns that delegate's result instead of running its own body.
 */
#pragma warning disable 108,114
using System;
using XLua;
using System.Collections.Generic;
using System.Collections;
using Holoville.HOTween;
using Object = UnityEngine.Object;

public class NewGuideSwipe : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Set by Show after instantiating the prefab; Hide and the loop in Show reach the component
    /// only through it.
    /// </summary>
    public static NewGuideSwipe Instance;
    /// <summary>
    /// Asset request kept from the load in Show so OnDestroy can unload it.
    /// </summary>
    private static GameAssetRequest request;

    public UnityEngine.RectTransform hand;
    public UnityEngine.RectTransform line;
    public UnityEngine.RectTransform handEffect;
    public UnityEngine.RectTransform endEffect;
    /// <summary>
    /// Child markers whose anchoredPosition Show sets on each call; MoveHand reads both to aim the
    /// line and to pick the hand's destination.
    /// </summary>
    public UnityEngine.RectTransform endPos;
    public UnityEngine.RectTransform startPos;

    private UnityEngine.CanvasGroup cg;
    private UnityEngine.CanvasGroup handCanvasGroup;

    /// <summary>
    /// Tweeners are kept in fields so HideAll can kill any that are still running before destroying
    /// the object.
    /// </summary>
    private Tweener showHandAlphaTweener;
    private Tweener showHandScaleAndPosTweener;
    private Tweener handMoveTweener;
    private Tweener lineScaleTweener;
    private Tweener hideHandAlphaTweener;

    private static XLua.__Gen_Hotfix_Delegate6 _c__Hitfix0_ctor;

    public NewGuideSwipe ()
    {
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
    }

    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_Awake;

    private void Awake()
    {
        if (__Hitfix0_Awake != null)
        {
            __Hitfix0_Awake(this);
        }
        else
        {
            // Caches the root and hand canvas groups used by every fade below; the line and both
            // effects start hidden until the animation steps turn them on.
            cg = base.GetComponent<UnityEngine.CanvasGroup>();
            cg.alpha = 1f;
            handCanvasGroup = hand.GetComponent<UnityEngine.CanvasGroup>();
            line.gameObject.SetActive(false);
            handEffect.gameObject.SetActive(false);
            endEffect.gameObject.SetActive(false);

            // Anchors spanning 0 to 1 with zero position and unit scale stretch the root over its
            // parent, so the overlay covers it.
            UnityEngine.RectTransform thisRectTransform = this.transform as UnityEngine.RectTransform;
            thisRectTransform.localScale = UnityEngine.Vector3.one;
            thisRectTransform.anchoredPosition = UnityEngine.Vector2.zero;
            thisRectTransform.anchorMax = UnityEngine.Vector2.one;
            thisRectTransform.anchorMin = UnityEngine.Vector2.zero;
        }
    }

    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnDestroy;

    private void OnDestroy()
    {
        if (__Hitfix0_OnDestroy != null)
        {
            __Hitfix0_OnDestroy(this);
        }
        else
        {
            // Unloads the asset that Show loaded.
            request.Unload();
        }
    }

    private static XLua.__Gen_Hotfix_Delegate819 __Hitfix0_Show;

    /// <summary>
    /// Returns a coroutine that runs until it is stopped or the object is destroyed; delay is the
    /// pause in seconds between cycles, and lineScaleFactor is the final x scale of the line.
    /// </summary>
    public static IEnumerator Show(UnityEngine.RectTransform StartPos, UnityEngine.RectTransform EndPos, UnityEngine.Vector2 startOffset, UnityEngine.Vector2 endOffset, float delay = 1, float lineScaleFactor = 2)
    {
        if (__Hitfix0_Show != null)
        {
            return __Hitfix0_Show(StartPos, EndPos, startOffset, endOffset, delay, lineScaleFactor);
        }
        else
        {
            return FuncShow(StartPos, EndPos, startOffset, endOffset, delay, lineScaleFactor);
        }
    }

    private static IEnumerator FuncShow(UnityEngine.RectTransform StartPos, UnityEngine.RectTransform EndPos, UnityEngine.Vector2 startOffset, UnityEngine.Vector2 endOffset, float delay, float lineScaleFactor)
    {
        // Loads and instantiates the prefab only when no instance exists, so later calls reuse
        // Instance and only re-place the markers. Passing false to SetParent keeps the prefab's
        // local layout.
        if (Instance == null)
        {
            request = GameAssets.LoadAsync<UnityEngine.GameObject>("Guide/NewGuideSwipe");
            yield return request;

            UnityEngine.GameObject swipeObject = Object.Instantiate<UnityEngine.GameObject>(request.asset as UnityEngine.GameObject);
            Instance = swipeObject.GetComponent<NewGuideSwipe>();
            swipeObject.transform.SetParent(UIGuide.Instance.transform, false);
        }

        // Resets alpha because HideAll fades the root to zero.
        Instance.cg.alpha = 1f;

        UnityEngine.RectTransform instanceRect = Instance.transform.GetComponent<UnityEngine.RectTransform>();

        UnityEngine.Vector2 localStart = UnityEngine.Vector2.zero;
        // The target's world position is projected through the UI camera to a screen point, then
        // mapped into the overlay's local space. If the mapping fails, the marker keeps its
        // previous position. Otherwise the offset is added, so local (40, -20) plus offset (0, 30)
        // gives (40, 10).
        if (UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(instanceRect, Global.uiCamera.WorldToScreenPoint(StartPos.position), null, out localStart))
        {
            Instance.startPos.anchoredPosition = new UnityEngine.Vector2(localStart.x, localStart.y) + startOffset;
        }

        UnityEngine.Vector2 localEnd = UnityEngine.Vector2.zero;
        if (UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(instanceRect, Global.uiCamera.WorldToScreenPoint(EndPos.position), null, out localEnd))
        {
            Instance.endPos.anchoredPosition = new UnityEngine.Vector2(localEnd.x, localEnd.y) + endOffset;
        }

        // Each pass shows the hand at the start marker, drags it to the end, fades it out, then
        // waits delay seconds.
        while (true)
        {
            yield return Instance.ShowHand(Instance.startPos.anchoredPosition);
            yield return Instance.MoveHand(lineScaleFactor);
            yield return Instance.HideHand();
            yield return new UnityEngine.WaitForSeconds(delay);
        }
    }

    private static XLua.__Gen_Hotfix_Delegate820 __Hitfix0_ShowHand;

    private IEnumerator ShowHand(UnityEngine.Vector2 endShowHandPos)
    {
        if (__Hitfix0_ShowHand != null)
        {
            return __Hitfix0_ShowHand(this, endShowHandPos);
        }
        else
        {
            return FuncShowHand(endShowHandPos);
        }
    }

    private IEnumerator FuncShowHand(UnityEngine.Vector2 endShowHandPos)
    {
        handCanvasGroup.alpha = 0f;
        hand.localScale = 1.3f * UnityEngine.Vector3.one;

        // The hand enters from the lower right: an end of (100, 200) gives a start of (250, 50),
        // and the hand shrinks from 1.3 to 1 as it slides in.
        UnityEngine.Vector2 startShowHandPos = endShowHandPos + new UnityEngine.Vector2(150f, -150f);
        hand.anchoredPosition = startShowHandPos;
        handEffect.anchoredPosition = startShowHandPos;
        handEffect.gameObject.SetActive(false);

        // Both tweens last 0.4 s and run together, so waiting on one and then the other takes
        // about 0.4 s in total.
        showHandAlphaTweener = HOTween.To(handCanvasGroup, 0.4f, new TweenParms().Prop("alpha", 1));
        showHandScaleAndPosTweener = HOTween.To(hand, 0.4f, new TweenParms().Prop("localScale", UnityEngine.Vector3.one).Prop("anchoredPosition", endShowHandPos));

        yield return showHandAlphaTweener.WaitForCompletion();
        yield return showHandScaleAndPosTweener.WaitForCompletion();

        // The hand effect appears only once the hand has settled.
        handEffect.gameObject.SetActive(true);
    }

    private static XLua.__Gen_Hotfix_Delegate88 __Hitfix0_MoveHand;

    private IEnumerator MoveHand(float lineScaleFactor)
    {
        if (__Hitfix0_MoveHand != null)
        {
            return __Hitfix0_MoveHand(this, lineScaleFactor);
        }
        else
        {
            return FuncMoveHand(lineScaleFactor);
        }
    }

    private IEnumerator FuncMoveHand(float lineScaleFactor)
    {
        // Atan2 of the marker difference gives the swipe angle in radians; after conversion to
        // degrees, 180 is added. For example, start (0,0) to end (100,100) gives 45 plus 180, so
        // 225 degrees.
        float angle = UnityEngine.Mathf.Atan2(endPos.anchoredPosition.y - startPos.anchoredPosition.y, endPos.anchoredPosition.x - startPos.anchoredPosition.x);
        line.localEulerAngles = new UnityEngine.Vector3(0f, 0f, angle * 180f / UnityEngine.Mathf.PI + 180f);
        // A zero x scale hides the line's length until the tween grows it to lineScaleFactor
        // during the same second the hand moves.
        line.localScale = new UnityEngine.Vector3(0f, 1f, 1f);
        line.gameObject.SetActive(true);

        endEffect.anchoredPosition = endPos.anchoredPosition;
        endEffect.gameObject.SetActive(false);

        handMoveTweener = HOTween.To(hand, 1f, "anchoredPosition", endPos.anchoredPosition);
        lineScaleTweener = HOTween.To(line, 1f, "localScale", new UnityEngine.Vector3(lineScaleFactor, 1f, 1f));

        yield return handMoveTweener.WaitForCompletion();
        yield return lineScaleTweener.WaitForCompletion();

        // The end effect shows only after both one-second tweens finish.
        endEffect.gameObject.SetActive(true);
    }

    private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_HideHand;

    private IEnumerator HideHand()
    {
        if (__Hitfix0_HideHand != null)
        {
            return __Hitfix0_HideHand(this);
        }
        else
        {
            return FuncHideHand();
        }
    }

    private IEnumerator FuncHideHand()
    {
        // After the 0.6 s fade, the line collapses back to zero width so the next cycle starts
        // with no visible line.
        hideHandAlphaTweener = HOTween.To(handCanvasGroup, 0.6f, new TweenParms().Prop("alpha", 0));
        yield return hideHandAlphaTweener.WaitForCompletion();

        line.localScale = new UnityEngine.Vector3(0f, 1f, 1f);
    }

    private static XLua.__Gen_Hotfix_Delegate39 __Hitfix0_Hide;

    public static IEnumerator Hide()
    {
        if (__Hitfix0_Hide != null)
        {
            return __Hitfix0_Hide();
        }
        else
        {
            return FuncHide();
        }
    }

    /// <summary>
    /// Instance must already have been set by Show; this forwards to HideAll on that object.
    /// </summary>
    private static IEnumerator FuncHide()
    {
        yield return Instance.HideAll();
    }

    private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_HideAll;

    private IEnumerator HideAll()
    {
        if (__Hitfix0_HideAll != null)
        {
            return __Hitfix0_HideAll(this);
        }
        else
        {
            return FuncHideAll();
        }
    }

    private IEnumerator FuncHideAll()
    {
        // Fades the whole overlay over 0.4 s before anything is killed, so the hint disappears
        // smoothly.
        yield return HOTween.To(cg, 0.4f, "alpha", 0).WaitForCompletion();

        // Killing the stored tweeners before Destroy stops them from driving properties of the
        // removed objects; the Destroy then triggers OnDestroy, which unloads the asset.
        HOTween.Kill(showHandAlphaTweener);
        HOTween.Kill(showHandScaleAndPosTweener);
        HOTween.Kill(handMoveTweener);
        HOTween.Kill(lineScaleTweener);
        HOTween.Kill(hideHandAlphaTweener);
        Object.Destroy(gameObject);
    }

}
