/// <summary>
/// Elder: approves joins and may fire plain members.
/// </summary>
public class ElderPosition : PositionBase
{
    public ElderPosition() : base(UnionMemberType.Elder) { }

    public override bool IsCanApprove { get { return true; } }
    public override bool IsShowHandleTips { get { return true; } }

    public override bool Fire(UnionMemberType operatorType)
    {
        return operatorType == UnionMemberType.Member;
    }
}
