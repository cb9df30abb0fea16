/*
 * Moves the game camera between views such as play, island, map, sky, friend, seabed and steal,
 * and plays the Animator transitions between them. The Animator is kept paused at speed 0 until a
 * move is asked for. Play is the coroutine entry point: it waits for any earlier destination to be
 * reached and for busy work to finish, puts island pinch and twist back to their start, can cover
 * the move with clouds, then fires a trigger and sets an intermediate status. PauseAnimation later
 * records the arrived status, which ends Play's wait. In island view, LateUpdate turns LeanTouch
 * pinch and twist into zoom and an orbit around the player's island, and swipes switch between
 * play and island. Follow records the camera path while it rides a moving target, and FollowBack
 * replays that path in reverse.
 */
using UnityEngine;
using DG.Tweening;
using Lean;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
public class GameCamera : MonoBehaviour
{
    /// <summary>
    /// Animator parameter names. The first group equals CameraStatus names and is fired directly as
    /// state triggers, the same strings StatusToParameters builds. The second group holds
    /// transition triggers and the steal and capture parameters.
    /// </summary>
    private class Parameters
    {
        public const string Play = "Play";
        public const string Island = "Island";
        public const string Map = "Map";
        public const string Sky = "Sky";
        public const string Friend = "Friend";
        public const string Seabed = "Seabed";

        public const string ToPlay = "ToPlay";
        public const string ToIsland = "ToIsland";
        public const string ToAttack = "ToAttack";
        public const string ToSteal = "ToSteal";
        public const string StealIndex = "StealIndex";
        public const string ToNewIsland = "ToNewIsland";
        public const string ToFriend = "ToFriend";
        public const string ToSky = "ToSky";
        public const string ToMap = "ToMap";
        public const string ToMapGold = "ToMapGold";
        public const string ToSeabed = "ToSeabed";
        public const string ToMapAerialView = "ToMapAerialView";
        public const string FindNewIsland = "FindNewIsland";
        public const string CaptureFriend = "CaptureFriend";

    }

