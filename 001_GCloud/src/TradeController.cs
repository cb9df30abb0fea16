/*
 * Runs diamond purchases of shop items. TradeGoods checks price × times against the player's
 * diamonds, sends players who cannot afford it to UIPayVerify, and shows a UIShopTrade
 * confirmation first for "pay" purchases that are not Energy or Money. VerifyTradeGoods then
 * applies the trade locally in the editor through TradeEdtor, or posts it to paycenter/midasPay/.
 * PlayEffect handles the server reply: error codes show tips, and success updates diamonds, closes
 * the shop panels, plays the reward display and raises TradeGoodsSucc.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TradeController
{
    /// <summary>
    /// True only while PlayEffect's success branch runs, from the diamond update until after the
    /// reward display and events.
    /// </summary>
    private static bool s_isPlayingTradeEffect = false;
    public static bool IsPlayingTradeEffect
    {
        get
        {
            return s_isPlayingTradeEffect;
        }
        private set
        {
            s_isPlayingTradeEffect = value;
        }
    }

	public static void TradeGoods(ShopListItem item, System.Action close, string reportModule, string reportSubModule, int times = 1)
    {
		// price is a numeric string. For example, price "60", times 3 and 150 diamonds gives 180 >
		// 150, so the caller is closed and UIPayVerify opens instead.
		if (System.Convert.ToInt32(item.price) * times > Global.userData.Diamond.Value)
        {
			if (close != null)
            {
                close();
            }
			UIPayVerify.Show(item, times, reportModule, reportSubModule);
			return;
        }

        if (reportModule.Equals("pay") && item.buyType != ShopType.Energy && item.buyType != ShopType.Money)
		{
			// The confirmation dialog receives VerifyTradeGoods as its callback, so the trade
			// continues only through it.
			UIShopTrade.Show(item, VerifyTradeGoods);
			return;
		}
        VerifyTradeGoods(item.pid, reportModule, reportSubModule, times);
    }
    
	static void VerifyTradeGoods(string pid, string reportModule, string reportSubModule, int times)
    {
        // In the editor no request is sent, and TradeEdtor changes the local data directly.
        if (Application.isEditor)
        {
            CoroutineProxy.Start(TradeEdtor(pid, times));
            return;
        }

        // Set before the request and cleared in the response callback before PlayEffect starts.
        Global.loadingActive = true;
        
        WWWForm form = MakeWWWForm(pid, times);
        form = PayReportUtils.AddReportField(reportModule, reportSubModule, form);
        
        HTTP.Submit("paycenter/midasPay/", form, (json) =>
        {
            Global.loadingActive = false;
            CoroutineProxy.Start(PlayEffect(json, pid));
        });
    }

	public static IEnumerator PlayEffect(LitJson.JsonData json, string pid)
    {
        int ret = JsonUtils.GetRequestRet(json);
        if (ret != 0)
        {
			// -15103 and -15102 each show their own two-second tip, and any other nonzero code is
			// treated as a network failure.
			switch (ret)
			{
				case -15103:
					TopTip.Show(Language.GetText("UI.Shop.TradeFail.actionOffLine"), 2.0f);
					break;
				case -15102:
					TopTip.Show(Language.GetText("UI.Shop.TradeFail.productOffLine"), 2.0f);
					break;
				default:
					NetUtils.BadNetwork();
					break;
			}
        }
        else
        {
            IsPlayingTradeEffect = true;

            // Uses the server's "diamond" value, or keeps the current value if the key is absent.
            Global.userData.Diamond.Value = JsonUtils.GetInt(json, "diamond", Global.userData.Diamond.ValueInt);

            UIQuickPayment.CloseWithClean();
            QuickBuyProp.Hide();
            VIPMgr.HideAllPanel();

            UIWantedBuy.BuySucc();
            UIShop.Hide();

            // Compares the server's summon count with the local one before the rewards are
            // displayed, and acts on it only when a dungeon scene manager exists.
            bool isUseSummon = JsonUtils.GetInt(json, "summon", 0) - Global.userData.Summon.Value > 0;
            isUseSummon &= DungeonSceneManager.mInstance != null;

            yield return MonoSingleton<RewardMgr>.Instance
                .GetDisplayParamsForTotalValue(json)
                .SetDelay(0.3f)
                .Display()
                .WaitForComplete();

            UIWantedBuy.OnGetReward();

            // Listeners receive the catalogue item looked up by pid, not the response JSON.
            EventCenter.Invoke<ShopListItem>("TradeGoodsSucc", PaymentData.GetItemByPid(pid));

            if (isUseSummon)
            {
                CoroutineProxy.Start(UIDungeonUseSummon.Init());
            }

            IsPlayingTradeEffect = false;
        }
    }
    
	/// <summary>
	/// Builds the same request as VerifyTradeGoods but returns the operation without a callback, so
	/// the caller handles the reply.
	/// </summary>
	public static HTTPOperation RequestTrade(string pid, string reportModule, string reportSubModule, int times = 1)
    {
		WWWForm form = MakeWWWForm(pid, times);
        form = PayReportUtils.AddReportField(reportModule, reportSubModule, form);
        
        return HTTP.Submit("paycenter/midasPay/", form);
    }
	
	/// <summary>
	/// On Tencent the quantity goes in "count" and TencentRewardHelper adds its fields, while other
	/// platforms use "num".
	/// </summary>
	static WWWForm MakeWWWForm(string pid, int num)
    {
        WWWForm form = new WWWForm();
        form.AddField("pid", pid);
        
        if (Global.platform == Platform.Tencent)
        {
            form.AddField("count", num);
            TencentRewardHelper.Report(ref form);
        }
        else
        {
            form.AddField("num", num);
        }
        
        return form;
    }

    /// <summary>
    /// 直接加物品、道具给玩家
    /// 在编辑器代码中调用该方法
    /// </summary>
    /// <returns></returns>
	static IEnumerator TradeEdtor(string pid, int times = 1)
    {
		// An unknown pid does nothing. For example, price "10", buyNum 100 and times 2 for Money
		// removes 20 diamonds and builds {"money":200} for the increment display.
		var item = PaymentData.GetItemByPid(pid);

		if (item != null)
		{
			Global.userData.Diamond.Value -= int.Parse(item.price) * times;

			var json = new LitJson.JsonData();
			switch (item.buyType)
			{
			case ShopType.Money:
				json["money"] = item.buyNum * times;
				break;
			case ShopType.Energy:
				json["tili"] = item.buyNum * times;
				break;
			default:
				json[item.subItem] = item.buyNum * times;
				break;
			}
			
			UIQuickPayment.CloseWithClean();
			QuickBuyProp.Hide();
			VIPMgr.HideAllPanel();
			
			UIWantedBuy.BuySucc();
			UIShop.Hide();
			
			bool isUseSummon = JsonUtils.GetInt(json, "summon", 0) - Global.userData.Summon.Value > 0;
			isUseSummon &= DungeonSceneManager.mInstance != null;
			yield return MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForIncrement(json)
				.SetDelay(0.3f)
				.Display()
				.WaitForComplete();
			UIWantedBuy.OnGetReward();
			EventCenter.Invoke<ShopListItem>("TradeGoodsSucc", item);

			if (isUseSummon)
			{
				CoroutineProxy.Start(UIDungeonUseSummon.Init());
			}
		}
    }
}
