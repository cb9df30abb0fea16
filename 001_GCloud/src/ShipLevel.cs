/// <summary>
/// The three fishing ship tiers of a map island, as indexes into its ship config.
/// </summary>
public enum ShipLevel
{
    Wood = 0,
    Iron = 1,
    Steel = 2,
}
