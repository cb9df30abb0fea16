/*
 * Bridges the game to iOS device services. On an iPhone, Awake reads the device name, model and
 * language into static fields, strips the owner wording from the device name and publishes the
 * component as Instance. Purchase, push and payment calls go through static wrappers to private
 * underscore methods. The instance methods named On... receive JSON strings and forward them as
 * EventCenter events such as PaymentDelivery. ReportToken waits for the static token that
 * ReportRegId stores, then posts it to the server.
 */
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using LitJson;

public class IOSNative : MonoBehaviour
{
	/// <summary>
	/// Holds the owner name that IOSDeviceName pulls out of the raw device name, or an empty string
	/// when not running on an iPhone.
	/// </summary>
	public static string deviceName;
	public static string deviceModel;
	public static string language;
	/// <summary>
	/// 标记是否开启了设备推送
	/// </summary>
	public static bool isOpenPush;

	private static IOSNative _instance;

	/// <summary>
	/// Stays null when not running on an iPhone, because Awake returns before assigning it.
	/// </summary>
	public static IOSNative Instance
	{
		get { return _instance; }
	    private set { _instance = value; }
	}

	void Awake()
	{
		// Only this component is destroyed, not its GameObject. In that case language keeps its
		// previous value and Instance is never set.
		if (!Utils.IsIPhone())
		{
			deviceName = string.Empty;
			deviceModel = string.Empty;
			Destroy(this);
			return;
		}

		DontDestroyOnLoad(gameObject);
		string device = getDiveceInfo();
        JsonData data = JsonMapper.ToObject(device);
		deviceName = JsonUtils.GetString(data, "deviceName", string.Empty);
		deviceModel = JsonUtils.GetString(data, "deviceModel", string.Empty);
        language = JsonUtils.GetString(data, "Language", string.Empty);
		// deviceModel must be assigned first, because IOSDeviceName builds its patterns from the
		// static deviceModel rather than from a parameter.
		if (deviceName.Length > 0)
		{
			deviceName = IOSDeviceName(deviceName);
		}

        Instance = this;
	}

	/// <summary>
	/// Tries six regexes in order, each anchored to the whole string and built around deviceModel.
	/// They cover English possessives with and without quotes, Chinese 的 forms and a model-first
	/// "of/de" form. For example, with deviceModel "iPhone", "X's iPhone" fails the quoted first
	/// pattern, matches the second and returns "X".
	/// </summary>
	public static string IOSDeviceName(string deviceName)
	{
        string[] patterns = {	@"^""(?<name>.*)""'s\s+" + deviceModel + "$", 
								@"^(?<name>.*)'s\s+" + deviceModel + "$",
								@"^""(?<name>.*)""的\s*" + deviceModel + "$",
								@"^“(?<name>.*)”的\s*" + deviceModel + "$",
								@"^(?<name>.*)的\s*" + deviceModel + "$",
								@"^" + deviceModel + @"(\s+)(of|de)(?<name>.*)$"};
        string realName = string.Empty;
		for (int i = 0, imax = patterns.Length; i < imax; ++i )
		{
			var regex = new Regex(patterns[i]);
			var m = regex.Match(deviceName);
			if (m.Success)
			{
				realName = m.Groups["name"].Value;
				// A capture equal to the whole input does not stop the search, so later patterns
				// can still overwrite realName.
				if (realName != deviceName)
				{
					break;
				}
			}
		}

		// Both no match at all and an empty capture fall back to the unchanged input.
		if (string.IsNullOrEmpty(realName)) realName = deviceName;
		return realName;
	}

	private static void _QueryProductInfo(string ids)
	{
	}

	public static void QueryProductInfo(string[] ids)
	{
	}

	private static void _Init()
	{
	}

	private static string __getVersion()
	{
		return Application.version;
	}

	public static string GetVersion()
	{
		return __getVersion();
	}

	/// <summary>
	/// Packs the device details into JSON that Awake parses straight back. These keys must match
	/// the ones Awake reads, including the capitalised "Language".
	/// </summary>
	private static string getDiveceInfo()
	{
		JsonData info = new JsonData();
		info["deviceName"] = SystemInfo.deviceName;
		info["deviceModel"] = SystemInfo.deviceModel;
		info["Language"] = Application.systemLanguage.ToString();
		return info.ToJson();
	}