    [HideInInspector]
    public Camera cameraComponent;
    [HideInInspector]
    public CloudManage cloud;
    /// <summary>
    /// Found among children, inactive ones included, and switched on and off together with the
    /// camera by cameraEnabled.
    /// </summary>
    private DepthCameraSettings _depthCameraSetting;
    /// <summary>
    /// True while Shake or EnableAnimator is running; Play waits until it clears before it starts a
    /// transition.
    /// </summary>
    public bool busy
    {
        get; private set;
    }
    public float uiTweenDuration = 0.6f;
    public float effectDelay = 0.2f;
    public float uiTweenDelay = 0.2f;
    public float uiHideDelay;
    private Animator animator;
    private Shaker shaker;
    /// <summary>
    /// Snapshot taken when the animator is disabled, so that re-enabling can resume the same state
    /// at the same normalized time.
    /// </summary>
    private AnimatorStateInfo currentStateInfo;
    private GameObjectProxy moveEffect;
    /// <summary>
    /// One-based choice from SetStealIndex; the integer parameter is reset to 0 when moving to
    /// Steal.
    /// </summary>
    private int stealIndex;
    /// <summary>
    /// Last value passed to PauseAnimation, used only to ignore repeated Attack pauses.
    /// </summary>
    private CameraStatus mPreviousPauseStatus;
    /// <summary>
    /// Camera position captured the first time the island status is entered; FocusRoutine always
    /// returns here.
    /// </summary>
    private Vector3 positionForIsland;
    private Vector3 focusRelativPosition;
    private Coroutine focusCoroutine;
    /// <summary>
    /// Frame of the last pinch or twist; SwipeValidTest rejects swipes for 5 frames after it, so
    /// the end of a gesture is not read as a swipe.
    /// </summary>
    private int twistOrPinchFrameCount;
    /// <summary>
    /// True while TwistAndPitchBack tweens run; it blocks new gesture input and a second concurrent
    /// run.
    /// </summary>
    private bool twistAndPinchBacking;
    private bool mLocked;
    private Transform followTarget;
    /// <summary>
    /// Time for a full 180 degree twist to return. With twistDegreesRange 180 this gives 1/180 s
    /// per degree, so a 90 degree offset returns in 0.5 s.
    /// </summary>
    private const float twistBackMaxDuration = 1f;
    /// <summary>
    /// Pinch scale is clamped to [0.75, 1.5]. The return rate is 0.5 / max(0.5, 0.25) = 1 s per
    /// unit of scale, so 1.5 returns in 0.5 s and 0.75 in 0.25 s.
    /// </summary>
    private const float maxPinchScale = 1.5f;
    private const float minPinchScale = 0.75f;
    private const float pinchBackMaxDuration = 0.5f;
    /// <summary>
    /// Play or Island, remembered when leaving for Sky or Friend; starts as Play.
    /// </summary>
    public CameraStatus backStatus
    {
        get;
        private set;
    }
    /// <summary>
    /// The animator is frozen at speed 0 and its state saved so that nothing moves until Play fires
    /// a trigger. Starting with the camera disabled also turns off depth rendering.
    /// </summary>
    void Awake()
    {
        backStatus = CameraStatus.Play;

        animator = GetComponent<Animator>();
        shaker = GetComponent<Shaker>();
        animator.speed = 0;
        currentStateInfo = animator.GetCurrentAnimatorStateInfo(0);
        
        cameraComponent = GetComponent<Camera>();
        _depthCameraSetting = GetComponentInChildren<DepthCameraSettings>(true); 
        cloud = gameObject.AddComponent<CloudManage>();
        initialFieldOfView = cameraComponent.fieldOfView;

        Global.camera = this;

        cameraEnabled = false;

        // Offset from a focus point: x = -3.2·sin 16.5° ≈ -0.91, y = 1, z = -3.2·cos 16.5° ≈
        // -3.07, which puts the camera slightly left of, behind and above the target.
        float length = 3.2f;
        float angle = Mathf.Deg2Rad * 16.5f;
        focusRelativPosition = new Vector3(-length * Mathf.Sin(angle), 1, -length * Mathf.Cos(angle));

        moveEffect = new GameObjectProxy("Island/CameraMove");

        // Statuses for which PauseAnimation fires the trigger with the same name; other statuses
        // only stop the animator.
        freeStatuses = new CameraStatus[] {
            CameraStatus.Play,
            CameraStatus.Island,
            CameraStatus.Map,
            CameraStatus.Friend,
            CameraStatus.Sky,
            CameraStatus.Steal,
            CameraStatus.Seabed,
        };

    }
    /// <summary>
    /// While following, the follower copies the target's pose and the camera is its child. The
    /// camera's resulting world pose is appended each frame for FollowBack to replay.
    /// </summary>
    void LateUpdate()
    {
        if (followTarget != null)
        {
            follower.transform.position = followTarget.position;
            follower.eulerAngles = followTarget.eulerAngles;

            followPositionMap.Add(transform.position);
            followeulerAnglesMap.Add(transform.eulerAngles);
        }

        // Gestures are read only once the camera has settled in Island, with no global work,
        // return tween or focus running.
        if (status == CameraStatus.Island && !Global.busy && !twistAndPinchBacking && focusCoroutine == null)
        {
            if (mPinchEnabled && LeanTouch.PinchScale != 1)
            {
                twistOrPinchFrameCount = Time.frameCount;
                // The pinch is damped by half: a frame PinchScale of 1.2 multiplies the scale by
                // 1.1. The setter then clamps and applies it.
                pinchScale *= (1 + (LeanTouch.PinchScale - 1) * 0.5f);
            }
            if (mTwistEnabled && LeanTouch.TwistDegrees != 0)
            {
                twistOrPinchFrameCount = Time.frameCount;
                // Twist is subtracted, so the orbit turns opposite to the raw twist angle; the
                // setter wraps or clamps it and moves the camera.
                twistDegrees -= LeanTouch.TwistDegrees;
            }
        }
    }
    public void OnEnable()
    {
        // Swipes are handled only while the component is enabled; OnDisable removes the same
        // handler.
        LeanTouch.OnFingerSwipe += OnFingerSwipe;

    }
    public void OnDisable()
    {
        LeanTouch.OnFingerSwipe -= OnFingerSwipe;
    }
    void OnDestroy()
    {
        // The proxy effect is destroyed with the camera and the reference dropped.
        if (moveEffect != null)
        {
            moveEffect.Destroy();
        }
        moveEffect = null;
    }

