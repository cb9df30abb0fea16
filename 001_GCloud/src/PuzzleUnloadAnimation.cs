/*
 * Reveals one puzzle piece when the "UnloadPuzzle" event names it, setting its sprite, moving its
 * parent to the top of the draw order and starting the animator; PlayUnloadEffect later replays
 * the burst and reports the piece.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PuzzleUnloadAnimation : MonoBehaviour
{
    [SerializeField]private int index;
    [SerializeField]private Image img;
    [SerializeField]private GameObject unloadEffect;
    [SerializeField]private Animator animator;//特效2
    [SerializeField]private GameObject flag;

    private int mIndex;


	private void Awake()
	{
        animator.enabled = false;
        EventCenter.AddListener("UnloadPuzzle", Play);
	}



	private void OnDestroy()
	{
        EventCenter.RemoveListener("UnloadPuzzle", Play);
	}

	// Use this for initialization
	private void Start()
	{
        img.enabled = false;
	}


	private void Play(object _index)
	{
		// The payload is one-based, so index 0 answers to 1; other pieces return early.
		if(((int)_index != index+1))
		{
            return;
		}
        if(Global.assets.puzzle.Sprites[index] == null)
        {
            return;
        }
        PlayEffect();
        SetSprite();
        SetLayer();
        // Reports this index only when the flag was already hidden, else -1.
        mIndex = !flag.activeSelf? index :-1;
        flag.SetActive(false);
	}


	private void PlayEffect()
	{
        animator.enabled = true;
        animator.SetTrigger("play");
	}


	private void SetLayer() 
	{
        transform.parent.SetAsLastSibling();
	}

    private void ResetLayer()
    {
        transform.parent.SetSiblingIndex(Mathf.Clamp(index, 0, 8));
    }

	private void SetSprite()
	{
 		if(Global.assets.puzzle.Sprites[index] == img.sprite)
		{
            return;
		}
        img.sprite = Global.assets.puzzle.Sprites[index];
        img.SetNativeSize();
	}
	//卸载了动画
	public void PlayUnloadEffect()
	{
        unloadEffect.SetActive(false);
        // Deactivating first restarts the effect even if it was still active.
        unloadEffect.SetActive(true);
        EventCenter.Invoke("UnloadPuzzleFinish", mIndex);
        animator.enabled = false;
	}
}
