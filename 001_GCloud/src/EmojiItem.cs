using System.Collections;
using Spine.Unity;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Emoji reaction over an island: plays one Spine animation picked for the status, and fades out
/// when removed.
/// </summary>
public class EmojiItem : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation spine;

    private const float HideTime = 0.3f;

    public IEnumerator PlayAnimation(EmojiStatus status)
    {
        string animationName = EmojiHelper.GetAnimationName(status);
        if (!string.IsNullOrEmpty(animationName))
        {
            float duration = spine.state.SetAnimation(0, animationName, true).Animation.Duration;
            yield return new WaitForSeconds(duration);
        }
    }

    public IEnumerator DestroyItem()
    {
        transform.DOScale(Vector3.zero, HideTime);
        yield return new WaitForSeconds(HideTime);
        Destroy(gameObject);
    }
}
