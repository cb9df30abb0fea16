/*
 * Drives a dial that the player drags sideways to pick a bet multiple of 1 or 2, then lets it
 * coast and settle on one of eight 45° slots. Update reads the drag state and speed each frame,
 * rotates the transform and moves through the RotateStatus values. A settled, valid angle
 * broadcasts "WheelMultipleChange", while a locked angle or a reset condition starts a one-second
 * DOTween animation instead. The static EnableHandle is cleared while those animations run and set
 * again when they finish, and OnMultipleChange, registered on the same event, snaps the dial to
 * the slot of the announced multiple.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BetRotateModel : MonoBehaviour {

    private const int MaxMultiple = 2; //摇动轮盘最大档数

    /// <summary>
    /// Shared across instances; false while a tween owns the rotation, which also makes Update skip
    /// idle frames.
    /// </summary>
    public static bool EnableHandle;

    private RaycastHit _objHit;
    private bool _clickHanding = false;
    private bool _isOnUnlockTip;
    private float _currentSpeed = 0;

    [SerializeField] private Text _energyText;
    [SerializeField] private float _rotateSpeed = 1f;
    [SerializeField] private float _force = 1f;
    [SerializeField] private float _forcePow;
    [SerializeField] private float _unlockForce = 20f;

    private int _stampCount = 8;
    /// <summary>
    /// With 8 slots each slot spans 45°, so multiple 1 sits at 0° and multiple 2 at 45°.
    /// </summary>
    private float UnitAngle { get { return 360f / _stampCount; } }

    private int _lastMultiple;
    private float _stampForce;

    enum RotateStatus { Idle, Handing, Rotating, Stop, GoUnlockTip, Reset }
    private RotateStatus _status;

    private static Vector2 _resolution;

    private Vector3 _startLocalEulerAngle;

    private Camera _camera;

    private Transform _transform;
    void Awake()
    {
        EnableHandle = true;
        _resolution = ScreenAdaptive.GetResolution();

        _transform = transform;
        _startLocalEulerAngle = _transform.localEulerAngles;
        _status = RotateStatus.Idle;

        _camera = GameObject.Find("Main Camera").GetComponent<Camera>();

        BetData.ResetStaticMultipleOnAwake(); //Note: 初始化最大可用档数

        // Called directly with 1 so the dial and label start on the first slot before any event
        // arrives.
        OnMultipleChange(1);
        EventCenter.AddListener("WheelMultipleChange", OnMultipleChange);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("WheelMultipleChange", OnMultipleChange);
    }

    /// <summary>
    /// 下注档数改变时滚轮需要执行操作
    /// </summary>
    private void OnMultipleChange(object parms = null)
    {
        int multiple = (int)parms;

        _isOnUnlockTip = false;
        // Example: multiple 2 gives y = (2 - 1) * 45 = 45°.
        _transform.localEulerAngles = new Vector3(_startLocalEulerAngle.x, (multiple - 1) * UnitAngle, _startLocalEulerAngle.z);
        _energyText.text = multiple.ToString();
    }

    /// <summary>
    /// 检查是否能点击滚轮
    /// </summary>
    /// <returns></returns>
    private bool ClickEnable()
    {
        bool result = true;
        // By operator precedence the guide flag alone enables clicks, overriding every other
        // condition.
        result = EnableHandle && Global.camera.status == CameraStatus.Play && !Global.isFindingNewIsland && !Global.busy || BetGuide.inGuide;
        return result;
    }

    /// <summary>
    /// 射线检测
    /// </summary>
    /// <returns></returns>
    private bool Clicked()
    {
        // The press must start on this object's own collider within 100 units of the camera.
        return Input.GetMouseButtonDown(0) && Physics.Raycast(_camera.ScreenPointToRay(Input.mousePosition), out _objHit, 100f) && _objHit.collider.transform == _transform;
    }

    void Update()
    {
        // Skips frames while an unlock or reset tween runs, since those set EnableHandle false and
        // status Idle together.
        if (!EnableHandle && _status == RotateStatus.Idle)
            return;

        // DetectHanding latches a press and returns false on release, so storing its result here
        // clears the latch.
        _clickHanding = DetectHanding();
        _currentSpeed = CountSpeed();

        if (_clickHanding)
        {
            int multiple = CountMultiple();
            // Compares with the previous frame's multiple so the click sound plays once per slot
            // change, not every frame.
            if (_lastMultiple != multiple)
            {
                PlayRotateAudio();
            }

            _transform.Rotate(Vector3.back, Time.deltaTime * _currentSpeed);
            _energyText.text = IsValidAngle ? multiple.ToString() : "1";
            _status = RotateStatus.Handing;
            _lastMultiple = multiple;
        }

        if (!_clickHanding)
        {
            Vector3 eulerAngle = _transform.localEulerAngles;
            // Coasting continues only while the angle is more than 0.1° past a slot boundary.
            if (eulerAngle.y % UnitAngle > .1f)
            {
                // Adds the curve value for the position inside the slot, then damps by 0.8 each
                // frame.
                _currentSpeed += CountForce();
                _currentSpeed *= .8f;
                _transform.Rotate(Vector3.back, Time.deltaTime * _currentSpeed);
                _energyText.text = IsValidAngle ? CountMultiple().ToString() : "1";
                _status = RotateStatus.Rotating;

                // A reset condition takes priority over the unlock tip when both hold.
                if (!IsValidAngle && !OnResetCase)
                    _status = RotateStatus.GoUnlockTip;

                if (OnResetCase)
                    _status = RotateStatus.Reset;
            }
        }

        // Settling on a boundary at a valid angle is the only path that commits the dialled
        // multiple through ChangeMultiple.
        if (_transform.localEulerAngles.y % UnitAngle <= .1f && !_clickHanding && _status != RotateStatus.Idle && IsValidAngle)
            _status = RotateStatus.Stop;

        if (_status == RotateStatus.Stop)
        {
            ChangeMultiple();
            _status = RotateStatus.Idle;
        }

        if (_status == RotateStatus.GoUnlockTip)
        {
            PlayUnlockTip();
            _status = RotateStatus.Idle;
        }

        if (_status == RotateStatus.Reset)
        {
            PlayReset();
            _status = RotateStatus.Idle;
        }

    }

    private void PlayRotateAudio()
    {
        AudioPlayer.Play("BetRotate.mp3");
    }
    private void PlayReset()
    {
        EnableHandle = false;
        ResetAni();
    }
    private void ResetAni()
    {
        _transform.DOLocalRotate(new Vector3(_transform.localEulerAngles.x, 0,  _transform.localEulerAngles.z), 1, RotateMode.Fast).SetEase(Ease.OutBack).OnComplete(() => {
            ChangeMultiple(0);
            EnableHandle = true;
        });
    }
    private void PlayUnlockTip()
    {
        _isOnUnlockTip = !_isOnUnlockTip;
        EnableHandle = false;
        UnlockTipAni();
    }
    private void UnlockTipAni()
    {
        // ChangeMultiple(1) in the callback may broadcast an event whose handler clears
        // _isOnUnlockTip and moves the dial to 0°, so the toggled flag and target angle are
        // restored after it.
        bool mIsOnUnlockTip = _isOnUnlockTip;
        // 225° is the fifth slot boundary (5 × 45).
        float targetAngle = !_isOnUnlockTip ? 0 : 225;
        _transform.DOLocalRotate(new Vector3(_transform.localEulerAngles.x, targetAngle, _transform.localEulerAngles.z), 1, RotateMode.Fast).SetEase(Ease.OutBack).OnComplete(() => {
            EnableHandle = true;
            ChangeMultiple(1);
            _isOnUnlockTip = mIsOnUnlockTip;
            _transform.localEulerAngles = new Vector3(_transform.localEulerAngles.x, targetAngle, _transform.localEulerAngles.z);
        });
    }
    /// <summary>
    /// 检测是否正在手动拖动滚轮
    /// </summary>
    /// <returns></returns>
    private bool DetectHanding()
    {
        if (Clicked() && ClickEnable())
        {
            _clickHanding = true;
        }

        // A release or a lost click permission ends the drag even if the latch was set this frame.
        if (Input.GetMouseButtonUp(0) || !ClickEnable())
            return false;
        else
            return _clickHanding;
    }
    /// <summary>
    /// 计算滚轮当前速度
    /// </summary>
    /// <returns></returns>
    private float CountSpeed()
    {
        // The press frame starts the drag from zero speed so leftover coasting speed is discarded.
        if (Input.GetMouseButtonDown(0) && _clickHanding)
        {
            _currentSpeed = 0;
            return _currentSpeed;
        }

        if (!_clickHanding)
        {
            return CountNoHandingSpeed();
        }
        return CountHandingSpeed();
    }

    /// <summary>
    /// 强行更改档数，参数为0时将根椐滚轮自己的角度、速度计算档位
    /// </summary>
    /// <param name="setMultiple"></param>
    private void ChangeMultiple(int setMultiple = 0)
    {
        // 0 means "derive from the current angle"; any other value is used as given.
        int multiple = setMultiple != 0 ? setMultiple : CountMultiple();
        _energyText.text = multiple.ToString();
        //Note: 广播切换下注事件
        if(multiple != BetData.Multiple)
            EventCenter.Invoke("WheelMultipleChange", multiple);
    }

    /// <summary>
    /// 非手动旋转时的速度计算方法
    /// </summary>
    /// <returns></returns>
    private float CountNoHandingSpeed()
    {
        // Outside the unlocked range the speed decays _unlockForce times faster (20 by default),
        // so the dial stops quickly before the unlock tip plays.
        if (IsValidAngle)
            return Mathf.Lerp(_currentSpeed, 0, _force * Time.deltaTime);
        else
            return Mathf.Lerp(_currentSpeed, 0, _force * _unlockForce * Time.deltaTime);
    }
    /// <summary>
    /// 手动旋转时的速度计算方法
    /// </summary>
    /// <returns></returns>
    private float CountHandingSpeed()
    {
        float unit = 1;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            unit = .25f;
        // Dividing by deltaTime turns the per-frame touch delta into a speed; Update multiplies by
        // deltaTime again, so each frame rotates by deltaPosition.x × _rotateSpeed × unit degrees,
        // quartered on iPhone.
        return Input.GetTouch(0).deltaPosition.x * _rotateSpeed * unit / Time.deltaTime;
    }

    /// <summary>
    /// 判断当前角度是否有效
    /// </summary>
    /// <returns></returns>
    private bool IsValidAngle
    {
        get
        {
            Vector3 eulerAngle = _transform.localEulerAngles;
            // Valid up to a quarter slot past the highest unlocked slot, or within a quarter slot
            // below 360°; with one unlocked multiple that is y < 11.25 or y > 348.75.
            if (eulerAngle.y < (BetData.UnlockedMultiple - 1) * UnitAngle + UnitAngle * .25f || 360 - _transform.localEulerAngles.y < UnitAngle * .25f || IsUnlockAll)
                return true;
            else
                return false;
        }
    }


    /// <summary>
    /// 当前是否是需要重置档位的情况
    /// </summary>
    private bool OnResetCase
    {
        get
        {
            return UIPet.active || Wheel.OnSuperWheel || Global.camera.status == CameraStatus.Sky;
        }
    }

    /// <summary>
    /// 是否已经解锁所有下注档位
    /// </summary>
    private bool IsUnlockAll
    {
        get
        {
            return BetData.UnlockedMultiple == MaxMultiple;
        }
    }

    /// <summary>
    /// 计算当前滚轮所在档位
    /// </summary>
    /// <returns></returns>
    private int CountMultiple()
    {
        int speedMultiple = 1;
        // Alternates 0 and 1 across consecutive slots, so slot multiples alternate 1, 2, 1, 2
        // around the dial.
        int cycleStep = Mathf.FloorToInt(_transform.localEulerAngles.y / UnitAngle) % 2;
        // The curve sign inside the slot flips the parity: at y = 50 (slot 1, fraction ≈ 0.11) a
        // positive curve gives 1 + (1 + 0) % 2 = 2, otherwise 1.
        int excursion = CurveRecord.GetCurve("betRotate").Evaluate(_transform.localEulerAngles.y % UnitAngle / UnitAngle) > 0 ? 0 : 1;
        int result = Mathf.Max(speedMultiple + (cycleStep + excursion) % 2, 1);
        return result;
    }

    /// <summary>
    /// 计算用力控制的速度
    /// </summary>
    /// <returns></returns>
    private float CountForce()
    {
        // Fraction of the way through the current slot, from 0 to just under 1.
        var t = _transform.localEulerAngles.y % UnitAngle / UnitAngle;
        return _forcePow * CurveRecord.GetCurve("betRotate").Evaluate(t);
    }

    /// <summary>
    /// 是否为有效的滑动方向(禁止在底部向上滑动打开备忘录的情况)
    /// </summary>
    public static  bool EnableSwipe
    {
        get
        {
            bool result = true;
            // Blocks swipes that start in the bottom 15% of screen height while the camera is in
            // Play.
            if (Global.camera.status == CameraStatus.Play && Input.mousePosition.y < _resolution.y * .15f)
                result = false;
            return result;
        }
    }
}
