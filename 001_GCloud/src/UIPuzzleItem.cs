/*
 * One puzzle piece slot in the puzzle UI. It is set up once with its piece code, then given an
 * owned count that refreshes its label, sprite, grey state and button. It plays a one-shot
 * animation when the "UnloadPuzzleFinish" event names its piece. A click forwards its code and
 * position to the puzzle panel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPuzzleItem : MonoBehaviour
{
    [SerializeField]
    private Animator animator;
    public Text codeNumText;
    public Image img;
    public Text code;
    public GameObject friendSign;

    private int mCodeNum;
    private int mPuzzleNum;

    /// <summary>
    /// Resizes the image to the sprite and sets the grey state from whether the owned count is
    /// nonzero.
    /// </summary>
    public Sprite sp
    {
        set
        {
            img.sprite = value;
            img.SetNativeSize();
            Utils.SetImageGreyStatus(img, mPuzzleNum != 0);
        }
    }

    public int codeNum
    {
        get
        {
            return mCodeNum;
        }
        set
        {
            // Only the first nonzero value is kept, so the code is fixed once assigned; setting 0
            // leaves the slot open for a later value.
            if (mCodeNum == 0)
            {
                mCodeNum = value;
                code.text = mCodeNum.ToString();
            }
        }
    }

    public int puzzleNum
    {
        get
        {
            return mPuzzleNum;
        }
        set
        {
            mPuzzleNum = value;
            codeNumText.text = "x" + mPuzzleNum.ToString();
            // The code is 1-based while the sprite array is 0-based, so codeNum must be set first
            // and be at least 1: for example, code 3 uses Sprites[2].
            sp = Global.assets.puzzle.Sprites[codeNum - 1];
            // With a count of 0 the button is disabled and the piece cannot be clicked.
            GetComponentInChildren<Button>().enabled = mPuzzleNum > 0;
        }
    }

    private void Awake()
    {
        // The animator stays off until this piece's unload event arrives.
        animator.enabled = false;
        EventCenter.AddListener("UnloadPuzzleFinish", new UnityAction<object>(PlayUnloadAni));
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("UnloadPuzzleFinish", new UnityAction<object>(PlayUnloadAni));
    }

    private void PlayUnloadAni(object _index = null)
    {
        // The event passes a 0-based index, so piece code 3 reacts only to index 2.
        if (codeNum != (int)_index + 1)
        {
            return;
        }
        animator.enabled = true;
        animator.SetTrigger("play");
    }

    /// <summary>
    /// Turns the animator off again after the play trigger has run.
    /// </summary>
    private void Clip_DisableAnimator()
    {
        animator.enabled = false;
    }

    public void ShowBox()
    {
        UIPuzzle.mInstance.ShowBox(codeNum, transform);
    }

    public void ShowFriendSign(bool show)
    {
        friendSign.SetActive(show);
    }
}
