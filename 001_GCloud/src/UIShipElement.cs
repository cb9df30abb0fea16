using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One ship tier in the ship level-up panel: its price and fish yield, and the look of its
/// ChooseStatus (bought, can buy, too expensive, level too low, free).
/// </summary>
public class UIShipElement : MonoBehaviour
{
    // Indexed by ChooseStatus.
    [SerializeField]
    private GameObject[] statusViews;
    [SerializeField]
    private Text moneyText;
    [SerializeField]
    private Text rewardText;

    public ChooseStatus status { get; private set; }

    public void SetStatus(ChooseStatus newStatus)
    {
        status = newStatus;
        for (int i = 0; i < statusViews.Length; i++)
        {
            statusViews[i].SetActive(i == (int)newStatus);
        }
    }

    public void InitData(ShipInfo ship)
    {
        moneyText.text = Utils.ShortenMoney(ship.Money);
        rewardText.text = ship.Reward.ToString();
    }

    /// <summary>
    /// The card presses in and springs back when its ship is bought.
    /// </summary>
    public IEnumerator ClickAnimation()
    {
        transform.DOKill();
        transform.localScale = Vector3.one * 0.9f;
        yield return transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).WaitForCompletion();
    }
}
