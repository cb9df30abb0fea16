using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The shield over an island: the big one covers the whole island, the mini one a single
/// building. It flickers up when a shell arrives and bursts into fragments that fly away from the
/// break position.
/// </summary>
public class Shield : MonoBehaviour
{
    // Size of the mini shield against the big one.
    [SerializeField]
    private float miniShieldScale = 0.35f;

    private Animator mAnimator;
    private Vector3 mScale = Vector3.one;

    /// <summary>
    /// Where the shield breaks, in island space; the fragments fly away from it.
    /// </summary>
    [HideInInspector]
    public Vector3 breakPosition;

    /// <summary>
    /// The full size of the current shield: one for the big shield, smaller for the mini one.
    /// </summary>
    public Vector3 scale
    {
        get { return mScale; }
    }

    private Animator animator
    {
        get
        {
            if (mAnimator == null)
                mAnimator = GetComponentInChildren<Animator>();
            return mAnimator;
        }
    }

    /// <summary>
    /// Makes this the big shield over the island. Without a building to guard it starts collapsed,
    /// so PlayFlicker grows it from nothing.
    /// </summary>
    public void TransformScale(GameObject building, Vector3 position)
    {
        mScale = Vector3.one;
        transform.localPosition = Vector3.zero;
        transform.localScale = building != null ? mScale : Vector3.zero;
    }

    /// <summary>
    /// Makes this the mini shield over one building, at the building's position in island space.
    /// </summary>
    public void TransformMiniShieldScale(GameObject building, Vector3 position)
    {
        mScale = Vector3.one * miniShieldScale;
        transform.localPosition = position;
        transform.localScale = mScale;
    }

    /// <summary>
    /// After delay the shield shows and grows to full size in 0.3 s, flickering; with a duration
    /// above zero it hides again after it. onComplete runs once it has grown.
    /// </summary>
    public void PlayFlicker(float delay, float duration, Action onComplete)
    {
        gameObject.SetActive(true);
        StartCoroutine(Flicker(delay, duration, onComplete));
    }

    private IEnumerator Flicker(float delay, float duration, Action onComplete)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);
        animator.SetTrigger("flicker");
        transform.DOKill();
        yield return transform.DOScale(mScale, 0.3f).SetEase(Ease.OutBack).WaitForCompletion();
        if (onComplete != null)
            onComplete();
        if (duration > 0)
        {
            yield return new WaitForSeconds(duration);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The shield bursts at breakPosition, at its own size, and is gone a second later.
    /// </summary>
    public void PlayBomb()
    {
        SpawnBomb(mScale.x);
        animator.SetTrigger("bomb");
        Invoke("HideAfterBreak", 1f);
    }

    public void PlayMiniShieldBreakEffect()
    {
        SpawnBomb(miniShieldScale);
        animator.SetTrigger("miniBreak");
        Invoke("HideAfterBreak", 1f);
    }

    private void SpawnBomb(float size)
    {
        ObjectPool pool = Global.assets.DefendBombPool;
        GameObject bomb = pool.Retrive();
        bomb.transform.SetParent(transform.parent, false);
        bomb.transform.localPosition = breakPosition;
        bomb.transform.localScale = Vector3.one * size;
        // The effect turns itself off when done and then goes back to the pool.
        pool.RecycleOnDeactive(bomb);
    }

    private void HideAfterBreak()
    {
        animator.SetBool("collision", false);
        gameObject.SetActive(false);
    }
}
