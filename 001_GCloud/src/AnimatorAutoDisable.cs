/*
 * Makes an Animator switch itself off when chosen clips end. In Awake, each non-empty name in
 * name_disableAni is matched against the clips of the Animator's runtime controller. The matching
 * clip gets an animation event at its end time, and that event calls DisableAnimator on this
 * object.
 */
using UnityEngine;

public class AnimatorAutoDisable : MonoBehaviour {

    private Animator mAnimator;

    /// <summary>
    /// Looks up the Animator on first use and caches it, so GetComponent runs again only while the
    /// cached reference is null.
    /// </summary>
    private Animator animator
    {
        get
        {
            if (null == mAnimator)
                mAnimator = GetComponent<Animator>();
            return mAnimator;
        }
    }

    public string[] name_disableAni;

    void Awake()
    {
        //名称为空。
        if (name_disableAni.Length <= 0)
        {
            Debug.LogError("Parameter is null : [name_disableAni]");
            return;
        }

        foreach (string s in name_disableAni)
        {
            if (string.IsNullOrEmpty(s))
                continue;

            AddDisableEvnt(s);
        }

    }

    /// <summary>
    /// 添加一个Clip ,并添加关闭响应
    /// </summary>
    /// <param name="aniName">Ani name.</param>
    private void AddDisableEvnt(string aniName)
    {
        // Only the first clip whose name matches gets the event; if no clip matches, an error is
        // logged instead.
        foreach (var clip in animator.runtimeAnimatorController.animationClips)
        {
            if (clip.name == aniName)
            {
                AddEvnt(clip, "DisableAnimator");
                return;
            }
        }

        Debug.LogError("Animation Not Found : [" + aniName + "]");
    }

    /// <summary>
    /// 添加Clip的Evnt
    /// </summary>
    /// <param name="clip">Clip.</param>
    /// <param name="functionName">Function name.</param>
    private void AddEvnt(AnimationClip clip, string functionName)
    {
        AnimationEvent ae = new AnimationEvent();
        // DontRequireReceiver means no error is raised when the object playing the clip has no
        // DisableAnimator method.
        ae.messageOptions = SendMessageOptions.DontRequireReceiver;
        ae.functionName = functionName;
        // Placed at the clip end so the event fires once the last frame has shown.
        ae.time = clip.length;

        // If the clip already has an event with this function name, nothing is added, so setting
        // up the same clip again does not stack a second event.
        foreach (AnimationEvent evnt in clip.events)
        {
            if (evnt.functionName == functionName)
                return;
        }

        clip.AddEvent(ae);
    }

    //动画播放完关闭回调
    public void DisableAnimator()
    {
        animator.enabled = false;
    }

}
