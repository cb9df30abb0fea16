/// <summary>
/// Makes the position object for a member type; unknown types get a plain member's rights.
/// </summary>
public class PositionProxy : CSharpSingleton<PositionProxy>
{
    public PositionBase SetPosition(UnionMemberType type)
    {
        switch (type)
        {
            case UnionMemberType.Chief:
                return new ChiefPosition();
            case UnionMemberType.Deputy:
                return new DeputyPosition();
            case UnionMemberType.Elder:
                return new ElderPosition();
            default:
                return new MemberPosition();
        }
    }
}
