/*
 * Debug buttons for the player's own island: one raises an event asking for a new island, and the
 * other steps all five buildings through levels and rebuilds the island.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckIsland : MonoBehaviour {
    public Button islandButton;
    public Button buildingButton;
    int level = 0;

    private Island island;
    private IslandData islandData;

    private void Start()
    {
        islandButton.onClick.AddListener(UpgradeIsland);
        buildingButton.onClick.AddListener(UpgradeBuilding);
        island = Global.selfIsland;
        islandData = island.data;
        islandData.islandId = 0;
        islandData.buildings = new int[5]; 
    }

    void UpgradeIsland()
    {
        EventCenter.Invoke("DirectFindNewIsland", null);
    }

    void UpgradeBuilding()
    {
        if(level >= 10)
            level = 0;
        level++;
        for (int i = 0; i < 5; i++)
        {
            // Two clicks per building level, full then half health: click 1 gives level 1 at 1.0,
            // click 2 gives 1 at 0.5, click 10 gives 5 at 0.5, then it wraps back to 1.
            islandData.buildings[i] = (level + 1) / 2;
            islandData.buildingHps[i] = (2 - (level + 1) % 2) * 0.5f;
        }
        island.data = islandData;
        StartCoroutine(island.CreatIsland());
    }
}
