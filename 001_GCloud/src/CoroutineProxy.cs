/*
 * Runs coroutines for code that has no MonoBehaviour of its own, using hidden host objects created
 * on first use. Start, Stop and StopAll share one host that belongs to the scene. StartWithoutStop
 * uses a second host that survives scene loads, and StopAll does not touch it.
 */
using UnityEngine;
using System.Collections;

public class CoroutineBehaviour : MonoBehaviour{
}

public class CoroutineProxy{
	private static CoroutineBehaviour mBehaviour;
	private static CoroutineBehaviour mNotDestoryBehaviour;

	public CoroutineProxy()
	{

	}

	public static Coroutine Start(IEnumerator routine)
	{
		return behaviour.StartCoroutine(routine);
	}

	public static void Stop(Coroutine routine)
	{
		if(routine != null)
		{
			behaviour.StopCoroutine(routine);
		}
	}

	public static void StopAll()
	{
		behaviour.StopAllCoroutines();
	}

	public static Coroutine StartWithoutStop(IEnumerator routine)
	{
		return notDestoryBehaviour.StartCoroutine(routine);
	}

	private static CoroutineBehaviour behaviour
	{
		get{
			// Unity's null check is also true once the host has been destroyed, for example by a
			// scene load, so a fresh host is created on the next call.
			if(mBehaviour == null)
			{
				GameObject go = new GameObject("CoroutineProxy");
				mBehaviour = go.AddComponent<CoroutineBehaviour>();
			}
			return mBehaviour;
		}
	}

	private static CoroutineBehaviour notDestoryBehaviour
	{
		get{
			if(mNotDestoryBehaviour == null)
			{
				GameObject go = new GameObject("CoroutineProxy");
				MonoBehaviour.DontDestroyOnLoad(go);
				mNotDestoryBehaviour = go.AddComponent<CoroutineBehaviour>();
			}
			return mNotDestoryBehaviour;
		}
	}
}
