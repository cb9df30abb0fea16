/*
 * Plays a one-shot Spine build animation under this object. Play wraps the coroutine in a
 * GameTask, invokes it and starts listening for camera status changes. On its first run the
 * coroutine loads and instantiates the prefab, then shows it after the end of the frame with a
 * sound and schedules the guide audio. It waits for the animation to finish, then destroys the
 * effect and this component. CompleteTask completes the task and removes the listener, either
 * after the animation or when the camera leaves island status.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

public class BuildEffect : MonoBehaviour
{
    private GameAssetRequest effectRequest;
    private GameObject effect;
    private SkeletonGraphic skeleton;

    private GameTask task;

    public void Play()
    {
        if (task == null)
            task = new GameTask(() => { StartCoroutine(PlayInternal()); });

        task.Invoke();
        EventCenter.AddListener("CameraStatus", OnCameraChanged);
    }

    private IEnumerator PlayInternal()
    {
        if (effect == null)
        {
            effectRequest = GameAssets.LoadAsync<GameObject>("Effects/Effect_Build/BuildEffect");
            yield return effectRequest;
            var template = effectRequest.asset as GameObject;
            effect = Instantiate(template);
            skeleton = effect.GetComponentInChildren<SkeletonGraphic>();
            skeleton.transform.localScale = Vector3.one * 1.15f;
            effect.SetActive(false);
            // Passing false keeps the prefab's local position, rotation and scale rather than its
            // world placement.
            effect.transform.SetParent(transform, false);
        }

        yield return new WaitForEndOfFrame();
        AudioPlayer.Play("BuildEffect.mp3");
        effect.SetActive(true);
        skeleton.ChangeAnimation("animation", false);
        StartCoroutine(PlayBuildAudio());

        yield return skeleton.WaitForCompletion();
        effect.SetActive(false);
        Destroy(effect);
        Destroy(this);

        CompleteTask();
    }

    private void OnCameraChanged(object args)
    {
        if (Global.camera.status != CameraStatus.Island && task != null) // 进入城镇相机，强制中断
            CompleteTask();
    }

    public void CompleteTask()
    {
        task.Complete();
        EventCenter.RemoveListener("CameraStatus", OnCameraChanged);
    }

    private IEnumerator PlayBuildAudio()
    {
        yield return new WaitForSeconds(1.6f);
        if (Global.userData.guide == 0 && Global.islandData.islandId == 1)
        {
            GuideAudioPlayer.Instance.PlayBuildFinishAudio();
        }
    }

    private void OnDestroy()
    {
        if (effectRequest != null)
            effectRequest.Unload();
    }
}
