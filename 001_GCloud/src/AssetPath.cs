/// <summary>
/// Paths of shared game assets.
/// </summary>
public static class AssetPath
{
    public static string GetPetCamera()
    {
        return "Sync/Sync_Pet/PetCamera";
    }
}
