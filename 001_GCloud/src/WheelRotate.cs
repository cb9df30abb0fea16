/*
 * Runs a wheel spin as a per-frame state machine. Play starts acceleration, and HttpRequestBack
 * supplies the reward index once it is known. Each Update first applies the current step's speed
 * change and effect values, then turns the wheel by speed degrees about z, then checks
 * transitions. The steps are: accelerate to maxSpeed, hold until the result arrives, ease down
 * over transitionTime, then decelerate linearly, using values from CalculateRotateData, onto the
 * reward slot. After that comes an optional rollback tween or correction tween, a short wait, and
 * finally "RotateFinished" is sent upwards. All per-spin state lives in _rotateData.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class WheelRotate : MonoBehaviour
{
    const float minSpeed = 0f;
    const float maskSpeed = 1f;
    const float minNormalTime = 0.2f;
    /// <summary>
    /// Seconds of rollback tween per rolled amount; it also scales the time of the LastFix
    /// correction.
    /// </summary>
    float rollBackPerAngleTime = 1.7f;

    enum RotateStep : byte
    {
		Idle = 0,
		SpeedUp = 10,
		NorMalSpeed = 20,
		SlowDownWithCurve = 30,
		SlowDown = 40,
		RollBack = 50,
		RollBackWaiting = 60,
		LastFix = 70,
		FixWaiting = 80,
		FinishWaiting = 90,
		Finish = 100
    }

    /// <summary>
    /// Per-spin state. Reset returns it to Idle with waitFrame 1, so FinishWaiting lasts one frame.
    /// </summary>
    struct RotateData
    {
        public float speed;
        public long startTime;
        public float finalAngle;

        public RotateStep step;
        public int curveConsumeFrame;

        public float perSlowdownAngle;
        public float slowAngle;
        public bool isRoolback;
        public bool isEmergency;

        public float rollbackAngle;
        public float rollbackTime;

        public int waitFrame;

        public void Reset()
        {
            speed = 0;
            startTime = 0;
            step = RotateStep.Idle;
            finalAngle = 0;
            curveConsumeFrame = 0;
            perSlowdownAngle = 0;
            isRoolback = false;
            isEmergency = false;
            rollbackAngle = 0;
            rollbackTime = 0;
            waitFrame = 1;
        }
    }
    RotateData _rotateData;

    public bool isFinish
    {
        get
        {
            return _rotateData.step == RotateStep.Finish;
        }
    }

    public bool isSuperWheel = true;

    public CanvasGroup Canvas;
    public WheelDynamicTexts texts;

    int initItemsCount;
    float perAngle
    {
        get { return 360f / initItemsCount; }
    }

    float initialAngle;

    float maxSpeed = 30;
    float transitionSpeedSlow = 14f;
    float transitionSpeedQuick = 14f;
    float transitionSpeed
    {
        get { return isSlow ? transitionSpeedSlow : transitionSpeedQuick; }
    }
    float transitionTime = 1.5f; // 减速过渡时间
    bool isSlow;

    static float _slowdownFrame;
    public static float slowdownFrame
    {
        get { return _slowdownFrame; }
        set
        {
            _slowdownFrame = value;
        }
    }

    int rewardIndex = -1;
    bool isHttpBack;
    int audioId;
    
    Material _maskMaterial;
    Material maskMaterial
    {
        get
        {
            if (_maskMaterial == null)
            {
                _maskMaterial = Utils.GetSharedMaterial(this.transform.FindChild("Rotate").GetComponent<MeshRenderer>());
            }
            return _maskMaterial;
        }
    }
    /// <summary>
    /// 0
    /// </summary>
    void Awake()
    {
        // isSuperWheel is read here, so its inspector value decides whether the slot count comes
        // from the super wheel config or the plain item array.
        initItemsCount = isSuperWheel ? Global.wheelData.config.CurrentWheelTypeItemCount : Global.wheelData.items.Length;
        InitAngle();
    }

    /// <summary>
    /// 1
    /// </summary>
    void InitAngle()
    {
        // Offsets by half a slot, so a slot's centre is targeted. For example, z 0 with 8 items
        // gives 22.5.
        initialAngle = transform.localEulerAngles.z + 360f / initItemsCount / 2;
    }

    /// <summary>
    /// 2
    /// </summary>
    void Start()
    {
        if (!isSuperWheel)
        {
            // The plain wheel's mask starts at percent 0, because minSpeed is 0.
            maskMaterial.SetFloat("_Percent", minSpeed / maxSpeed);

        }
       
    }

    float TimeToFrame(float time)
    {
        // Converts seconds to whole frames. For example, 1.5 s at a target rate of 60 gives 90.
        return Mathf.Floor(time * Config.TargetFrameRate);
    }

    /// <summary>
    /// 3
    /// </summary>
    public void Play()
    {
        // Calls during a spin are ignored.
        if(_rotateData.step != RotateStep.Idle)
        {
            return;
        }
        _rotateData.Reset();
        isHttpBack = false;
        _rotateData.step = RotateStep.SpeedUp;
        _rotateData.startTime = GetMilliTimeStamp();

        // Listeners are told that energy drops by the bet multiple and the super wheel spin count
        // drops by one before any result is known.
        EventCenter.Invoke("AddEnergy", Utils.Hash("energy", Global.userData.Energy.ValueInt - BetData.Multiple));
        EventCenter.Invoke("SuperWheelEnergyChange", Global.wheelData.superWheelData.remainSpinCount - 1);
        EventCenter.Invoke("SuperWheelAniStatusChange", SuperWheelAniController.SuperWheelAniStatus.Rotate);
        AudioPlayer.Instance.Play(new AudioParms("WheelEnergyUse.mp3"));
        // The loop id is kept so CalculateRotateData and Finish can stop it.
        audioId = AudioPlayer.Instance.Play(new AudioParms("WheelSpinLoop.mp3").Loop());
    }

    /// <summary>
    /// 4
    /// </summary>
    /// <param name="rewardIndex"></param>
    /// <param name="special"></param>
    public void HttpRequestBack(int rewardIndex, bool special = false)
    {
		// With no spin in progress, the result is answered with an immediate "RotateFinished".
		if (_rotateData.step == RotateStep.Idle) {
			SendMessageUpwards ("RotateFinished");
			return;
		}
        this.rewardIndex = rewardIndex;
        if (special)
        {
            // Range(0, 100) yields 0 to 99. So rollback is chosen for 11 of 100 values on the
            // super wheel and 51 of 100 on the plain wheel.
            int weihgt = UnityEngine.Random.Range(0, 100);
            if (weihgt <= (isSuperWheel ? 10 : 50))
            {
                _rotateData.isRoolback = true;
            }
        }
        isHttpBack = true;
        // Random.value lies in [0, 1], so the slow transition speed is chosen about 80% of the
        // time.
        isSlow = UnityEngine.Random.value > minNormalTime;
    }

    void SetAlpha(float alpha)
    {
        if (Canvas != null)
        {
            Canvas.alpha = alpha;
        }
    }

    /// <summary>
    /// 5
    /// </summary>
    void Update()
    {
        if (_rotateData.step != RotateStep.Idle)
        {
            if (!isSuperWheel)
            {
                maskMaterial.SetFloat("_Percent", _rotateData.speed / maxSpeed);
            }
            // Speed 0 gives alpha 1. Full speed would give 0, but the clamp holds it at 0.1.
            SetAlpha(Mathf.Clamp(1 - _rotateData.speed / maxSpeed, 0.1f, 1));

            switch (_rotateData.step)
            {
                case RotateStep.SpeedUp:
                    WheelEffect.status = 1;
                    // Speed rises by one per frame, reaching maxSpeed 30 after 30 frames.
                    _rotateData.speed += 1;
                    WheelEffect.percent = _rotateData.speed / maxSpeed;
                    break;
                case RotateStep.NorMalSpeed:
                    WheelEffect.status = 2;
                    WheelEffect.percent = _rotateData.speed / maxSpeed;
                    break;
                case RotateStep.SlowDownWithCurve:
                    // The pre-increment counts this frame. Speed moves from maxSpeed to
                    // transitionSpeed over TimeToFrame(transitionTime) frames.
                    _rotateData.speed = Mathf.Lerp(maxSpeed, transitionSpeed, ++_rotateData.curveConsumeFrame / TimeToFrame(transitionTime));
                    WheelEffect.status = 3;
                    WheelEffect.percent = _rotateData.speed / maxSpeed;
                    break;
                case RotateStep.SlowDown:
                    WheelEffect.status = 3;
                    WheelEffect.percent = _rotateData.speed / maxSpeed;
                    // The clamp at 0 stops the last step from turning the wheel backwards.
                    _rotateData.speed = Mathf.Max(0, _rotateData.speed - _rotateData.perSlowdownAngle);
                    break;
                case RotateStep.RollBack:
                    // The step changes before the tween starts, so the tween is created only once;
                    // OnComplete moves on to FinishWaiting.
                    _rotateData.step = RotateStep.RollBackWaiting;
                    Vector3 ea = transform.localEulerAngles;
                    ea.z = _rotateData.finalAngle;

                    // 防止逆时针旋转
                    Vector3 before = transform.localEulerAngles;
                    // The spin overshoots below finalAngle, and the read-back angle may have
                    // wrapped. For example, a final angle of 10 overshot by 45 reads 325. Since
                    // 325 - 10 > 180, the target becomes 370, a 45 degree rise.
                    if (before.z - ea.z > 180f)
                    {
                        ea += Vector3.forward * 360f;
                    }
                    transform.DOLocalRotate(ea, _rotateData.rollbackTime, RotateMode.FastBeyond360).SetEase(Ease.InOutSine).OnComplete(() =>
                      {
                          _rotateData.step = RotateStep.FinishWaiting;
                      });

                    break;
                case RotateStep.RollBackWaiting:
                    break;
                case RotateStep.LastFix:
                    Vector3 fixEaTo = transform.localEulerAngles;
                    fixEaTo.z = _rotateData.finalAngle;
                    // Tween time grows with the remaining error. For example, 8 items and a 4
                    // degree miss give 1.7 / 1.6 / 8 * 4, about 0.53 s.
                    float fixDoTime = rollBackPerAngleTime / 1.6f / initItemsCount * GetAbsAngleBetweenTwo(transform.localEulerAngles.z, _rotateData.finalAngle);
                    transform.DOLocalRotate(fixEaTo, fixDoTime, RotateMode.FastBeyond360).SetEase(Ease.OutQuart).OnComplete(() =>
                    {
                        _rotateData.step = RotateStep.FinishWaiting;
                    });
                    break;
                case RotateStep.FixWaiting:
                    WheelEffect.status = 4;
                    WheelEffect.percent = _rotateData.speed / maxSpeed;
                    break;
                case RotateStep.FinishWaiting:
                    WheelEffect.status = 4;
                    WheelEffect.percent = _rotateData.speed / maxSpeed;
                    break;
                case RotateStep.Finish:
                    var ea2 = transform.localEulerAngles;
                    // An error of a degree or more is only logged here, not corrected.
                    if (GetAbsAngleBetweenTwo(ea2.z, _rotateData.finalAngle) >= 1f)
                    {
                        Debug.Log("Need Fix again：" + transform.localEulerAngles.z + ",final angle:" + _rotateData.finalAngle);
                    }
                    // Reset sets the step back to Idle before listeners are notified, so a Play
                    // call made from a RotateFinished handler is accepted.
                    _rotateData.Reset();
                    SendMessageUpwards("RotateFinished");
                    EventCenter.Invoke("SuperWheelAniStatusChange", SuperWheelAniController.SuperWheelAniStatus.RotateFinish);
                    AudioPlayer.Instance.Stop(audioId);
                    break;
            }
            // Speed is degrees per frame, and z decreases, so the wheel turns clockwise.
            if (_rotateData.speed > 0)
            {
                Vector3 ea = transform.localEulerAngles;
                ea.z -= _rotateData.speed;
                transform.localEulerAngles = ea;
            }
            switch (_rotateData.step)
            {
                case RotateStep.SpeedUp:
                    if (_rotateData.speed >= maxSpeed)
                    {
                        _rotateData.step = RotateStep.NorMalSpeed;
                    }
                    break;
                case RotateStep.NorMalSpeed:
                    long now = GetMilliTimeStamp();
                    // The step waits for the result. Elapsed time is in milliseconds and is
                    // compared with minNormalTime.
                    if (isHttpBack && now - _rotateData.startTime > minNormalTime)
                    {
                        _rotateData.step = RotateStep.SlowDownWithCurve;
                    }
                    break;
                case RotateStep.SlowDownWithCurve:
                    if (_rotateData.curveConsumeFrame >= TimeToFrame(transitionTime))
                    {
                        _rotateData.step = RotateStep.SlowDown;
                        // Runs once, with speed now at transitionSpeed, to plan the deceleration.
                        CalculateRotateData();
                    }
                    break;
                case RotateStep.SlowDown:
                    if (_rotateData.speed <= 0)
                    {
                        if (_rotateData.isRoolback)
                        {
                            _rotateData.step = RotateStep.RollBack;
                        }
                        else
                        {
                            // Without rollback, a miss of a degree or more starts a correction
                            // tween.
                            if (GetAbsAngleBetweenTwo(transform.localEulerAngles.z, _rotateData.finalAngle) >= 1f)
                            {
                                _rotateData.step = RotateStep.LastFix;
                            }
                            else
                            {
                                _rotateData.step = RotateStep.FinishWaiting;
                            }
                        }
                    }
                    break;
                case RotateStep.LastFix:
                    // The tween was started in the first switch, and FixWaiting then idles until
                    // its OnComplete.
                    _rotateData.step = RotateStep.FixWaiting;
                    break;
                case RotateStep.FinishWaiting:
                    // With waitFrame 1 from Reset, Finish follows after one frame.
                    if(--_rotateData.waitFrame == 0)
                    {
                        _rotateData.step = RotateStep.Finish;
                    }
                    break;
                case RotateStep.Finish:
                    _rotateData.step = RotateStep.Idle;
                    break;
                default:
                    break;
            }
        }
    }

    public float GetNormalizeSpeed()
    {
        return _rotateData.speed / maxSpeed;
    }

    /// <summary>
    /// 获取角度 
    /// 非 超级转盘 startindex start from 1.  超级转盘 index start from 0;
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public float GetAngle(int index)
    {
        // A non-negative index steps back one slot per index. With 8 items, index 2 gives (360 -
        // 90) % 360 = 270, plus initialAngle on the super wheel. A negative index picks a random
        // slot, with the offset applied to the other wheel type.
        return index >= 0
            ? (isSuperWheel ? initialAngle : 0) + (360f - index * perAngle) % 360
            : (isSuperWheel ? 0 : initialAngle) + 360f / initItemsCount * UnityEngine.Random.Range(0, initItemsCount);
    }

    void CalculateRotateData()
    {
        // The reward index is shifted down by one, so reward 0, or the default -1, falls into the
        // random branch of GetAngle.
        _rotateData.finalAngle = GetAngle(rewardIndex - 1);
        // Clockwise distance still to travel; GetAngleBetweenTwo returns 0 to under 360.
        _rotateData.slowAngle = GetAngleBetweenTwo(transform.localEulerAngles.z, _rotateData.finalAngle);
        AudioPlayer.Instance.Stop(audioId);
        var audioParms = new AudioParms();

        if (rewardIndex >= 0)
        {
            // With rollback, or under 120 degrees left, a full extra turn is added so the stop is
            // not abrupt.
            if (_rotateData.isRoolback || _rotateData.slowAngle < 120f)
            {
                _rotateData.slowAngle += 360f;
                audioParms.name = !_rotateData.isRoolback ? "SpinEnd2b.mp3" : "SpinEnd5b.mp3";
            }
            else
            {
                _rotateData.slowAngle += 0;
                audioParms.name = "SpinEnd1a.mp3";
            }
        }
        else
        {

            audioParms.name = "SpinEnd1a.mp3";
        }
        audioId = AudioPlayer.Instance.Play(audioParms);
        float rollAmount;
        if (_rotateData.isRoolback)
        {
            // Integer Random.Range excludes its upper bound, so rollAmount is 1: a 1.7 s tween and
            // an overshoot of half a slot on the super wheel or one slot otherwise.
            rollAmount = UnityEngine.Random.Range(1, 2);
            _rotateData.rollbackTime = rollBackPerAngleTime * 1f * rollAmount;
            _rotateData.rollbackAngle = (isSuperWheel ? 0.5f : 1f) * perAngle * rollAmount;
            _rotateData.slowAngle += _rotateData.rollbackAngle;
        }

        // Linear deceleration from v to 0 over n frames covers about n * v / 2 degrees, so n =
        // angle / (v / 2), plus 1. For example, 420 degrees at speed 14 gives 61 frames, losing
        // about 0.23 per frame.
        float frame = _rotateData.slowAngle / (_rotateData.speed / 2f) + 1;
        slowdownFrame = frame;
        _rotateData.perSlowdownAngle = _rotateData.speed / frame;
    }

    public static long GetMilliTimeStamp()
    {
        // Milliseconds since the Unix epoch, in UTC.
        return Convert.ToInt64((System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds);
    }

    /// <summary>
    /// 获取顺时针  start 到 end之间的角度
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <returns></returns>
    public static float GetAngleBetweenTwo(float start, float end)
    {
        // Clockwise distance from start down to end. For example, start 10 and end 350 give 370 -
        // 350 = 20. Equal angles give 0.
        if (start < end)
        {
            start += 360f;
        }
        return start - end;
    }

    public static float GetAbsAngleBetweenTwo(float start, float end)
    {
        float minAngle = Mathf.Min(start, end);
        float maxAngle = Mathf.Max(start, end);

        float delta = maxAngle - minAngle;
        delta = Mathf.Abs(delta);
        // Past 180 the shorter way round is taken. For example, 10 and 350 give d1 = 160 and d2 =
        // 20, so the result is 20.
        if (delta > 180f)
        {
            float delta1 = minAngle + 180f;
            float d1 = Mathf.Abs(delta1 - maxAngle);
            float delta2 = minAngle + 360f;
            float d2 = Mathf.Abs(delta2 - maxAngle);

            delta = Mathf.Min(d1, d2);
        }

        return delta;
    }
}
