using UnityEngine;

/// <summary>
/// A guild position and what its holder may do: approve, edit, quit, and post, demote, fire or
/// hand over to a member of a given position.
/// </summary>
public abstract class PositionBase
{
    protected PositionBase(UnionMemberType type)
    {
        Type = type;
    }

    public UnionMemberType Type { get; private set; }

    public Color Color
    {
        get { return UnionManager.Instance.Utils.GetMemberNameColor(Type); }
    }

    public string Name
    {
        get { return UnionManager.Instance.Utils.GetUnionMemberTypeDesc(Type); }
    }

    /// <summary>
    /// Index into the position sprites, which start at Chief.
    /// </summary>
    public int Sprite
    {
        get { return (int)Type - 1; }
    }

    public virtual bool IsCanApprove { get { return false; } }
    public virtual bool IsCanModify { get { return false; } }
    public virtual bool IsCanQuit { get { return true; } }
    public virtual bool IsShowHandleTips { get { return false; } }

    public virtual bool Post(UnionMemberType operatorType) { return false; }
    public virtual bool Demation(UnionMemberType operatorType) { return false; }
    public virtual bool Fire(UnionMemberType operatorType) { return false; }
    public virtual bool Transfer(UnionMemberType operatorType) { return false; }
}
