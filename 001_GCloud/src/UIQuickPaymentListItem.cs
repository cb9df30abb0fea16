/*
 * Fills one row of the quick payment list from a shop item. ShowItem stores the item and sets the
 * formatted price, then VIP entries show remaining VIP days, while other entries show the icon and
 * an amount, using a discount layout with old and new amounts when quickDis or dis is above 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIQuickPaymentListItem : MonoBehaviour
{
    [SerializeField]private Image icon;
    [SerializeField]private Text price;

    [SerializeField]private Text txtNum;
    [SerializeField]private Text txtOldNum;
    [SerializeField]private Text txtNewNum;
    [SerializeField]private Text vipLeft;//特权

    [SerializeField] private GameObject flag;

    private ShopListItem _item;

    public void ShowItem(ShopListItem item)
    {
        _item = item;
        price.text = PaymentData.FormatPrice(item);

        // VIP entries show only the VIP text; icon and amount are left untouched.
        if (item.buyType == ShopType.VIP)
        {
            SetVIP();
            return;
        }

        SetItem();
    }

    private void SetVIP()
    {
        // Remaining VIP days are substituted into the localized VIP description template.
        vipLeft.text = string.Format(PropertyUtils.GetDescribe4Pay("vip"), Global.userData.Vip.LeftDays);
    }

    private void SetItem()
    {
        icon.sprite = Global.assets.shopAssets.GetSprite(_item.image);
        icon.SetNativeSize();

        // A factor above 1 in either field is treated as a bonus multiplier on the amount.
        if (_item.quickDis > 1 || _item.dis > 1)
        {
            SetTextWithDis();
            return;
        }

        SetTexts();


    }

    /// <summary>
    /// Plain layout: only the count is shown, with the flag and old/new labels hidden.
    /// </summary>
    private void SetTexts()
    {
        flag.SetActive(false);
        txtNum.text = Utils.FormatNum(_item.buyNum);
        txtOldNum.gameObject.SetActive(false);
        txtNewNum.gameObject.SetActive(false);
    }

    private void SetTextWithDis()
    {
        // quickDis wins when both exceed 1. Example: buyNum 100, quickDis 1.2, dis 1.5 gives 1.2,
        // so the new amount is 120.
        var dis = _item.quickDis > 1 ? _item.quickDis : _item.dis;
        flag.SetActive(true);
        txtNum.text = string.Empty;
        txtOldNum.gameObject.SetActive(true);
        txtNewNum.gameObject.SetActive(true);
        txtOldNum.text = Utils.FormatNum(_item.buyNum);
        // The cast truncates: buyNum 15 with factor 1.5 gives 22.5, shown as 22.
        txtNewNum.text = Utils.FormatNum((int)(_item.buyNum * dis));
    }
}
