using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Level-up effects of the pet panel, each prefab with its own canvas: a spark flies from the
/// level-up button to the pet, and a hit flashes where a raised value is shown.
/// </summary>
public class PetLvUpEffect : MonoBehaviour
{
    private const float FlyTime = 0.5f;
    private const float HitTime = 1f;

    public static IEnumerator Show(Vector3 from, Vector3 to, int petId)
    {
        GameAssetRequest request = GameAssets.LoadAsync<GameObject>("Pet/UILvUpFly");
        yield return request;
        GameObject fly = Instantiate(request.asset as GameObject);
        fly.transform.position = from;
        AudioPlayer.Play("PetLvUp.mp3");
        yield return fly.transform.DOMove(to, FlyTime).SetEase(Ease.InQuad).WaitForCompletion();
        Destroy(fly);
        request.Unload();
    }

    public static IEnumerator ShowHit(Vector3 position, float delay = 0f)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);
        GameAssetRequest request = GameAssets.LoadAsync<GameObject>("Pet/UILvUpHit");
        yield return request;
        GameObject hit = Instantiate(request.asset as GameObject);
        hit.transform.position = position;
        yield return new WaitForSeconds(HitTime);
        Destroy(hit);
        request.Unload();
    }
}
