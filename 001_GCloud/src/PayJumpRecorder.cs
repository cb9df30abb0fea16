/*
 * Remembers the last shop item and the scene it was bought from, plus a uid and nick, in a lazily
 * created singleton, and reopens a matching panel when the "ShowPayRecord" event fires. Callers
 * set state with Record and SetWantedInfo and clear it with CleanPanel. The event handler routes
 * by item first ("tongjiling" sub item), then by scene ("store" opens a shop tab, "quick" opens a
 * quick-buy panel). The listener is added only when the singleton is first built, so one of the
 * static setters must run before any event is handled.
 */
using UnityEngine;

public class PayJumpRecorder
{
    private static PayJumpRecorder _recoder;

    private string reportScene;
    private ShopListItem item;
    private string uid;
    private string nick;

    private PayJumpRecorder()
    {
        reportScene = string.Empty;
        EventCenter.AddListener("ShowPayRecord", OnPlayDiamondEffectFinish);
    }

    /// <summary>
    /// First use from any static method constructs the instance, and the constructor subscribes to
    /// "ShowPayRecord".
    /// </summary>
    private static PayJumpRecorder recoder
    {
        get
        {
            if (_recoder == null)
            {
                _recoder = new PayJumpRecorder();
            }

            return _recoder;
        }
    }

    ~PayJumpRecorder()
    {
        EventCenter.RemoveListener("ShowPayRecord", OnPlayDiamondEffectFinish);
    }

    private void OnPlayDiamondEffectFinish(object obj)
    {
        // With no item or no scene there is nothing to reopen; only the scene is reset here, and
        // the item is left as it was.
        if (item == null || string.IsNullOrEmpty(reportScene))
        {
            reportScene = string.Empty;
            return;
        }

        if (item.subItem.Equals("tongjiling"))
        {
            // This returns before the store check, so wanted items never reach ShowShop from here.
            CoroutineProxy.Start(UIWantedBuy.Show(uid,nick,string.Empty));
            return;
        }

        // Scene strings are matched exactly; any other scene falls through with no action and
        // keeps the stored state, as does a successful jump, so a later event repeats it until
        // Record or CleanPanel changes it.
        if (reportScene.Equals("store"))
        {
            ShowShop(item.buyType);
            return;
        }

        if (reportScene.Equals("quick"))
        {
            ShowQuick(item);
            return;
        }

    }

    /// <summary>
    /// Maps buy type to UIShop tab index: Money 0, Energy 1, Prop 2; any other type opens nothing.
    /// </summary>
    private void ShowShop(ShopType type)
    {
        switch (type)
        {
            case ShopType.Money:
                UIShop.Show(0);
                break;
            case ShopType.Energy:
                UIShop.Show(1);
                break;
            case ShopType.Prop:
                UIShop.Show(2);
                break;
        }
    }

    /// <summary>
    /// Money and Energy go to UIQuickPayment, Money passing ShortCutManager.QuickPayMoeny as the
    /// last argument and Energy passing 0. Every other buy type is dispatched by subItem: heart and
    /// fish to QuickBuy4Pet, three prop names to QuickBuyProp, and an unlisted subItem does
    /// nothing.
    /// </summary>
    private void ShowQuick(ShopListItem item)
    {
        switch (item.buyType)
        {
            case ShopType.Money:
                UIQuickPayment.Show(ShopType.Money, string.Empty, string.Empty, null, ShortCutManager.QuickPayMoeny);
                break;
            case ShopType.Energy:
                UIQuickPayment.Show(ShopType.Energy, string.Empty, string.Empty, null, 0);
                break;
            default:
                switch (item.subItem)
                {
                    case "heart":
                        QuickBuy4Pet.BuyHeart();
                        break;
                    case "fish":
                        QuickBuy4Pet.BuyFish();
                        break;
                    case "speaker":
                        QuickBuyProp.Buy("speaker", string.Empty, string.Empty);
                        break;
                    case "summon":
                        QuickBuyProp.Buy("summon", string.Empty, string.Empty);
                        break;
                    case "dungeongun":
                        QuickBuyProp.Buy("dungeongun", string.Empty, string.Empty);
                        break;
                }
                break;

        }
    }

    /// <summary>
    /// Overwrites any earlier record without firing anything; the jump happens only on the next
    /// "ShowPayRecord" event.
    /// </summary>
    public static void Record(ShopListItem item, string reportScene)
    {
        recoder.item = item;
        recoder.reportScene = reportScene;
    }

    /// <summary>
    /// These values are read only by the "tongjiling" branch of the event handler.
    /// </summary>
    public static void SetWantedInfo(string uid,string nick)
    {
        recoder.uid = uid;
        recoder.nick = nick;
    }

    /// <summary>
    /// Leaves uid and nick as they were.
    /// </summary>
    public static void CleanPanel()
    {
        recoder.item = null;
        recoder.reportScene = string.Empty;
    }

}
