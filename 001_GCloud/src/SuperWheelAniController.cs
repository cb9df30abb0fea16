using UnityEngine;

/// <summary>
/// Drives the super wheel's animator from the "SuperWheelAniStatusChange" event. The show and hide
/// clips call back through animation events, which report ShowFinish, HideEvnt and HideFinish.
/// </summary>
public class SuperWheelAniController : MonoBehaviour
{
    public enum SuperWheelAniStatus
    {
        Show,
        ShowFinish,
        Loop,
        Rotate,
        RotateFinish,
        Hide,
        HideEvnt,
        HideFinish
    }

    public Animator animator;

    void Awake()
    {
        if (animator == null)
            animator = GetComponent<Animator>();
        EventCenter.AddListener("SuperWheelAniStatusChange", OnStatusChange);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("SuperWheelAniStatusChange", OnStatusChange);
    }

    void OnStatusChange(object status)
    {
        switch ((SuperWheelAniStatus)(int)status)
        {
            case SuperWheelAniStatus.Show:
                animator.SetTrigger("Show");
                break;
            case SuperWheelAniStatus.Loop:
                animator.Play("Loop");
                break;
            case SuperWheelAniStatus.Hide:
                animator.SetTrigger("Hide");
                break;
        }
    }

    // Animation events of the show and hide clips.
    public void OnShowFinish()
    {
        EventCenter.Invoke("SuperWheelAniStatusChange", SuperWheelAniStatus.ShowFinish);
    }

    public void OnHideEvent()
    {
        EventCenter.Invoke("SuperWheelAniStatusChange", SuperWheelAniStatus.HideEvnt);
    }

    public void OnHideFinish()
    {
        EventCenter.Invoke("SuperWheelAniStatusChange", SuperWheelAniStatus.HideFinish);
    }
}
