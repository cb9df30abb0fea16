/*
 * Shows one purchasable item in the pet quick-buy panel and starts its purchase. Setting data
 * fills the icon, description and price and shows or hides the row; the button calls
 * TradeController.TradeGoods with the item, the static HideQuickBuy callback that QuickBuy4Pet
 * assigns, and the "quick" scene string that PayJumpRecorder routes to its quick panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuickBuy4PetItem : MonoBehaviour
{
    public static Action HideQuickBuy;

    public Image icon;
    public Text description;
    public Text price;
    public Button button;

    private ShopListItem mData;

    void Awake()
    {
        this.button.onClick.AddListener(OnBuy);
    }

    private void OnBuy()
    {
        // No item is bound while loading or after clearing, so taps are ignored then.
        if (mData == null)
        {
            return;
        }        

        TradeController.TradeGoods(mData,HideQuickBuy,"quick",string.Empty);
    }

    public ShopListItem data
    {
        set
        {
            // Re-setting the same non-null item skips the refresh; null always runs so clearing
            // resets the texts and hides the row.
            if (this.mData == value && value != null)
            {
                return;
            }

            this.mData = value;
            if (this.mData != null)
            {
                this.icon.sprite = Global.assets.shopAssets.GetSprite(mData.image);
                this.icon.SetNativeSize();

                this.description.text = PaymentData.GetItemDesc(mData, 0);
                this.price.text = mData.price;
            }
            else
            {
                this.icon.sprite = null;
                this.description.text = string.Empty;
                this.price.text = string.Empty;
            }
            // The row is visible only while an item is bound.
            gameObject.SetActive(mData != null);
        }
    }
}
