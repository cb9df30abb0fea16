/*
 * Runs one purchase from order to delivery, with each payment channel supplying the
 * channel-specific parts. Order records the item and report labels, then Submit posts the order
 * form (pid plus report fields) to orderURL and tells the caller whether the reply's ret was OK.
 * The channel later calls OnDelivery with its result. Diamond purchases then poll deliveryURL in
 * the RequestDelivery coroutine, and other item types are reported as successful at once. A
 * non-null item means a purchase is in progress, and Clean drops it on every failure path.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class PayBase
{
    //充值订单信息
    public ShopListItem item;
    //充值报告
    private string _ReportModule;
    private string _ReportSubModule;

    public string ReportModule
    {
        get { return _ReportModule; }
        private set { _ReportModule = value; }
    }

    public string ReportSubModule
    {
        get { return _ReportSubModule; }
        private set { _ReportSubModule = value; }
    }

    //下单地址
    protected string orderURL;

    //1.2交付服务器对接地址
    protected string deliveryURL;

    //订单数据
    protected LitJson.JsonData jsonOrder;

    //交付服务器返回数据
    protected LitJson.JsonData jsonDelivery;

    //服务端交付数据, 和充值渠道指示的一致
    protected LitJson.JsonData jsonProperty;

    //正在充值哪种道具
    public bool isPaing { get { return item != null; } }

    //充值中回调
    //成功 1. 根据渠道返回数据, 已发道具, 计入购买, 等待服务器交付并通知
    //失败 1. 弹出提示
    //     2. 收档
    //在此收档是为了处理 "从充值到到账期间切换帐号会话导致收档失败" 的情况
    //此场景下不关注充值是否真正完成
    public void OnDelivery(object obj)
    {
        // A null obj casts to a null JsonData, so a missing channel result takes the failure
        // branch below.
        jsonDelivery = (LitJson.JsonData)obj;
        //交付失败
        if (jsonDelivery == null || !IsRechargeSucc(jsonDelivery))
        {
            //避免被卡住
            PayController.OnPayFail(JsonUtils.GetRequestRet(jsonDelivery) == (-1));
            Clean();
            return;
        }
        //直接获取交付成功信息
        if (item.buyType == ShopType.Diamond)
        {
            CoroutineProxy.Start(RequestDelivery());
            return;
        }
        PayController.OnPayPropSuccess();
    }

    //向服务器请求交付信息
    protected IEnumerator RequestDelivery()
    {
        HTTPOperation op = null;
        int retryTime = 0;
        // Replies that are empty or have no "ret" are retried up to 5 times, 1 s apart. After the
        // fifth failure the order is cleaned up and reported as failed.
        while (retryTime < 5)
        {
            // GetDeliveryForm is called again on each attempt, so each retry sends a freshly built
            // form.
            op = HTTP.Submit(deliveryURL, GetDeliveryForm());
            yield return op;

            jsonProperty = op.GetJsonData();
            if (jsonProperty == null || !jsonProperty.Keys.Contains("ret"))
            {
                yield return new WaitForSeconds(1f);
                retryTime++;
                continue;
            }

            break;
        }
        // The break above leaves retryTime below 5, so this branch runs only when all five replies
        // were unusable.
        if (retryTime >= 5)
        {
            Clean();
            PayController.OnPayFail(false);
            yield break;
        }
        // Only OK counts as delivered: this version has no code for "already certified".
        switch (JsonUtils.GetRequestRet(jsonProperty))
        {
            case ((int)HTTPRequestCode.rcOK):
            DesposeDeliverySucc();
                break;
            default:
                Clean();
                PayController.OnPayFail(false);
                break;
        }
    }

    /// <summary>
    /// Subclasses may override this to handle a confirmed delivery differently; the default hands
    /// the delivery reply to PayController.OnPaySuccess as a coroutine.
    /// </summary>
    protected virtual void DesposeDeliverySucc()
    {
        //开始依次领取道具并弹出钻石购买成功通知
        CoroutineProxy.Start(PayController.OnPaySuccess(jsonProperty));
    }

    /// <summary>
    /// Passing a null item here also makes isPaing false.
    /// </summary>
    public void SetItem(ShopListItem item, string reportModule, string reportSubModule)
    {
        this.item = item;
        ReportModule = reportModule;
        ReportSubModule = reportSubModule;
    }

    //下单
    public void Order(ShopListItem item, string reportModule, string reportSubModule, Action<bool> callBack)
    {
        SetItem(item, reportModule, reportSubModule);
        // With no item, no request is sent and the callback gets false at once.
        if (item == null)
        {
            if (callBack != null)
            {
                callBack(false);
            }
            return;
        }
        Submit(callBack);
    }

    //下单提交
    protected virtual void Submit(Action<bool> callBack)
    {
        //创建表单
        var form = GetOrderForm();
        // The form is reassigned because AddReportField returns the form that gets submitted.
        form = PayReportUtils.AddReportField(ReportModule, ReportSubModule, form);
        HTTP.Submit(orderURL, form, (LitJson.JsonData json) =>
        {
            jsonOrder = json;
            var retCode = JsonUtils.GetRequestRet(json);
            var ret = retCode == ((int)HTTPRequestCode.rcOK);
            if (callBack != null)
            {
                callBack(ret);
            }
            // On success, item and jsonOrder are kept for Pay and the later delivery; on failure
            // they are cleared, so isPaing turns false.
            if (!ret) {
                Clean();
            }
        });
    }

    //下单所需表单
    protected virtual WWWForm GetOrderForm()
    {
        WWWForm ret = new WWWForm();
        // Without an item the form is returned empty, with no pid field.
        if (item == null)
        {
            return ret;
        }
        ret.AddField("pid", item.pid);
        return ret;
    }

    //付款完成
    public abstract void Pay();

    //充值成功
    protected abstract bool IsRechargeSucc(LitJson.JsonData json);

    //向服务器发送交付请求
    public abstract WWWForm GetDeliveryForm();

    //清理
    public void Clean()
    {
        // jsonProperty and both URLs are left as they are; only the order state is reset.
        item = null;
        ReportModule = string.Empty;
        ReportSubModule = string.Empty;
        jsonOrder = jsonDelivery = null;
    }
}
