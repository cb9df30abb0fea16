/*
 * Runs queued actions one at a time across the game. Invoke adds a trigger to a shared static list
 * and starts it if none is running. The running trigger's Complete hands over to the next one, and
 * Execute always picks the highest priority. Reset empties the list and drops the running trigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class GameTrigger
{
    public GameTrigger()
        : this(null, 0)
    {
    }

    public GameTrigger(UnityAction action)
        : this(action, 0)
    {

    }

    public GameTrigger(UnityAction action, int priority)
    {
        this.action = action;
        this.priority = priority;
    }

    private static List<GameTrigger> triggers = new List<GameTrigger>();
    /// <summary>
    /// 优先级越高，优先级越大。
    /// </summary>
    private int mPriority;
    private UnityAction action;
    private static GameTrigger currentTrigger;

    public void Invoke()
    {
        // Invoking the running trigger again is ignored, so it is not queued a second time.
        if (currentTrigger == this)
        {
            return;
        }

        if (!triggers.Contains(this))
        {
            triggers.Add(this);
        }

        if (currentTrigger == null)
        {
            Execute();
        }
    }

    public void Complete()
    {
        // Only the running trigger advances the queue; completing a queued trigger just withdraws
        // it.
        if (currentTrigger == this)
        {
            currentTrigger = null;
            Execute();
        }
        else if (triggers.Contains(this))
        {
            triggers.Remove(this);
        }
    }

    private void Execute()
    {
        if (currentTrigger != null)
        {
            return;
        }

        int count = triggers.Count;
        for (int i = 0; i < count; ++i)
        {
            // Strict greater-than keeps the earliest among equal priorities: with A(0), B(5), C(5)
            // queued, B runs.
            if (currentTrigger == null || triggers[i].priority > currentTrigger.priority)
            {
                currentTrigger = triggers[i];
            }
        }


        if (currentTrigger != null)
        {
            triggers.Remove(currentTrigger);
            // A trigger with no action still stays current until Complete is called on it.
            if (currentTrigger.action != null)
            {
                try
                {
                    currentTrigger.action();
                }
                catch (Exception e)
                {
                    // A throwing action is completed at once, so the next queued trigger still
                    // runs.
                    currentTrigger.Complete();
                    Debug.LogError(e.Message + e.StackTrace);
                }
            }
        }
    }

    public int priority
    {
        get
        {
            return mPriority;
        }

        set
        {
            mPriority = value;
        }
    }

    public static void Reset()
    {
        triggers.Clear();
        currentTrigger = null;
    }
}
