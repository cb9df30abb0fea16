/*
 * Five defend kinds: None through MiniShieldDefend take 0 to 3, and Manta is pinned at 9.
 */
using UnityEngine;

public enum AttackDefendType
{
    None,
    ShieldDefend,
    TurtleDefend,
    MiniShieldDefend,
    Manta = 9,
}
