using System.Collections;
using LitJson;
using System;
using DG.Tweening;
using UnityEngine;
using XLua;


public static class PayController {

    static PayBase s_payChannel = new PayGoogle();

    static bool s_isAutoTrading = false;
    [CSharpCallLua]
    [Hotfix]
    static Func<bool> __Hitfix0_get_LoadingActive;
    [CSharpCallLua]
    [Hotfix]
    static Action<bool> __Hitfix0_set_LoadingActive;
    public static bool LoadingActive {
        [Hotfix]
        get {
            if (__Hitfix0_get_LoadingActive != null) {
                return __Hitfix0_get_LoadingActive();
            }
            return s_loadingActive;
        }
        [Hotfix]
        set {
            if (__Hitfix0_set_LoadingActive != null) {
                __Hitfix0_set_LoadingActive(value);
                return;
            }
            if (s_loadingActive != value) {
                s_loadingActive = value;
                Global.loadingActive = value;
            }
        }
    }
    [CSharpCallLua]
    [Hotfix]
    static Func<bool> __Hitfix0_get_IsAutoTrading;
    [CSharpCallLua]
    [Hotfix]
    static Action<bool> __Hitfix0_set_IsAutoTrading;
    public static bool IsAutoTrading
    {
        [Hotfix]
        get
        {
            if (__Hitfix0_get_IsAutoTrading != null)
            {
                return __Hitfix0_get_IsAutoTrading();
            }
            return s_isAutoTrading;
        }
        [Hotfix]
        private set
        {
            if (__Hitfix0_set_IsAutoTrading != null)
            {
                __Hitfix0_set_IsAutoTrading(value);
                return;
            }
            s_isAutoTrading = value;
        }
    }

    [CSharpCallLua]
    [Hotfix]
    static Action __Hitfix0_Init;
    [Hotfix]
    public static void Init() {
        if (__Hitfix0_Init != null)
        {
            __Hitfix0_Init();
            return;
        }
        if (Application.isEditor)
        {
#if UNITY_EDITOR
#if UNITY_IPHONE
            s_payChannel = new PayIOS();
#else
            s_payChannel = new PayGoogle();
#endif
#endif
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            s_payChannel = new PayIOS();
        }
        switch (Global.platform)
        {
            case Platform.Tencent:
                s_payChannel = new PayTencent();
                break;
        }
        EventCenter.AddListener("PaymentDelivery", s_payChannel.OnDelivery);
    }

    [CSharpCallLua]
    [Hotfix]
    static Action<ShopListItem, string, string, string, int> __Hitfix0_Pay;
    [Hotfix]
    public static void Pay(ShopListItem item, string reportModule, string reportSubModule, string autoTrade = null, int times = 1) {
        if (__Hitfix0_Pay != null)
        {
            __Hitfix0_Pay(item, reportModule, reportSubModule, autoTrade, times);
            return;
        }
        if ((int)item.buyType < 100) {
            return;
        }
        s_tradePID = autoTrade;
        s_tradeTimes = times;
        if (Application.isEditor)
        {
            EditorTest(item, reportModule, reportSubModule);
            return;
        }
        LoadingActive = true;
        s_payChannel.Order(item, reportModule, reportSubModule, OnOrderCallBack);
    }

    [CSharpCallLua]
    [Hotfix]
    static Action<bool> __Hitfix0_OnOrderCallBack;
    [Hotfix]
    static void OnOrderCallBack(bool succ) {
        if (__Hitfix0_OnOrderCallBack != null)
        {
            __Hitfix0_OnOrderCallBack(succ);
            return;
        }
        if (!succ) {
            OnPayFail();
            return;
        }
        s_payChannel.Pay();
    }

    [CSharpCallLua]
    [Hotfix]
    static Action<bool> __Hitfix0_OnPayFail;
    [Hotfix]
    public static void OnPayFail(bool isCancel = false) {
        if (__Hitfix0_OnPayFail != null)
        {
            __Hitfix0_OnPayFail(isCancel);
            return;
        }
        TopTip.Show(Language.GetText("UI.shop.payFail"), 2f);
        LoadingActive = false;
        s_tradePID = null;

        if (!isCancel)
        {
            new OperationFailureFeedbackController(OperationFailureFeedbackType.Pay);
        }
    }

    [CSharpCallLua]
    [Hotfix]
    static Func<JsonData, IEnumerator> __Hitfix0_OnPaySuccess;
    [Hotfix]
    public static IEnumerator OnPaySuccess(JsonData json = null) {
        if (__Hitfix0_OnPaySuccess != null)
        {
            return __Hitfix0_OnPaySuccess(json);
        }
        return OnPaySuccessRoutine(json);
    }

