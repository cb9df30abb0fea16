/*
 * Plays a reward Spine animation on this GameObject through a coroutine, using either the
 * prefab-set name each time the object is enabled or a name passed to Play.
 */
using UnityEngine;

public class PropSpineController : MonoBehaviour {
    public string spineNameOnUnityPrefab = string.Empty;

    private void OnEnable()
    {
        // An empty name skips autoplay; Play also rejects null.
        if (spineNameOnUnityPrefab != string.Empty)
        {
            Play(spineNameOnUnityPrefab);
        }
    }

    public void Play(string spineName)
    {
        if (!string.IsNullOrEmpty(spineName))
        {
            StartCoroutine(DynamicSpine.PlayCommonRewardSpine(gameObject, spineName));
        }
    }
}
