/*
 * Implements the Google Play channel over PayBase: orders and deliveries use the androidPay
 * endpoints, the native purchase starts with the server's order id and the item's pid, and
 * delivery sends the purchase JSON and signature. Each method first checks its static delegate
 * field, and if one is set it forwards the call with this instance and skips its own body.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;
using XLua;

public class PayGoogle : PayBase {
    [CSharpCallLua]
    [Hotfix]
    static Action<PayGoogle> _c__Hitfix0_ctor;
    /// <summary>
    /// The URLs are assigned before the delegate runs, so a set delegate sees them and may replace
    /// them.
    /// </summary>
    public PayGoogle() {
        orderURL = "androidPay/order/";
        deliveryURL = "androidPay/delivery/";
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
    }

    [CSharpCallLua]
    [Hotfix]
    static Action<PayGoogle> __Hitfix0_Pay;
    public override void Pay() {
        if (__Hitfix0_Pay != null)
        {
            __Hitfix0_Pay(this);
            return;
        }
        // A missing "orderId" in jsonOrder gives an empty string, not null. item must be set,
        // because its pid is sent as the sku.
        string orderId = JsonUtils.GetString(jsonOrder, "orderId", String.Empty);
        Hashtable reportParam = new Hashtable();
        reportParam.Add("orderId", orderId);
        reportParam.Add("sku", item.pid);

        AndroidNative.PayGoogle(reportParam);
    }

    [CSharpCallLua]
    [Hotfix]
    static Func<PayGoogle, WWWForm> __Hitfix0_GetDeliveryForm;
    public override WWWForm GetDeliveryForm() {
        if (__Hitfix0_GetDeliveryForm != null)
        {
            return __Hitfix0_GetDeliveryForm(this);
        }
        WWWForm form = PayReportUtils.AddReportField(ReportModule, ReportSubModule);
        // Absent "originalJson" or "signature" fields become empty strings in the form.
        form.AddField("receipt", JsonUtils.GetString(jsonDelivery, "originalJson", String.Empty));
        form.AddField("signature", JsonUtils.GetString(jsonDelivery, "signature", String.Empty));
        return form;
    }

    [CSharpCallLua]
    [Hotfix]
    static Action<PayGoogle> __Hitfix0_DesposeDeliverySucc;
    protected override void DesposeDeliverySucc() {
        if (__Hitfix0_DesposeDeliverySucc != null)
        {
            __Hitfix0_DesposeDeliverySucc(this);
            return;
        }
        // With no item held, the sku is taken from the delivery JSON's "sku" field, so the native
        // transaction can still be finished. The base success handling runs only after that.
        string sku = null;
        if (item == null) {
            sku = JsonUtils.GetString(jsonDelivery, "sku", string.Empty);
        } else {
            sku = item.pid;
        }
        AndroidNative.FinishTransaction(sku);
        base.DesposeDeliverySucc();
    }
   
    [CSharpCallLua]
    [Hotfix]
    static Func<PayGoogle, JsonData, bool> __Hitfix0_IsRechargeSucc;
    protected override bool IsRechargeSucc(JsonData json) {
        if (__Hitfix0_IsRechargeSucc != null)
        {
            return __Hitfix0_IsRechargeSucc(this, json);
        }
        // Both fields must be non-empty. For example, a payload with originalJson but no signature
        // is posted to report/info as deliveryFail with the raw JSON, and the delivery counts as
        // failed.
        string orginla = JsonUtils.GetString(json, "originalJson", String.Empty);
        string signature = JsonUtils.GetString(json, "signature", String.Empty);
        if (orginla.Length == 0 || signature.Length == 0) {
            WWWForm form = new WWWForm();
            form.AddField("type", "deliveryFail");
            form.AddField("subType", "android");
            form.AddField("rawData", json.ToJson());
            HTTP.Submit("report/info", form);//upload error .
            return false;
        }
        return true;
    }
}