    static IEnumerator OnPaySuccessRoutine(JsonData json) {
        LoadingActive = false;
        HTTPOperation operation = null;
        if (!string.IsNullOrEmpty(s_tradePID)) {
            IsAutoTrading = true;
           operation =  TradeController.RequestTrade(s_tradePID, s_payChannel.ReportModule, s_payChannel.ReportSubModule, s_tradeTimes);
        }
        EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "had_pay"));
        if (UIShopTrade.NeedAutoShowShop) {
            UIShop.Show(3);
        }
        UIPayVerify.Hide();
        UIFirstPay.OnSuccess();
        VIPMgr.HideAllPanel();
        UIQuickPayment.CloseWithClean();
        if (s_payChannel.isPaing) {
            yield return FinishPay(json, operation == null);
        } else {
            yield return FinishRestore(json);
        }

        if (operation != null) {
            yield return FinishTrade(operation);
            IsAutoTrading = false;
        }
        if (json != null && json.Keys.Contains("pet"))
        {
            Pet.GainPet(JsonUtils.GetInt(json, "pet", 0));
        }
    }

    [CSharpCallLua]
    [Hotfix]
    static Action __Hitfix0_OnPayPropSuccess;
    [Hotfix]
    public static void OnPayPropSuccess() {
        if (__Hitfix0_OnPayPropSuccess != null)
        {
            __Hitfix0_OnPayPropSuccess();
            return;
        }
        LoadingActive = false;
        EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "had_pay"));
        UIPayVerify.Hide();
        UIFirstPay.OnSuccess();
        VIPMgr.HideAllPanel();
        TopTip.Show(Language.GetText("UI.shop.paySucc"), 2f);
        s_payChannel.Clean();
    }

    [CSharpCallLua]
    [Hotfix]
    static Func<JsonData, bool, IEnumerator> __Hitfix0_FinishPay;
    [Hotfix]
    static IEnumerator FinishPay(JsonData json, bool playDiamond) {
        if (__Hitfix0_FinishPay != null)
        {
            return __Hitfix0_FinishPay(json, playDiamond);
        }
        return FinishPayRoutine(json, playDiamond);
    }

    static IEnumerator FinishPayRoutine(JsonData json, bool playDiamond) {
        TopTip.Show(Language.GetText("UI.shop.paySucc"), 2f);
        var item = s_payChannel.item;
        if (item != null && !Utils.IsEditor
             && AdjustDelegate.Instance != null)
        {
            AdjustDelegate.Instance.SetRevenue(item.adjustAmount);
        }

        if (json != null)
        {
            yield return MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(json)
                .SetSourceType(RewardSourceType.Pay)
                .Display(playDiamond)
                .WaitForComplete();
        }
        else if (item != null)
        {
            if (item.buyType == ShopType.Diamond)
            {
                int diamond = item.buyNum;
                if (item.sale == saleType.firstDouble)
                {
                    diamond *= 2;
                }
                else if (item.addDiamond > 0)
                {
                    diamond += item.addDiamond;
                }

                yield return MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForDiamond(diamond)
                    .SetSourceType(RewardSourceType.Pay)
                    .Display(playDiamond)
                    .WaitForComplete();
            }
            else
            {
                yield return MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForVip(item.buyNum)
                    .SetSourceType(RewardSourceType.Pay)
                    .Display(playDiamond)
                    .WaitForComplete();
            }
        }

        if (item != null)
        {
            PaymentData.RemoveFirstDoubleMark(item.pid);
        }
        EventCenter.Invoke("PaySucc");
        s_payChannel.Clean();
    }

    [CSharpCallLua]
    [Hotfix]
    static Func<JsonData, IEnumerator> __Hitfix0_FinishRestore;
    [Hotfix]
    static IEnumerator FinishRestore(JsonData json) {
        if (__Hitfix0_FinishRestore != null)
        {
            return __Hitfix0_FinishRestore(json);
        }
        return FinishRestoreRoutine(json);
    }

    static IEnumerator FinishRestoreRoutine(JsonData json) {
        if (json != null) {
            while (Global.gameStatus != GameStatus.Playing) {
                yield return 0;
            }
            TopTip.Show(Language.GetText("UI.shop.paySucc"), 2f);

            yield return MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(json)
                .Display()
                .WaitForComplete();
        }
    }

    [CSharpCallLua]
    [Hotfix]
    static Func<object, IEnumerator> __Hitfix0_FinishTrade;
    [Hotfix]
    static IEnumerator FinishTrade(HTTPOperation operation) {
        if (__Hitfix0_FinishTrade != null)
        {
            return __Hitfix0_FinishTrade(operation);
        }
        return FinishTradeRoutine(operation);
    }

    static IEnumerator FinishTradeRoutine(HTTPOperation operation) {
        if (operation != null) {
            LoadingActive = true;
            yield return operation;
            LoadingActive = false;
            var tradeJson = operation.GetJsonData();
            yield return TradeController.PlayEffect(tradeJson, s_tradePID);
            s_tradePID = null;
        }
    }
    static string s_tradePID = null;
    static int s_tradeTimes = 1;

#region Editor
    [CSharpCallLua]
    [Hotfix]
    static Action<ShopListItem, string, string> __Hitfix0_EditorTest;
    [Hotfix]
    static void EditorTest(ShopListItem item, string reportModule, string reportSubModule) {
        if (__Hitfix0_EditorTest != null)
        {
            __Hitfix0_EditorTest(item, reportModule, reportSubModule);
            return;
        }
        s_payChannel.SetItem(item, reportModule, reportSubModule);
        CoroutineProxy.Start(OnPaySuccess());
    }

    static bool s_loadingActive = false; 
#endregion
}
