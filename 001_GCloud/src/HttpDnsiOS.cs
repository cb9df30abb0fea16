/*
 * This is the iOS HttpDnsBase variant, and its Init does nothing. The lookup returns an empty
 * string, since ret starts empty and the first check returns it before any parsing.
 */
using UnityEngine;
using System;

public class HttpDnsiOS : HttpDnsBase
{
	public override void Init()
	{
		
	}
	
	public override string GetHostIpByHttpDNS(string url)
	{
		string ret = string.Empty;
		if (string.IsNullOrEmpty(ret)) {
		    return ret;
		}
	    string[] items = ret.Split(';');
	    if (null == items || items.Length <= 1) {
		    return ret;
	    }
	    
	    if (!items[1].Equals("0")) {
		    ret = string.Format("[{0}]", items[0]);
	    } else if (!items[0].Equals("0")) {
		    ret = items[0];
	    }
	    return ret;
	}
}
