/*
 * Throttles logins by the count of failed attempts and the time of the last attempt, both kept in
 * PlayerPrefs.
 */
using System;
using System.Collections;
using UnityEngine;

public class ForbidLogin
{
	private long _lastLoginTicks;

	private int _loginFailTimes;

	private WaitForSeconds _forbidInterval;

	public int LoginFailTimes
	{
		get
		{
			if (_loginFailTimes == -1)
			{
				_loginFailTimes = PlayerPrefs.GetInt("LoginFailTimes");
			}
			return _loginFailTimes;
		}
		set
		{
			if (_loginFailTimes != value)
			{
				_loginFailTimes = value;
				PlayerPrefs.SetInt("LoginFailTimes", _loginFailTimes);
			}
		}
	}

	public long LastLoginTicks
	{
		get
		{
			if (_lastLoginTicks == -1)
			{
				_lastLoginTicks = long.Parse(PlayerPrefs.GetString("LastLoginTicks", "0"));
			}
			return _lastLoginTicks;
		}
		set
		{
			if (_lastLoginTicks != value)
			{
				_lastLoginTicks = value;
				PlayerPrefs.SetString("LastLoginTicks", value.ToString());
			}
		}
	}

	public ForbidLogin()
	{
		// -1 marks a value not yet read, and the property getters then load it from PlayerPrefs
		// once.
		_lastLoginTicks = -1L;
		_loginFailTimes = -1;
		_forbidInterval = new WaitForSeconds(1.01f);
	}

	public bool IsNeedToForbidLogin()
	{
		return !Application.isEditor && GetForbiddenDuration() > 0;
	}

	public long GetForbiddenDuration()
	{
		// Ticks are 100 ns, so dividing by 10,000,000 gives elapsed seconds. Three failures lock
		// for 10 s, and each later multiple of three (6, 9, ...) locks for 300 s, minus the time
		// since LastLoginTicks. With 6 failures and 100 s elapsed this gives 200. The result goes
		// negative once the lock has passed.
		if (LoginFailTimes == 3)
		{
			return 10 - (DateTime.Now.Ticks - LastLoginTicks) / 10000000;
		}
		if (LoginFailTimes > 3 && LoginFailTimes % 3 == 0)
		{
			return 300 - (DateTime.Now.Ticks - LastLoginTicks) / 10000000;
		}
		return 0L;
	}

	public IEnumerator WaitForForbidden()
	{
		long duration = GetForbiddenDuration();
		if (duration > 0)
		{
			TopTip tip = TopTip.ShowForever(string.Format(Language.GetText("Login.forbidLogin"), duration));
			while (duration > 0)
			{
				tip.UpdateMessage(string.Format(Language.GetText("Login.forbidLogin"), duration));
				yield return _forbidInterval;
				duration--;
			}
			tip.Hide();
		}
	}
}
