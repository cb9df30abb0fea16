using UnityEngine;

/// <summary>
/// Elder: approves joins and may fire plain members.
/// </summary>
public class ElderPosition : PositionBase
{
    public ElderPosition() : base(UnionMemberType.Elder, new Color(0.2f, 0.6f, 1f)) { }

    public override bool IsCanApprove { get { return true; } }
    public override bool IsShowHandleTips { get { return true; } }

    public override bool Fire(UnionMemberType operatorType)
    {
        return operatorType == UnionMemberType.Member;
    }
}
