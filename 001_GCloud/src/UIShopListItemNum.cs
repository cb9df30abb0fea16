/*
 * Fills the two text lines of a shop entry from the Prop of its owning UIShopListItem: an upper
 * description of the effective amount and a lower bonus line. Init must run first, because every
 * member reads through _item. Money and Energy amounts are scaled by a PaymentData rate, which is
 * held as an integer percent.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopListItemNum : MonoBehaviour
{
    [SerializeField]
    private Text up;
    [SerializeField]
    private Text extraNum;
    private UIShopListItem _item;
    private ShopListItem prop
    {
        get
        {
            if (_item == null)
            {
                return null;
            }
            return _item.Prop;
        }
    }

    public void Init(UIShopListItem item)
    {
        _item = item;
        SetUp();
        SetDown();
    }

    /// <summary>
    /// Gives the multiplier as a percent: 100 for other types, and for example a moneyRate of 1.5
    /// gives 150. Rounding keeps the later arithmetic in integers.
    /// </summary>
    private int Rate
    {
        get
        {
            float rate = 1f;
            if (prop.buyType == ShopType.Money)
            {
                rate = PaymentData.moneyRate;
            }
            if (prop.buyType == ShopType.Energy)
            {
                rate = PaymentData.energyRate;
            }
            rate *= 100;
            return Mathf.RoundToInt(rate);
        }
    }

    private void SetUp()
    {
        // For example, buyNum 1000 at Rate 150 gives 1000*150/100 = 1500. The cast to long before
        // multiplying keeps the product from overflowing int.
        up.text = PaymentData.GetItemDesc(prop, (long)prop.buyNum * Rate / 100);
    }

    private void SetDown()
    {
        // The first matching case wins: first-double, then the diamond bonus, then the rate bonus,
        // and otherwise blank.
        if (prop.sale == saleType.firstDouble)
        {
            extraNum.GetComponent<Text>().text = string.Format(Language.GetText("UI.shop.itemExtra"), Utils.FormatNum(prop.buyNum));
            return;
        }

        if (prop.buyType == ShopType.Diamond && prop.addDiamond > 0)
        {
            extraNum.GetComponent<Text>().text = string.Format(Language.GetText("UI.shop.diamondExtra"), Utils.FormatNum(prop.addDiamond));
            return;
        }

        if (Rate > 100)
        {
            // The line shows base plus extra, so 1000 at Rate 150 reads as 1000+500 in shortened
            // form.
            extraNum.text = string.Format("{0}+{1}", Utils.ShortenMoney(prop.buyNum), Utils.ShortenMoney((long)prop.buyNum * (Rate - 100) / 100));
        }
        else
        {
            extraNum.text = string.Empty;
        }
    }

    private void DisposeImgFollow(Image img)
    {
        if (!img.enabled)
        {
            return;
        }
        if (!string.IsNullOrEmpty(up.text))
        {
            img.transform.SetParent(up.transform, false);
        }
    }

    public void OnIslandExtraClick()
    {
        // Every type except Money uses energyRate and the "tili" property name.
        string desc = string.Format(Language.GetText("UI.shop.desc.islandExtra"), prop.buyType != ShopType.Money ? PaymentData.energyRate : PaymentData.moneyRate, Global.userData.GetUserPropertyData(prop.buyType != ShopType.Money ? "tili" : "money").PropertyName);
        UIShopItemDesc.Show(extraNum.transform.position, desc);
    }
}
