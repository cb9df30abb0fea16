/*
 * Defines an HTTP DNS lookup interface with two variants. One returns the host name unchanged. The
 * other is for Android and calls a Java resolver through JNI. Init locates the current activity
 * and its application context, gets the resolver instance and initialises it. GetHostIpByHttpDNS
 * then queries the resolver object that Init stored, and it works only after Init has set that
 * object.
 */
using UnityEngine;
using System;

public class HttpDnsBase
{
	public virtual void Init()
	{

	}
	
	public virtual string GetHostIpByHttpDNS(string url)
	{
	    // The base lookup answers with an empty string.
	    return string.Empty;
	}
}

public class HttpDnsNotEnable : HttpDnsBase
{
	public override void Init()
	{
		
	}
	
	public override string GetHostIpByHttpDNS(string url)
	{
	    // Returns the input unchanged, so the host name itself serves as the address.
	    return url;
	}
}

public class HttpDnsAndroid : HttpDnsBase
{
    AndroidJavaObject m_dnsJo;
	AndroidJavaClass sGSDKPlatformClass;
    public override void Init()
    {
		AndroidJavaClass jcAndroidClass = new AndroidJavaClass("com.tencent.tmgp.syhm.MainActivity");
		
        if (null == jcAndroidClass) 
            return;
		
        AndroidJavaObject joContext = jcAndroidClass.GetStatic<AndroidJavaObject>("currentActivity");
		if (null == joContext) 
            return;
		
        AndroidJavaObject jaApplicationContext = joContext.Call<AndroidJavaObject>("getApplicationContext");
		AndroidJavaObject jcMSDKDnsResolver = new AndroidJavaObject("com.tencent.msdk.dns.MSDKDnsResolver");
        if (null == jcMSDKDnsResolver)
            return;
        m_dnsJo = jcMSDKDnsResolver.CallStatic<AndroidJavaObject>("getInstance");
		
        if (null == m_dnsJo) 
            return;
        m_dnsJo.Call("init", jaApplicationContext);
    }

    public override string GetHostIpByHttpDNS(string url)
    {
       // JNI calls need the calling thread attached to the VM. A nonzero result means attaching
       // failed, and null is returned.
       if(AndroidJNI.AttachCurrentThread() != 0)
       {
           return null;
       }
       
       string ret = m_dnsJo.Call<string>("getAddrByName", url);
       AndroidJNI.DetachCurrentThread();
       
       if (!string.IsNullOrEmpty(ret))
       {
          // If the answer holds ';'-separated parts, only the first is kept, so "a;b" becomes "a".
          ret = ret.Split(';')[0];
       }
       return ret;
    }
}
