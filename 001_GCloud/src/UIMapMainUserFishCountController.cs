/*
 * Displays the player's fish total and animates it when a FishChanged event reports a new value.
 * OnEnable snaps the text to the stored user fish value. Each event kills the running tweens, then
 * counts the number linearly to the new total over one second while the label pulses.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIMapMainUserFishCountController : MonoBehaviour
{
    [SerializeField]
    private Text _textUserFishCount;

    private long _fishCount;
    private long _targetFishCount;

    private Tweener _currentNumberTweener = null;
    private Tweener _currentScaleTweener = null;

    // Use this for initialization
    void Awake()
    {
        EventCenter.AddListener("FishChanged", OnFishCountChanged);
    }

    private void OnEnable()
    {
        _fishCount = Global.userData.Fish.Value;
        ResetFishCountText(_fishCount);
    }

    void OnDestroy()
    {
        KillLastTween();
        EventCenter.RemoveListener("FishChanged", OnFishCountChanged);
    }

    private void KillLastTween()
    {
        if (_currentNumberTweener != null)
        {
            _currentNumberTweener.Kill(true);
            _currentNumberTweener = null;
        }

        if (_currentScaleTweener != null)
        {
            _currentScaleTweener.Kill(true);
            _currentScaleTweener = null;
        }
    }

    private void OnFishCountChanged(object arg)
    {
        // The event argument must be a boxed long; any other type fails this cast.
        var newFishCount = (long)arg;
        if (_fishCount != newFishCount)
        {
            // Kill(true) completes the old tweens first, so an interrupted count jumps to its old
            // target and the new count starts from there.
            KillLastTween();

            _targetFishCount = newFishCount;

            float totalTime = 1.0f;
            _currentNumberTweener = DOTween.To(() => CurrentFishCount, x => CurrentFishCount = x, _targetFishCount , totalTime).SetEase(Ease.Linear).OnComplete(
                () =>
                {
                    _fishCount = _targetFishCount;
                }
                );
            // Grows to 1.2 in half the time and yoyos back, so the pulse ends together with the
            // count.
            _currentScaleTweener = _textUserFishCount.transform.DOScale(1.2f, totalTime / 2).SetLoops(2,LoopType.Yoyo);
        }
    }

    public long CurrentFishCount
    {
        get
        {
            return _fishCount;
        }
        set
        {
            // The text is rewritten only when the tweened value actually changes.
            if (_fishCount != value)
            {
                _fishCount = value;
                ResetFishCountText(value);
            }
        }
    }

    private void ResetFishCountText(long fishCount)
    {
        MapUtil.SetTextSafe(_textUserFishCount, Utils.Format("{0:#,##0}", fishCount));
    }
}
