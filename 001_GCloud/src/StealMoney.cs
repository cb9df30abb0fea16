using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coins and amount that rise from a raided island: the chosen island shows the full effect (and
/// the cash king's crown burst), the others just show what they held.
/// </summary>
public class StealMoney : MonoBehaviour
{
    [SerializeField]
    private Text moneyText;
    [SerializeField]
    private Text extraMoneyText;
    [SerializeField]
    private GameObject coinEffect;
    [SerializeField]
    private GameObject cashKingEffect;
    [SerializeField]
    private RectTransform content;

    private Vector2 startPosition;

    void Awake()
    {
        startPosition = content.anchoredPosition;
        gameObject.SetActive(false);
    }

    public void SetMoney(long money)
    {
        moneyText.text = Utils.ShortenMoney(money);
        extraMoneyText.gameObject.SetActive(false);
    }

    /// <summary>
    /// A pet's bonus, shown under the amount on the next Play.
    /// </summary>
    public void SetExtraMoney(int extraMoney)
    {
        extraMoneyText.text = string.Format("+{0}", Utils.ShortenMoney(extraMoney));
        extraMoneyText.gameObject.SetActive(extraMoney > 0);
    }

    /// <summary>
    /// Rises for 0.6 s; the chosen island also bursts coins, which last 1.5 s more.
    /// </summary>
    public IEnumerator Play(bool selected, bool cashKing)
    {
        gameObject.SetActive(true);
        coinEffect.SetActive(false);
        cashKingEffect.SetActive(false);
        content.DOKill();
        content.anchoredPosition = startPosition;
        content.localScale = Vector3.zero;
        content.DOScale(selected ? 1.3f : 1f, 0.3f).SetEase(Ease.OutBack);
        content.DOAnchorPos(startPosition + Vector2.up * 60f, 0.6f).SetEase(Ease.OutQuad);
        if (selected)
        {
            coinEffect.SetActive(true);
            cashKingEffect.SetActive(cashKing);
            AudioPlayer.Play("WheelGoldLarge.mp3");
        }
        yield return new WaitForSeconds(0.6f);
        if (selected)
            yield return new WaitForSeconds(1.5f);
    }
}
