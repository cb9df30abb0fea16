/*
 * Decides whether to offer a push-notification prompt and opens the platform permission screen.
 * ShowNotification checks isShowNotify, which also refreshes the per-version prompt counter, then
 * shows NotificationPanel and increments the counter.
 */
using UnityEngine;
using UnityEngine.Events;

public class NotificationContext
{
	private static NotificationContext mInstance;

	private int notifyTimes;

	public static NotificationContext Instance
	{
		get
		{
			return (mInstance == null) ? (mInstance = new NotificationContext()) : mInstance;
		}
	}

	public bool isOpened
	{
		get
		{
			if (Utils.IsAndroid())
			{
				return AndroidNative.IsPushPermissionOn();
			}
			// Any platform other than Android or iPhone reports false.
			return Utils.IsIPhone() && IOSNative.IsPushPermissionOn();
		}
	}

	public void OpenPushAuthUI()
	{
		if (Utils.IsAndroid())
		{
			AndroidNative.OpenPushAuthUI();
		}
		else if (Utils.IsIPhone())
		{
			// The first iPhone call runs RegisterXGToSystem and stores 1; every later call opens
			// the auth UI instead.
			if (!PlayerPrefs.HasKey("IsIosPopup"))
			{
				PlayerPrefs.SetInt("IsIosPopup", 0);
			}
			int @int = PlayerPrefs.GetInt("IsIosPopup");
			if (@int == 0)
			{
				IOSNative.RegisterXGToSystem();
				PlayerPrefs.SetInt("IsIosPopup", 1);
			}
			else
			{
				IOSNative.OpenPushAuthUI();
			}
		}
	}

	private bool isShowNotify
	{
		get
		{
			string fullVersion = Global.fullVersion;
			string @string = PlayerPrefs.GetString("PreviousVersion");
			if (string.IsNullOrEmpty(@string))
			{
				PlayerPrefs.SetString("PreviousVersion", fullVersion);
			}
			// A version change resets the counter, allowing two prompts per version; on first run
			// the empty stored string also differs, so the counter resets then too.
			if (@string != fullVersion)
			{
				UserPrefs.SetInt("NotificationTimes", 0);
				PlayerPrefs.SetString("PreviousVersion", fullVersion);
			}
			// Caches notifyTimes for ShowNotification, which increments it only after this getter
			// has run.
			notifyTimes = UserPrefs.GetInt("NotificationTimes", 0);
			return !isOpened && !Global.islandData.isShowNotify && notifyTimes < 2 && Global.userData.guide == 0;
		}
	}

	public void ShowNotification(UnityAction _callback = null)
	{
		if (isShowNotify)
		{
			NotificationPanel.ShowNotify(_callback);
			Global.islandData.isShowNotify = true;
			UserPrefs.SetInt("NotificationTimes", ++notifyTimes);
		}
	}
}
