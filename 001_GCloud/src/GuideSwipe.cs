/*
 * Shows a swipe hint after an optional delay by storing the time it should appear. Each Update
 * compares the clock against that time, and the content object is toggled only when visibility
 * changes. Hide moves the time to float.MaxValue, which is also how hidden is judged.
 */
using UnityEngine;

using DG.Tweening;
using XLua;

/// <summary>
/// 引导滑动提示
/// </summary>
public class GuideSwipe : MonoBehaviour
{
    public Transform content;

    private float showTime = float.MaxValue;
    private bool mVisible = false;

    void Awake()
    {
        content.gameObject.SetActive(false);
    }

    void Update()
    {
        visible = Time.time > showTime;
    }

    public void Show(bool isLeft, float delay = 0f)
    {
        this.isLeft = isLeft;
        showTime = Time.time + delay;
    }

    public void Show(float delay = 0f)
    {
        showTime = Time.time + delay;
    }

    public void Hide()
    {
        showTime = float.MaxValue;
    }

    public bool hidden
    {
        get { return showTime == float.MaxValue; }
    }

    public bool isLeft
    {
        set
        {
            // True keeps 0 degrees; false turns the content 180 degrees around Y, mirroring the
            // hint.
            content.localEulerAngles = Vector3.up * (value ? 0 : 180);
        }
    }

    bool visible
    {
        get
        {
            return mVisible;
        }
        set
        {
            if (mVisible == value)
            {
                return;
            }
            mVisible = value;
            content.gameObject.SetActive(mVisible);
        }
    }
}
