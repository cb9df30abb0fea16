/*
 * Displays a special puzzle piece count as "x" plus the number, and updates both the text and the
 * grey state whenever puzzleNum is set. It listens for UnloadPuzzleFinish from Awake until
 * OnDestroy and plays the animator's "play" trigger only when the event argument is -1. An
 * animation event later disables the animator again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpecialPuzzleItem : MonoBehaviour
{
    [SerializeField]
    private Text picCount;

    [SerializeField]
    private Animator animator;

    public Image img;

    private int mPuzzleNum;

    public int puzzleNum
    {
        get
        {
            return mPuzzleNum;
        }
        set
        {
            mPuzzleNum = value;
            picCount.text = "x" + mPuzzleNum;
            SetSpriteStatus();
        }
    }

    private void Awake()
    {
        EventCenter.AddListener("UnloadPuzzleFinish", PlayUnloadAni);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("UnloadPuzzleFinish", PlayUnloadAni);
    }

    private void PlayUnloadAni(object index)
    {
        // The payload is unboxed to int, so a non-int argument throws InvalidCastException.
        if ((int)index == -1)
        {
            animator.enabled = true;
            animator.SetTrigger("play");
        }
    }

    //被animatorEvent调用
    private void Clip_DisableAnimator()
    {
        animator.enabled = false;
    }

    /// <summary>
    /// 设置碎片的灰白状态
    /// </summary>
    private void SetSpriteStatus()
    {
        // Passes false only when the count is zero, for example 0 gives false and 3 gives true.
        Utils.SetImageGreyStatus(img, !(mPuzzleNum == 0));
    }
}
