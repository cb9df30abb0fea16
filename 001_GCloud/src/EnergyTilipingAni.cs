/*
 * Each time the object is enabled, it fires one of two animator triggers, choosing "SuperWheel"
 * when the wheel's super flag is set.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using XLua;

[Hotfix]
public class EnergyTilipingAni : MonoBehaviour
{
    private Animator animator;
    private void OnEnable()
    {
        if(animator == null)
        {
            animator = GetComponent<Animator>();
        }
        if (Wheel.OnSuperWheel)
        {
            animator.SetTrigger("SuperWheel");
        }
        else
        {
            animator.SetTrigger("NormalWheel");
        }
    }
}