	private static void _Buy(string id)
	{
	}

	private static void _FinishTransaction(string key)
	{
	}

	private static void _SetXGAccount(string userid)
	{
	}

	private static void _OpenPushAuthUI() //NOTES：设备Push开关
	{
	}

	private static bool _IsPushPermissionOn()
	{
		return false;
	}

	public static bool IsPushPermissionOn()
	{
		return _IsPushPermissionOn();
	}
	public static void OpenPushAuthUI()
	{
		_OpenPushAuthUI();
	}
	
	private static void _RegisterXGToSystem()
	{
	}

	public static void RegisterXGToSystem()
	{
		_RegisterXGToSystem();
        // The account is bound only once a positive uid is known. Registration itself happens
        // either way.
        if (Global.userData.uid > 0)
        {
            _SetXGAccount(Global.userData.uid.ToString());
        }
	}

    /// <summary>
    /// Written by ReportRegId and polled by ReportToken.
    /// </summary>
    private static string token = null;

	/// <summary>
	/// Yields one frame at a time until a token exists, then posts it to report/token/. Because
	/// tryCount starts at 5 and is pre-decremented, at most 4 requests are sent. Failed requests
	/// are 4.5 seconds apart (3 × 1.5), and a ret of 0 ends the loop.
	/// </summary>
	public static IEnumerator ReportToken()
	{
		while (string.IsNullOrEmpty(IOSNative.token))
		{
			yield return 0;
		}

		int retryDelay = 3;
		int tryCount = 5;
		while (--tryCount > 0)
		{
			var form = new WWWForm();
			form.AddField("token", IOSNative.token);
			var httpReq = HTTP.Submit("report/token/", form);
			yield return httpReq;

			var json = httpReq.GetJsonData();
			var ret = JsonUtils.GetRequestRet(json);
			if (ret == 0)
			{
				Debug.Log("Report Token success:" + IOSNative.token);
				break;
			}

			Debug.Log("Report Token failed. ret:" + ret);
			yield return new WaitForSeconds(retryDelay * 1.5f);
		}
	}
	
	private static bool _InitMidasPay(string offerid, string zoneid, bool isDev)
	{
		return false;
	}

	private static void _BuyProductByID(string offerid,string productid,string diamondCount)
	{
	}

	private static void _BuyDirectProduct(string offerid,string productid,string price,string itemCount)
	{
	}

	private static void _BuySubscribeProduct(string offerid,string productid,string dayCount)
	{
	}

	private static readonly string Midas_iOS_OfferID = "MIDAS_IOS_OFFER_ID";
	private static readonly string Midas_iOS_Direct_OfferID = "MIDAS_IOS_DIRECT_OFFER_ID";
	private static readonly string DevEnv_Midas_Direct_OfferID = "MIDAS_DEV_DIRECT_OFFER_ID";
	/// <summary>
	/// Starts as the iOS direct offer ID and is switched to the dev one by UseDevEnvMidasOfferID.
	/// TencentPay reads it for direct purchases.
	/// </summary>
	private static string Cur_Midas_Direct_OfferID = Midas_iOS_Direct_OfferID;
	/// <summary>
	/// Defaults to "1" until InitMidas replaces it.
	/// </summary>
	private static string Midas_Zone_ID = "1";

	/// <summary>
	/// Holds the result of the latest _InitMidasPay call, made either by InitMidas or by
	/// RetryInitMidas.
	/// </summary>
	private static bool _isMidasInited = false;
	public void OnProductInfoBack(string param)
	{
		if(Utils.IsIPhone())
			EventCenter.Invoke("ProductInfoBack",JsonMapper.ToObject(param));
	}
	
	public void OnTransactionCanceled(string param)
	{
		if(Utils.IsIPhone())
		{
			EventCenter.Invoke("PaymentDelivery",JsonMapper.ToObject(param));
			PayController.LoadingActive = false;
		}
	}
	
	/// <summary>
	/// Like a cancellation, a failure raises PaymentDelivery and clears the loading state. A
	/// failure also shows the pay-failed tip.
	/// </summary>
	public void OnTransactionFailed(string param)
	{
		if(Utils.IsIPhone())
		{
			EventCenter.Invoke("PaymentDelivery",JsonMapper.ToObject(param));
			PayController.LoadingActive = false;
			TopTip.Show (Language.GetText ("UI.shop.payFail"));
		}
	}
	
