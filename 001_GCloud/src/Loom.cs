/*
 * Runs work on thread-pool threads and passes callbacks back to Unity's main thread.
 * RunOnMainThread queues actions, either immediate or delayed, under locks. On the main thread,
 * Update moves each frame's due items into run lists while holding the lock, then runs them after
 * releasing it. An action queued during that run therefore waits until the next frame.
 * RunAsyncOnBackground caps concurrent work with a counter, which RunAction decrements when each
 * action finishes. RunOnMainThread reads _instance directly, so Init or a Loom placed in a scene
 * must set it first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class Loom : MonoBehaviour
{
    /// <summary>
    /// A delayed action, paired with the absolute Time.time at which it becomes due.
    /// </summary>
    public struct DelayedActionItem
    {
        public float time;
        public Action action;
    }

    /// <summary>
    /// Any thread can add to this list while holding its lock. _runActionList is used only inside
    /// Update, as the batch taken from this list each frame.
    /// </summary>
    private List<Action> _actionList = new List<Action>();

    private List<Action> _runActionList = new List<Action>();

    private List<DelayedActionItem> _delayedActionList = new List<DelayedActionItem>();

    private List<DelayedActionItem> _runDelayedActionList = new List<DelayedActionItem>();

    /// <summary>
    /// Upper bound on background actions running at once. RunAsyncOnBackground blocks its caller
    /// until a slot frees up.
    /// </summary>
    public static int MaxThreadNum = 4;
    static int curThreadNum = 0;
    public static void Init()
    {
        if (null == _instance)
        {
            // Outside play mode no GameObject is created, and _instance stays null.
            if (!Application.isPlaying)
            {
                return;
            }
            var go = new GameObject("Loom");
            _instance = go.AddComponent<Loom>();
            // The object is kept across scene loads, so queued actions still run after a scene
            // change.
            DontDestroyOnLoad(go);
        }
    }

    private static Loom _instance;

    // Time.time as last read on the main thread, so other threads can use it.
    private static volatile float _mainThreadTime;



    void Awake()
    {
        // The last Loom to wake becomes the instance, whether Init created it or it was placed in
        // a scene.
        _instance = this;
        _mainThreadTime = Time.time;
    }

    public static void RunOnMainThread(Action action, float delayTime = 0f)
    {
        if (delayTime > 0f)
        {
            lock (_instance._delayedActionList)
            {
                // The stored time is absolute: at Time.time 10, a delay of 2 runs at 12. Unity
                // allows Time.time only on the main thread, so the value cached there is used.
                _instance._delayedActionList.Add(new DelayedActionItem { time = _mainThreadTime + delayTime, action = action });
            }
        }
        else
        {
            lock (_instance._actionList)
            {
                _instance._actionList.Add(action);
            }
        }
    }

    public static Thread RunAsyncOnBackground(Action a)
    {
        Init();
        // Polls every 50 ms for as long as the cap is reached.
        while (curThreadNum >= MaxThreadNum)
            Thread.Sleep(50);
        Interlocked.Increment(ref curThreadNum);
        ThreadPool.QueueUserWorkItem(RunAction, a);
        // Always returns null, because the work runs on a pool thread rather than on a Thread it
        // creates.
        return null;
    }

    private static void RunAction(object action)
    {
        try
        {
            ((Action)action)();
        }
        catch (Exception e)
        {
            Debug.LogError("Loom Action Exception:" + e);
            Debug.LogError(e.StackTrace);
        }
        finally
        {
            // Runs even when the action throws, so a failing action still frees its slot.
            Interlocked.Decrement(ref curThreadNum);
        }
    }

    void OnDisable()
    {
        if (null == _instance)
            _instance = null;
    }

    void Update()
    {
        _mainThreadTime = Time.time;
        lock (_actionList)
        {
            _runActionList.Clear();
            _runActionList.AddRange(_actionList);
            _actionList.Clear();
        }

        for (int i = 0; i < _runActionList.Count; i++)
        {
            try
            {
                _runActionList[i]();
            }
            catch (Exception e)
            {
                Debug.LogError("Loom Action Exception:" + e);
            }
        }

        lock (_delayedActionList)
        {
            _runDelayedActionList.Clear();
            for (int i = 0; i < _delayedActionList.Count; i++)
            {
                var item = _delayedActionList[i];
                // An item stored for time 12 runs on the first frame whose Time.time is 12 or
                // later.
                if (item.time <= Time.time)
                {
                    _runDelayedActionList.Add(_delayedActionList[i]);
                }
            }

            for (int i = 0; i < _runDelayedActionList.Count; i++)
            {
                // Remove matches a struct by both time and action. Two identical items both appear
                // in the run list, so each Remove call drops one copy.
                _delayedActionList.Remove(_runDelayedActionList[i]);
            }
        }

        // Due actions run outside the lock, so other threads can keep queueing in the meantime. An
        // action that throws is logged, and the remaining actions still run.
        for (int i = 0; i < _runDelayedActionList.Count; i++)
        {
            try
            {
                _runDelayedActionList[i].action();
            }
            catch (Exception e)
            {
                Debug.LogError("Loom Action Exception:" + e);
            }
        }
    }
}
