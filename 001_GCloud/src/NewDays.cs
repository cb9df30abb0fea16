/*
 * Tracks how many seconds remain until the next daily reset. init records the start time once, and
 * that step derives the reset moment from the login server timestamp and the configured time zone.
 * A coroutine then counts remainTime down each second, UpdateRemainTime recomputes it from the
 * clock, and each "NewDays" event pushes the reset a day later.
 */
using System;
using System.Collections;
using UnityEngine;

public class NewDays : MonoBehaviour
{
	private static long timeStampRefresh;

	public static long remainTime;

	private static int timeZone;

	private static int days;

	private static long _GameStartTimeStamp;

	public static void init()
	{
		remainTime = 9223372036854775807L;
		timeZone = Config.TimeZone;
		GameStartLocalTimeStamp = LocalTimeStamp;
		CoroutineProxy.Start(NewDays.CalculateTime());
		EventCenter.AddListener("NewDays", new UnityEngine.Events.UnityAction<object>(NewDays.OnNewDays));
	}

	private void OnDestroy()
	{
		EventCenter.RemoveListener("NewDays", new UnityEngine.Events.UnityAction<object>(NewDays.OnNewDays));
	}

	public static DateTime ConvertIntDateTime(long stamp)
	{
		DateTime d = new DateTime(1970, 1, 1);
		stamp += (long)(Config.TimeZone * 3600);
		return d.AddSeconds((double)stamp);
	}

	public static long LocalTimeStamp
	{
		get
		{
            DateTime now = DateTime.Now;
            // Ticks since 0001-01-01 minus the ticks at the Unix epoch, divided by ten million
            // ticks per second, give Unix seconds.
            return (now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000L;
		}
	}

	public static long GameStartLocalTimeStamp
	{
		get
		{
			return NewDays._GameStartTimeStamp;
		}
		set
		{
			// Only the first nonzero value is kept; later sets are ignored.
			if (NewDays._GameStartTimeStamp != 0L)
			{
				return;
			}
			NewDays._GameStartTimeStamp = value;
			NewDays.ServerTimeStamp = Global.userData.loginTimeStamp;
		}
	}

	public static long ServerTimeStamp
	{
		set
		{
			NewDays.TimeCanRefresh(value);
		}
	}

	private static void TimeCanRefresh(long serverStampNow)
	{
		// Seconds left in the server's UTC day, minus the zone offset, give the time to local
		// midnight: a server stamp at 10:00 UTC with zone 8 gives 86400 - 36000 - 28800 = 21600,
		// six hours from now.
		NewDays.timeStampRefresh = (long)(86400 - (int)(serverStampNow % 86400L) - NewDays.timeZone * 3600) + NewDays.LocalTimeStamp;
	}

	public static long UpdateRemainTime(long stamp = 0L)
	{
		if (NewDays.GameStartLocalTimeStamp == 0L)
		{
			return 9223372036854775807L;
		}
		if (stamp != 0L)
		{
			NewDays.ServerTimeStamp = stamp;
		}
		NewDays.remainTime = NewDays.timeStampRefresh - NewDays.LocalTimeStamp;
		return NewDays.remainTime;
	}

	[System.Diagnostics.DebuggerHidden]
	private static IEnumerator CalculateTime()
	{
		while (true)
		{
			NewDays.remainTime -= 1L;
			yield return new WaitForSeconds(1f);
		}
	}

	private static void OnNewDays(object obj)
	{
		NewDays.days++;
		// Each event moves the reset time forward by exactly one day.
		NewDays.timeStampRefresh += 86400L;
	}
}
