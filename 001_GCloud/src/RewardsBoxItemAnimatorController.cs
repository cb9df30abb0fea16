/*
 * Controls the per-item animators and spine controllers of the reward box through 1-based slot
 * numbers, where slot n uses array element n - 1. Starting a slot's breath animation checks each
 * array's length and null entries; stopping them does not, so spineControllers must have at least
 * as many entries as imgsAnimator.
 */
using UnityEngine;

public class RewardsBoxItemAnimatorController : MonoBehaviour {

    [SerializeField]
    private Animator[] imgsAnimator;

    [SerializeField]
    private PropSpineController[] spineControllers;

    public void StopAllPropBreathAnimation()
    {
        for (int i = 0; i < imgsAnimator.Length; i++)
        {
            StopPropBreathAnimation(i + 1);
        }
    }

    void StopPropBreathAnimation(int index)
    {
        // Fires the disappear trigger and deactivates the slot's spine object.
        imgsAnimator[index - 1].SetTrigger("xiaoshi");
        spineControllers[index - 1].gameObject.SetActive(false);
    }

    public void StarPropBreathAnimation(int index)
    {
        if (imgsAnimator != null && imgsAnimator.Length >0 && index <= imgsAnimator.Length && imgsAnimator[index-1] != null)
        {
            imgsAnimator[index - 1].SetTrigger("loop");
        }
        if (spineControllers != null && spineControllers.Length>0 && index <=spineControllers.Length && spineControllers[index-1] != null)
        {
            // Plays the star animation on the slot's spine controller.
            spineControllers[index - 1].Play("star");
        }
    }

    public void PlayAudio()
    {
        AudioPlayer.Play("RewardsBox_ShowReward.mp3");
    }
}
