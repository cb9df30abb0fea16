/*
 * Implements the iOS App Store channel over PayBase: orders and deliveries use the iosPay
 * endpoints, the purchase starts natively by product id, and the delivery form carries the store
 * receipt. After a successful delivery, the native transaction is finished by its key. Every
 * method defers to its static delegate field when that field is set, and then skips its own body.
 */
using System;
using LitJson;
using UnityEngine;
using XLua;

//ios支付核心类.
public class PayIOS : PayBase {

    [CSharpCallLua]
    [Hotfix]
    static Action<PayIOS> _c__Hitfix0_ctor;
    public PayIOS() {
        orderURL = "iosPay/order/";
        deliveryURL = "iosPay/delivery/";
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
    }

    [CSharpCallLua]
    [Hotfix]
    static Action<PayIOS, Action<bool>> __Hitfix0_Submit;
    /// <summary>
    /// The order form gets the report fields appended and is posted with no response handler. If
    /// callBack is not null it is told true at once, so going on to the purchase never waits for
    /// the server's reply.
    /// </summary>
    protected override void Submit(Action<bool> callBack) {
        if (__Hitfix0_Submit != null)
        {
            __Hitfix0_Submit(this, callBack);
            return;
        }
        WWWForm form = GetOrderForm();
        form = PayReportUtils.AddReportField(ReportModule, ReportSubModule, form);
        HTTP.Submit(orderURL, form);
        if (callBack != null) callBack(true);
    }

    //ios支付调用.
    [CSharpCallLua]
    [Hotfix]
    static Action<PayIOS> __Hitfix0_Pay;
    public override void Pay() {
        if (__Hitfix0_Pay != null)
        {
            __Hitfix0_Pay(this);
            return;
        }
        // item must be set here, because its pid names the product.
        IOSNative.Buy(item.pid);
    }

    [CSharpCallLua]
    [Hotfix]
    static Func<PayIOS, WWWForm> __Hitfix0_GetDeliveryForm;
    public override WWWForm GetDeliveryForm() {
        if (__Hitfix0_GetDeliveryForm != null)
        {
            return __Hitfix0_GetDeliveryForm(this);
        }
        WWWForm form = PayReportUtils.AddReportField(ReportModule, ReportSubModule);
        // The receipt comes from the delivery JSON's "Receipt" field and is empty when that field
        // is missing.
        form.AddField("receipt", JsonUtils.GetString(jsonDelivery, "Receipt", String.Empty));
        return form;
    }

    [CSharpCallLua]
    [Hotfix]
    static Action<PayIOS> __Hitfix0_DesposeDeliverySucc;
    protected override void DesposeDeliverySucc() {
        if (__Hitfix0_DesposeDeliverySucc != null)
        {
            __Hitfix0_DesposeDeliverySucc(this);
            return;
        }
        // The transaction is finished using the delivery JSON's "key", and only then does the base
        // success handling run.
        IOSNative.FinishTransaction(JsonUtils.GetString(jsonDelivery, "key", String.Empty));
        base.DesposeDeliverySucc();
    }

    [CSharpCallLua]
    [Hotfix]
    static Func<PayIOS, JsonData, bool> __Hitfix0_IsRechargeSucc;
    protected override bool IsRechargeSucc(JsonData json) {
        if (__Hitfix0_IsRechargeSucc != null)
        {
            return __Hitfix0_IsRechargeSucc(this, json);
        }
        // An empty or missing Receipt is posted to report/info with subType ios and the raw JSON,
        // and the delivery is treated as failed.
        string receipt = JsonUtils.GetString(json, "Receipt", String.Empty);
        if (receipt.Length == 0) {
            WWWForm form = new WWWForm();
            form.AddField("type", "deliveryFail");
            form.AddField("subType", "ios");
            form.AddField("rawData", json.ToJson());
            HTTP.Submit("report/info", form);
            return false;
        }
        return true;
    }
}