	public void OnTransactionComplete(string param)
	{
		if(Utils.IsIPhone())
			EventCenter.Invoke("PaymentDelivery",JsonMapper.ToObject(param));
	}

    void OnMidasPayResult(string ret)
    {
        Debug.Log("midas return pay result:" + ret);

		// Unlike the transaction callbacks, this checks the game status rather than the platform.
		// Outside Playing the result is only logged, and LoadingActive is left as it was.
		if (Global.gameStatus == GameStatus.Playing)
        {
            EventCenter.Invoke("PaymentDelivery", JsonMapper.ToObject(ret));
            PayController.LoadingActive = false;
        }
    }

    void OnMidasNeedLogin(string paramNotNeed)
    {
		Debug.LogError("Midas Pay Failed: Need Re Login");
        PayController.LoadingActive = false;
        TipsPanel.Param param = new TipsPanel.Param(Language.GetText("Midas.NeedReLogin"));
        // Confirming the tip raises Logout. The callback's own parameter is not used.
        param.onOkClick = delegate ()
        {
            EventCenter.Invoke("Logout", null);
        };
        TipsPanel.Show(param);
    }

    public static void FinishTransaction(string key)
    {
    }

    public static void Buy(string productId)
    {
    }

    private static bool _isUseMidasDevEnv;

    public static bool IsUseMidasDevEnv { get {
		return _isUseMidasDevEnv;
	}
	private set {
		_isUseMidasDevEnv = value;
        }
    }

    void TryReInitMidas()
    {
        StartCoroutine(RetryInitMidas());
    }

    /// <summary>
    /// Makes three attempts, each after a 0.2 second wait, and stops at the first success. If all
    /// three fail, _isMidasInited stays false.
    /// </summary>
    IEnumerator RetryInitMidas()
    {
        int tryCount = 3;
        while (tryCount-- > 0)
        {
            yield return new WaitForSeconds(0.2f);
            _isMidasInited = _InitMidasPay(Midas_iOS_OfferID, Midas_Zone_ID, IsUseMidasDevEnv);
            if (_isMidasInited) break;
        }
    }

    public static void UseDevEnvMidasOfferID()
    {
		Cur_Midas_Direct_OfferID = DevEnv_Midas_Direct_OfferID;
    }

    public static void InitMidas(string zoneid, bool IsDevEnv)
    {
        // Zone and environment are stored before the first attempt, so that RetryInitMidas reuses
        // the same values.
        Midas_Zone_ID = zoneid;
        IsUseMidasDevEnv = IsDevEnv;
        _isMidasInited = _InitMidasPay(Midas_iOS_OfferID, Midas_Zone_ID, IsUseMidasDevEnv);

        if (!_isMidasInited)
        {
            // Retries need Instance to run the coroutine. If Awake never published it, a failed
            // init is not retried.
            if (null != IOSNative.Instance)
            {
                IOSNative.Instance.TryReInitMidas();
            }
        }

    }

    /// <summary>
    /// FirstPay and VIP items are bought directly, with price times ten as a string and a count of
    /// "1"; price "6" becomes "60". Diamond items are bought by ID with buyNum, and other buy types
    /// do nothing. int.Parse throws if price is not an integer.
    /// </summary>
    public static void TencentPay(ShopListItem item)
    {
        if (item.buyType == ShopType.FirstPay || item.buyType == ShopType.VIP)
        {
			int price = int.Parse(item.price) * 10;
			_BuyDirectProduct(Cur_Midas_Direct_OfferID, item.pid, price.ToString(), "1");
        }
        else if (item.buyType == ShopType.Diamond)
        {
            _BuyProductByID(Midas_iOS_OfferID, item.pid, item.buyNum.ToString());
        }
    }

    public static void RegisterXGAccount(string userid)
    {
		_SetXGAccount(userid);
    }

    public void ReportRegId(string pToken)
    {
		// Fills the static token that ReportToken is waiting on.
		token = pToken;
    }

    public void Log(string message)
    {
        if (Utils.IsIPhone())
        {
            Debug.Log("[iOS]" + message);
        }
    }

    public void OnMessage(string param)
    {
        if (Utils.IsIPhone())
        {
            Debug.Log("[Unity]OnMessage Param:" + param);
        }
    }
    
}
