/*
 * Global event bus keyed by event name. Each name maps to one multicast UnityAction<object> that
 * holds all of its handlers. AddListener and RemoveListener combine and split that delegate,
 * Invoke calls every handler with one argument, and RemoveAll starts over with an empty table.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class EventCenter
{
	static private Dictionary<string, UnityAction<object>> listeners = new Dictionary<string, UnityAction<object>>(64);

	static public void RemoveListener(string type, UnityAction<object> handler)
	{
		UnityAction<object> listener = null;
		if (listeners.TryGetValue(type, out listener))
		{
			// Delegate.Remove drops the last matching occurrence of the handler. Once no handler
			// is left, the key is deleted so that Invoke skips the event.
			listeners[type] = listener = (UnityAction<object>)System.Delegate.Remove(listener, handler);
			if (listener == null)
			{
				listeners.Remove(type);
			}
		}
	}

	static public void AddListener(string type, UnityAction<object> handler)
	{
		UnityAction<object> listener;
		listeners.TryGetValue(type, out listener);
		// For a new event, TryGetValue leaves listener null, and null plus handler is just the
		// handler. Adding the same handler twice makes it run twice.
		listeners[type] = listener + handler;
	}

	// The typed forms are used with object only, so the handler is the same delegate.
	static public void AddListener<T>(string type, UnityAction<T> handler)
	{
		AddListener(type, (UnityAction<object>)(object)handler);
	}

	static public void RemoveListener<T>(string type, UnityAction<T> handler)
	{
		RemoveListener(type, (UnityAction<object>)(object)handler);
	}

	static public void Invoke<T>(string type, T args)
	{
		Invoke(type, (object)args);
	}

	static private void PrintInvokeDetail(string type, UnityAction<object> listener)
	{
		if (listener == null)
			return;
		List<string> list = new List<string>();
		var invokeList = listener.GetInvocationList();
		list.Add(string.Format("eventcenter invode event, event={0}, listener count={1}:", type, invokeList.Length));
		foreach (var method in invokeList)
		{
			if (method == null || method.Target == null || method.Method == null)
				continue;
			list.Add(string.Format("{0}.{1}", method.Target, method.Method.Name));
		}
		Debug.Log(string.Join("\n", list.ToArray()));
	}

	static public void Invoke(string type, object args = null)
	{
		// The crash helper is told about every invoke, even for events that have no listeners.
		GameCrashHelper.Instance.OnEventInvoke(type);
		UnityAction<object> listener;
		if (listeners.TryGetValue(type, out listener))
		{
			if (Debug.enabled)
				PrintInvokeDetail(type, listener);
			try
			{
				// One call runs the whole handler chain in order. If a handler throws, the later
				// handlers do not run and the exception is only logged.
				listener.Invoke(args);
			}
			catch (System.Exception e)
			{
				Debug.LogError("exception raise on invode event:", type);
				Debug.LogException(e);
			}
		}
	}

	static public void RemoveAll()
	{
		if (listeners != null)
		{
			listeners.Clear();
			listeners = null;
			if (Debug.enabled)
				Debug.Log("remove all event listeners");
		}
		listeners = new Dictionary<string, UnityAction<object>>();
	}
}
