using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs queued GameTasks one at a time: each frame with none running, the highest priority task
/// whose predicate passes starts, and it runs until it calls Complete. Guides hold back while one
/// runs.
/// </summary>
public class TaskManager : MonoSingleton<TaskManager>
{
    private List<GameTask> _waiting = new List<GameTask>();
    private GameTask _running;

    /// <summary>
    /// Drops every task, as on logout.
    /// </summary>
    public static void Reset()
    {
        if (HasInstance)
        {
            Instance._waiting.Clear();
            Instance._running = null;
        }
    }

    /// <summary>
    /// Queues the task; a task already queued or running is not added again.
    /// </summary>
    public void Invoke(GameTask task)
    {
        if (task != _running && !_waiting.Contains(task))
        {
            _waiting.Add(task);
        }
    }

    public void Complete(GameTask task)
    {
        _waiting.Remove(task);
        if (_running == task)
        {
            _running = null;
        }
    }

    public bool IsPause()
    {
        return _running != null;
    }

    void Update()
    {
        if (_running != null)
        {
            return;
        }
        GameTask next = null;
        foreach (var task in _waiting)
        {
            if ((next == null || task.priority > next.priority) && task.Predicate())
            {
                next = task;
            }
        }
        if (next != null)
        {
            _waiting.Remove(next);
            _running = next;
            next.action();
        }
    }
}
