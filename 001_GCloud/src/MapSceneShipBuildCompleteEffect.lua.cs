/*
 * Plays a one-shot build-complete effect at a world position. Show adds a single instance to the
 * global canvas and runs it, and while that instance exists further calls do nothing. The instance
 * loads and spawns the prefab, then plays its Spine animation with a sound. When the animation
 * finishes it destroys the spawned object and itself, and OnDestroy unloads the asset.
 */
using System.Collections;
using UnityEngine;
using Spine.Unity;

public class MapSceneShipBuildCompleteEffect : MonoBehaviour
{
    private static MapSceneShipBuildCompleteEffect _mapSceneShipBuildEffect;

    private GameAssetRequest effectRequest;
    private GameObject go;
    private SkeletonGraphic spine;
    private Vector3 targetPosition;

    public static IEnumerator Show(Vector3 position)
    {
        // A destroyed instance compares equal to null in Unity, so Show works again once Complete
        // has run.
        if (_mapSceneShipBuildEffect == null)
        {
            _mapSceneShipBuildEffect = Global.canvas.gameObject.AddComponent<MapSceneShipBuildCompleteEffect>();
            _mapSceneShipBuildEffect.targetPosition = position;
            yield return _mapSceneShipBuildEffect.PlayInternal();
        }
    }

    private IEnumerator PlayInternal()
    {
        if (go == null)
        {
            effectRequest = GameAssets.LoadAsync<GameObject>("Effects/Effect_Build/BuildCompleteEffect");
            yield return effectRequest;
            GameObject prefab = effectRequest.asset as GameObject;
            go = Instantiate(prefab);
            go.transform.position = targetPosition;
            spine = go.GetComponentInChildren<SkeletonGraphic>();
            go.SetActive(false);
        }
        yield return new WaitForEndOfFrame();
        AudioPlayer.Play("BuildEffect.mp3");
        go.SetActive(true);
        spine.ChangeAnimation("animation", false, 1f);
        // This coroutine runs on this component, so the guide audio plays only if the animation
        // lasts past 1.6 s before Complete destroys it.
        StartCoroutine(PlayBuildAudio());
        yield return spine.WaitForCompletion();
        Complete();
    }

    private IEnumerator PlayBuildAudio()
    {
        yield return new WaitForSeconds(1.6f);
        if (Global.userData.guide == 0 && Global.islandData.islandId == 1)
        {
            GuideAudioPlayer.Instance.PlayBuildFinishAudio();
        }
    }

    private void Complete()
    {
        go.SetActive(false);
        Destroy(go);
        Destroy(this);
        targetPosition = Vector3.zero;
    }

    private void OnDestroy()
    {
        if (effectRequest != null)
        {
            effectRequest.Unload();
        }
    }
}
