/*
 * Runs one form POST as an enumerator that a coroutine polls frame by frame. The constructor sets
 * up encryption and then does one of three things: starts the request, starts a background host
 * lookup, or, for guide requests, leaves the answer to a local responder. MoveNext then moves
 * through lookup, connection, one retry and timeout. When it finishes, it publishes the error and
 * passes its SetJsonData setter to HTTP.beforeCallback so that hook can store the response.
 */
using System;
using UnityEngine;
using LitJson;
using System.Net;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using ICSharpCode.SharpZipLib.GZip;

public class HTTPOperation : IEnumerator
{
    public enum HttpOpStatusType
    {
        None,
        Init,
        Dns,
        Connect,
        Finish,
        Max
    }

    /// <summary>
    /// The flag is static, so once a constructor clears it, the host lookup stays off for every
    /// later operation.
    /// </summary>
    private static bool IsEnableHttpDNS = false;

    private static readonly string DevHeaderTag = "X-A-Dev";

    private HttpOpStatusType _curStatus;
    private WWWForm _wwwForm;
    private float _timeout;
    private JsonData _jsonData;
    private float _startTime;
    private bool _isGuideRequest;
    private int _waitedFrame;
    private long _requestTimestamp;
    private string _url;
    private bool _isDone;
    private bool _isRetry;
    private string _errorInfo = string.Empty;

    //httpdns 
    private bool _isHttpDnsFinish;
    private string _dnsResolveIP = string.Empty;
    private string _replaceIpUrl = string.Empty;

    /// <summary>
    /// Maps a URL to the time value of a request to it that timed out. A later request to the same
    /// URL reuses that value, and a finished request removes it.
    /// </summary>
    private static readonly Dictionary<string, long> RequestTSDict = new Dictionary<string, long>();

    private string _gameUrl = string.Empty;

    public WWW www
    {
        get;
        private set;
    }

    public bool IsUseSymCrypt
    {
        get;
        private set;
    }

    public string SymCryptKey
    {
        get;
        private set;
    }

    /// <summary>
    /// Encryption follows the global switch and the user key, with two exceptions. The update check
    /// is always sent plain. Login, or an info report sent outside play, uses the shared key
    /// instead of the user key.
    /// </summary>
    private void SetupCryptConfig()
    {
        IsUseSymCrypt = Global.IsEnableSymCrypt;
        SymCryptKey = Global.userData.cryptKey;
        //appupdate 
        if ("appUpdate/check/" == _gameUrl)
        {
            IsUseSymCrypt = false;
            return;
        }
        //login 
        if ("game/login/" == _gameUrl || ("report/info/" == _gameUrl &&
            Global.gameStatus != GameStatus.Playing))
        {
            SymCryptKey = Global.SymKey;
        }
    }

    private void StartDnsResolve()
    {
        _isHttpDnsFinish = false;
        _dnsResolveIP = string.Empty;
        _replaceIpUrl = _url;

        // A URL with no host skips the lookup, and MoveNext then sends to the original URL.
        Uri uri = new Uri(_url);
        string host = uri.Host;
        if (string.IsNullOrEmpty(host))
        {
            _isHttpDnsFinish = true;
            _curStatus = HttpOpStatusType.Dns;
            return;
        }
        // The lookup runs off the main thread. Only a valid IP replaces the host; otherwise
        // _replaceIpUrl keeps the original URL.
        Loom.RunAsyncOnBackground(() =>
            {
                _dnsResolveIP = HttpDnsHelper.Instance.GetHostIpByHttpDNS(host);
                if (IsDnsResolveIpValid(_dnsResolveIP))
                    _replaceIpUrl = _url.Replace(host, _dnsResolveIP);
                _isHttpDnsFinish = true;
            });
        _curStatus = HttpOpStatusType.Dns;
        _startTime = Time.time;
        if (Debug.enabled)
            Debug.Log("start httpdns resolve, url=", _url);
    }

    private bool IsDnsResolveIpValid(string ip)
    {
        if (string.IsNullOrEmpty(ip) || ip == "0;0" || ip == "0,0")
            return false;
        return true;
    }

    private void AddSymCryptHeaders(Dictionary<string, string> headers)
    {
        string uid = Global.userData.uid.ToString();
        // Update checks and logins are sent with uid 0, and the signature is built over that same
        // uid.
        if ("appUpdate/check/" == _gameUrl || "game/login/" == _gameUrl) uid = "0";
        headers.Add("Syhm-Uid", uid);
        headers.Add("Syhm-Version", Global.SymVersion);
        headers.Add("Syhm-Sign", Utils.StringToMD5(Global.SymKey + uid + Global.SymVersion +
            NetUtils.GetFunctionName(_gameUrl)));
    }

    private byte[] EncodeWithSymCrypt(byte[] rawData)
    {
        // The encrypted bytes are sent as the UTF-8 bytes of their Base64 text, not as raw bytes.
        byte[] symCode = SymCrypt.EnCrypt(rawData, SymCryptKey);
        string base64Str = Convert.ToBase64String(symCode);
        return Encoding.UTF8.GetBytes(base64Str);
    }

