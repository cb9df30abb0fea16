/*
 * Shows a panel for the wheel's current cash king. OnSteal fills it from
 * Global.wheelData.cashKing, and CopyHead flies a copy of another avatar image into the panel's
 * head slot. Show starts a delayed coroutine that turns the panel on, plays the child Popup and
 * then, if asked, the bet popup; the two counter texts are filled right away. headContainer moves
 * between the panel and the popup, and its rest position and scale, taken in Awake, are where
 * every reset and fly-back tween returns it. Every method first checks its static XLua delegate
 * field, and when that is set it hands the whole call to it and skips the C# body.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CashKingPanel : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Transform headContainer;
    public Image head;
    public Image border;
    public Text nick;
    public Text money;
    public GameObject betCount;
    public Text betText;
    public Popup betPop;
    public Text betPopText;

    private Popup popup;
    /// <summary>
    /// Last alpha pushed to border, kept so the setter can skip repeated values.
    /// </summary>
    private float mBorderAlpha;
    /// <summary>
    /// Rest pose of headContainer, captured in Awake. OnSteal and the fly-back tweens in
    /// CopyHeadRoutine return it here.
    /// </summary>
    private Vector3 headLocalPosition;
    private Vector3 headContainerScale;
    /// <summary>
    /// The avatar image CopyHead copied from. It stays hidden while the copy is shown, and
    /// HideRoutine turns it back on.
    /// </summary>
    private Image sourceHead;

    /// <summary>
    /// Static fields start as null, so each C# body runs until the matching delegate here is
    /// assigned.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate6 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_Awake;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnEnable;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnSteal;
    private static XLua.__Gen_Hotfix_Delegate548 __Hitfix0_CopyHead;
    private static XLua.__Gen_Hotfix_Delegate549 __Hitfix0_Show;
    private static XLua.__Gen_Hotfix_Delegate54 __Hitfix0_ShowInteral;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnSelect;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_OnStealSelectShow;
    private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_Hide;
    private static XLua.__Gen_Hotfix_Delegate64 __Hitfix0_PopShow;
    private static XLua.__Gen_Hotfix_Delegate34 __Hitfix0_BetActive;
    private static XLua.__Gen_Hotfix_Delegate60 __Hitfix0_SetBetCount;
    private static XLua.__Gen_Hotfix_Delegate60 __Hitfix0_SetBetPopRemainCount;
    private static XLua.__Gen_Hotfix_Delegate19 __Hitfix0_get_borderAlpha;
    private static XLua.__Gen_Hotfix_Delegate82 __Hitfix0_set_borderAlpha;

    public CashKingPanel()
    {
        // The border counts as fully opaque from the start, so the first set to 1 does not call
        // SetAlpha.
        mBorderAlpha = 1f;
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor.Invoke(this);
        }
    }

    private void Awake()
    {
        if (__Hitfix0_Awake != null)
        {
            __Hitfix0_Awake.Invoke(this);
            return;
        }
        // Uses the first Popup found among the children. Its 1-second show duration is also the
        // length of the fly-back tweens in CopyHeadRoutine.
        popup = GetComponentInChildren<Popup>();
        popup.independent = true;
        popup.showDuration = popup.hideDuration = 1f;
        // The panel starts inactive and transparent. OnSteal or ShowInteralRoutine turns it on
        // later.
        gameObject.SetActive(false);
        canvasGroup.alpha = 0f;
        headContainerScale = headContainer.localScale;
        headLocalPosition = headContainer.localPosition;
    }

    private void OnEnable()
    {
        if (__Hitfix0_OnEnable != null)
        {
            __Hitfix0_OnEnable.Invoke(this);
            return;
        }
        // Each activation starts with the bet counter hidden, and PopShowRoutine turns it on only
        // after the popup has shown.
        BetActive(false);
    }

    public void OnSteal()
    {
        if (__Hitfix0_OnSteal != null)
        {
            __Hitfix0_OnSteal.Invoke(this);
            return;
        }
        gameObject.SetActive(true);
        BasicInfo cashKing = Global.wheelData.cashKing;
        nick.text = Utils.ShortenNick(cashKing.name, 6);
        money.text = Utils.FormatNum(cashKing.money);
        ImgUtils imgUtils = head.GetComponent<ImgUtils>();
        // A positive cur_pic picks a built-in picture (7 gives "head/7"). Zero or less falls back
        // to fbpic.
        imgUtils.updateData(Utils.Hash(new object[] { "head", cashKing.cur_pic <= 0 ? cashKing.fbpic : "head/" + cashKing.cur_pic }));
        // Puts the head back under the popup at its rest pose, undoing any move left over from
        // CopyHeadRoutine.
        headContainer.SetParent(popup.transform);
        headContainer.localPosition = headLocalPosition;
        headContainer.localScale = headContainerScale;
    }

    public IEnumerator CopyHead(GameObject go, int remainStealCount, int totalStealCount)
    {
        if (__Hitfix0_CopyHead != null)
        {
            return __Hitfix0_CopyHead.Invoke(this, go, remainStealCount, totalStealCount);
        }
        return CopyHeadRoutine(go, remainStealCount, totalStealCount);
    }

    private IEnumerator CopyHeadRoutine(GameObject go, int remainStealCount, int totalStealCount)
    {
        head.gameObject.SetActive(false);
        // Lifts headContainer out of the popup so it is placed in the panel's space. It then waits
        // until end of frame before reading the source image.
        headContainer.SetParent(transform);
        yield return new WaitForEndOfFrame();

        sourceHead = go.GetComponent<Image>();
        if (sourceHead.sprite != null)
        {
            ImgUtils imgUtils = head.GetComponent<ImgUtils>();
            // Sprites with non-normal UVs get the System rounding, and the rest get Facebook. A
            // null source sprite leaves the current head sprite in place.
            imgUtils.RoundImage(!imgUtils.IsNormalUV(sourceHead.sprite) ? UserImageType.System : UserImageType.Facebook);
            head.sprite = sourceHead.sprite;
        }

        // Makes the copy a square over the source's larger side. For an 80x60 source and a head
        // 100 wide, size is 80 and the scale is 0.8.
        Rect rect = UIUtils.WorldSpaceToUISpace(sourceHead.transform as RectTransform, headContainer.parent);
        float size = Mathf.Max(rect.width, rect.height);
        rect.height = size;
        rect.width = size;
        Vector3 scale = rect.width / head.rectTransform.sizeDelta.x * Vector3.one;
        headContainer.localPosition = rect.center;
        headContainer.localScale = scale;
        head.gameObject.SetActive(true);
        sourceHead.gameObject.SetActive(false);

        // Timeline in seconds: at 1 the head grows 1.5x over 3, at 2 the border fades in over 1,
        // at 5 the panel shows, and at 5.2 the head flies back to its rest pose.
        float delay = 5f;
        headContainer.DOScale(scale * 1.5f, 3f).SetEase(Ease.OutExpo).SetDelay(1f);
        headContainer.DOLocalMove(headLocalPosition, popup.showDuration, false).SetEase(Ease.OutExpo).SetDelay(delay + 0.2f);
        headContainer.DOScale(headContainerScale, popup.showDuration).SetEase(Ease.OutExpo).SetDelay(delay + 0.2f);
        // The bet popup is wanted only after a first steal. Remain 2 of 3 gives true, and remain 3
        // of 3 or 0 gives false, though Show still forces it when more than one remains.
        Show(delay, remainStealCount > 0 && remainStealCount != totalStealCount, remainStealCount, totalStealCount);
        borderAlpha = 0f;
        DOTween.To(() => borderAlpha, x => borderAlpha = x, 1f, 1f).SetDelay(2f);
    }

    public void Show(float delay = 0f, bool showBet = false, int remainStealTime = 1, int totalStealTime = 1)
    {
        if (__Hitfix0_Show != null)
        {
            __Hitfix0_Show.Invoke(this, delay, showBet, remainStealTime, totalStealTime);
            return;
        }
        borderAlpha = 1f;
        // The bet popup also shows whenever more than one steal remains, so remain 2 of 2 shows it
        // even with showBet false.
        CoroutineProxy.Start(ShowInteral(delay, showBet || remainStealTime > 1));
        SetBetPopRemainCount(remainStealTime, totalStealTime);
        SetBetCount(remainStealTime, totalStealTime);
    }

    private IEnumerator ShowInteral(float delay, bool showBetPop = false)
    {
        if (__Hitfix0_ShowInteral != null)
        {
            return __Hitfix0_ShowInteral.Invoke(this, delay, showBetPop);
        }
        return ShowInteralRoutine(delay, showBetPop);
    }

    private IEnumerator ShowInteralRoutine(float delay, bool showBetPop)
    {
        // With a delay of zero or less, the panel turns on in the same frame.
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        gameObject.SetActive(true);
        CoroutineProxy.Start(PopShow(showBetPop));
    }

    public void OnSelect()
    {
        if (__Hitfix0_OnSelect != null)
        {
            __Hitfix0_OnSelect.Invoke(this);
            return;
        }
        CoroutineProxy.Start(Hide());
    }

    public void OnStealSelectShow()
    {
        if (__Hitfix0_OnStealSelectShow != null)
        {
            __Hitfix0_OnStealSelectShow.Invoke(this);
            return;
        }
        canvasGroup.DOFade(1f, 0.5f);
    }

    private IEnumerator Hide()
    {
        if (__Hitfix0_Hide != null)
        {
            return __Hitfix0_Hide.Invoke(this);
        }
        return HideRoutine();
    }

    private IEnumerator HideRoutine()
    {
        canvasGroup.DOFade(0f, 0.5f);
        // Parents the head to the popup so it hides with it. The source avatar returns only after
        // popup.Hide has finished.
        headContainer.SetParent(popup.transform);
        yield return popup.Hide();
        if (sourceHead != null)
        {
            sourceHead.gameObject.SetActive(true);
        }
        gameObject.SetActive(false);
    }

    private IEnumerator PopShow(bool showBetPop = false)
    {
        if (__Hitfix0_PopShow != null)
        {
            return __Hitfix0_PopShow.Invoke(this, showBetPop);
        }
        return PopShowRoutine(showBetPop);
    }

    private IEnumerator PopShowRoutine(bool showBetPop)
    {
        BetActive(false);
        // Runs popup.Show as its own coroutine so one frame can pass first. After that frame the
        // popup moves to first sibling, drawing beneath the panel's other children.
        Coroutine popupShow = StartCoroutine(popup.Show());
        yield return null;
        popup.transform.SetAsFirstSibling();
        yield return popupShow;
        BetActive(showBetPop);
        if (showBetPop)
        {
            // The bet popup shows, stays for one second and hides again.
            yield return betPop.Show();
            yield return new WaitForSeconds(1f);
            yield return betPop.Hide();
        }
    }

    private void BetActive(bool active)
    {
        if (__Hitfix0_BetActive != null)
        {
            __Hitfix0_BetActive.Invoke(this, active);
            return;
        }
        betCount.SetActive(active);
    }

    private void SetBetCount(int remainCount, int totalCount)
    {
        if (__Hitfix0_SetBetCount != null)
        {
            __Hitfix0_SetBetCount.Invoke(this, remainCount, totalCount);
            return;
        }
        // Shows the count as remain/total, for example "2/3".
        betText.text = remainCount.ToString() + "/" + totalCount.ToString();
    }

    private void SetBetPopRemainCount(int remainCount, int totalCount)
    {
        if (__Hitfix0_SetBetPopRemainCount != null)
        {
            __Hitfix0_SetBetPopRemainCount.Invoke(this, remainCount, totalCount);
            return;
        }
        // The tip gets the current steal number and how many follow it. Remain 3 of 5 gives 3 and
        // 2, and remain 0 clamps the second value to 0.
        betPopText.text = string.Format(Language.GetText("Wheel.bet.tip.steal"), totalCount - remainCount + 1, Mathf.Max(0, remainCount - 1));
    }

    public float borderAlpha
    {
        get
        {
            if (__Hitfix0_get_borderAlpha != null)
            {
                return __Hitfix0_get_borderAlpha.Invoke(this);
            }
            return mBorderAlpha;
        }
        set
        {
            if (__Hitfix0_set_borderAlpha != null)
            {
                __Hitfix0_set_borderAlpha.Invoke(this, value);
                return;
            }
            // Equal values return early, so SetAlpha runs only when the alpha changes, including
            // on each tween step.
            if (mBorderAlpha == value)
            {
                return;
            }
            mBorderAlpha = value;
            UIUtils.SetAlpha(border, mBorderAlpha);
        }
    }
}
