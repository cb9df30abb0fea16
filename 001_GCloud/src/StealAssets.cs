using UnityEngine;

/// <summary>
/// Prefabs of the raid scene, gathered on one asset so they load together.
/// </summary>
public class StealAssets : MonoBehaviour
{
    public GameObject cashKingPanel;
    public GameObject userPanel;
    public GameObject islandLoading;
    public GameObject stealMoney;
    public GameObject notCashKingEffect;
}
