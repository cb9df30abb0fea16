/*
 * Bridges Unity code to an Android activity and Java plugins through AndroidJavaClass and
 * AndroidJavaObject calls. Results come back through public instance methods that take a string,
 * which are parsed and forwarded as EventCenter events. One persistent component lives on Android;
 * elsewhere it removes itself in Awake, and most static entry points check Utils.IsAndroid first.
 * Store setup runs from Start unless Global.platform is Platform.Tencent, and product queries wait
 * on the isSupported flag that OnSetupComplete sets. Push registration keeps the id from
 * OnRegistered and reports it to the server in a retrying coroutine once a user id exists.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class AndroidNative : MonoBehaviour
{
    /// <summary>
    /// Public so it can be assigned from outside; GetSystemLanguage lowercases it and compares it
    /// with locale codes, and the default "Unknown" maps to SystemLanguage.Unknown.
    /// </summary>
    public static string language = "Unknown";
    /// <summary>
    /// Cache of the last parsed product list, keyed by pids and cleared whenever a different id
    /// list is requested.
    /// </summary>
    private static JsonData products;
    /// <summary>
    /// Comma-joined ids of the most recent query, used as the cache key for products.
    /// </summary>
    private static string pids;
    /// <summary>
    /// Store setup state: -1 until OnSetupComplete reports, 0 for failure, 1 for supported;
    /// WaitForSetup also treats any other reported value as finished.
    /// </summary>
    private static int isSupported = -1;
    /// <summary>
    /// Set only by OnRegistered with a non-empty id; RegisterNotify uses it to skip asking the
    /// plugin for a new id.
    /// </summary>
    private static string registrationId;
    /// <summary>
    /// Guards BluePayInit so the plugin's init is attempted at most once per process.
    /// </summary>
    private static bool isBluePayInited;

    /// <summary>
    /// Destroy(this) removes only this component, not the GameObject, so other components on it
    /// keep running off Android.
    /// </summary>
    void Awake()
    {
        if (!Utils.IsAndroid())
        {
            Destroy(this);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // On Platform.Tencent setup is skipped, so isSupported stays -1 and any product query
        // waits in WaitForSetup.
        if (Global.platform != Platform.Tencent)
        {            
            PaymentInit();
            SetupPayment();
        }
    }

    public static void ShareText(string subject, string body)
    {
        if (Utils.IsAndroid())
        {
            try
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                // Calls a "shareText" method on the current activity; if it is missing, the Java
                // exception is only logged.
                jo.Call("shareText", subject, body);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message + "\n" + e.StackTrace);
            }
        }
    }

    void PaymentInit()
    {
        if (Utils.IsAndroid())
        {
            Debug.Log("[Unity PaymentInit]");
            bool enabledDebug = true;   // 默认值
            try
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                // Runs before SetupPayment in Start and hands the activity
                // Config.Base64EncodedPublicKey together with the debug flag.
                jo.Call("init", Config.Base64EncodedPublicKey, enabledDebug);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message + "\n" + e.StackTrace);
            }
        }
    }

    /// <summary>
    /// Receives the setup result as a numeric string; a non-numeric value makes int.Parse throw a
    /// FormatException before isSupported changes.
    /// </summary>
    public void OnSetupComplete(string result)
    {
        isSupported = int.Parse(result);
        if (isSupported == 0)
            Debug.LogError("[AndroidNative]Setup Failed.");
    }

    void SetupPayment()
    {
        if (Utils.IsAndroid())
        {
            try
            {
                Debug.Log("[Unity SetupPayment]");
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                // The outcome arrives later through OnSetupComplete, not as a return value.
                jo.Call("setup");
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message + "\n" + e.StackTrace);
            }
        }
    }

    /// <summary>
    /// Example: ids {"a","b"} become "a,b"; if that matches the previous key and products is
    /// cached, ProductInfoBack fires at once with no Java call. The same ids in another order form
    /// a different key and clear the cache.
    /// </summary>
    public static void QueryProductInfo(string[] ids)
    {
        string param = string.Join(",", ids);
        if (pids != param)
            products = null;
        pids = param;
        if (products != null)
        {
            EventCenter.Invoke("ProductInfoBack", products);
            return;
        }
        // Queries at once only when setup has succeeded; otherwise a coroutine waits for
        // OnSetupComplete.
        if (isSupported == 1)
            Query(pids);
        else
            CoroutineProxy.Start(WaitForSetup(pids));
    }

    /// <summary>
    /// Polls once per frame: if isSupported becomes 0 the loop ends with no query and no event, and
    /// any other value besides -1 sends the query for the ids captured when it started.
    /// </summary>
    static IEnumerator WaitForSetup(string pids)
    {
        while (isSupported != 0)
        {
            if (isSupported != -1)
            {
                Query(pids);
                yield break;
            }

            yield return 0;
        }
    }

    static void Query(string ids)
    {
        if (Utils.IsAndroid())
        {
            try
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                // The product list returns asynchronously through OnProductInfoBack.
                jo.Call("loadProductList", ids);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message + "\n" + e.StackTrace);
            }
        }
    }

    public void OnProductInfoBack(string param)
    {
        if (Utils.IsAndroid())
        {
            try
            {
                Debug.Log("[Unity OnProductInfoBack]" + param);
                // Replaces the cache before raising the event; malformed JSON is logged, and then
                // neither the cache nor listeners are updated.
                products = JsonMapper.ToObject(param);
                EventCenter.Invoke("ProductInfoBack", products);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message + "\n" + e.StackTrace);
            }
        }
    }

    public void OnMessage(string message)
    {
        if (Utils.IsAndroid())
        {
            Debug.Log("[Unity]OnMessage Param:" + message);
        }
    }      

    public static void BluePayInit()
    {
        if (Utils.IsAndroid())
        {
            if (isBluePayInited)
                return;

            try
            {
                // The flag is set before the Java call, so a failing init is not attempted again.
                isBluePayInited = true;
                AndroidJavaClass jc = new AndroidJavaClass("com.brarolia.bulepaylibrary.BluePayPlugin");
                jc.CallStatic("init");
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message + "\n" + e.StackTrace);
            }
        }
    }

    public static void PayGoogle(Hashtable ht)
    {
        // Both keys are required or nothing happens; values that are not strings throw
        // InvalidCastException here, outside the try block.
        if (!ht.ContainsKey("orderId") || !ht.ContainsKey("sku"))
            return;

        string param = (string)ht["orderId"];
        string sku = (string)ht["sku"];
        Debug.Log("[Unity Buy]orderId:" + param + ",sku:" + sku);

        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // Sends the user's uid and channel from Global.userData along with the order id and
            // sku.
            jo.Call("makePurchase", param, sku, Global.userData.uid.ToString(), Global.userData.channel);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
        }
    }

    public static void PayTencent(ShopListItem item, string goodsTokenUrl = "")
    {       
        Debug.Log("[Unity Buy]" + item.pid);
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.tencent.tmgp.syhm.MainActivity");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // With a token URL the activity gets the product id and the URL; without one it gets
            // only buyNum as a string.
            if (!string.IsNullOrEmpty(goodsTokenUrl))
            {
                jo.Call("Pay", item.pid, goodsTokenUrl);
            }
            else
            {
                jo.Call("Pay", item.buyNum.ToString());
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
        }
    }

    /// <summary>
    /// Completion, cancellation and failure all raise the same "PaymentDelivery" event, so
    /// listeners must read the outcome from the JSON payload.
    /// </summary>
    public void OnTransactionComplete(string param)
    {
        if (Utils.IsAndroid())
        {
            Debug.Log("[Unity OnTransactionComplete]" + param);
            EventCenter.Invoke("PaymentDelivery", JsonMapper.ToObject(param));
        }
    }

    public void OnTransactionCanceled(string param)
    {
        if (Utils.IsAndroid())
        {
            Debug.Log("[Unity OnTransactionCanceled]" + param);
            EventCenter.Invoke("PaymentDelivery", JsonMapper.ToObject(param));
        }
    }

    public void OnTransactionFailed(string param)
    {
        if (Utils.IsAndroid())
        {
            Debug.Log("[Unity OnTransactionFailed]" + param);
            EventCenter.Invoke("PaymentDelivery", JsonMapper.ToObject(param));
        }
    }

    public void Log(string message)
    {
        if (Utils.IsAndroid())
        {
            Debug.Log("[Android]" + message);
        }
    }

    public static void FinishTransaction(string pid)
    {
        if (Utils.IsAndroid())
        {
            Debug.Log("[Unity FinishTransaction]pid:" + pid);

            try
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                // Passes the product id to the activity's "consume" method after a delivery has
                // been handled.
                jo.Call("consume", pid);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message + "\n" + e.StackTrace);
            }
        }
    }

    public void OnRegistered(string json)
    {
        if (Utils.IsAndroid())
        {
            Debug.Log("ReportRegId:" + json);
            JsonData jd = JsonMapper.ToObject(json);
            // Reads "regId" from the JSON; when it is missing or empty, nothing is stored or
            // reported.
            string regId = JsonUtils.GetString(jd, "regId", string.Empty);
            if (!string.IsNullOrEmpty(regId))
            {
                registrationId = regId;
                // Without a logged-in uid the id is only stored; a later RegisterNotify call
                // reports it.
                if (Global.userData.uid > 0)
                {
                    CoroutineProxy.Start(Report(registrationId));
                }                
            }
        }
    }

    static IEnumerator Report(string regId)
    {
        if (!string.IsNullOrEmpty(regId))
        {
            var form = new WWWForm();
            form.AddField("token", regId);
            HTTP.Submit("report/token/", form);
            // Backoff between failed reports: waits of 2, 3, 4.5, 6.75 seconds and so on, each 1.5
            // times the last and capped at 30; the loop ends only when the server returns ret 0.
            float timeout = 2f;
            while (true)
            {
                var op = HTTP.Submit("report/token/", form);
                yield return op;
                var jd = op.GetJsonData();
                int ret = JsonUtils.GetRequestRet(jd);
                if (ret == 0)
                    break;                
                yield return new WaitForSeconds(timeout);
                timeout = Mathf.Min(timeout * 1.5f, 30f);
            }
        }
    }

    public void OnRegisterError(string error)
    {
        if (Utils.IsAndroid())
        {            
            Debug.LogError(error);
        }
    }

    public static void RegisterNotify(string account = "")
    {
        if (Utils.IsAndroid())
        {
            // The Platform.Tencent branch registers against an account string; the other branch
            // asks GcmPlugin for an id only when none is stored yet, and otherwise reports the
            // stored id again.
            if (Global.platform == Platform.Tencent)
            {
                Debug.Log("[Unity RegisterXG]" + account);
                try
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    jo.Call("RegisterXGWithAccout", account);
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e.Message + "\n" + e.StackTrace);
                }
            }
            else 
            {
                Debug.Log("[Unity RegisterGcm]");
                if (string.IsNullOrEmpty(registrationId))
                {
                    try
                    {
                        AndroidJavaClass jc = new AndroidJavaClass("com.brarolia.gcmlibrary.GcmPlugin");
                        jc.CallStatic("register");
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError(e.Message + "\n" + e.StackTrace);
                    }
                }
                else if (Global.userData.uid > 0)
                {
                    CoroutineProxy.Start(Report(registrationId));
                }
            }
        }          
    }

    public static void DisposePush()
    {
        if (Utils.IsAndroid() && Global.platform != Platform.Tencent)
        {
            string notify = null;
            try
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.brarolia.gcmlibrary.GcmPlugin");
                // The last clicked notification is read before all notifications are cleared, so
                // it is captured first.
                notify = jc.CallStatic<string>("getLastClickedNotification");
                jc.CallStatic("clearAllNotification");
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message + "\n" + e.StackTrace);
            }

            if (!string.IsNullOrEmpty(notify))
            {
                var form = new WWWForm();  
                JsonData jd = JsonMapper.ToObject(notify); 
                form.AddField("custom_content", JsonUtils.GetString(jd, "custom_content", string.Empty));
                // Reports only the notification's custom_content field and does not wait for or
                // check the server reply.
                HTTP.Submit("xinge/report/", form);                
            }
        }
    }

    /// <summary>
    /// Returns false off Android and whenever the Java call throws.
    /// </summary>
    public static bool IsPushPermissionOn()
    {
        if (Utils.IsAndroid())
        {
            try
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                bool on = jo.Call<bool>("isNotificationEnabled");
                return on;
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }
        else
        {
            // Unsupport Other OS, Return false.
            return false;
        }
    }

    public static void OpenPushAuthUI()
    {
        if (Utils.IsAndroid())
        {
            try
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("requestPermission");
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public static SystemLanguage GetSystemLanguage()
    {
        var lang = SystemLanguage.Unknown;
        if (Utils.IsAndroid())
        {
            // Lowercasing makes the match case-insensitive, so "IN_ID" and "in_id" both map to
            // Indonesian; every other code, and any platform other than Android, gives Unknown.
            var id = language.ToLower();
            switch (id)
            {
                case "in_id":
                case "id_id":
                    lang = SystemLanguage.Indonesian;
                    break;
            }
        }
        return lang;
    }

    /// <summary>
    /// Unlike most entry points here, this does not check Utils.IsAndroid and relies on the try
    /// block for other platforms.
    /// </summary>
    public static void MidasInit(string zoneid, bool isMidasEnvTest, bool isServerEnvTest)
    {
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.tencent.tmgp.syhm.MainActivity");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("MidasInit", zoneid, isMidasEnvTest, isServerEnvTest);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
        }
    }

    public static string GetNetworkType()
    {
        if(!Utils.IsAndroid())
            return string.Empty;

        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.tencent.tmgp.syhm.MainActivity");
            // Returns the Java string as it comes back, while GetOperatorName turns a null result
            // into an empty string.
            return jc.CallStatic<string>("GetNetworkType");
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
        }
        return string.Empty;
    }

    public static string GetOperatorName()
    {
        if (!Utils.IsAndroid())
            return string.Empty;
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.tencent.tmgp.syhm.MainActivity");
            var request = jc.CallStatic<string>("GetOperatorName");
            return request ?? string.Empty;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
        }
        return string.Empty;
    }
}
