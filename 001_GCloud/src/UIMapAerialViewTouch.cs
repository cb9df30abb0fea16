/*
 * Pan and pinch-zoom control for a RectTransform, driven by static LeanTouch events. Initialize
 * stores the content size, scale limits and camera, measures how many parent-local units one
 * screen pixel spans, and subscribes; Destroy unsubscribes. The gesture handlers only work out a
 * pending scale and a clamped anchored position and set _targetSetted. DoOnUpdate, which the owner
 * must call every frame, turns that pending state into short tweens. Lifting a finger ends the
 * gesture, so the next event captures a new starting state.
 */
using UnityEngine;
using Lean;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UIMapAerialViewTouch
{
    public delegate void ScaleValueChangedEventCallback(Vector2 currentScaleValue);

    /// <summary>
    /// Pixel span used to measure _targetToScreenRatio.
    /// </summary>
    private const int ScreenTestLength = 100;
    private const float TweenDuration = 0.15f;

    private RectTransform _operateTarget;
    private Vector2 _targetSize;
    /// <summary>
    /// Parent-local units per screen pixel on each axis, set only in Initialize.
    /// </summary>
    private Vector2 _targetToScreenRatio;
    private Camera _uiCamera;
    private float _scaleMin, _scaleMax;

    public event ScaleValueChangedEventCallback OnScaleValueChanged;

    /// <summary>
    /// Pinch state captured on the first pinch event of a gesture.
    /// </summary>
    private bool _pinchScaleSetted;
    private Vector2 _vecPinchScaleAnchorTargetPos;
    private Vector2 _vecPinchScaleAnchorScreenPos;
    private Vector2 _vecPinchScaleStart;
    private Vector2 _vecPinchScaleAccValue;
    private Vector2 _vecPinchScaleOriginCenterPos;
    private Vector2 _vecPinchScaleMultiDragDeltaAccValue;

    /// <summary>
    /// Drag state captured on the first drag event of a gesture.
    /// </summary>
    private bool _soloDragSetted;
    private Vector2 _vecSoloDragAnchorPos;
    private Vector2 _vecSoloDragScreenPos;
    private Vector2 _vecSoloDragAccValue;
    private Vector2 _vecSoloDragSourceScale;

    /// <summary>
    /// Pending result written by the handlers; _targetSetted marks it as not yet applied.
    /// </summary>
    private Vector3 _currentTargetScale;
    private Vector3 _currentAnchoredPosition;
    private bool _targetSetted;
    private float _lastUpdateTime = -1;

    private bool _touchEnable = true;
    public bool TouchEnable
    {
        get
        {
            return _touchEnable;
        }
        set
        {
            _touchEnable = value;
        }
    }

    private void SetupTargetToScreenRatio()
    {
        // For example, if 100 pixels span 200 parent units on x, the ratio x is 2.
        var worldPos1 = _operateTarget.parent.InverseTransformPoint(Global.uiCamera.ScreenToWorldPoint(Vector3.zero));
        var worldPos2 = _operateTarget.parent.InverseTransformPoint(Global.uiCamera.ScreenToWorldPoint(new Vector3(ScreenTestLength, ScreenTestLength)));
        _targetToScreenRatio.x = (worldPos2 - worldPos1).x / ScreenTestLength;
        _targetToScreenRatio.y = (worldPos2 - worldPos1).y / ScreenTestLength;
    }

    public void Initialize(Camera renderCamera, RectTransform operateTarget, Vector2 targetSize, float scaleMin, float scaleMax)
    {
        _targetSize = targetSize;
        _scaleMin = scaleMin;
        _scaleMax = scaleMax;
        _operateTarget = operateTarget;
        _uiCamera = renderCamera;
        SetupTargetToScreenRatio();
        // Removing before adding keeps a repeated Initialize from subscribing twice.
        RemoveLeanTouchListener();
        AddLeanTouchListener();
    }

    /// <summary>
    /// Must be called, because the static LeanTouch events otherwise keep calling this object.
    /// </summary>
    public void Destroy()
    {
        RemoveLeanTouchListener();
    }

    private void AddLeanTouchListener()
    {
        LeanTouch.OnSoloDrag += OnFingerSoloDrag;
        LeanTouch.OnMultiDrag += OnFingerMultiDrag;
        LeanTouch.OnPinch += OnFingerPinch;
        LeanTouch.OnFingerUp += OnFingerUp;
    }

    private void RemoveLeanTouchListener()
    {
        LeanTouch.OnSoloDrag -= OnFingerSoloDrag;
        LeanTouch.OnMultiDrag -= OnFingerMultiDrag;
        LeanTouch.OnPinch -= OnFingerPinch;
        LeanTouch.OnFingerUp -= OnFingerUp;
    }

    void OnFingerUp(LeanFinger obj)
    {
        // Any finger lifting resets both gestures.
        _pinchScaleSetted = false;
        _soloDragSetted = false;
    }

    public void DoOnUpdate()
    {
        // Applies the pending target once per handler update.
        if (_targetSetted && Time.time - _lastUpdateTime > 0.075f)
        {
            _targetSetted = false;
            DOTween.Kill(_operateTarget, false);
            _operateTarget.DOScale(_currentTargetScale, TweenDuration);

            // During a solo drag the position follows finger 0 directly: its screen travel since
            // the drag began, times the ratio, is added to the starting position and clamped.
            if (_soloDragSetted)
            {
                if (LeanTouch.Fingers.Count > 0)
                {
                    var deltaScreen = LeanTouch.Fingers[0].ScreenPosition - _vecSoloDragScreenPos;
                    _operateTarget.anchoredPosition = ClampPos(_vecSoloDragAnchorPos + new Vector2(deltaScreen.x * _targetToScreenRatio.x, deltaScreen.y * _targetToScreenRatio.y), _operateTarget.localScale);
                }
            }
            else
            {
                // Otherwise the position tweens to the pending value over 0.15 s.
                _operateTarget.DOAnchorPos(_currentAnchoredPosition, TweenDuration);
            }
        }
    }

    void OnFingerPinch(float pinchScale)
    {
        if (!TouchEnable) return;
        // A pinch cancels any solo drag.
        _soloDragSetted = false;
        // The first event only records the starting state; its pinchScale is not applied.
        if (!_pinchScaleSetted)
        {
            _pinchScaleSetted = true;
            _vecPinchScaleAnchorScreenPos = LeanTouch.GetCenterOfFingers();
            var worldPos = _uiCamera.ScreenToWorldPoint(_vecPinchScaleAnchorScreenPos);
            _vecPinchScaleAnchorTargetPos = _operateTarget.InverseTransformPoint(worldPos);
            _vecPinchScaleStart = _operateTarget.localScale;
            _vecPinchScaleOriginCenterPos = _operateTarget.anchoredPosition;
            _vecPinchScaleAccValue = Vector2.one;
            _vecPinchScaleMultiDragDeltaAccValue = Vector2.zero;
            DOTween.Kill(_operateTarget, false);
        }
        else
        {
            // Pinch factors are multiplied together; 1.2 then 1.25 gives 1.5.
            _vecPinchScaleAccValue *= pinchScale;
            // Movement of the finger center since the pinch began pans the content.
            var deltaScreen = LeanTouch.GetCenterOfFingers() - _vecPinchScaleAnchorScreenPos;
            _vecPinchScaleMultiDragDeltaAccValue.x = deltaScreen.x * _targetToScreenRatio.x;
            _vecPinchScaleMultiDragDeltaAccValue.y = deltaScreen.y * _targetToScreenRatio.y;

            var currentTargetScale = new Vector3();
            // Clamped per axis; with limits 0.5 to 2, a start of 1.5 times 1.6 gives 2.4, which
            // becomes 2.
            currentTargetScale.x = Mathf.Clamp(_vecPinchScaleStart.x * _vecPinchScaleAccValue.x, _scaleMin, _scaleMax);
            currentTargetScale.y = Mathf.Clamp(_vecPinchScaleStart.y * _vecPinchScaleAccValue.y, _scaleMin, _scaleMax);
            currentTargetScale.z = 1;
            var offsetPerScale = new Vector2();
            // Keeps the point under the fingers in place. With a start scale of 1, a new scale of
            // 1.5 and an anchor local x of 100, the offset is 50, so x moves 50 left.
            offsetPerScale.x = (currentTargetScale.x - _vecPinchScaleStart.x) * _vecPinchScaleAnchorTargetPos.x;
            offsetPerScale.y = (currentTargetScale.y - _vecPinchScaleStart.y) * _vecPinchScaleAnchorTargetPos.y;
            var currentAnchoredPosition = new Vector2();
            currentAnchoredPosition.x = _vecPinchScaleOriginCenterPos.x - offsetPerScale.x + _vecPinchScaleMultiDragDeltaAccValue.x;
            currentAnchoredPosition.y = _vecPinchScaleOriginCenterPos.y - offsetPerScale.y + _vecPinchScaleMultiDragDeltaAccValue.y;

            //ClampOffset
            currentAnchoredPosition = ClampPos(currentAnchoredPosition, currentTargetScale);

            _currentTargetScale = currentTargetScale;
            _currentAnchoredPosition = currentAnchoredPosition;
            _targetSetted = true;

            if (OnScaleValueChanged != null)
            {
                OnScaleValueChanged(currentTargetScale);
            }
        }
    }

    /// <summary>
    /// Keeps the content covering the screen. With a 1000-pixel screen, ratio 1, content width 2000
    /// and scale 1, x is limited to -500..500.
    /// </summary>
    private Vector2 ClampPos(Vector3 anchoredPositionTarget, Vector3 targetScale)
    {
        return new Vector2(
                Mathf.Clamp(anchoredPositionTarget.x, Screen.width * 0.5f * _targetToScreenRatio.x - _targetSize.x * 0.5f * targetScale.x,
                -Screen.width * 0.5f * _targetToScreenRatio.x + _targetSize.x * 0.5f * targetScale.x),
                Mathf.Clamp(anchoredPositionTarget.y, Screen.height * 0.5f* _targetToScreenRatio.y - _targetSize.y * 0.5f * targetScale.y,
                -Screen.height * 0.5f* _targetToScreenRatio.y + _targetSize.y * 0.5f * targetScale.y));
    }

    public void MoveToTarget(Vector2 targetLocalPos, float duration)
    {
        // Clamps using the current scale, then tweens localPosition linearly.
        Vector2 targetClampedPos = ClampPos(targetLocalPos, _operateTarget.localScale);
        _operateTarget.DOLocalMove(targetClampedPos, duration).SetEase(Ease.Linear);
    }

    void OnFingerSoloDrag(Vector2 soloDragDelta)
    {
        if (!TouchEnable) return;
        DOTween.Kill(_operateTarget, false);
        // Drags are ignored while a pinch is active.
        if (!_pinchScaleSetted)
        {
            if (!_soloDragSetted)
            {
                _soloDragSetted = true;
                _vecSoloDragAnchorPos = _operateTarget.anchoredPosition;
                _vecSoloDragScreenPos = LeanTouch.GetCenterOfFingers();
                _vecSoloDragSourceScale = _operateTarget.localScale;
                // The first delta seeds the running total.
                _vecSoloDragAccValue = soloDragDelta;
            }
            else
            {
                _vecSoloDragAccValue += soloDragDelta;
                // A drag keeps the scale captured at its start.
                _currentTargetScale = _vecSoloDragSourceScale;

                var vecDeltaAccValue = new Vector2(_vecSoloDragAccValue.x * _targetToScreenRatio.x, _vecSoloDragAccValue.y * _targetToScreenRatio.y);
                _currentAnchoredPosition = ClampPos(_vecSoloDragAnchorPos + vecDeltaAccValue, _operateTarget.localScale);
                _targetSetted = true;
            }
        }
    }

    void OnFingerMultiDrag(Vector2 multiDragDelta)
    {
        if (!TouchEnable) return;
        DOTween.Kill(_operateTarget, false);
        // Two-finger drags reuse the solo-drag path, which does nothing during a pinch.
        OnFingerSoloDrag(multiDragDelta);
    }
}
