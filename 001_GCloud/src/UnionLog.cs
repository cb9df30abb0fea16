/*
 * Wraps Unity's Debug output so that messages, warnings, errors and exceptions print only when
 * their own flag is on. Text lines can be prefixed with a timestamp and a "[Union]-[module]" tag.
 * In the code shown, every flag starts false.
 */
using System;
using UnityEngine;

public sealed class UnionLog
{
	/// <summary>
	/// Unassigned bools default to false, so both prefixes are off unless these fields are set.
	/// </summary>
	private bool m_EnableTime;

	private bool m_EnableModule;

	private bool m_EnableMessageLog = false;

	private bool m_EnableWarningLog = false;

	private bool m_EnableErrorLog = false;

	private bool m_EnableExceptionLog = false;

	public void Message(UnionLogType module, object message)
	{
		if (this.m_EnableMessageLog)
		{
			UnityEngine.Debug.Log(this.GetLogString(module, message));
		}
	}

	public void Warning(UnionLogType module, object message)
	{
		if (this.m_EnableWarningLog)
		{
			UnityEngine.Debug.LogWarning(this.GetLogString(module, message));
		}
	}

	public void Error(UnionLogType module, object message)
	{
		if (this.m_EnableErrorLog)
		{
			UnityEngine.Debug.LogError(this.GetLogString(module, message));
		}
	}

	/// <summary>
	/// Exceptions are passed through without the time or module prefix.
	/// </summary>
	public void Exception(Exception exception)
	{
		if (this.m_EnableExceptionLog)
		{
			UnityEngine.Debug.LogException(exception);
		}
	}

	/// <summary>
	/// A disabled prefix becomes an empty string, but the space before the message remains. With
	/// both prefixes off, the output is a space followed by the message.
	/// </summary>
	private string GetLogString(UnionLogType module, object message)
	{
		return string.Format("{0}{1} {2}", (!this.m_EnableTime) ? string.Empty : this.GetTimeString(), (!this.m_EnableModule) ? string.Empty : this.GetModuleString(module), message);
	}

	private string GetTimeString()
	{
		return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]");
	}

	private string GetModuleString(UnionLogType module)
	{
		return string.Format("[Union]-[{0}]", module.ToString());
	}

	/// <summary>
	/// Destroy always emits this warning, whatever the enable flags say.
	/// </summary>
	public void Destroy()
	{
		Debug.LogWarning("close log file");
	}
}
