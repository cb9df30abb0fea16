/*
 * Shows the fish gathered for collection and the total daily output, and turns a button press into
 * a collect request. Awake wires the button and runs UpdateData, which sums the daily output and
 * then refreshes; Update refreshes again about every 0.35 seconds. Each refresh reads the current
 * count, sets or tweens the text, and recomputes whether the minimum is met. Clicks raise
 * WantCollectFish only while that flag and the EnableTriggerEvent flag are both true.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIMapMainFishCollectingController : MonoBehaviour
{
    [SerializeField]
    private Text _textFishCollected;

    [SerializeField]
    private Text _textFishPerDay;

    [SerializeField]
    private Button _buttonTakeCollected;

    [SerializeField]
    private GameObject _fishJumpIntoFlicker;

    // 包含收网动画
    [SerializeField]
    private GameObject _putawayFishNetAnimation;

    [SerializeField]
    private SkeletonGraphic _skeletonGraphicFisher;

    private int _fishCountCollected;

    private float _lastUpdateTime;

    private bool _currentFishCountFulfil;
    private bool _canTriggerCollectEvent;

    /// <summary>
    /// Killed before a new count tween starts and in OnDestroy, so two tweens never write the
    /// collected text at once.
    /// </summary>
    private Tweener _lastTween;

    public UIMapMainFishCollectingController()
    {
        // Starts as met, so the first refresh touches the button only when the count is below the
        // minimum.
        _currentFishCountFulfil = true;
        _canTriggerCollectEvent = true;
    }

    // Use this for initialization
    void Awake()
    {
        MapUtil.AddButtonClickListenerSafe(_buttonTakeCollected, OnButtonTakeCollectedClick);

        RefreshCollectUiStatus();

        UpdateData();
    }

    void OnDestroy()
    {
        if (_lastTween != null)
        {
            DOTween.Kill(_lastTween);
            _lastTween = null;
        }

        MapUtil.RemoveButtonClickListenerSafe(_buttonTakeCollected, OnButtonTakeCollectedClick);
    }

    // Update is called once per frame
    void Update()
    {
        var timeNow = Time.time;
        if (timeNow - _lastUpdateTime > 0.35f)
        {
            _lastUpdateTime = timeNow;
            RefreshCollectUiStatus();
        }
    }

    public void RefreshCollectUiStatus()
    {
        var storedFishCount = _fishCountCollected;
        _fishCountCollected = CSharpSingleton<MapDataManager>.Instance.FishCollectData.CalcCurrentFishCollected();

        // Sets the text at once on the first read and on a one-fish step, e.g. 10 to 11; other
        // changes, e.g. 10 to 25, count up over one second.
        if (storedFishCount == 0
            || _fishCountCollected == storedFishCount + 1)
        {
            MapUtil.SetTextSafe(_textFishCollected, Utils.FormatNum(_fishCountCollected));
        }
        else
        {
            if (_lastTween != null)
            {
                DOTween.Kill(_lastTween);
                _lastTween = null;
            }
            _lastTween = DOTween.To(() => storedFishCount, 
                (value) =>
                {
                    MapUtil.SetTextSafe(_textFishCollected, Utils.FormatNum(value));
                },
                _fishCountCollected, 1.0f);
        }

        ResetCollectStatus(_fishCountCollected >= CSharpSingleton<MapDataManager>.Instance.FishCollectData.MinFish);
    }

    // 控制按钮显示状态 未满足收鱼条件时是灰色
    private void ResetCollectStatus(bool fishCountFulfil)
    {
        // Acts only on a change, so the recursive grey pass runs once per transition, not on every
        // refresh.
        if (_currentFishCountFulfil !=
            fishCountFulfil)
        {
            _currentFishCountFulfil = fishCountFulfil;
            Utils.SetGreyStatusRecursively(_buttonTakeCollected.gameObject, fishCountFulfil);
        }
    }

    public void EnableTriggerEvent(bool canTrigger)
    {
        _canTriggerCollectEvent = canTrigger;
    }

    private void OnButtonTakeCollectedClick()
    {
        if (_currentFishCountFulfil && _canTriggerCollectEvent)
        {
            EventCenter.Invoke(MapInnerEvent.WantCollectFish, _fishCountCollected);
        }
    }

    public void PlayFishJumpIntoFlicker()
    {
        // Turning the object off then on restarts whatever plays when it is enabled.
        _fishJumpIntoFlicker.gameObject.SetActive(false);
        _fishJumpIntoFlicker.gameObject.SetActive(true);
    }

    public IEnumerator PlayCollectFishAnimation()
    {
        _putawayFishNetAnimation.SetActive(false);
        _putawayFishNetAnimation.SetActive(true);

        _skeletonGraphicFisher.ChangeAnimation("shouwang", false, 1f);

        // Waits for the one-shot net animation, then half a second, before the loop pose; callers
        // must run this as a coroutine.
        yield return _skeletonGraphicFisher.WaitForCompletion();

        yield return new WaitForSeconds(0.5f);

        _skeletonGraphicFisher.ChangeAnimation("loop", true, 1f);
    }

    public void UpdateData()
    {
        int fishOutputPerDay = 0;
        var islandItemDataArr = CSharpSingleton<MapDataManager>.Instance.GetIslandDataArr();
        if (islandItemDataArr != null)
        {
            for (int i = 0; i < islandItemDataArr.Length; ++i)
            {
                // Level n reads Ships[n - 1]; e.g. islands at levels 2 and 0 add only the first
                // island's Ships[1].Reward.
                if (islandItemDataArr[i].ShipLevel > 0)
                {
                    fishOutputPerDay += islandItemDataArr[i].Ships[islandItemDataArr[i].ShipLevel - 1].Reward;
                }
            }
        }

        MapUtil.SetTextSafe(_textFishPerDay, string.Format(Language.GetText("Map.DailyCollectFishForm"), Utils.FormatNum(fishOutputPerDay)));

        RefreshCollectUiStatus();
    }

    internal GameObject GetCollectButton()
    {
        return _buttonTakeCollected.gameObject;
    }
}
