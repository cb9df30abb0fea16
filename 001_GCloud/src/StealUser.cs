/*
 * Shows one steal target's crown, shortened nickname and avatar, with DOTween pop-in and
 * shrink-out animations. It starts inactive. Assigning data fills the widgets but keeps the
 * current visibility, and Show and Hide control when it appears.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StealUser : MonoBehaviour
{
    public GameObject crown;

    public Text nick;

    public RectTransform nickBg;

    public RectTransform headContainer;

    public HeadImage head;

    private StealData mData;

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public StealData data
    {
        get
        {
            return mData;
        }

        set
        {
            mData = value;
            if (mData != null)
            {
                // The object is activated briefly for setup, then set back to its previous state.
                bool visible = gameObject.activeSelf;
                gameObject.SetActive(true);
                crown.SetActive(mData.cashKing);
                nick.text = Utils.ShortenNick(mData.name, 6);
                head.SetHead(mData.head, mData.platformHeadUrl, null);
                gameObject.SetActive(visible);
            }
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Kills leftover tweens from an earlier Show or Hide so they cannot override the reset
        // scales.
        headContainer.DOKill();
        headContainer.localScale = new Vector3(0.5f, 0.8F, 1F);
        headContainer.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
        nickBg.DOKill();
        nickBg.localScale = new Vector3(0F, 1F, 1F);
        nickBg.DOScaleX(1F, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
    }

    public void Hide()
    {
        // An inactive user skips the shrink, so OnComplete does not run for it.
        if (!gameObject.activeSelf) return;
        nickBg.DOScaleX(0F, 0.2f);
        // The head starts 0.1 seconds after the nickname, and the object turns off when it ends at
        // about 0.3 seconds.
        headContainer.DOScale(0F, 0.2f).SetDelay(0.1f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    private void HideInternal()
    {
        gameObject.SetActive(false);
    }
}
