/*
 * Chooses one badge for a shop entry from its sale type and discount factor. Every badge is hidden
 * first, then the first matching case shows its object and text, in this order: first-double, a
 * discount factor above 1, best-sales, then best-value. If nothing matches, no badge is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopListItemTag : MonoBehaviour
{
    [SerializeField]
    private Image _flag;
    [SerializeField]
    private Text _txt;
    [SerializeField]
    private GameObject _bestSales;
    [SerializeField]
    private GameObject _bestValues;
    private UIShopListItem _item;

    public void Init(UIShopListItem item)
    {
        _item = item;
        SetFlag();
    }

    private void SetFlag()
    {
        // Init runs again after each payment event, so the same objects are reset before one is
        // re-shown.
        HideAll();
        if (_item.Prop.sale == saleType.firstDouble)
        {
            _flag.gameObject.SetActive(true);
            // The text key is built from the enum's integer value.
            _txt.text = Language.GetText(string.Format("UI.shop.flag{0}", (int)_item.Prop.sale));
            return;
        }
        if (_item.Prop.dis > 1)
        {
            _flag.gameObject.SetActive(true);
            // dis is a multiplier, so 1.25 shows as "+25%".
            _txt.text = string.Format("+{0}%", Mathf.RoundToInt((_item.Prop.dis - 1) * 100));
            return;
        }
        if (_item.Prop.sale == saleType.bestSales)
        {
            _bestSales.SetActive(true);
            _txt.text = Language.GetText(string.Format("UI.shop.flag{0}", (int)_item.Prop.sale));
            return;
        }
        if (_item.Prop.sale == saleType.bestValue)
        {
            _bestValues.SetActive(true);
            _txt.text = Language.GetText(string.Format("UI.shop.flag{0}", (int)_item.Prop.sale));
            return;
        }
    }

    private void HideAll()
    {
        _flag.gameObject.SetActive(false);
        _bestSales.SetActive(false);
        _bestValues.SetActive(false);
    }
}
