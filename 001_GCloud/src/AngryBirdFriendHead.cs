/*
 * Shows a friend's avatar and nickname and pops up a speech bubble with a random emoji sprite and
 * a random localized line when game events arrive. Each event method does nothing while a bubble
 * is visible or while view.data.isSelfSecne is true; otherwise it starts the shared PlayBubble
 * coroutine. The standBy setter, Awake, Update and PlayBubble all share lastPlayTime: while
 * standBy is true, Update replays the stand-by bubble once 30 seconds pass without a bubble.
 * UpdateFriend reads view.data, so view must be set before it runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class AngryBirdFriendHead : MonoBehaviour
{
    public AngryBirdView view;

    public HeadImage head;

    public NickAndIconsUtil _nick;

    public Text bubbleText;

    public Image emoji;

    public RectTransform bubble;

    public Sprite[] standByEmoji;

    public Sprite[] hitEmoji;

    public Sprite[] missEmoji;

    public Sprite[] hitWindbellEmoji;

    public Sprite[] cannotShotEmoji;

    public Sprite[] noGiftEmoji;

    private float lastPlayTime;

    private bool mStandBy;

    /// <summary>
    /// When the value goes from false to true, the idle timer restarts, so the first stand-by
    /// bubble waits a full 30 seconds. Setting true again while already true leaves the timer
    /// alone.
    /// </summary>
    public bool standBy
    {
        get
        {
            return mStandBy;
        }
        set
        {
            if (!standBy)
            {
                if (value)
                { 
                    lastPlayTime = Time.time;
                }
            }
            mStandBy = value;
        }
    }

    private void Awake()
    {
        // Starting hidden lets the activeSelf guard accept the first event.
        bubble.gameObject.SetActive(false);
        lastPlayTime = Time.time;
    }

    private void Update()
    {
        // Example: lastPlayTime 10 and Time.time 40.5 give 30.5 > 30, so the bubble plays.
        // PlayBubble then resets lastPlayTime, which spaces later idle bubbles about 30 seconds
        // apart.
        if (standBy && Time.time - lastPlayTime > 30)
        {
            PlayStandBy();
        }
    }

    public void UpdateFriend()
    {
        head.SetHead(view.data.friendHeadId, view.data.friendHeadUrl);
        _nick.Init(new NickAndIconsUtil.NickInfo(view.data.friendNick));
    }

    public void PlayStandBy()
    {
        // The visible bubble acts as a lock. Events that arrive during its 3-second display are
        // dropped, not queued.
        if (bubble.gameObject.activeSelf || view.data.isSelfSecne)
        {
            return;
        }
        StartCoroutine(PlayBubble(standByEmoji, GetRandomMessage("AngryBird.friendBubble.standBy")));
    }

    public void OnHit()
    {
        if (bubble.gameObject.activeSelf || view.data.isSelfSecne)
        {
            return;
        }
        StartCoroutine(PlayBubble(hitEmoji, GetRandomMessage("AngryBird.friendBubble.hit")));
    }

    public void OnHitWindbell()
    {
        if (bubble.gameObject.activeSelf || view.data.isSelfSecne)
        {
            return;
        }
        StartCoroutine(PlayBubble(hitWindbellEmoji, GetRandomMessage("AngryBird.friendBubble.hitWindbell")));
    }

    public void OnMiss()
    {
        if (bubble.gameObject.activeSelf || view.data.isSelfSecne)
        {
            return;
        }
        StartCoroutine(PlayBubble(missEmoji, GetRandomMessage("AngryBird.friendBubble.miss")));
    }

    public void OnCannotShot()
    {
        if (bubble.gameObject.activeSelf || view.data.isSelfSecne)
        {
            return;
        }
        StartCoroutine(PlayBubble(cannotShotEmoji, GetRandomMessage("AngryBird.friendBubble.cannotShot")));
    }

    public void OnNoGift()
    {
        if (bubble.gameObject.activeSelf || view.data.isSelfSecne)
        { 
        
            return;
        }

        StartCoroutine(PlayBubble(noGiftEmoji, GetRandomMessage("AngryBird.friendBubble.noGift")));
    }

    IEnumerator PlayBubble(Sprite[] sprites, string message)
    {
        AudioPlayer.Play("AngryBirdFriendBubble.mp3");
        // The integer Random.Range excludes its max, so the index runs from 0 to Length-1.
        emoji.sprite = sprites[UnityEngine.Random.Range(0, sprites.Length)];
        emoji.SetNativeSize();
        lastPlayTime = Time.time;
        bubble.gameObject.SetActive(true);
        bubbleText.text = message;
        // The width is the text's preferred width plus its left inset (offsetMin.x) minus its
        // right offset (offsetMax.x, usually negative). Example: 120 + 20 - (-20) = 160. The
        // height is kept. This needs the text set first.
        bubble.sizeDelta = new Vector2(bubbleText.preferredWidth + bubbleText.rectTransform.offsetMin.x - bubbleText.rectTransform.offsetMax.x,bubble.sizeDelta.y);
        // The bubble starts at 10% scale and grows to full size over 0.3s with an OutBack
        // overshoot.
        bubble.localScale = Vector3.one * 0.1f;
        bubble.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(3);
        // Hiding the bubble reopens the guard in the event methods.
        bubble.gameObject.SetActive(false);
    }

    private string GetRandomMessage(string languageKey)
    {
        string[] messages = Language.GetArray(languageKey);
        // If the language key has no entries, this returns an empty string.
        return messages.Length > 0 ? messages[UnityEngine.Random.Range(0, messages.Length)] :string.Empty;
    }
}
