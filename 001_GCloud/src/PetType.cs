/// <summary>
/// Pet ids by the skill they bring to a raid.
/// </summary>
public static class PetType
{
    // The gold fish pushes extra coins out of the raided island.
    public const int CoinPush = PetID.goldFish;
    // The octopus raids the richest island and takes more money.
    public const int KylaWithMoney = PetID.octopus;
}
