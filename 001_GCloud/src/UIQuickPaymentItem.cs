/*
 * Fills one quick-payment row from a ShopListItem with an optional icon, an amount text (skipped
 * for VIP items) and the formatted price.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIQuickPaymentItem : MonoBehaviour
{
    [SerializeField]
    private ShopIconWrapper _icon;

    [SerializeField]
    private Text _buyNum;

    [SerializeField]
    private Text _price;

    public void Init(ShopListItem item)
    {
        if (_icon != (Object)null)
        {
            _icon.SetIcon(item.image);
        }

        if (item.buyType != ShopType.VIP)
        {
            // quickDis is used unless it equals exactly 1, then dis; e.g. buyNum 100 with quickDis
            // 1.2 rounds to 120.
            _buyNum.text = PaymentData.GetItemDesc(item, Mathf.RoundToInt(item.buyNum * (item.quickDis != 1f ? item.quickDis : item.dis)));
        }

        _price.text = PaymentData.FormatPrice(item);
    }
}
