using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bubble over the reward window's buttons telling that the reward comes with a new island; it
/// names the island the player has just reached.
/// </summary>
public class MultipleNewIslandDisplay : MonoBehaviour
{
    [SerializeField]
    private Text islandName;

    public void Show()
    {
        islandName.text = AssetBundleManager.GetIslandAsset(Global.islandData.islandId).islandName;
        gameObject.SetActive(true);
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
    }

    public void Hide()
    {
        transform.DOKill();
        gameObject.SetActive(false);
    }
}
