using UnityEngine;
using System;

public class HttpDnsGoForiOS : MonoBehaviour
{
    private static HttpDnsGoForiOS _instance;
    
    public static HttpDnsGoForiOS Instance
    {
        get
        {
            // The object is created on first access; Unity allows this only on the main thread.
            if (null == _instance) 
            {
                _instance = new GameObject("HttpDnsGoForiOS").AddComponent<HttpDnsGoForiOS>();
            }
            return _instance;
        }
    }

    private Action<string> _onDnsNotify;

    public void SetDnsNotifyCallback(Action<string> cb)
    {
		// Only one callback is kept: a new one replaces the old, and null clears it.
		_onDnsNotify = cb;
    }
    
    void OnDnsReturn(string ipRet)
    {
		if (null != _onDnsNotify)
			_onDnsNotify(ipRet);
    }
	
    public void onDnsNotify(string ip)
	{
		Debug.Log("httpdns return:" + ip);
		string ipret = string.Empty;
	    // Fewer than two ';' fields gives an empty result. When the second field is not "0", it
	    // is wrapped in brackets; otherwise the first is used only if it is not "0".
	    string[] items = ip.Split(';');
	    if (null == items || items.Length <= 1) {
		    OnDnsReturn(ipret);
		    return;
	    }
	    
	    if (!items[1].Equals("0")) {
		    ipret = string.Format("[{0}]", items[1]);
	    } else if (!items[0].Equals("0")) {
		    ipret = items[0];
	    }
		OnDnsReturn(ipret);
    }
}
