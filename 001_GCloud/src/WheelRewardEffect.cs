/*
 * Loads the wheel reward prefab asynchronously and keeps an instance hidden under this object
 * until Play shows it with a sound and a camera shake. Initialize must finish before Play. The
 * component destroys itself ten seconds after Play, and OnDestroy then removes the instance and
 * unloads the request.
 */
using UnityEngine;
using System.Collections;

public class WheelRewardEffect : MonoBehaviour
{
    GameAssetRequest request;
    GameObject effect;

    public IEnumerator Initialize()
    {
        if (request == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Common/Wheel/WheelReward");
            yield return request;
        }

        effect = Object.Instantiate(request.asset as GameObject);
        effect.transform.SetParent(transform, false);
        effect.SetActive(false);
    }

    public void Play(int petId)
    {
        effect.SetActive(true);
        // Pet id 6 selects the shark variant of the reward sound.
        AudioPlayer.Play(petId != 6 ? "WheelReward.mp3" : "WheelRewardShark.mp3");
        StartCoroutine(Global.camera.Shake(3f));
        Destroy(this, 10f);
    }

    void OnDestroy()
    {
        if (effect != null)
        {
            Destroy(effect);
        }
        if (request != null)
        {
            request.Unload();
            request = null;
        }
    }
}
