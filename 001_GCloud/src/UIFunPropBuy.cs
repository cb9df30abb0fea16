/*
 * Buy window for a fun prop, opened by UIFunPropDetail.Show when no items are held or the caller
 * only wants to buy. It fills in the price, remaining diamonds, maximum effective time and count,
 * card image and tip, and sends its confirm button to the base OnEnsureBtnClick. It then waits for
 * the trade-success event. When the traded item is this prop's shop item, it either closes or
 * carries the same parameters on into the use window.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 中标枪和破坏的互免之后的表。
/// 购买道具表
/// </summary>
public class UIFunPropBuy : UIFunPropDetail
{
    #region 组件
    [SerializeField]
    private Text _textRemainDiamond;
    [SerializeField]
    private Image _imgCard;
    [SerializeField]
    private Text _tip;
    [SerializeField]
    private Button ensureBtn;
    [SerializeField]
    private Text text_greenBtn;

    [SerializeField]
    private UnityEngine.UI.Image _priceIcon;
    #endregion


    #region 生命走起
    protected override void OnMsgInit()
    {
        base.OnMsgInit();

        ensureBtn.onClick.AddListener(OnEnsureBtnClick);
    }

    protected override void OnMsgRemove()
    {
        base.OnMsgRemove();

        ensureBtn.onClick.RemoveListener(OnEnsureBtnClick);
    }
    #endregion

    public static new void Open(object parms = null)
    {
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIFunPropBuy, null, parms));
    }

    protected override void SetView()
    {
        base.SetView();
        SetText();
        SetCard();
        SetTip();
    }

    private void SetText()
    {
        text_greenBtn.text = PaymentData.GetPropItem(PropType.GetPropertyName()).price;
        // The price icon and the icon under the diamond text are enabled only on the platform
        // value tested here, and hidden on every other.
        _priceIcon.enabled = Global.platform == Platform.Tencent;

        _textRemainDiamond.text = string.Format(Language.GetText("FunProp.Detail.diamond"), Global.userData.Diamond.Value);
        _textRemainDiamond.GetComponentInChildren<Image>().enabled = (Global.platform == Platform.Tencent);
        text_time.text = _parms.data.GetMaxEffectiveTime();
        text_effectiveCount.text = _parms.data.GetMaxEffectiveCount();
        _textRemainDiamond.gameObject.SetActive(true);
    }

    private void SetCard()
    {
        // The sprite key is the lowercased type name, so FunPropType.Police gives "police".
        _imgCard.sprite = Global.assets.rewardAssets.get(_parms.type.ToString().ToLower());
        _imgCard.SetNativeSize();
    }

    private void SetTip()
    {
        _tip.text = Language.GetText("FunProp.Detail.Buy." + _parms.type.ToString());
    }

    #region 生命走起
    protected override void OnInit()
    {
        base.OnInit();

        EventCenter.AddListener<object>("TradeGoodsSucc", ShowOnTradeSuccess);
    }
    protected override void OnWinDestroy()
    {
        EventCenter.RemoveListener<object>("TradeGoodsSucc", ShowOnTradeSuccess);
    }
    #endregion

    #region 事件响应
    private void ShowOnTradeSuccess(object shopItem)
    {
        // The event carries any traded item: the cast throws for a non-ShopListItem, and items
        // other than this prop's shop entry are ignored.
        if (shopItem == null || (ShopListItem)shopItem != PaymentData.GetPropItem(PropType.GetPropertyName()))//过滤其他商品id
            return;

        if (_parms.useParam != null && _parms.useParam.buyButNotUse)
            Close();
        else
            UIFunPropUse.Open(_parms);
    }
    #endregion
}
