/// <summary>
/// Guild leader: manages everyone, and must hand the guild over before leaving it.
/// </summary>
public class ChiefPosition : PositionBase
{
    /// <summary>
    /// Passes Chief to PositionBase as the member type this position stands for.
    /// </summary>
    public ChiefPosition() : base(UnionMemberType.Chief) { }

    public override bool IsCanApprove { get { return true; } }
    public override bool IsCanModify { get { return true; } }
    public override bool IsCanQuit { get { return false; } }
    public override bool IsShowHandleTips { get { return true; } }

    /// <summary>
    /// Each check answers from the given type alone. Post allows only Elder and Member, and
    /// Demation allows only Deputy and Elder.
    /// </summary>
    public override bool Post(UnionMemberType operatorType)
    {
        return operatorType == UnionMemberType.Elder || operatorType == UnionMemberType.Member;
    }

    public override bool Demation(UnionMemberType operatorType)
    {
        return operatorType == UnionMemberType.Deputy || operatorType == UnionMemberType.Elder;
    }

    /// <summary>
    /// Fire accepts every enum value above Chief up to and including Member, so the result depends
    /// on the numeric order of UnionMemberType.
    /// </summary>
    public override bool Fire(UnionMemberType operatorType)
    {
        return operatorType > UnionMemberType.Chief && operatorType <= UnionMemberType.Member;
    }

    /// <summary>
    /// Transfer uses the same range as Fire.
    /// </summary>
    public override bool Transfer(UnionMemberType operatorType)
    {
        return operatorType > UnionMemberType.Chief && operatorType <= UnionMemberType.Member;
    }
}
