/*
 * Drives a loading bar by widening a mask RectTransform. SetProgress sets a target and a per-frame
 * step, Update moves the shown progress toward that target, and the progress setter resizes the
 * mask and fires a one-shot finish callback on reaching 1. While enabled, it also cycles localized
 * tips every 8 seconds, with the tip set chosen by the stored island id.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingProgress : MonoBehaviour
{
    public RectTransform mask;
    public Text tips;
    public CanvasGroup canvasGroup;
    public Text describe;
    
    //多个提示随机显示
    private string[] tipsTexts;
    //遮罩的起始位置
    private Rect startRect;
    //实际进度
    private float mProgress;
    //预期进度
    private float expectProgress;
    //进度条每帧移动的速度
    private float speed;
    //每帧最低移动动画
    private float minSpeed = 0.005f;
    //最大过度动画帧数
    private float maxFrameCount = 40;
    //最小过度动画帧数
    private float minFrameCount = 15;
    //遮罩最小宽度
    private float minMaskWidth = 0.01f;
    private System.Action _onFinishCallack = null;
    
    private void Awake()
    {
        // The mask's initial rect is the full-width reference, and the bar then starts at the
        // minimum width.
        startRect = mask.rect;
        mask.sizeDelta = new Vector2(minMaskWidth, startRect.height);

        //根据关卡ID拿到对应的提示语
        int islandId = PlayerPrefs.GetInt("IslandId", 1);
        // Ids below 1 leave tipsTexts null, so OnEnable starts no tip rotation.
        if (islandId >= 1 && islandId <= 3)
        {
            tipsTexts = Language.GetArray("Login.island0_2tips");
        }
        else if (islandId >= 4 && islandId < 7)
        {
            tipsTexts = Language.GetArray("Login.island3_5tips");
        }
        else if (islandId >= 7)
        {
            tipsTexts = Language.GetArray("Login.island6_tips");
        }
    }
    private void OnEnable()
    {
        canvasGroup.alpha = 1f;

        if (tipsTexts != null && null != tips)
        {
            this.StartCoroutine(ShowTips());
        }
    }

    private void OnDisable()
    {
        if (null == tips)
        {
            return;
        }

        tips.text = string.Empty;
    }

    private IEnumerator ShowTips()
    {
        int lastIndex = -1;
        int index;

        //前四个提示语为战斗相关提示
        int islandId = PlayerPrefs.GetInt("IslandId", 1);
        int max = 0;
        if (islandId >= 1 &&  islandId <= 3)
        {
            // The first-four limit for islands 1-3 applies only to the first tip; after the first
            // wait, max widens to the whole array.
            max = Mathf.Min(4, tipsTexts.Length);
        }
        else 
        {
            max = tipsTexts.Length;
        }

        while (true)
        {
            do
            {
                index = Random.Range(0, max);
            } while (index == lastIndex && max > 1);

            lastIndex = index;
            tips.text = tipsTexts[lastIndex];

            yield return new WaitForSeconds(8);

            max = tipsTexts.Length;
        }
    }

    private void Update()
    {
        // The bar only moves forward, so a target below the current value is never approached.
        if (expectProgress > progress)
        {
            progress = Mathf.Min(expectProgress, progress+speed);
        }
    }

    /// <summary>
    /// 设置进度
    /// </summary>
    /// <param name="value">进度值，按0-1浮点方式表示</param>
    public void SetProgress(float value)
    {
        TweenProgress(value);
    }

    /// <summary>
    /// 获得当前进度
    /// </summary>
    public float progress
    {
        get
        {
            return mProgress;
        }
        set
        {
            mProgress = Mathf.Clamp01(value);
            // The width never drops below minMaskWidth, so the bar stays visible at 0.
            mask.sizeDelta = new Vector2(Mathf.Max(startRect.width * mProgress, minMaskWidth), startRect.height);

            if (mProgress >= 1 && _onFinishCallack != null)
            {
                _onFinishCallack();
                // Clearing after the call makes the callback fire once per SetFinishCallback.
                _onFinishCallack = null;
            }
        }
    }

    public void SetFinishCallback(System.Action onFinish)
    {
        _onFinishCallack = onFinish;
    }

    /// <summary>
    /// 更新进度条过度动画效果
    /// </summary>
    /// <param name="value"></param>
    private void TweenProgress(float value)
    {
        expectProgress = Mathf.Clamp01(value);
        // The frame count falls from 40 at target 0 to 15 at target 1. Example: going from 0 to
        // 0.5 gives 27.5 frames and a step of about 0.018, about 28 frames.
        float frameCount = Mathf.Lerp(maxFrameCount, minFrameCount, expectProgress);

        // The minimum step keeps small moves from crawling.
        speed = Mathf.Max((expectProgress - mProgress) / frameCount, minSpeed);
    }

    /// <summary>
    /// reset bar value
    /// </summary>
    private void Reset()
    {
        // Only the stored values change here and the mask is not resized, which is why
        // ResetProgress assigns progress afterwards.
        mProgress = 0f;
        expectProgress = 0f;
    }

    /// <summary>
    /// reset progress withou animation
    /// </summary>
    public void ResetProgress()
    {
        Reset();
        progress = 0f;
    }

    /// <summary>
    /// set describe
    /// </summary>
    /// <param name="info"></param>
    public void SetDescribe(string info)
    {
        if (null != describe)
        {
            describe.text = info;
        }
    }

}