    /// <summary>
    /// A left swipe goes from Play to Island and a right swipe goes back. Any other direction or
    /// status is ignored. Both this class's test and the guide manager's test must pass, and the
    /// room chat panel must be closed.
    /// </summary>
    public void OnFingerSwipe(LeanFinger finger)
    {
        if (!SwipeValidTest(finger) || !GuideMgr.Instance.SwipeValidTest(finger) || MonoSingleton<RoomChatMgr>.Instance.isShowingChatPanel)
        {
            return;
        }

        var dir = finger.Direction;

        switch (dir)
        {
            case SwipeDirection.Left:
                if (status == CameraStatus.Play)
                {
                    StartCoroutine(Play(CameraStatus.Island));
                }
                break;
            case SwipeDirection.Right:
                if (status == CameraStatus.Island)
                {
                    StartCoroutine(Play(CameraStatus.Play));
                }
                break;
            default:
                return;

        }
    }

    /// <summary>
    /// Accepts swipes only while the game is Playing, not globally busy, and BetRotateModel allows
    /// swiping. In Island it also refuses for 5 frames after a pinch or twist and during a focus.
    /// </summary>
    private bool SwipeValidTest(LeanFinger finger)
    {
        if (Global.gameStatus == GameStatus.Playing &&
            !Global.busy &&
            BetRotateModel.EnableSwipe)
        {
            if (status == CameraStatus.Island)
            {
                if (Time.frameCount - twistOrPinchFrameCount < 5 || focusCoroutine != null)
                {
                    return false;
                }
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Does nothing while locked. A request for a destination that is already pending, except
    /// NewIsland, only waits for arrival and does not fire the trigger again.
    /// </summary>
    public IEnumerator Play(CameraStatus destStatus, float delay = 0)
    {
        if (!locked)
        {
            if (destStatus != CameraStatus.NewIsland)
            {
                if (destStatus == mDestStatus)
                {
                    while (status != destStatus)
                    {
                        yield return null;
                    }
                    yield break;
                }
            }

            // Serializes requests: a new destination is claimed only after the previous one has
            // been reached.
            while (status != mDestStatus)
            {
                yield return null;
            }
            mDestStatus = destStatus;
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            while (busy)
            {
                yield return null;
            }

            // Before leaving Island, a running focus must end and any pinch or twist is tweened
            // back, so the outgoing animation starts from the recorded island pose.
            if (status == CameraStatus.Island)
            {
                while (focusCoroutine != null)
                {
                    yield return null;
                }

                if (mTwistEnabled || mPinchEnabled)
                {
                    yield return TwistAndPitchBack();
                }
            }

            if (status == CameraStatus.Sky)
            {
                cloud.Hide();
            }
            // UiScene has no animation; the status is set at once and nothing else runs.
            if (destStatus == CameraStatus.UiScene)
            {
                status = destStatus;
                yield break;
            }

            bool bShowCloud = false;
            bool bEnableAnimator = false;
            // Going to Sky, except from NewIsland, is covered by clouds and uses the direct state
            // trigger instead of a transition.
            if (destStatus == CameraStatus.Sky && status != CameraStatus.NewIsland)
            {
                if (status == CameraStatus.Play || status == CameraStatus.Island)
                {
                    backStatus = status;
                }
                bShowCloud = true;
                bEnableAnimator = true;
            }
            else if (destStatus == CameraStatus.Friend)
            {
                if (status == CameraStatus.Play || status == CameraStatus.Island)
                {
                    backStatus = status;
                }
            }

            // While the guide value is non-zero, Sky to Island also takes the direct trigger path.
            if (Global.userData.guide != 0 && destStatus == CameraStatus.Island && status == CameraStatus.Sky)
            {
                bEnableAnimator = true;
            }

            if (bShowCloud)
            {
                yield return cloud.Show();
            }

            // Direct path: the animator runs for one frame with the trigger named after the
            // destination, for example "Sky". The status is then set and the animator paused, so
            // this path does not wait on PauseAnimation.
            if (bEnableAnimator)
            {

                if (!animatorEnabled)
                {
                    yield return EnableAnimator(true);
                }
                animator.speed = 1;
                animator.SetTrigger(StatusToParameters(destStatus));
                yield return null;
                status = destStatus;
                animator.speed = 0;
            }
            else
            {
                // Transition path: GetTriggerAndNewStatus picks the trigger and an intermediate
                // To* status. The animator runs until the status reaches the destination, normally
                // set by PauseAnimation.
                CameraStatus newStatus = CameraStatus.None;
                if (destStatus == CameraStatus.Play)
                {
                    EventCenter.Invoke("WheelActive", true);
                }
                else if (destStatus == CameraStatus.Steal)
                {
                    animator.SetInteger("StealIndex", 0);
                }
                string trigger = string.Empty;
                // Both refs start as empty and None, so an unmapped destination leaves them
                // unchanged.
                GetTriggerAndNewStatus(destStatus, ref trigger, ref newStatus);

                if (newStatus != CameraStatus.None)
                {
                    // Audio is chosen before the status changes, because PlayTransitionAudio
                    // compares against the current status.
                    PlayTransitionAudio(destStatus, newStatus);
                    status = newStatus;
                    animator.speed = 1;
                }
                else
                {
                    // An unmapped destination is only logged here; the status stays unchanged and
                    // the animator speed is not raised.
                    Debug.LogError(string.Format("Invalid param. current: {0}  previour: {1} dest: {2}", status, previousStatus, destStatus));
                }


                if (!animatorEnabled)
                {
                    yield return EnableAnimator(true);
                }

                if (!string.IsNullOrEmpty(trigger))
                {
                    // StealIndex is an integer parameter, so it receives the stored one-based
                    // selection instead of being fired as a trigger.
                    if (trigger == "StealIndex")
                    {
                        animator.SetInteger(trigger, stealIndex);
                    }
                    else
                    {
                        animator.SetTrigger(trigger);
                    }
                }
                while (status != destStatus)
                {
                    yield return null;
                }
            }

        }
    }

    /// <summary>
    /// Each step yields the full Play coroutine, so the next destination is requested only after
    /// the previous one has run.
    /// </summary>
    public IEnumerator PlayInOrder(params CameraStatus[] statuses)
    {
        foreach (CameraStatus nextStatus in statuses)
        {
            yield return Play(nextStatus);
        }
    }

    /// <summary>
    /// Maps a destination to a trigger and the status to enter now. From MapGold, Play gets trigger
    /// "Play" and goes straight to Play. From Attack it gets no trigger but still enters ToPlay.
    /// Island from MapGold and Steal from StealSelected also fire no trigger. Map from
    /// MapAerialView fires ToMap but records Map at once. Destinations not listed leave both refs
    /// unchanged.
    /// </summary>
    private void GetTriggerAndNewStatus(
        CameraStatus destStatus,
        ref string trigger,
        ref CameraStatus newStatus)
    {
        switch (destStatus)
        {
            case CameraStatus.Play:
                if (status == CameraStatus.MapGold)
                {
                    trigger = Parameters.Play;
                    newStatus = CameraStatus.Play;
                }
                else
                {
                    if (status != CameraStatus.Attack)
                    {
                        trigger = Parameters.ToPlay;
                    }
                    newStatus = CameraStatus.ToPlay;
                }
                break;
            case CameraStatus.Island:
                if (status != CameraStatus.MapGold)
                {
                    trigger = Parameters.ToIsland;
                }
                newStatus = CameraStatus.ToIsland;
                break;
            case CameraStatus.Attack:
                trigger = Parameters.ToAttack;
                newStatus = CameraStatus.ToAttack;
                break;
            case CameraStatus.Steal:
                if (status != CameraStatus.StealSelected)
                {
                    trigger = Parameters.ToSteal;
                }
                newStatus = CameraStatus.ToSteal;
                break;
            case CameraStatus.StealSelected:
                newStatus = CameraStatus.ToStealSelected;
                trigger = Parameters.StealIndex;
                break;
            case CameraStatus.NewIsland:
                trigger = Parameters.ToNewIsland;
                newStatus = CameraStatus.ToNewIsland;
                break;
            case CameraStatus.Friend:
                trigger = Parameters.ToFriend;
                newStatus = CameraStatus.ToFriend;
                break;
            case CameraStatus.MapGold:
                trigger = Parameters.ToMapGold;
                newStatus = CameraStatus.ToMapGold;
                break;
            case CameraStatus.Sky:
                trigger = Parameters.ToSky;
                newStatus = CameraStatus.ToSky;
                break;
            case CameraStatus.Map:
                if (status == CameraStatus.MapGold)
                {
                    trigger = Parameters.Map;
                    newStatus = CameraStatus.Map;
                }
                else if (status == CameraStatus.MapAerialView)
                {
                    trigger = Parameters.ToMap;
                    newStatus = CameraStatus.Map;
                }
                else
                {
                    trigger = Parameters.ToMap;
                    newStatus = CameraStatus.ToMap;
                }
                break;
            case CameraStatus.Seabed:
                trigger = Parameters.ToSeabed;
                newStatus = CameraStatus.ToSeabed;
                break;
            case CameraStatus.MapAerialView:
                trigger = Parameters.ToMapAerialView;
                newStatus = CameraStatus.ToMapAerialView;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Uses the status before the change. Play to Island, Friend to Island, Friend to Play and
    /// Island to MapGold play PlayToIsland, and the reverse pairs play IslandToPlay. Any other move
    /// plays Transition unless it starts from NewIsland.
    /// </summary>
    private void PlayTransitionAudio(CameraStatus destStatus, CameraStatus newStatus)
    {

        if ((destStatus == CameraStatus.Island && status == CameraStatus.Play) ||
            (destStatus == CameraStatus.Island && status == CameraStatus.Friend)
            || (destStatus == CameraStatus.Play && status == CameraStatus.Friend)
            || (destStatus == CameraStatus.MapGold && status == CameraStatus.Island))
        {
            AudioPlayer.Play("PlayToIsland.mp3");
        }
        else if ((status == CameraStatus.Island && destStatus == CameraStatus.Play) ||
            (status == CameraStatus.Island && destStatus == CameraStatus.Friend) ||
            (status == CameraStatus.Play && destStatus == CameraStatus.Friend) ||
            (status == CameraStatus.MapGold && destStatus == CameraStatus.Island))
        {
            AudioPlayer.Play("IslandToPlay.mp3");
        }
        else if (status != CameraStatus.NewIsland)
        {
            AudioPlayer.Play("Transition.mp3");
        }
    }

    /// <summary>
    /// Yields until the current status equals the destination last claimed by Play.
    /// </summary>
    public IEnumerator WaitForComplete()
    {
        while (status != destStatus)
        {
            yield return null;
        }

    }
    /// <summary>
    /// Marks arrival at a status. Free statuses get their own trigger set, the move effect is
    /// turned off and the animator stopped. The status is recorded unless the value is None, which
    /// only stops the animator. Repeated Attack calls are ignored.
    /// </summary>
    public void PauseAnimation(CameraStatus value)
    {
        if (mPreviousPauseStatus == value && value == CameraStatus.Attack)
        {
            return;
        }
        mPreviousPauseStatus = value;

        if (IsFreeStatus(value))
        {
            animator.SetTrigger(StatusToParameters(value));
        }
        StopMovingEffect();

        animator.speed = 0;

        if (value != CameraStatus.None)
        {
            status = value;
        }
    }
    public void SetStealIndex(int stealIndex)
    {
        // Stored plus one because 0 is the reset value written when moving to Steal, so
        // SetStealIndex(0) selects 1.
        this.stealIndex = stealIndex + 1;
    }
    public void StealSeparateHead()
    {
        EventCenter.Invoke("StealSeparateHead");
        // The flight sound starts 1.5 s after the event.
        AudioPlayer.Instance.Play(new AudioParms("FlyToOtherIsland.mp3").Delay(1.5f));
    }
    public void ShowNewIsland()
    {
        EventCenter.Invoke("ShowNewIsland");
    }

    public void SetLoadingProgress(float progress, ToMapType toMapType)
    {
        // Only the progress value reaches the cloud overlay.
        cloud.progress = progress;
    }

    public void HideLoadingProgress(ToMapType toMapType)
    {
        cloud.ProgressHide();
    }

    /// <summary>
    /// After the guide's wheel pause time, raises the same event and delayed sound as
    /// StealSeparateHead.
    /// </summary>
    IEnumerator NewbieGuidePause()
    {
        yield return new WaitForSeconds(GuideMgr.Instance.wheelAnimationPauseTime);
        EventCenter.Invoke("StealSeparateHead");
        AudioPlayer.Instance.Play(new AudioParms("FlyToOtherIsland.mp3").Delay(1.5f));
    }
    /// <summary>
    /// Marks busy so Play waits. After one frame the animator is disabled, saving its state, so
    /// that its pose does not fight the shaker. The animator is not re-enabled here; Play
    /// re-enables it through EnableAnimator when needed.
    /// </summary>
    public IEnumerator Shake(float duration)
    {
        busy = true;
        yield return null;
        animatorEnabled = false;
        shaker.Shake();
        yield return new WaitForSeconds(duration);

        shaker.Stop();
        busy = false;
    }

    /// <summary>
    /// Tweens pinch and twist back to their start values in parallel, with durations proportional
    /// to the offset. For example, scale 1.25 takes 0.25 s and a 45 degree twist takes 0.25 s. The
    /// coroutine waits until both have finished.
    /// </summary>
    public IEnumerator TwistAndPitchBack()
    {
        if (!twistAndPinchBacking && status == CameraStatus.Island)
        {
            twistAndPinchBacking = true;
            float pd = 0f;
            Tween pTween = null;
            if (pinchScale != 1f)
            {
                float rate = pinchBackMaxDuration / Mathf.Max(maxPinchScale - 1f, 1f - minPinchScale);
                pd = Mathf.Abs(pinchScale - 1f) * rate;
                pTween = DOTween.To(() => pinchScale, x => pinchScale = x, 1f, pd);
            }

            float td = 0f;
            Tween tTween = null;
            if (twistDegrees != initialTwistDegrees)
            {
                float rate = twistBackMaxDuration / twistDegreesRange;
                td = Mathf.Abs(twistDegrees - initialTwistDegrees) * rate;
                tTween = DOTween.To(() => twistDegrees, x => twistDegrees = x, initialTwistDegrees, td);
            }
            while ((pTween != null && pTween.IsPlaying()) || (tTween != null && tTween.IsPlaying()))
            {
                yield return null;
            }

            twistAndPinchBacking = false;
        }
    }

    public void OnCaptureFriendIsland(bool isCapturing)
    {

        // Only acts in Friend status: sets the capture flag and lets the animator run.
        if (status != CameraStatus.Friend)
        {
            return;
        }

        animator.SetBool(Parameters.CaptureFriend, isCapturing);

        animator.speed = 1;
    }

    /// <summary>
    /// The animator is disabled so it does not overwrite the transform while the camera is parented
    /// to the follower, which LateUpdate keeps on the target.
    /// </summary>
    public void Follow(Transform target)
    {

        animatorEnabled = false;
        followTarget = target;
        follower.transform.position = target.position;
        follower.eulerAngles = target.eulerAngles;
        transform.SetParent(follower);
    }
    /// <summary>
    /// Unparents the camera but keeps the recorded path so FollowBack can replay it.
    /// </summary>
    public void StopFollow()
    {
        transform.SetParent(null);
        followTarget = null;
    }
    Transform mFollower;
    /// <summary>
    /// Created lazily, and created again if the object has been destroyed, since Unity's null check
    /// then succeeds.
    /// </summary>
    public Transform follower
    {
        get
        {
            if (mFollower == null)
            {
                GameObject obj = new GameObject("CameraFollower");
                mFollower = obj.transform;
            }

            return mFollower;
        }
    }
    List<Vector3> followPositionMap = new List<Vector3>();
    List<Vector3> followeulerAnglesMap = new List<Vector3>();
    /// <summary>
    /// Replays the recorded world poses in reverse at speed 1.5 and clears the record. After the
    /// end of frame it re-enables the animator, which cross-fades back to the state saved when
    /// following began.
    /// </summary>
    public IEnumerator FollowBack()
    {
        Vector3[] followPositions = followPositionMap.ToArray();
        Vector3[] followeulerAngles = followeulerAnglesMap.ToArray();
        Array.Reverse(followPositions);
        Array.Reverse(followeulerAngles);
        followPositionMap.Clear();
        followeulerAnglesMap.Clear();
        var follow = new MoveByMap(transform, followPositions, followeulerAngles, false);
        follow.speed = 1.5f;
        yield return follow;
        yield return new WaitForEndOfFrame();
        animatorEnabled = true;
    }
    /// <summary>
    /// At 180 or more the twist wraps around the full circle; a smaller value would clamp the orbit
    /// to ± this many degrees.
    /// </summary>
    float twistDegreesRange = 180f;
    /// <summary>
    /// Only in Island status. Any earlier focus and all DOTween tweens on the transform are killed
    /// first, so two moves never drive the camera at once.
    /// </summary>
    public void Focus(Vector3 position)
    {
        if (status != CameraStatus.Island)
        {
            return;
        }

        if (focusCoroutine != null)
        {
            StopCoroutine(focusCoroutine);
            focusCoroutine = null;
        }
        transform.DOKill();

        focusCoroutine = StartCoroutine(FocusRoutine(position));
    }

    /// <summary>
    /// Resets twist and pinch first. The camera moves to the point plus the focus offset at 9 units
    /// per second and holds, so the return starts 2.4 s after the move began. It then travels back
    /// to positionForIsland. For example, a 4.5 unit move takes 0.5 s followed by a 1.9 s hold.
    /// </summary>
    private IEnumerator FocusRoutine(Vector3 position)
    {
        if (pinchScale != 1f || twistDegrees != initialTwistDegrees)
        {
            if (!twistAndPinchBacking)
            {
                yield return TwistAndPitchBack();
            }
        }

        float pa = 9f;
        Vector3 offsetPosition = position + focusRelativPosition;
        float holdDuration = 2.4f;

        float d = 0;
        if (offsetPosition != transform.position)
        {
            d = Mathf.Abs((transform.position - offsetPosition).magnitude / pa);
            var t1 = transform.DOMove(offsetPosition, d).SetEase(Ease.InOutQuad);
            yield return t1.WaitForCompletion();
        }

        float a = Mathf.Abs((positionForIsland - offsetPosition).magnitude / pa);
        var tween = transform.DOMove(positionForIsland, a).SetDelay(holdDuration - d).SetEase(Ease.InQuad);
        yield return tween.WaitForCompletion();
        // Clearing the handle re-enables gestures and swipes in Island.
        focusCoroutine = null;
    }

    public bool focusing
    {
        get
        {
            return focusCoroutine != null;
        }
    }

    /// <summary>
    /// While true, Play returns at once without changing anything.
    /// </summary>
    public bool locked
    {
        get
        {
            return mLocked;
        }
        set
        {
            mLocked = value;
        }
    }

    public bool cameraEnabled
    {
        get
        {
            return cameraComponent.enabled;
        }
        set
        {
            cameraComponent.enabled = value;
            _depthCameraSetting.RenderEnable(value);
        }
    }
    /// <summary>
    /// Disabling snapshots the current state. Enabling cross-fades with zero duration to that state
    /// hash and normalized time, so the pose continues where it stopped.
    /// </summary>
    public bool animatorEnabled
    {
        get
        {
            return animator.enabled;
        }
        set
        {
            if (animatorEnabled != value)
            {
                if (value)
                {
                    animator.enabled = true;
                    animator.CrossFade(currentStateInfo.shortNameHash, 0, 0, currentStateInfo.normalizedTime);
                }
                else
                {
                    currentStateInfo = animator.GetCurrentAnimatorStateInfo(0);
                    animator.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// True when settled in Play or Island, or while moving directly between those two.
    /// </summary>
    public bool isPlayOrIsland
    {
        get
        {
            return status == CameraStatus.Play ||
                status == CameraStatus.Island ||
                (status == CameraStatus.ToPlay && previousStatus == CameraStatus.Island) ||
                (status == CameraStatus.ToIsland && previousStatus == CameraStatus.Play);
        }
    }

    public bool AniMoving
    {
        get
        {
            return animatorEnabled && animator.speed > 0f;
        }
    }

    /// <summary>
    /// Waits one frame and then the end of frame before switching, and holds busy throughout so
    /// Play does not start meanwhile.
    /// </summary>
    public IEnumerator EnableAnimator(bool value)
    {
        busy = true;

        yield return null;
        yield return new WaitForEndOfFrame();

        animatorEnabled = value;

        busy = false;
    }
    public void FindNewIsland(bool value)
    {
        animator.SetBool(Parameters.FindNewIsland, value);
    }
    /// <summary>
    /// Destination last claimed by Play; starts as Play to match the initial status.
    /// </summary>
    CameraStatus mDestStatus = CameraStatus.Play;
    public CameraStatus destStatus
    {
        get
        {
            return mDestStatus;
        }
    }
    CameraStatus mPreviousStatus;
    public CameraStatus previousStatus
    {
        get
        {
            return mPreviousStatus;
        }
    }
    CameraStatus mStatus = CameraStatus.Play;
    /// <summary>
    /// Setting the same value does nothing. Every change stores the previous status, reports it and
    /// raises the CameraStatus event. The far clip plane is 7 in Map or ToMap and 1000 otherwise.
    /// </summary>
    public CameraStatus status
    {
        get
        {
            return mStatus;
        }
        set
        {
            if (value == mStatus)
            {
                return;
            }

            if (value == CameraStatus.Island)
            {
                EventCenter.Invoke("WheelActive", false);
                // The orbit is set up only once, on the first entry to Island. The center is the
                // player's island, the radius is the XZ distance, and the angle is atan2(z, x).
                // For example, an offset of (0, y, -5) gives radius 5 and -90 degrees.
                if (initialTwistDegrees == -1)
                {
                    twistCenter = Global.selfIsland.transform.position;
                    Vector3 twistOffset = transform.position - twistCenter;                    
                    twistRadius = (new Vector2(twistOffset.x, twistOffset.z).magnitude);
                    mTwistDegrees = Mathf.Rad2Deg * Mathf.Atan2(twistOffset.z, twistOffset.x);
                    initialTwistDegrees = mTwistDegrees;

                    initialEulerAngles = transform.eulerAngles;
                    positionForIsland = transform.position;
                }

                // The animator is turned off so that twist and focus can move the transform
                // freely.
                StartCoroutine(EnableAnimator(false));
            }

            mPreviousStatus = mStatus;
            mStatus = value;
            GameCrashHelper.Instance.SetCameraStatus(mStatus);
            EventCenter.Invoke("CameraStatus", mStatus);
            SetFarClipPlane(!IsMapVisible());
        }
    }

    bool IsMapVisible()
    {
        return mStatus == CameraStatus.Map || mStatus == CameraStatus.ToMap;
    }

    void SetFarClipPlane(bool far)
    {
        cameraComponent.farClipPlane = far ? 1000 : 7;
    }

    bool mTwistEnabled = false;
    Vector3 initialEulerAngles;
    float initialTwistDegrees = -1;
    float mTwistDegrees;

    float twistRadius;

    Vector3 twistCenter;
    /// <summary>
    /// With the full range, the offset from the start angle is wrapped into ±180. For example,
    /// start -90 and value 200 give an offset of 290, so 360 is taken off and the value becomes
    /// -160. The camera is then placed on the orbit circle.
    /// </summary>
    public float twistDegrees
    {
        get
        {
            return mTwistDegrees;
        }
        set
        {
            if (twistDegreesRange >= 180)
            {
                if (value - initialTwistDegrees > 180 || value - initialTwistDegrees < -180)
                {
                    value = (value - initialTwistDegrees) % 360 + initialTwistDegrees;
                    if (value - initialTwistDegrees > 180)
                    {
                        value -= 360;
                    }
                    else if (value - initialTwistDegrees < -180)
                    {
                        value += 360;
                    }
                }
            }
            else
            {
                value = Mathf.Clamp(value, initialTwistDegrees - twistDegreesRange, initialTwistDegrees + twistDegreesRange);
            }

            if (mTwistDegrees != value)
            {
                mTwistDegrees = value;

                Vector3 position = Vector3.zero;
                position.x = twistRadius * Mathf.Cos(Mathf.Deg2Rad * mTwistDegrees) + twistCenter.x;
                position.z = twistRadius * Mathf.Sin(Mathf.Deg2Rad * mTwistDegrees) + twistCenter.z;
                transform.position = position;



                // Yaw changes opposite to the orbit angle because Unity's positive yaw turns
                // clockwise seen from above, while atan2 grows counterclockwise; this keeps the
                // camera facing the center.
                transform.eulerAngles = initialEulerAngles + (initialTwistDegrees - mTwistDegrees) * Vector3.up;


            }

        }
    }
    bool mPinchEnabled = false;
    float initialFieldOfView;
    float mPinchScale = 1;
    /// <summary>
    /// Clamped to [0.75, 1.5]. The field of view is the initial value divided by the scale, so 1.5
    /// gives two thirds of it (zoom in) and 0.75 gives four thirds.
    /// </summary>
    public float pinchScale
    {
        get
        {
            return mPinchScale;
        }
        set
        {
            value = Mathf.Clamp(value, minPinchScale, maxPinchScale);
            if (mPinchScale != value)
            {
                mPinchScale = value;
                cameraComponent.fieldOfView = initialFieldOfView / mPinchScale;
            }
        }
    }

    public void PlayMovingEffect()
    {
        moveEffect.SetActive(true);
    }

    private void StopMovingEffect()
    {
        moveEffect.SetActive(false);
    }

    /// <summary>
    /// Jumps straight to the Island state for the newbie guide, runs one frame, then pauses. It
    /// sets both the destination and the status so that Play sees nothing pending; setting the
    /// status also prepares the orbit.
    /// </summary>
    public IEnumerator InitCameraForNewbieGuide()
    {
        animator.enabled = true;
        animator.Play(Parameters.Island);
        yield return null;
        animator.speed = 0f;
        mDestStatus = CameraStatus.Island;
        status = CameraStatus.Island;
    }

    CameraStatus[] freeStatuses;

    /// <summary>
    /// The enum name doubles as the Animator trigger name, for example "Sky".
    /// </summary>
    string StatusToParameters(CameraStatus value)
    {
        return value.ToString();
    }

    /// <summary>
    /// Tells PauseAnimation whether a status has its own state trigger.
    /// </summary>
    bool IsFreeStatus(CameraStatus value)
    {
        return Array.IndexOf(freeStatuses, value) >= 0;
    }
}
