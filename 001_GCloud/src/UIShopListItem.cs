/*
 * Shows one shop entry and keeps it current. InitData stores the ShopListItem, sets the icon, then
 * runs the same refresh that the "TradeGoodsSucc" and "PaySucc" events trigger while the object is
 * enabled. That refresh re-inits the tag and number children and rewrites the remaining-count
 * label. The buy button sends real-money types to PayController and diamond types through guest
 * and balance checks to TradeController. The check button opens the VIP panel or an item
 * description.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIShopListItem : MonoBehaviour
{
    [SerializeField]
    private ShopIconWrapper icon;
    [SerializeField]
    private UIShopListItemTag _tag;
    [SerializeField]
    private UIShopListItemNum numText;
    [SerializeField]
    private GameObject diamondIcon;
    [SerializeField]
    private Text propNum;
    [SerializeField]
    private Text price;
    private ShopListItem prop;

    public ShopListItem Prop { get { return prop; } private set { prop = value; } }

    private void OnEnable()
    {
        // Listening only while enabled, and removing the same handlers in OnDisable, means
        // inactive entries do not refresh and the handlers are not left registered.
        EventCenter.AddListener("TradeGoodsSucc", OnPaySucc);
        EventCenter.AddListener("PaySucc", OnPaySucc);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener("TradeGoodsSucc", OnPaySucc);
        EventCenter.RemoveListener("PaySucc", OnPaySucc);
    }

    /// <summary>
    /// The tag and number children read Prop back through this item, so Prop must already be set.
    /// The event argument is ignored, which lets InitData call this with null.
    /// </summary>
    private void OnPaySucc(object obj)
    {
        _tag.Init(this);
        numText.Init(this);
        SetPropLeft();
    }



    private void SetPropLeft()
    {
        // An event can arrive before InitData has assigned Prop, so the label is left alone until
        // then.
        if (Prop == null)
        {
            return;
        }
        // A result of -1 means no label. For example, subItem "heart" with Heart at 12 gives 12
        // and the label is shown.
        int propLeft;
        switch (Prop.subItem)
        {
            case "vip":
                // A user who is not VIP gets -1, so the label is hidden rather than showing zero
                // days left.
                propLeft = Global.userData.Vip.Status == VIPStatus.vip ? Global.userData.Vip.LeftDays : -1;
                break;
            case "heart":
                propLeft = Global.userData.Heart.ValueInt;
                break;
            case "fish":
                propLeft = Global.userData.Fish.ValueInt;
                break;
            case "tongjiling":
                propLeft = Global.userData.Wanted.ValueInt;
                break;
            case "speaker":
                propLeft = Global.userData.Speaker.ValueInt;
                break;
            case "summon":
                propLeft = Global.userData.Summon.ValueInt;
                break;
            case "dungeongun":
                propLeft = Global.userData.Shell.ValueInt;
                break;
            case "miniShield":
                propLeft = Global.userData.MiniShield.ValueInt;
                break;
            case "broken":
                propLeft = Global.userData.Broken.ValueInt;
                break;
            case "snowBall":
                propLeft = Global.userData.ShotBird.ValueInt;
                break;
            case "magicBottle":
                propLeft = Global.userData.MagicStick.ValueInt;
                break;
            case "mercy":
                propLeft = Global.userData.FunProp_Mercy.ValueInt;
                break;
            case "police":
                propLeft = Global.userData.FunProp_Police.ValueInt;
                break;
            case "umbrella":
                propLeft = Global.userData.FunProp_Protect.ValueInt;
                break;
            // Any subItem not listed above also gets -1, so its remaining-count label stays
            // hidden.
            default:
                propLeft = -1;
                break;
        }
        propNum.gameObject.SetActive(propLeft >= 0);
        // VIP entries use a days-left text and all others a count text. Both take the formatted
        // number as the single format argument.
        string key = Prop.buyType == ShopType.VIP ? "UI.shop.vipLeft" : "UI.shop.propLeft";
        propNum.text = (propLeft < 0) ? string.Empty : string.Format(Language.GetText(key), Utils.FormatNum(propLeft));
    }

    /// <summary>
    /// Item types ordered at or above Diamond are paid with real money; everything below is paid
    /// in diamonds.
    /// </summary>
    public void OnBtnCLick()
    {
        if (Prop.buyType >= ShopType.Diamond)
        {
            PayController.Pay(Prop, PayReportModule.Shop, string.Empty);
            return;
        }
        else
        {
            // Only clicks on diamond-priced items clear this flag. UIShopTrade sets it when a
            // trade fails for lack of diamonds.
            UIShopTrade.NeedAutoShowShop = false;
        }
        // Guests without wanted access get the connect prompt instead of buying this item.
        if (Prop.subItem.Equals("tongjiling") && Global.isGuest && !Global.GuestOpenWanted)
        {
            StartCoroutine(UIWantedConnectFB.Show());
            return;
        }
        // The price string is read as a whole number of diamonds. If the user has too few, a tip
        // shows and the shop opens at tab 3.
        if (int.Parse(Prop.price) > Global.userData.Diamond.Value)
        {
            TopTip.Show(Language.GetText("UI.shop.noDiamond"), 2f);
            UIShop.Show(3);
            return;
        }
        // No callback is passed, so the UI updates through the TradeGoodsSucc event above.
        TradeController.TradeGoods(Prop, null, PayReportModule.Shop, string.Empty);
    }

    public void InitData(ShopListItem item)
    {
        Prop = item;
        icon.SetIcon(item.image);
        // Reuses the payment-event refresh so a new entry and a purchased entry are drawn the same
        // way.
        OnPaySucc(null);
        SetBtn();
    }

    private void SetBtn()
    {
        price.text = PaymentData.FormatPrice(Prop);
        // The diamond icon shows only for types ordered below Diamond, the same split OnBtnCLick
        // uses to choose how to pay.
        diamondIcon.SetActive(Prop.buyType < ShopType.Diamond);
    }

    public void OnBtnCheckClick()
    {
        if (Prop.buyType == ShopType.VIP)
        {
            UIShop.Hide();
            VIPMgr.ShowPanel(VIPMgr.Source.shop);
            return;
        }
        // Of the non-VIP types, only Prop has a description; every other type does nothing here.
        if (Prop.buyType != ShopType.Prop)
        {
            return;
        }
        string desc = Global.userData.GetUserPropertyData(Prop.subItem).DescriptionForShop;
        UIShopItemDesc.Show(icon.transform.position, desc);
    }
}
