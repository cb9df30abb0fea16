/*
 * Wraps a UnionHandleBase together with the source the action came from. Its read-only properties
 * and text getters forward to the wrapped handle, and ProcessData, FinishHandle and ShowTopTips
 * are empty hooks for subclasses to override. A subclass constructor must set _handleBase, or
 * every member here throws a NullReferenceException.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class HandleInfoBase
{
    protected HandleSourceType _sourceType;
    protected UnionHandleBase _handleBase;

    /// <summary>
    /// True only for an Exit action whose target member id is the logged-in user's id.
    /// </summary>
    public bool IsSelfExit
    {
        get { return _handleBase.HandleType == UnionHandleType.Exit && _handleBase.IsMySelf; }
    }

    public bool IsMySelf
    {
        get { return _handleBase.IsMySelf; }
    }

    public UnionHandleType HandleType
    {
        get { return _handleBase.HandleType; }
    }

    public HandleSourceType SourceType
    {
        get { return _sourceType; }
    }

    public virtual string GetDesc()
    {
        return _handleBase.GetDesc();
    }

    public virtual string GetTips()
    {
        return _handleBase.GetTips();
    }

    public virtual string GetTime()
    {
        return _handleBase.GetTime();
    }

    public virtual string GetMsg()
    {
        return _handleBase.GetMsg();
    }

    public virtual string GetTittle()
    {
        return _handleBase.GetTittle();
    }

    public virtual void ProcessData()
    {

    }

    public virtual void FinishHandle(UnityAction handleCallback = null)
    {

    }

    public virtual void ShowTopTips()
    {

    }
}
