using LitJson;

/// <summary>
/// One building the starfish repairs: its slot and the hp it goes from and to. PreStart shows the
/// damaged hp, Start applies the repaired hp and rebuilds the building.
/// </summary>
public class StarFishRepair
{
    public int index;
    public float from;
    public float to;
    public int animationId;
    // False when the server sent no repair for this building; such a repair does nothing.
    public bool valid;

    public StarFishRepair(int index, float from, float to)
    {
        this.index = index;
        this.from = from;
        this.to = to;
        valid = true;
    }

    /// <summary>
    /// Reads json[key][buildingId] = [from, to].
    /// </summary>
    public StarFishRepair(int buildingId, JsonData json, string key, int animationId)
    {
        index = buildingId - StarFishBuildingId.IDPetTrainingCampLevel1;
        this.animationId = animationId;
        JsonData[] infos = JsonUtils.GetArray(JsonUtils.GetJson(json, key), buildingId.ToString());
        valid = infos.Length >= 2;
        if (valid)
        {
            from = JsonUtils.ToFloat(infos[0]);
            to = JsonUtils.ToFloat(infos[1]);
        }
    }

    /// <summary>
    /// The player's own island is repaired when no island is given.
    /// </summary>
    public void PreStart(Island island = null)
    {
        if (!valid)
            return;
        island = island ?? Global.selfIsland;
        island.data.buildingHps[index] = from;
    }

    public void Start(Island island = null)
    {
        if (!valid)
            return;
        island = island ?? Global.selfIsland;
        island.data.buildingHps[index] = to;
        CoroutineProxy.Start(island.CreatBuilding(index, true));
    }
}
