/*
 * Implements the Tencent channel over PayBase, using the paycenter order and query endpoints. On
 * iPhone, and for diamond items elsewhere, no server order is placed. Otherwise, the order reply
 * supplies a token URL that Pay passes to the native Android purchase. A delivery counts as
 * successful when the request's return code is zero.
 */
using System;
using LitJson;
using UnityEngine;
using XLua;

public class PayTencent : PayBase {

    /// <summary>
    /// Submit writes this after a successful order and Pay reads it. It stays empty until then.
    /// </summary>
    private string goodsTokenUrl;

    [CSharpCallLua]
    [Hotfix]
    static Action<PayTencent> _c__Hitfix0_ctor;
    public PayTencent() {
        goodsTokenUrl = string.Empty;
        deliveryURL = "paycenter/midasQuery/";
        orderURL = "paycenter/order/";
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
    }

    [CSharpCallLua]
    [Hotfix]
    static Action<PayTencent> __Hitfix0_Pay;
    public override void Pay() {
        if (__Hitfix0_Pay != null)
        {
            __Hitfix0_Pay(this);
            return;
        }
        if (Utils.IsIPhone()) {
            IOSNative.TencentPay(item);
        } else {
            // Diamond items are bought with an empty token, because Submit places no server order
            // for them.
            if (item.buyType == ShopType.Diamond)
            {
                AndroidNative.PayTencent(item, string.Empty);
                return;
            }
            AndroidNative.PayTencent(item, goodsTokenUrl);
        }
    }

    [CSharpCallLua]
    [Hotfix]
    static Action<PayTencent, Action<bool>> __Hitfix0_Submit;
    /// <summary>
    /// callBack is called with no null check, so callers must pass one. For example, a non-diamond
    /// item on Android posts the order: a reply with ret 0 stores tokenUrl and reports true, while
    /// any other ret reports false and leaves the previous token in place.
    /// </summary>
    protected override void Submit(Action<bool> callBack) {
        if (__Hitfix0_Submit != null)
        {
            __Hitfix0_Submit(this, callBack);
            return;
        }
        if (Utils.IsIPhone()) {
            callBack(true);
            return;
        }
        if (item.buyType == ShopType.Diamond)
        {
            callBack(true);
            return;
        }
        WWWForm form = GetOrderForm();
        form = PayReportUtils.AddReportField(ReportModule, ReportSubModule, form);
        HTTP.Submit(orderURL, form, json => {
            if (JsonUtils.GetRequestRet(json) != 0) {
                callBack(false);
            } else {
                goodsTokenUrl = JsonUtils.GetString(json, "tokenUrl", string.Empty);
                callBack(true);
            }
        });
    }

    [CSharpCallLua]
    [Hotfix]
    static Func<PayTencent, WWWForm> __Hitfix0_GetOrderForm;
    protected override WWWForm GetOrderForm() {
        if (__Hitfix0_GetOrderForm != null)
        {
            return __Hitfix0_GetOrderForm(this);
        }
        // Tencent reward data is added by reference to the base order form before the form is
        // returned.
        WWWForm form = base.GetOrderForm();
        TencentRewardHelper.Report(ref form);
        return form;
    }

    [CSharpCallLua]
    [Hotfix]
    static Func<PayTencent, JsonData, bool> __Hitfix0_IsRechargeSucc;
    protected override bool IsRechargeSucc(JsonData json) {
        if (__Hitfix0_IsRechargeSucc != null)
        {
            return __Hitfix0_IsRechargeSucc(this, json);
        }
        // Only a return code of exactly 0 counts as recharged.
        return JsonUtils.GetRequestRet(json) == 0;
    }

    [CSharpCallLua]
    [Hotfix]
    static Func<PayTencent, WWWForm> __Hitfix0_GetDeliveryForm;
    public override WWWForm GetDeliveryForm() {
        if (__Hitfix0_GetDeliveryForm != null)
        {
            return __Hitfix0_GetDeliveryForm(this);
        }
        WWWForm form = PayReportUtils.AddReportField(ReportModule, ReportSubModule);
        // The query names the product by item.pid, so item must be set, and reward data is added
        // as it is for orders.
        form.AddField("pid", item.pid);
        TencentRewardHelper.Report(ref form);
        return form;
    }
}
