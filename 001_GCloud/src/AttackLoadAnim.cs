using DG.Tweening;
using UnityEngine;

/// <summary>
/// The target head of the attack panel: a loading spinner plays while the target island loads
/// and the player's details fade in once it is shown.
/// </summary>
public class AttackLoadAnim : MonoBehaviour
{
    [SerializeField]
    private GameObject loading;
    [SerializeField]
    private CanvasGroup info;

    public void OnShowInfo()
    {
        loading.SetActive(false);
        info.DOKill();
        info.DOFade(1f, 0.3f);
    }

    public void OnHideInfo()
    {
        loading.SetActive(true);
        info.DOKill();
        info.alpha = 0f;
    }
}
