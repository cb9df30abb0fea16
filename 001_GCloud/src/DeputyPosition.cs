/// <summary>
/// Deputy leader: approves joins and manages elders and members.
/// </summary>
public class DeputyPosition : PositionBase
{
    public DeputyPosition() : base(UnionMemberType.Deputy) { }

    public override bool IsCanApprove { get { return true; } }
    public override bool IsShowHandleTips { get { return true; } }

    /// <summary>
    /// Post is granted only when operatorType is Member; every other type, Elder included, gets
    /// false.
    /// </summary>
    public override bool Post(UnionMemberType operatorType)
    {
        return operatorType == UnionMemberType.Member;
    }

    /// <summary>
    /// Demation is granted only for Elder.
    /// </summary>
    public override bool Demation(UnionMemberType operatorType)
    {
        return operatorType == UnionMemberType.Elder;
    }

    /// <summary>
    /// Fire is granted for Elder and Member; any other type is refused.
    /// </summary>
    public override bool Fire(UnionMemberType operatorType)
    {
        return operatorType == UnionMemberType.Elder || operatorType == UnionMemberType.Member;
    }
}
