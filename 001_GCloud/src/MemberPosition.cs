/// <summary>
/// Plain member: may only leave.
/// </summary>
public class MemberPosition : PositionBase
{
    public MemberPosition() : base(UnionMemberType.Member) { }
}
