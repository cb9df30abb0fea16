/*
 * Routes notification, language and push calls to the Android or iOS native class chosen by
 * Application.platform. Other platforms get no call or a default value.
 */
using UnityEngine;

public class NativeInterface
{
	public static void RegisterNotify()
	{
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
			AndroidNative.RegisterNotify(Global.userData.uid.ToString());
			break;
		case RuntimePlatform.IPhonePlayer:
            // Only the Tencent platform binds the uid on iOS. ReportToken runs through
            // CoroutineProxy because this plain class cannot start coroutines itself.
            if (Global.platform == Platform.Tencent)
            {
                IOSNative.RegisterXGAccount(Global.userData.uid.ToString());
            }
			CoroutineProxy.Start(IOSNative.ReportToken());
			break;
		}
	}

	public static SystemLanguage GetSystemLanguage()
	{
		// Only Android queries the device, so every other platform returns Unknown.
		var lang = SystemLanguage.Unknown;
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
			lang = AndroidNative.GetSystemLanguage();
			break;
		}

		return lang;
	}

	public static void DisposePush()
	{
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
			AndroidNative.DisposePush();
			break;
		}
	}
	
	public static string deviceUniqueIdentifier {get{
		return SystemInfo.deviceUniqueIdentifier;
	}}
}
