/*
 * Drives the wind bell's Spine animation and its twelve gift slots, showing, hiding and animating
 * each gift. Start samples every gift's position along the looping animation into a table.
 * GetGiftPosition reads that table to predict where a gift will be after a time offset. Hit and
 * refresh play a one-shot animation, and a timed Invoke later restores the loop. The group Play
 * methods apply an expression only to gifts that are active.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class Windbell : MonoBehaviour
{
	public const int GiftCount = 12;

    public AngryBirdView view;
    public SkeletonAnimation skeletonAnimation;
    public WindbellGift[] gifts;
    public Transform superGiftEffect;

    private Spine.Animation loopAnimation;
    /// <summary>
    /// Gift positions indexed [gift, sample] in the view's local space, filled once in Start at 0.1
    /// second steps of the loop animation.
    /// </summary>
    private Vector2[,] timeline;
    private int[] appearOrder;

    private void Awake()
    {
        // Per-gift multipliers for the appear delay in UpdateGifts; a value of 5 gives 5 * 0.05 =
        // 0.25 seconds.
        this.appearOrder = new int[]
        {
            5,4,3,
            5,5,1,
            4,6,6,
            2,2,4,
        };

        this.skeletonAnimation.Initialize(false);
        // Cross-fades between "loop" and the two one-shot animations, so hit and refresh blend in
        // quickly and out slowly.
        this.skeletonAnimation.state.Data.SetMix("loop", "hit", 0.1f);
        this.skeletonAnimation.state.Data.SetMix("hit", "loop", 0.5f);
        this.skeletonAnimation.state.Data.SetMix("loop", "shuaxin", 0.1f);
        this.skeletonAnimation.state.Data.SetMix("shuaxin", "loop", 0.5f);

        // Looks up the clip set as the default animation name; Start and GetGiftPosition take its
        // duration as the loop period.
        this.loopAnimation = this.skeletonAnimation.Skeleton.Data.FindAnimation(skeletonAnimation.AnimationName);

        this.superGiftEffect.gameObject.SetActive(false);

        for (int i = 0; i < this.gifts.Length; ++i )
        {
            int order = i + 1;
            // Gifts get different playback speeds by slot (1-based order), 0.9, 1.0 or 1.1.
            if (order == 1 || order == 2 || order == 3 || order == 6)
            {
                this.gifts[i].skeletonAnimation.timeScale = 0.9f;
            }
            else if (order == 4 || order == 5 || order == 8 || order == 9)
            {
                this.gifts[i].skeletonAnimation.timeScale = 1.0f;
            }
            else
            {
                this.gifts[i].skeletonAnimation.timeScale = 1.1f;
            }
        }
    }

    void Start()
    {
        // One sample per 0.1 s, rounded up; a 2.35 s loop gives 24 samples.
        int length = Mathf.CeilToInt(this.loopAnimation.Duration * 10);
        this.timeline = new Vector2[GiftCount, length];
        for (int i = 0; i < length; ++i)
        {
            // Steps the real skeleton forward before each sample, so sample i is taken after (i +
            // 1) * 0.1 s of playback.
            this.skeletonAnimation.Update(0.1f);
            for (int j = 0; j < GiftCount; ++j)
            {
                this.timeline[j, i] = this.view.transform.InverseTransformPoint(this.gifts[j].transform.position);
            }
        }
    }

    public void UpdateGifts(bool[] gifts, bool animation)
    {
        if (gifts == null)
        {
            return;
        }

        for (int i = 0; i < gifts.Length; ++i)
        {
            this.SetGiftActive(i, gifts[i]);
            this.gifts[i].OnAppear(animation, this.appearOrder[i] * 0.05f);
        }
    }

    public void OnHit()
    {
        AudioPlayer.Play("AngryBirdWindbellHit.mp3");
        skeletonAnimation.state.SetAnimation(0, "hit", false);
        // Returns to "loop" after a fixed delay; a second hit before then schedules another
        // Invoke.
        this.Invoke("ChangeToNormal", 2.0f);
    }

    public void OnRefresh()
    {
        skeletonAnimation.state.SetAnimation(0, "shuaxin", false);
        this.Invoke("ChangeToNormal", 1.63f);
    }

    void ChangeToNormal()
    {
        skeletonAnimation.state.SetAnimation(0, "loop", true);
    }

    public Vector2 GetGiftPosition(int index, float deltaTime)
    {
        if (this.timeline == null)
        {
            return Vector2.zero;
        }

        index = Mathf.Clamp(index, 0, GiftCount - 1);
       
        float time;
        // While "loop" is playing, the prediction starts from the skeleton's current time;
        // otherwise deltaTime alone is used as the loop time.
        if (this.skeletonAnimation.AnimationName != "loop")
        {
            time = deltaTime;
        }
        else
        {
            time = this.skeletonAnimation.Skeleton.Time + deltaTime;
        }

        // Example with duration 2.4 and 24 samples: time 3.0 gives progress 1.25, wrapped to 0.25,
        // scaled to 6.0, so lower 6, upper 7, blend 0.
        int length = this.timeline.GetLength(1);
        float duration = this.loopAnimation.Duration;
        float progress = time / duration;
        progress -= (int)progress;
        progress *= length;
        int lower = (int) progress;
        // After the last sample, interpolation wraps to sample 0 so the loop is continuous.
        int upper = (lower < (length - 1))  ? (lower + 1) : 0;
        return Vector2.Lerp(this.timeline[index, lower], this.timeline[index, upper], progress - lower);
    }

    public Vector2 GetRuntimeGiftPosition(int index)
    {
        index = Mathf.Clamp(index, 0, GiftCount - 1);
        return this.view.transform.InverseTransformPoint(this.gifts[index].transform.position);
    }

    public bool GetGiftActive(int index)
    {
        index = Mathf.Clamp(index, 0, GiftCount - 1);
        return this.gifts[index].gameObject.activeSelf;
    }

    public void SetGiftActive(int index, bool active)
    {
        index = Mathf.Clamp(index, 0, GiftCount - 1);
        this.gifts[index].gameObject.SetActive(active);
    }

    public void SetSuperGift(int giftId)
    {
        // giftId is 1-based: 3 selects index 2, values of 0 or less hide the effect, and values
        // above 12 clamp to the last gift.
        int index = Mathf.Min(giftId - 1, GiftCount - 1);
        this.superGiftEffect.gameObject.SetActive(index >= 0);
        if (index >= 0)
        {
            // Reparents the effect under the gift's skeleton transform, keeping local coordinates,
            // so it follows that gift.
            this.superGiftEffect.SetParent(this.gifts[index].skeletonAnimation.transform, false);
        }
    }

    public void PlayGiftsFear()
    {
        // Only active gifts are changed; hidden ones keep their current animation.
        for (int i = 0; i < GiftCount; ++i)
        {
            if (this.gifts[i].gameObject.activeSelf)
            {
                this.gifts[i].PlayFear();
            }
        }
    }

    public void PlayGiftsLaugh()
    {
        for (int i = 0; i < GiftCount; ++i)
        {
            if (this.gifts[i].gameObject.activeSelf)
            {
                this.gifts[i].PlayLaugh();
            }
        }
    }

    public void PlayGiftsCry()
    {
        for (int i = 0; i < GiftCount; ++i)
        {
            if (this.gifts[i].gameObject.activeSelf)
            {
                this.gifts[i].PlayCry();
            }
        }
    }

    public void PlayGiftsStandBy()
    {
        for (int i = 0; i < GiftCount; ++i)
        {
            if (this.gifts[i].gameObject.activeSelf)
            {
                this.gifts[i].PlayStandBy();
            }
        }
    }
}
