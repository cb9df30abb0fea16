/// <summary>
/// Ids of the buildings the starfish repairs on the player's island, as the server keys its
/// repairs: the five building slots in order.
/// </summary>
public static class StarFishBuildingId
{
    public const int IDPetTrainingCampLevel1 = 4;
    public const int IDPetTrainingCampLevel2 = 5;
    public const int IDPetTrainingCampLevel3 = 6;
    public const int IDPetTrainingCampLevel4 = 7;
    public const int IDPetTrainingCampLevel5 = 8;
}
