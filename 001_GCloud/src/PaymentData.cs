/*
 * Loads the shop catalogue from the server, sorts it into lists by category, and answers static
 * lookups for items, prices and quick-pay picks through a single instance that is created on first
 * use. Init picks the path: Tencent requests the list directly, while other platforms first call
 * paycenter/get/ and request the list only when an android or ios entry comes back. Load fills
 * three shared collections: diamond items under the "official" key, other categories in datas, and
 * every item by pid in items. isOfficialBack marks readiness and is set either directly or after
 * native store prices arrive through ProductInfoBack. Logout detaches the listeners and drops the
 * instance, so the next access builds a fresh one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;
using UnityEngine.Events;

/// <summary>
/// 支付数据
/// </summary>
public class PaymentData
{

    /// <summary>
    /// Key for the diamond list in propByCash, and the default payType that IsDataBack and
    /// CheckDataBack test.
    /// </summary>
    private const string official = "official";
    /// <summary>
    /// Becomes true once the diamond list is parsed, or, when a native store query is made, once
    /// ChangeValue has applied the localized prices.
    /// </summary>
    private bool isOfficialBack;


    /// <summary>
    /// A null value under the official key means a list request is pending; ChangeValue waits until
    /// a list is stored there.
    /// </summary>
    private Dictionary<string, List<ShopListItem>> propByCash; //钻石商品
    private Dictionary<string, List<ShopListItem>> datas; //other商品, item商品, ...
    /// <summary>
    /// Maps pid to item across all categories, holding the same instances as the lists, so price or
    /// sale changes made through it show in the lists too; a repeated pid overwrites the earlier
    /// entry.
    /// </summary>
    private Dictionary<string, ShopListItem> items; //所有商品的表


    /// <summary>
    /// Runs on the first access to paymentData, so each new instance subscribes to both events
    /// again.
    /// </summary>
    private PaymentData() {
        EventCenter.AddListener("ProductInfoBack", OnOfficialInfoBack);
        EventCenter.AddListener("Logout", OnLogout);
        propByCash = new Dictionary<string, List<ShopListItem>>();
        datas = new Dictionary<string, List<ShopListItem>>();
        items = new Dictionary<string, ShopListItem>();
    }

    #region 属性

    private static PaymentData _paymentData;
    /// <summary>
    /// Lazy creation; after OnLogout sets the field to null, the next access constructs a new,
    /// empty instance.
    /// </summary>
    private static PaymentData paymentData {
        get {
            if (_paymentData == null) {
                _paymentData = new PaymentData();
            }
            return _paymentData;
        }
    }

    /// <summary>
    /// 最后一次兑换开心币的汇率
    /// </summary>
    public static float lastMoneyRate { get; private set; }

    /// <summary>
    /// 最后一次兑换体力的汇率
    /// </summary>
    public static float lastEnergyRate { get; private set; }

    /// <summary>
    /// 开心币兑换汇率
    /// </summary>
    public static float moneyRate { get; private set; }

    /// <summary>
    /// 体力兑换汇率
    /// </summary>
    public static float energyRate { get; private set; }

    public static bool hasNewIslandRate = false;

    #endregion

    #region 公开方法

    public static void Init() {
        if (Global.platform == Platform.Tencent) {
            paymentData.LoadOfficial();
        }
        else {
            paymentData.LoadList();
        }
    }

    /// <summary>
    /// Removes both listeners so the discarded instance no longer reacts, and zeroes the static
    /// rates, which outlive the instance.
    /// </summary>
    private void OnLogout(object obj)
    {
        EventCenter.RemoveListener("ProductInfoBack", OnOfficialInfoBack);
        EventCenter.RemoveListener("Logout", OnLogout);
        _paymentData = null;

        lastMoneyRate = 0;
        lastEnergyRate = 0;
        moneyRate = 0;
        energyRate = 0;
    }

    /// <summary>
    /// 读取岛屿汇率
    /// </summary>
    /// <param name="json"></param>
    public static void SetIslandRate(JsonData json) {
        // Sets all four rates to 1 and clears hasNewIslandRate.
        lastMoneyRate = 1;
        lastEnergyRate = 1;
        moneyRate = 1;
        energyRate = 1;
        hasNewIslandRate = false;
    }
    #endregion

    #region 请求列表

    /// <summary>
    /// 加载商城列表
    /// </summary>
    private void LoadList() {
        WWWForm form = new WWWForm();
        form.AddField("subscriberId", Global.userData.subscriberId);
        HTTP.Submit("paycenter/get/", form, (json) => {
            // Any non-zero result sends the same request again at once.
            if (JsonUtils.GetRequestRet(json) != 0) {
                LoadList();
                return;
            }
            json = json["list"];
            LitJson.JsonData[] jsonArray = JsonUtils.ToArray(json);
            for (int j = 0, count1 = jsonArray.Length; j < count1; j++) {
                string type = JsonUtils.GetString(jsonArray[j], "type", string.Empty);
                if (string.IsNullOrEmpty(type))
                    continue;
                // Each android or ios entry nulls the diamond slot, which makes ChangeValue wait,
                // and then requests the list, so two matching entries send two requests.
                if ((type.Equals("android") || type.Equals("ios"))) {
                    propByCash[official] = null;
                    LoadOfficial();
                }
            }
        });
    }

    /// <summary>
    /// Seconds RetryDelay waits; LoadOfficial resets it to 1 before each fresh load, and each
    /// delayed retry adds 2.
    /// </summary>
    int delay = 1;
    /// <summary>
    /// 请求官方支付数据
    /// </summary>
    private void LoadOfficial() {
        // Other platforms request nothing here, so isOfficialBack stays false for them.
        switch (Global.platform) {
            case Platform.Oasis:
                delay = 1;
                Load("paycenter/list/");
                break;
            case Platform.Tencent:
                delay = 1;
                Load("paycenter/list/");
                break;
        }
    }

    /// <summary>
    /// 请求传入url
    /// </summary>
    private void Load(string url) {
        WWWForm form = new WWWForm();
        HTTP.SubmitWithoutStop(url, form, (json) => {
            // On failure, Playing retries through RetryDelay, Loading retries at once, and any
            // other status does not retry.
            if (JsonUtils.GetRequestRet(json) != 0) {
                if (Global.gameStatus == GameStatus.Playing) {
                    CoroutineProxy.Start(RetryDelay(url));
                } else if (Global.gameStatus == GameStatus.Loading) {
                    Load(url);
                }
            }
            else {
                // Order matters: the diamond list must exist before ResolutionOtherList adds
                // diamond-type entries to it, and Resolution replaces datas before datas["other"]
                // is written.
                json = JsonUtils.GetJson(json, "list");
                propByCash[official] = ResolutionDiamonds(json);
                datas = Resolution(json);
                ResolutionOtherList(official, JsonUtils.GetArray(json, "other"));
                // The native product query is reached only on Oasis without the SDK and outside
                // the editor; every other case marks the data ready here.
                if (Global.platform == Platform.Oasis) {
                    // 为兼容海外，设置金币后缀国际化名称
                    AdjustDelegate.Instance.SetCurrency(JsonUtils.GetString(json, "adjustCurrency", string.Empty));
                    if (Config.UseOasisSDK || Application.isEditor) {
                        isOfficialBack = true;
                        return;
                    }
                }
                else if(Global.platform == Platform.Tencent || Application.isEditor) {
                    isOfficialBack = true;
                    return;
                }


                // Collects pids of Diamond-or-higher items, and the native callback later reports
                // their prices through ProductInfoBack.
                string[] param = GetOfficialParam();
                if (param.Length > 0) {
                    if (Global.platform == Platform.Oasis) {
                        if (Utils.IsAndroid()) {
                            AndroidNative.QueryProductInfo(param);
                        }
                        else if (Utils.IsIPhone()) {
                            IOSNative.QueryProductInfo(param);
                        }
                    }
                }
                else {
                    Debug.LogError("Official Param is empty.");
                }
            }
        });
    }

    /// <summary>
    /// Trace from delay 1: failed retries wait 3, 5, 7, 9 and 11 seconds, and after that delay
    /// exceeds 10, so further failures stop retrying. While the shop or quick-payment UI is open,
    /// it retries the next frame without raising delay.
    /// </summary>
    IEnumerator RetryDelay(string url) {
        //商店页面或者快速支付界面显示时下一帧重试，否则延迟递增后重试
        if (delay <= 10) {
            if (UIShop.active || UIQuickPayment.isActive) {
                yield return 0;
            }
            else {
                delay += 2;
                yield return new WaitForSeconds(delay);
            }
            Load(url);
        }
    }
    #endregion

    #region 获取官方充值信息

    /// <summary>
    /// Handles ProductInfoBack in a coroutine because the native prices can arrive before the
    /// diamond list is parsed.
    /// </summary>
    void OnOfficialInfoBack(object obj) {
        JsonData json = (JsonData)obj;
        CoroutineProxy.Start(ChangeValue(json));
    }

    IEnumerator ChangeValue(JsonData data) {
        //等待钻石列表数据返回
        while (propByCash.ContainsKey(official) == false || propByCash[official] == null) {
            yield return 0;
        }
        JsonData[] jsonArray = JsonUtils.ToArray(data);
        for (int j = 0, count1 = jsonArray.Length; j < count1; j++) {
            // Android reads sku and price, other platforms productIdentifier and localizedPrice.
            // Unknown keys are logged and skipped, and a missing price keeps the current one.
            string key = JsonUtils.GetString(jsonArray[j], !Utils.IsAndroid() ? "productIdentifier" : "sku", string.Empty);
            if (string.IsNullOrEmpty(key) || items.ContainsKey(key) == false) {
                Debug.LogError("Unknow product:" + key);
                continue;
            }
            ShopListItem item = items[key];
            item.price = JsonUtils.GetString(jsonArray[j], !Utils.IsAndroid() ? "localizedPrice" : "price", item.price);
        }
        isOfficialBack = true;
    }

    /// <summary>
    /// 钻石商品解析
    /// </summary>
    private List<ShopListItem> ResolutionDiamonds(JsonData data)
    {
        List<ShopListItem> list = new List<ShopListItem>();
        // The list built on the line above is replaced; BuildListItem always returns a non-null
        // list.
        list = BuildListItem(JsonUtils.GetArray(data, "diamond"));
        return list;
    }

    /// <summary>
    /// 解析json
    /// </summary>
    private Dictionary<string, List<ShopListItem>> Resolution(JsonData data) {
        Dictionary<string, List<ShopListItem>> payDatas = new Dictionary<string, List<ShopListItem>>();
        // Skips diamond and other, which are parsed separately, as well as non-array or empty
        // values; each remaining key, such as money, tili or item, becomes its own category.
        if (data.Count <= 0) return payDatas;
        foreach (string key in data.Keys) {
            //钻石根另存
            if (key.Equals("diamond") || key.Equals("other") || !data[key].IsArray || data[key].Count <= 0) {
                continue;
            }
            payDatas[key] = BuildListItem(JsonUtils.GetArray(data, key));
        }
        return payDatas;
    }

    /// <summary>
    /// 构建兑换数据
    /// </summary>
    private List<ShopListItem> BuildListItem(JsonData[] data) {
        List<ShopListItem> list = new List<ShopListItem>();
        if (data == null || data.Length <= 0) return list;
        for (int i = 0, count = data.Length; i < count; i++) {
            var item = new ShopListItem(data[i]);
            list.Add(item);
            // Registers every built item by pid, so the lookups in items see all categories.
            items[item.pid] = item;
        }
        return list;
    }

    /// <summary>
    /// other类型解析,钻石现金兑换和other列表单独处理
    /// </summary>
    private void ResolutionOtherList(string payType, JsonData[] data) {
        // Always resets the other list, even when data is empty. Diamond-type entries are appended
        // to the diamond list that ResolutionDiamonds created just before.
        datas["other"] = new List<ShopListItem>();
        if (data == null || data.Length <= 0) return;
        for (int i = 0, count = data.Length; i < count; i++) {
            var item = new ShopListItem(data[i]);
            items[item.pid] = item;
            if (item.buyType == ShopType.Diamond) {
                propByCash[payType].Add(item);
            }
            else {
                datas["other"].Add(item);
            }
        }
    }

    /// <summary>
    /// 获取官方支付参数
    /// </summary>
    private string[] GetOfficialParam() {
        List<string> oParam = new List<string>();
        foreach (ShopListItem item in items.Values) {
            // Compares enum values, so Diamond and every ShopType value numbered above it count as
            // store-priced.
            if (item.buyType >= ShopType.Diamond) {
                oParam.Add(item.pid);
            }
        }
        return oParam.ToArray();
    }
    #endregion

    #region 公共静态方法
    /// <summary>
    /// 根据类型获取物品列表
    /// </summary>
    public static List<ShopListItem> GetItemList(string type) {
        // Returns the stored list itself, so callers see later changes to it. A missing category
        // or a null entry yields a fresh empty list.
        if (type.Equals("diamond")) {
            return paymentData.propByCash == null || paymentData.propByCash.ContainsKey(official) == false ? new List<ShopListItem>() : paymentData.propByCash[official];
        }
        return paymentData.datas == null || paymentData.datas.ContainsKey(type) == false ? new List<ShopListItem>() : paymentData.datas[type] ?? new List<ShopListItem>();
    }

    /// <summary>
    /// 获取通行证
    /// </summary>
    /// <returns></returns>
    public static ShopListItem GetWanted() {
        // Scans items in dictionary order and returns the first item with subItem "tongjiling", or
        // an empty item when none matches.
        if (paymentData.items == null) return new ShopListItem();
        foreach (ShopListItem item in paymentData.items.Values) {
            if (item.subItem.Equals("tongjiling")) {
                return item;
            }
        }
        return new ShopListItem();
    }

    /// <summary>
    /// 获取物品
    /// </summary>
    public static ShopListItem GetItemByPid(string pid) {
        // Unlike the other lookups, this returns null for an unknown pid.
        ShopListItem item = null;
        paymentData.items.TryGetValue(pid, out item);
        return item;
    }

    /// <summary>
    /// 根据道具类型获取
    /// </summary>
    /// <param name="propType"></param>
    /// <returns></returns>
    public static ShopListItem GetPropItem(string propType) {
        // vip is looked up in the diamond list, which must be loaded; otherwise a tip is shown and
        // an empty item returned. If no vip entry is found, the search falls through to the item
        // category.
        if (propType.Equals("vip")) {
            if (CheckDataBack(official) == false) return new ShopListItem();
            for (int j = 0, count1 = paymentData.propByCash[official].Count; j < count1; j++) {
                if (paymentData.propByCash[official][j].subItem.Equals("vip")) {
                    return paymentData.propByCash[official][j];
                }
            }
        }
        List<ShopListItem> list = GetItemList("item");
        for (int j = 0, count1 = list.Count; j < count1; j++) {
            if (list[j].subItem.Equals(propType)) {
                return list[j];
            }
        }
        return new ShopListItem();
    }

    /// <summary>
    /// 根据道具类型获取
    /// </summary>
    /// <param name="propType"></param>
    /// <returns></returns>
    public static ShopListItem[] GetPropItems(string propType) {
        List<ShopListItem> list = new List<ShopListItem>();
        List<ShopListItem> data = GetItemList("item");
        for (int j = 0, count1 = data.Count; j < count1; j++) {
            // Matches items whose subItem is propType or whose bundle contents include it.
            if (data[j].subItem == propType || data[j].buyItems != null && data[j].buyItems.ContainsKey(propType)) {
                list.Add(data[j]);
            }
        }
        list.Sort(SortPropItem);
        return list.ToArray();
    }

    /// <summary>
    /// Places bundles holding more than one item last, then sorts by ascending buyNum: buyNum 5
    /// against 10 gives -1, so 5 comes first. It never returns 0.
    /// </summary>
    private static int SortPropItem(ShopListItem item1, ShopListItem item2) {
        if (item1.buyItems != null && item1.buyItems.Count > 1) {
            return 1;
        }
        if (item2.buyItems != null && item2.buyItems.Count > 1) {
            return -1;
        }
        if (item2.buyNum > item1.buyNum) {
            return -1;
        }
        return 1;
    }

    /// <summary>
    /// 根据开心币数量计算钻石数量
    /// </summary>
    /// <returns></returns>
    public static ShopListItem GetItemByMoney4QuickPay(long money) {
        // needMoney is the shortfall against the user's current Money. Each entry's amount is
        // buyNum times quickDis if above 1, otherwise dis if above 1, otherwise 1, rounded; an
        // exact match returns at once.
        long needMoney = money - Global.userData.Money.Value;
        ShopListItem needItem = null;
        List<ShopListItem> datas = GetItemList("money");
        long num;
        for (int j = 0, count1 = datas.Count; j < count1; j++) {
            num = Mathf.RoundToInt(datas[j].buyNum * (datas[j].quickDis > 1 ? datas[j].quickDis : (datas[j].dis > 1 ? datas[j].dis : 1f)));
            if (num == needMoney) {
                return datas[j];
            }
            else {
                needItem = Despose4GetItem(needMoney, needItem, datas[j], num);
            }
        }
        return needItem;
    }

    /// <summary>
    /// 钻石
    /// </summary>
    private static ShopListItem Despose4GetItem(long need, ShopListItem needItem, ShopListItem item, long itemNum) {
        // The first item seen becomes the candidate. Trace for need 150 and amounts 100, 200, 300:
        // 100 is taken, 200 replaces it because 100 falls short, and 300 is rejected because 200
        // already covers the need and is smaller.
        if (needItem == null) {
            needItem = item;
        }
        long needItemNum = Mathf.RoundToInt(needItem.buyNum * (needItem.quickDis > 1 ? needItem.quickDis : (needItem.dis > 1 ? needItem.dis : 1f)));
        // A candidate that falls short of the need is replaced by any larger amount.
        if (needItemNum < need && needItemNum < itemNum) {
            needItem = item;
        }
        // A candidate above the need is replaced only by a smaller amount that still exceeds the
        // need.
        if (needItemNum > need && needItemNum > itemNum && itemNum > need) {
            needItem = item;
        }
        return needItem;
    }

    /// <summary>
    /// 根据钻石数量计算体力数量
    /// </summary>
    /// <returns></returns>
    public static ShopListItem GetItemByTili() {
        // Returns the tili item whose buyNum equals the user's buyNum, otherwise the nearest one
        // below or above it.
        ShopListItem lowerItem = null, upperItem = null;
        List<ShopListItem> datas = GetItemList("tili");
        for (int j = 0, count1 = datas.Count; j < count1; j++) {
            if (datas[j].buyNum == Global.userData.buyNum) {
                return datas[j];
            }
            else if (datas[j].buyNum < Global.userData.buyNum) {
                if (lowerItem == null || datas[j].buyNum > lowerItem.buyNum) {
                    lowerItem = datas[j];
                }
            }
            else if (datas[j].buyNum > Global.userData.buyNum) {
                if (upperItem == null || datas[j].buyNum < upperItem.buyNum) {
                    upperItem = datas[j];
                }
            }
        }
        if (lowerItem == null && upperItem == null) {
            return new ShopListItem();
        }
        if (lowerItem == null) {
            return upperItem;
        }
        if (upperItem == null) {
            return lowerItem;
        }
        // Ties go to the upper item: with a user value of 7 and neighbours 5 and 9, both distances
        // are 2, so 9 is returned.
        return Mathf.Abs(Global.userData.buyNum - lowerItem.buyNum) < Mathf.Abs(Global.userData.buyNum - upperItem.buyNum) ? lowerItem : upperItem;
    }

    /// <summary>
    /// 根据钻石汇率计算兑换后钻石快速支付数量
    /// </summary>
    /// <param name="need"></param>
    /// <returns></returns>
    public static ShopListItem GetItemByDiamond4Quick(int need) {
        // Walks the diamond list in stored order, skipping non-diamond types, and returns the
        // first whose rounded buyNum times quickDis reaches need (need 60, buyNum 50, quickDis 1.2
        // gives 60, returned). Otherwise it returns the last diamond item seen, or null if there
        // is none.
        if (CheckDataBack(official) == false) return new ShopListItem();
        List<ShopListItem> datas = paymentData.propByCash[official];
        ShopListItem needItem = null;
        for (int j = 0, count1 = datas.Count; j < count1; j++) {
            if (datas[j].buyType != ShopType.Diamond) continue;
            needItem = datas[j];
            if (Mathf.RoundToInt(datas[j].buyNum * datas[j].quickDis) >= need) {
                return datas[j];
            }
        }
        return needItem;
    }


    /// <summary>
    /// 是否已获取到数据
    /// </summary>
    public static bool IsDataBack(string payType = official) {
        // For the official type only the readiness flag counts; other types need a non-null list
        // in datas.
        if (payType.Equals(official)) {
            return paymentData.isOfficialBack;
        }
        return paymentData.datas.ContainsKey(payType) && paymentData.datas[payType] != null && (payType.Equals(official) == false || paymentData.isOfficialBack);
    }

    /// <summary>
    /// 是否已获取到数据
    /// </summary>
    public static bool CheckDataBack(string payType = official) {
        if (IsDataBack(payType)) {
            return true;
        }
        // Shows a two-second tip telling the player to retry opening the shop.
        TopTip.Show("Common.tryOpenShop", 2f, null);
        return false;
    }

    /// <summary>
    /// 获取物品描述
    /// </summary>
    public static string GetItemDesc(ShopListItem item, long num = 0) {
        // A num of 0 means the item's own buyNum is used.
        if (num == 0) {
            num = item.buyNum;
        }
        switch (item.buyType) {
            case ShopType.Money:
            case ShopType.Energy:
            case ShopType.Diamond:
                return Utils.FormatNum(num);
            case ShopType.Prop:
            case ShopType.VIP:
                // The property's shop name serves as the format string, with num filled in.
                return string.Format(Global.userData.GetUserPropertyData(item.subItem).NameForShop, num);
            case ShopType.Package:
                // Bundles list one formatted line per contained property, joined by newlines.
                if (item.buyItems != null) {
                    List<string> stringList = new List<string>();
                    foreach (string key in item.buyItems.Keys) {
                        stringList.Add(string.Format(Global.userData.GetUserPropertyData(key).NameForShop, item.buyItems[key]));
                    }
                    return string.Join("\n", stringList.ToArray());
                }
                else {
                    return string.Empty;
                }
        }
        return string.Empty;
    }

    /// <summary>
    /// 格式化价格（腾讯支付钻石需拼国际符号！）
    /// </summary>
    public static string FormatPrice(ShopListItem item) {
        // On Tencent, Diamond-or-higher items have their price wrapped in the localized
        // diamond-price template; all other items return the raw price.
        if (item.buyType >= ShopType.Diamond && Global.platform == Platform.Tencent) {
            string diamond = string.Format(Language.GetText("UI.Shop.diamondPrice"), item.price);
            if (item.buyType == ShopType.VIP && Global.userData.Vip.Status != VIPStatus.notVIP) {
                diamond = string.Format("{0}", diamond);
            }
            return diamond;
        }
        return item.price;
    }

    /// <summary>
    /// 获取道具最大折扣
    /// </summary>
    /// <returns></returns>
    public static float GetMaxShopDiscount() {
        // Each item's discount is quickDis if above 1, otherwise dis if above 1, otherwise 1, and
        // the largest is returned; with no items the result is 0.
        float dis = 1f; float lastDis = 0;
        foreach (var m in paymentData.items.Values) {
            dis = m.quickDis > 1 ? m.quickDis : 1;
            dis = dis == 1 && m.dis > 1 ? m.dis : dis;
            if (dis > lastDis) {
                lastDis = dis;
            }
        }
        return lastDis;
    }

    /// <summary>
    /// 由于下拉弹框通知成功后,立即发送此服务, 可能会导致丢通知. 
    /// 所以要删除中间状态,只剩两端状态(第一次双倍标志, 或无)
    /// </summary>
    /// <param name="pid"></param>
    public static void RemoveFirstDoubleMark(string pid) {
        paymentData.RemoveDoubleMark(pid);
    }

    private void RemoveDoubleMark(string pid)
    {
        // An unknown pid leaves everything unchanged; because the item is shared, the category
        // lists also see the cleared sale mark.
        if (items.ContainsKey(pid))
        {
            items[pid].sale = saleType.none;
        }
    }

    #endregion

}
