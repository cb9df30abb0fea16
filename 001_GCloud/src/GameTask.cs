/*
 * Wraps a UnityAction with an integer priority and an optional readiness predicate. Invoke and
 * Complete pass the task itself to TaskManager.Instance, and Predicate reports whether the task
 * may run. TaskPriority holds the named priority values used when building tasks.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameTask
{
    int m_Priority = 0;
    public int priority { get { return m_Priority; } private set { m_Priority = value; } }
    UnityAction m_Action;
    public UnityAction action { get { return m_Action; } private set { m_Action = value; } }

    System.Func<bool> m_Predicate;
    public System.Func<bool> predicate { get { return m_Predicate; } private set { m_Predicate = value; } }

    /// <summary>
    /// The shorter constructors fill in priority 0 and a null predicate.
    /// </summary>
    public GameTask(UnityAction action) : this(action, 0, null) { }
    public GameTask(UnityAction action, int priority) : this(action, priority, null) { }
    public GameTask(UnityAction action, System.Func<bool> predicate) : this(action, 0, predicate) { }
    public GameTask(UnityAction action, int priority, System.Func<bool> predicate)
    {
        this.action = action;
        this.priority = priority;
        this.predicate = predicate;
    }

    public void Invoke()
    {
        TaskManager.Instance.Invoke(this);
    }

    public void Complete()
    {
        TaskManager.Instance.Complete(this);
    }

    public bool Predicate()
    {
        // A null predicate counts as always ready, so new GameTask(a).Predicate() returns true.
        return predicate == null || predicate();
    }
}

/// <summary>
/// The values run from GameStart at 100 down to FucUnlock at -10.
/// </summary>
public class TaskPriority
{
    public const int GameStart = 100;
    public const int GetPuzzle = 1;
    public const int BeyondFriendReward = 0;
    public const int FindNewIsland = -1;
    public const int FucUnlock = -10;

}
