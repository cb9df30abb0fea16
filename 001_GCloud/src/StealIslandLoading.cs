using UnityEngine;

/// <summary>
/// The load bars of the three raid islands, one per island slot.
/// </summary>
public class StealIslandLoading : MonoBehaviour
{
    public IslandLoading[] loadings = new IslandLoading[3];
}
