using System.Collections;
using UnityEngine;
using Spine.Unity;

/// <summary>
/// The dragon that circles the wind chime in a figure of eight. Its path is a function of time, so
/// the slingshot can ask where it will be when a shot lands.
/// </summary>
public class AngryBirdDragon : MonoBehaviour
{
    public AngryBirdView view;
    public SkeletonAnimation skeletonAnimation;
    public GameObject shell;
    public GameObject bombEffect;
    // Path centre and half sizes in the view's local space, and seconds per loop.
    public Vector2 center;
    public Vector2 radius = new Vector2(300f, 80f);
    public float loopTime = 8f;

    private bool mFly;
    private bool mInFront;
    private float flyTime;

    /// <summary>
    /// In front the dragon covers the chime and can be hit anywhere; behind it only outside it.
    /// </summary>
    public bool isInFrontOfWindbell
    {
        get { return mInFront; }
        set
        {
            mInFront = value;
            if (value)
                transform.SetAsLastSibling();
            else
                transform.SetAsFirstSibling();
        }
    }

    public bool fly
    {
        get { return mFly; }
        set
        {
            mFly = value;
            gameObject.SetActive(value);
        }
    }

    public void SetShellVisible(bool visible)
    {
        shell.SetActive(visible);
    }

    void Update()
    {
        if (!mFly)
            return;
        flyTime += Time.deltaTime;
        Vector2 position = GetPosition(0f);
        transform.position = view.transform.TransformPoint(new Vector3(position.x, position.y, 0f));
    }

    /// <summary>
    /// Where the dragon will be after the given seconds, in the view's local space.
    /// </summary>
    public Vector2 GetPosition(float after)
    {
        float angle = (flyTime + after) / loopTime * Mathf.PI * 2f;
        return center + new Vector2(radius.x * Mathf.Sin(angle), radius.y * Mathf.Sin(angle * 2f));
    }

    public void OnHit()
    {
        AudioPlayer.Play("AngryBirdHitDragon.mp3");
        skeletonAnimation.state.SetAnimation(0, "hit", false);
        Invoke("BackToFly", 1f);
    }

    void BackToFly()
    {
        skeletonAnimation.state.SetAnimation(0, "fly", true);
    }

    /// <summary>
    /// The shell bursts and scatters the gifts; waits until the burst has played.
    /// </summary>
    public IEnumerator BombGifts()
    {
        AudioPlayer.Play("AngryBirdDragonBoom.mp3");
        shell.SetActive(false);
        bombEffect.SetActive(false);
        bombEffect.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        bombEffect.SetActive(false);
    }
}
