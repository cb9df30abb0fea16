/*
 * Window for a prop that is already active, refreshed every frame. Update redraws the current
 * effective count and the countdown, and hides the window once the expiry is reached.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 中标枪和破坏的互免之后的表。
/// 道具使用中表
/// </summary>
public class UIFunPropUsing : UIFunPropDetail
{
    #region 组件
    [SerializeField]
    private Image _imgCard;
    [SerializeField]
    private Text _tip;
    #endregion

    #region 生命走起
    public static new void Open(object parms = null)
    {
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIFunPropUsing, null, parms));
    }

    #endregion

    private void Update()
    {
        SetView();

        if (_parms.data.Status == FunPropStatus.Using
            || _parms.data.Status == FunPropStatus.BeUsed)
        {
            // With timeoutTimestamp 500, the window hides on the first frame where LocalTimeStamp
            // is 500 or more.
            if (_parms.data.timeoutTimestamp - NewDays.LocalTimeStamp <= 0)
            {
                // long.MaxValue pushes the expiry out of reach, so later frames before the close
                // finishes do not call Hide again.
                _parms.data.timeoutTimestamp = long.MaxValue; // 避免同一个逻辑帧多次进入

                Hide();
            }
        }
    }

    protected override void SetView()
    {
        base.SetView();
        SetText();
        SetCard();
        SetTip();
        UpdateTimeView();
    }

    private void SetText()
    {
        // Shows the current count, unlike the maximum count shown in the use and buy windows.
        text_effectiveCount.text = _parms.data.GetEffectiveCount();
    }

    private void SetCard()
    {
        _imgCard.sprite = Global.assets.rewardAssets.get(_parms.type.ToString().ToLower());
        _imgCard.SetNativeSize();
    }

    private void SetTip()
    {
        _tip.text = Language.GetText("FunProp.Detail.Buy." + _parms.type.ToString());
    }
    
    private void UpdateTimeView()
    {
        text_time.text = _parms.data.GetCountdownString();
    }
}
