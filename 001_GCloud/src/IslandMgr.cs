using System.Collections;
using UnityEngine;

/// <summary>
/// Pets staying at the buildings of the player's island, found by the building ids of
/// StarFishBuildingId.
/// </summary>
public static class IslandMgr
{
    /// <summary>
    /// The pet at that building, or null when the building has none or is not built.
    /// </summary>
    public static PetModel GetThePet(string buildingId)
    {
        if (Global.selfIsland == null)
            return null;
        GameObject building = Global.selfIsland.GetBuilding(int.Parse(buildingId) - StarFishBuildingId.IDPetTrainingCampLevel1);
        return building != null ? building.GetComponentInChildren<PetModel>() : null;
    }

    /// <summary>
    /// Plays the starfish's repair effect over the island; param's "animationId" picks the clip.
    /// </summary>
    public static void ShowStarFishEffect(Hashtable param)
    {
        GameObject effect = Object.Instantiate(Pet.GetEffect(PetID.starFish));
        effect.transform.SetParent(Global.selfIsland.transform, false);
        effect.GetComponentInChildren<Animator>().SetInteger("animation", (int)param["animationId"]);
        Object.Destroy(effect, 2f);
    }
}
