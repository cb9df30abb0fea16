/// <summary>
/// Names the kinds of quiet messages as string constants, grouped by feature: attack results,
/// wanted, steal, boss, puzzle, mercy, police, protect, spin and recall. Each value equals its
/// constant's name except ReCall, whose value is lowercase "recall", so the two spellings are not
/// interchangeable.
/// </summary>
public class QuietMessageType
{
    public const string AttackDestroy = "AttackDestroy";
    public const string AttackShield = "AttackShield";
    public const string AttackDamage = "AttackDamage";

    public const string WantedSend = "WantedSend";
    public const string WantedJoin = "WantedJoin";

    public const string Steal = "Steal";
    public const string StealGetCK = "StealGetCK";
    public const string StealNoGetCK = "StealNoGetCK";

    public const string BossDefeat = "BossDefeat";
    public const string BossInvite = "BossInvite";

    public const string PuzzleGive = "PuzzleGive";

    public const string MercyAttack = "MercyAttack";

    public const string Mercy = "Mercy";

    public const string Police = "Police";

    public const string Protect = "Protect";

    public const string SpinSent = "SpinSent";

    public const string ReCall = "recall";
}