    private void StartRequest()
    {
        // A URL that timed out before reuses its stored timestamp; any other URL uses the current
        // UTC time.
        _requestTimestamp = RequestTSDict.ContainsKey( _url ) ? 
            RequestTSDict[ _url ] : 
            Utils.ConvertUTCDateTimeMillisecond( DateTime.UtcNow );
        // On a retry the form already holds the time field, so adding it again would send it
        // twice.
        if (!_isRetry)
        {
            _wwwForm.AddField("time", _requestTimestamp.ToString());
        }
        Dictionary<string, string> headers = new Dictionary<string, string>(_wwwForm.headers);
        headers.Add("Cookie", "deviceToken=" + Global.userData.UserDeviceToken);
        if (UnityEngine.Application.isEditor)
        {
            headers.Add(DevHeaderTag, "1");
        }

        
        if (IsUseSymCrypt)
        {
            AddSymCryptHeaders(headers);
            www = new WWW(_url, EncodeWithSymCrypt(_wwwForm.data), headers);
        }
        else
        {
            www = new WWW(_url, _wwwForm.data, headers);
        }

        _startTime = Time.time;
        _curStatus = HttpOpStatusType.Connect;

        if (Debug.enabled)
            Debug.Log("send www request, url=", _url);
    }

	public HTTPOperation( string url, WWWForm wwwForm, float timeout )
	{
	    _curStatus = HttpOpStatusType.Init;
		_url = url;
		_wwwForm = ( wwwForm == null ? new WWWForm() : wwwForm );
		_timeout = timeout;
        // Guide requests never create a WWW because MoveNext answers them locally, so www stays
        // null for them.
        _isGuideRequest = GuideServerNew.IsGuideRequest(url);
        _gameUrl = NetUtils.ConvertFullUrlToGameUrl(url);
        if (IsEnableHttpDNS)
        {
            if (UnityEngine.Application.isEditor || !Global.IsTencentPlatform)
            {
                IsEnableHttpDNS = false;
            }
        }
        SetupCryptConfig();
        if (!_isGuideRequest)
        {
            if (IsEnableHttpDNS)
            {
                StartDnsResolve();
            }
            else
            {
                StartRequest();
            }
        }
	    
	}

	public object Current
	{
		get {
			return null;
		}
	}

	public void Reset()
	{
		
	}

	public bool MoveNext()
	{
		if( _isDone ) {
			return false;
		}
        if (_isGuideRequest)
        {
            // Trace: calls one to four raise _waitedFrame from 0 to 4 and return true. The fifth
            // call sees 4 > 3, fetches the local response and ends.
            if (_waitedFrame > 3)
            {
                GuideServerNew.Respond(_url, _wwwForm, SetJsonData);
                _isDone = true;
                return false;
            }
            else
            {
                _waitedFrame++;
                return true;
            }
        }
        if (_curStatus == HttpOpStatusType.Dns && IsEnableHttpDNS)
        {
            // A lookup that has taken two seconds or more is abandoned, and the original URL is
            // used.
            if (Time.time - _startTime >= 2.0f)
            {
                _isHttpDnsFinish = true;
                _replaceIpUrl = _url;
            }
            if (!_isHttpDnsFinish)
                return true;
            _url = _replaceIpUrl;
            if (!_isGuideRequest)
            {
                StartRequest();
            }
            return true;
        }
		if( www.isDone ) {
            // Success ends at once, but an error ends only after one retry. A failing URL is
            // therefore sent at most twice, and the second error is the one reported.
            if (string.IsNullOrEmpty(www.error) || _isRetry)
            {
                RequestTSDict.Remove( _url );
                HTTP.errMsg = _errorInfo = www.error;
                if (HTTP.beforeCallback != null)
                {
                    // The hook gets SetJsonData so it can store the response that GetJsonData
                    // later returns.
                    HTTP.beforeCallback(SetJsonData, this);
                }
                _isDone = true;
                return false;
            }
            if (Debug.enabled)
                Debug.Log("Retry: " + _url + ", error:" + www.error); 
            _isRetry = true;
            StartRequest();
			return true;
		}
        
        // The timeout counts from the latest StartRequest, so a retry gets a fresh full timeout.
        if (Time.time - _startTime >= _timeout)
        {
            // Keeping the timestamp means a resend to this URL carries the same time value.
            RequestTSDict[ _url ] = _requestTimestamp;
            HTTP.errMsg = _errorInfo = "Request timeout.";
            if (HTTP.beforeCallback != null)
            {
                HTTP.beforeCallback(SetJsonData, this);
            }
            _isDone = true;
            return false;
        }
		return true;
	}
	
	public JsonData GetJsonData()
	{
		return _jsonData;
	}
	
	public bool isDone 
    {
		get {
			return _isDone;
		}	
	}
	
	public string text
	{
		get {
			return ( www != null && www.isDone && !string.IsNullOrEmpty( www.text ) ? www.text : string.Empty );
		}
	}

    public string error
    {
        get
        {
            return _errorInfo;
        }
    }

    public bool retryed
    {
        get
        {
            return _isRetry;
        }
    }
	
	void SetJsonData( JsonData value )
	{
		_jsonData = value;
	}

    public static void ResetErrorTimes()
    {
    }

    public string GetErrorLog()
    {
        return string.Format("Error: {0}; Retryed: {1}.", _errorInfo, _isRetry);
    }
}
