using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Charge effects of pets: on feeding, a heart flies to the pet and the energy flows into its
/// volume bar; on use, the chosen pet's slot glows.
/// </summary>
public class PetChargeEffect : MonoBehaviour
{
    /// <summary>
    /// The heart flies from heartPos to the pet (0.4 s), then from the feed button into the bar
    /// end (0.4 s); onArrive runs when it has arrived.
    /// </summary>
    public static IEnumerator ShowOnUI(Vector3 heartPos, Vector3 petPos, Vector3 btnFeedPos, Transform endOfVolume, Action onArrive)
    {
        PetChargeOnUI.isPlaying = true;
        GameAssetRequest request = GameAssets.LoadAsync<GameObject>("Pet/UIChargeHeart");
        yield return request;
        Transform heart = Instantiate(request.asset as GameObject).transform;
        heart.position = heartPos;
        yield return heart.DOMove(petPos, 0.4f).SetEase(Ease.InQuad).WaitForCompletion();
        heart.position = btnFeedPos;
        yield return heart.DOMove(endOfVolume.position, 0.4f).SetEase(Ease.InQuad).WaitForCompletion();
        Destroy(heart.gameObject);
        request.Unload();
        PetChargeOnUI.isPlaying = false;
        if (onArrive != null)
            onArrive();
    }

    /// <summary>
    /// The charge hit plays on the target for the given seconds.
    /// </summary>
    public static IEnumerator ShowOnUsing(Transform target, float duration)
    {
        GameAssetRequest request = GameAssets.LoadAsync<GameObject>("Pet/UIChargeHit");
        yield return request;
        GameObject hit = Instantiate(request.asset as GameObject);
        hit.transform.SetParent(target, false);
        yield return new WaitForSeconds(duration);
        Destroy(hit);
        request.Unload();
    }
}
