/*
 * Runs a UI slingshot. A bird is loaded along a frame-stepped arc, the player drags the pouch
 * within a lower half-disk, and on release the pull distance decides whether a shot fires and how
 * far it goes. Touch positions are mapped into this view's local space, and the pouch position
 * drives the bungee, tie and wood-grain deformation in UpdateBungee. A shot predicts its hit point
 * against the dragon and the windbell gifts, animates the projectile, and posts the result to the
 * server; RequestShot waits for both the response and the animation flag before it applies
 * rewards. ShotComplete reloads the next bird, so the cycle is load, drag, release, shot, reload.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using LitJson;
using DG.Tweening;
using DG.Tweening.Core;
using Lean;
using Spine.Unity;

public class Slingshot : MonoBehaviour
{
    public bool touchEnabled { get; set; }

    /// <summary>
    /// Used as a gift id. Windbell gifts use ids i + 1, which run from 1 to 12, so 100 cannot
    /// collide with a gift.
    /// </summary>
    public const int HitDragon = 100;//击中神龙

    public RectTransform shotBase = null;
    public RectTransform wrapper = null;
    public RectTransform bird = null;
    public RectTransform shotBird = null;
    public RectTransform shotTrailer = null;
    public RectTransform shotSpace = null;

    public RectTransform wrapperLeft = null;
    public RectTransform wrapperRight = null;

    public RectTransform birdStart = null;

    public RectTransform bungeeLeft = null;
    public RectTransform bungeeRight = null;

    public RectTransform tieLeft = null;
    public RectTransform tieRight = null;

    public RectTransform woodGrainLeft = null;
    public RectTransform woodGrainRight = null;

    public BirdAnimation birdAnimation = null;
    public SkeletonGraphic shotBoom = null;

    public AngryBirdView view = null;

    public GameObject shotBirdPrefab = null;
    public GameObject shotBoomPrefab = null;

    /// <summary>
    /// Maximum pull distance in local units. Pull scale is distance / 160, so a full pull gives 1.
    /// </summary>
    private float _circleRadius = 160f;

    /// <summary>
    /// A drag may only start inside this square, which spans x -60..60 and y -350..-230 in the
    /// space returned by ScreenToLocalPoint.
    /// </summary>
    private Rect _validTouchRect = new Rect(-60f, -350f, 120f, 120f);

    private Rect _viewRect;

    /// <summary>
    /// A predicted hit point inside this rect (x -220..220, y -32..368) counts as hitting the
    /// windbell.
    /// </summary>
    private Rect _windbellRect = new Rect(-220f, -32f, 440f, 400f);

    private bool _loadedBird = false;
    private bool _loadingBird = false;

    /// <summary>
    /// Cleared when a shot starts and set by the tween completion. RequestShot polls it so rewards
    /// wait for the animation.
    /// </summary>
    private bool _shotDone = false;

    private int _birdFrameCount = 0;
    private int _birdTotalFrame = 0;

    private float _birdAccelerationY = 0;

    private float _birdScaleSpeed = 0;
    private float _birdRotationSpeed = 0;

    private Vector2 _birdStartPosition;
    private Vector2 _birdInitSpeed;
    private Vector2 _birdSpeed;

    private Vector2 _resolution;

    private Vector2 _screenScale;

    private Vector2 _wrapperInitPosition;
    private Vector2 _birdInitPosition;

    /// <summary>
    /// Set by UpdateWrapper. The shot flies opposite to this vector.
    /// </summary>
    private Vector2 shotDirection;

    private float _bungeeLeftInitY;
    private float _bungeeRightInitY;

    private float _tieLeftInitY;
    private float _tieRightInitY;

    private float _woodLeftInitY;
    private float _woodRightInitY;

    /// <summary>
    /// Nonzero only between an accepted finger down and the next finger up.
    /// </summary>
    private byte _draging;

    /// <summary>
    /// Radii are stored squared so the hit tests in Shot can compare against SqrMagnitude without a
    /// square root.
    /// </summary>
    private float _giftSqrRadius;

    private float _dragonSqrRadius;

    private void Awake()
    {
        _giftSqrRadius = 40f * 40f;
        _dragonSqrRadius = 36f * 36f;

        // Rest poses are captured before any tween moves the parts. UpdateBungee offsets every
        // part from these values.
        _wrapperInitPosition = wrapper.anchoredPosition;
        _birdInitPosition = bird.anchoredPosition;

        _bungeeLeftInitY = bungeeLeft.anchoredPosition.y;
        _bungeeRightInitY = bungeeRight.anchoredPosition.y;

        _tieLeftInitY = tieLeft.anchoredPosition.y;
        _tieRightInitY = tieRight.anchoredPosition.y;

        _woodLeftInitY = woodGrainLeft.anchoredPosition.y;
        _woodRightInitY = woodGrainRight.anchoredPosition.y;

        bird.gameObject.SetActive(false);
        shotBird.gameObject.SetActive(false);
        shotBoom.gameObject.SetActive(false);
    }

    private void Start()
    {
        _viewRect = (transform as RectTransform).rect;

        _resolution = ScreenAdaptive.GetResolution();
        // Factor from screen pixels to view units. For example, a 750-wide view on a 1500-pixel
        // screen gives 0.5.
        _screenScale = new Vector2(_viewRect.width / _resolution.x, _viewRect.height / _resolution.y);

        // Normalises the per-frame motion to 60 fps. At a 30 fps target the factor is 2, so each
        // frame moves twice as far.
        float deltaTime = 60f / Application.targetFrameRate;

        _birdStartPosition = wrapper.InverseTransformPoint(birdStart.position);

        // At 60 fps this is -1.5 units per frame² of gravity and an upward start speed of 36 units
        // per frame.
        _birdAccelerationY = -1.5f * Mathf.Pow(deltaTime, 2f);
        _birdInitSpeed = new Vector2(0f, 36f * deltaTime);

        float deltaY = _birdInitPosition.y - _birdStartPosition.y;
        // Solves deltaY = v·t + a·t²/2 for t, taking the root on the falling side of the arc. With
        // start and rest at equal height, (-36 - 36) / -1.5 = 48 frames. CeilToInt rounds up so
        // the last frame can snap to the rest pose.
        _birdTotalFrame = Mathf.CeilToInt((-Mathf.Sqrt(Mathf.Pow(_birdInitSpeed.y, 2f) + 2f * _birdAccelerationY * deltaY) - _birdInitSpeed.y) / _birdAccelerationY);

        // Horizontal speed is constant, so x covers the whole offset in exactly _birdTotalFrame
        // frames.
        _birdInitSpeed.x = (_birdInitPosition.x - _birdStartPosition.x) / _birdTotalFrame;

        // Across the flight the scale grows from 0.7 to 1 and the bird makes one full turn.
        _birdScaleSpeed = (1f - 0.7f) / _birdTotalFrame;
        _birdRotationSpeed = 360f / _birdTotalFrame;

        // Draws the bands for the initial pouch pose before any drag happens.
        UpdateBungee();
    }

    private void Update()
    {
        if (_loadingBird)
        {
            // The arc advances one step per rendered frame, not by elapsed time, so its duration
            // follows the frame rate.
            if (_birdFrameCount < _birdTotalFrame)
            {
                ++_birdFrameCount;

                if (_birdFrameCount == _birdTotalFrame)
                {
                    // The final frame snaps to the exact rest values, discarding any drift
                    // accumulated by the stepping.
                    bird.anchoredPosition = _birdInitPosition;
                    bird.localScale = Vector3.one;
                    bird.localEulerAngles = Vector3.zero;

                    // The pouch dips 45 units as the bird lands, and the bands are redrawn on
                    // every tween update. LoadBirdComplete then marks the bird as loaded.
                    wrapper.DOAnchorPosY(_wrapperInitPosition.y - 45f, 0.15f).SetEase(Ease.OutSine).OnUpdate(UpdateBungee).OnComplete(LoadBirdComplete);
                }
                else
                {
                    bird.anchoredPosition += _birdSpeed;

                    bird.localScale += _birdScaleSpeed * Vector3.one;
                    bird.localEulerAngles += Vector3.forward * _birdRotationSpeed;

                    // Velocity changes after the position step, so each frame moves by the
                    // previous frame's speed.
                    _birdSpeed.y += _birdAccelerationY;
                }
            }
        }
    }

    void OnEnable()
    {
        // Clearing the flag keeps a drag interrupted by disabling from resuming when the component
        // is enabled again.
        _draging = 0;

        LeanTouch.OnFingerDown += OnFingerDown;
        LeanTouch.OnFingerDrag += OnFingerDrag;
        LeanTouch.OnFingerUp += OnFingerUp;

        EventCenter.AddListener("ShotBirdChanged", OnShotBirdChanged);
    }

    void OnDisable()
    {
        _draging = 0;

        LeanTouch.OnFingerDown -= OnFingerDown;
        LeanTouch.OnFingerDrag -= OnFingerDrag;
        LeanTouch.OnFingerUp -= OnFingerUp;

        EventCenter.RemoveListener("ShotBirdChanged", OnShotBirdChanged);
    }

    void OnFingerDown(LeanFinger finger)
    {
        if (!touchEnabled)
            return;

        view.friendHead.standBy = false;

        var position = ScreenToLocalPoint(finger.ScreenPosition);

        if (_validTouchRect.Contains(position))
        {
            // With no shots left, a touch on the pouch opens the quick-buy flow instead of
            // starting a drag.
            if (view.data.shotBird <= 0)
            {
                QuickBuyProp.Buy("snowBall", "action", "slingshot");
                return;
            }

            // Touches during the load arc are ignored until LoadBirdComplete sets _loadedBird.
            if (!_loadedBird)
                return;

            // Kills the spring-back and load-dip tweens so they do not fight the drag, then resets
            // the pose.
            DOTween.Kill(wrapper);

            wrapper.anchoredPosition = _wrapperInitPosition;
            wrapper.localEulerAngles = Vector3.zero;

            _draging = 1;

            view.windbell.PlayGiftsFear();

            if (view.data.guideTimes > 0)
                view.StopGuideDrag();
        }
    }

    void OnFingerDrag(LeanFinger finger)
    {
        if (_draging.Equals((byte)0))
            return;

        var position = ScreenToLocalPoint(finger.ScreenPosition);
        var direction = position - _wrapperInitPosition;

        // The pouch can only be pulled downward, down to 160 units.
        direction.y = Mathf.Clamp(direction.y, -_circleRadius, 0f);

        // On the horizontal line only x is clamped. Otherwise a vector outside the circle is
        // scaled back onto it, so the reachable area is the lower half-disk. For example, (120,
        // -160) has length 200 and is scaled by 0.8 to (96, -128).
        if (direction.y == 0)
            direction.x = Mathf.Clamp(direction.x, -_circleRadius, _circleRadius);
        else if (direction.x != 0)
        {
            float sqrMagnitude = direction.sqrMagnitude;

            if (sqrMagnitude > _circleRadius * _circleRadius)
                direction *= _circleRadius / Mathf.Sqrt(sqrMagnitude);
        }

        UpdateWrapper(direction);
        UpdateBungee();
    }

    void OnFingerUp(LeanFinger finger)
    {
        if (_draging.Equals((byte)0))
            return;

        _draging = 0;

        float distance = Vector2.Distance(wrapper.anchoredPosition, _wrapperInitPosition);
        // The resulting pull scale runs from 0 to 1.
        float pullScale = distance / _circleRadius;

        // The pouch springs back on every release, but the sound plays only when the pull exceeds
        // 10% of the radius.
        WrapperBack(pullScale > 0.1f, 0.75f);

        if (CheckShotOrNot(pullScale))
            Shot(pullScale);
        else
        {
            view.windbell.PlayGiftsStandBy();
            view.friendHead.standBy = true;
        }
    }

    private bool CheckShotOrNot(float pullScale)
    {
        // Checks run in order. A pull under 25% is rejected silently, a missing gift shows a
        // message that depends on the scene, and in a friend's scene the friend must allow shots.
        if (pullScale < 0.25f)
            return false;

        if (!view.data.currentHasGift)
        {
            if (view.data.isSelfSecne)
                TopTip.Show(Language.GetText("AngryBird.main.noGift"), 2f);
            else
                view.friendHead.OnNoGift();

            return false;
        }

        if (!view.data.isSelfSecne && !view.data.friendCanShot)
        {
            view.friendHead.OnCannotShot();
            return false;
        }

        return true;
    }

    private void Shot(float pullScale)
    {
        // shotSpace sits where the bird is and takes the pouch angle. Because UpdateWrapper aligns
        // local up with -shotDirection, tweening shotBird's local Y to targetY lands it at
        // hitPoint.
        shotSpace.anchoredPosition = base.transform.InverseTransformPoint(bird.position);
        shotSpace.localEulerAngles = wrapper.localEulerAngles;

        shotBird.anchoredPosition = Vector2.zero;
        shotBird.localScale = Vector2.one;
        shotBird.gameObject.SetActive(true);

        shotTrailer.localScale = new Vector3(1f, 0.2f, 1f);

        bird.gameObject.SetActive(false);

        // Range grows from 180 at zero pull to 760 at full pull. A half pull gives 470.
        float targetY = 180f + pullScale * 580;
        Vector2 hitPoint = shotSpace.anchoredPosition - shotDirection.normalized * targetY;

        // Targets are predicted at flyTime + hitTime (0.96 s) so moving gifts and the dragon are
        // checked where they will be on impact.
        float flyTime = 0.48f;
        float hitTime = 0.48f;

        bool hitWindbell = _windbellRect.Contains(hitPoint);

        int hitGiftId = -1;

        if (view.data.currentDragon)
        {
            // The dragon is tested only off the windbell, or when it is in front of it. A dragon
            // hit then overrides the windbell hit.
            if (!hitWindbell || view.dragon.isInFrontOfWindbell)
            {
                Vector2 dragonPosition = view.dragon.GetPosition(flyTime + hitTime);

                if (Vector2.SqrMagnitude(hitPoint - dragonPosition) < _dragonSqrRadius)
                    hitGiftId = HitDragon;
            }
        }

        if (hitGiftId == HitDragon)
            hitWindbell = false;

        bool hitMiss = hitGiftId != HitDragon && !hitWindbell;

        // A miss flies longer, 0.6 + 0.72 s, and shrinks the bird to 0 instead of 0.5.
        if (hitMiss)
        {
            flyTime = 0.6f;
            hitTime = 0.72f;
        }

        float trailerOutTime = hitMiss ? 0.24f : 0.24f;
        float trailerInTime = hitMiss ? 0.36f : 0.24f;

        float birdEndScale = hitMiss ? 0.5f : 0.7f;
        float birdHitScale = hitMiss ? 0f : 0.5f;

        if (hitWindbell)
        {
            // Checks the 12 gifts in order. The first active one within 40 units wins with id i +
            // 1; otherwise hitGiftId stays -1 while hitWindbell remains true.
            for (int i = 0; i < 12; ++i)
            {
                if (view.windbell.GetGiftActive(i))
                {
                    Vector2 position = view.windbell.GetGiftPosition(i, flyTime + hitTime);

                    if (Vector2.SqrMagnitude(hitPoint - position) < _giftSqrRadius)
                    {
                        hitGiftId = i + 1;
                        break;
                    }
                }
            }
        }

        _shotDone = false;

        AudioPlayer.Play("AngryBirdShot.mp3");

        DOTween.Sequence().Append(shotTrailer.DOScaleY(1f, trailerOutTime).SetEase(Ease.InSine))
            .Append(shotTrailer.DOScaleY(0.1f, trailerInTime).SetEase(Ease.InSine));

        // The bird overshoots by 100 + 100 × pull and then falls back to targetY, giving an arc
        // along the local axis.
        DOTween.Sequence().Append(shotBird.DOAnchorPosY(targetY + 100 + 100 * pullScale, flyTime).SetEase(Ease.OutSine))
            .Append(shotBird.DOAnchorPosY(targetY, hitTime).SetEase(Ease.InSine));

        DOTween.Sequence().Append(shotBird.DOScale(birdEndScale, flyTime).SetEase(Ease.OutSine))
            .Append(shotBird.DOScale(birdHitScale, hitTime).SetEase(Ease.InSine)).OnComplete(() =>
        {
            _shotDone = true;

            shotBird.gameObject.SetActive(false);

            if (hitWindbell)
                view.windbell.OnHit();
            else if (hitGiftId == HitDragon)
                view.dragon.OnHit();

            if (hitWindbell || hitGiftId == HitDragon)
            {
                // "animation" plays for gift or dragon hits (id > 0), and "animation2" for a bare
                // windbell hit.
                shotBoom.ChangeAnimation(hitGiftId > 0 ? "animation" : "animation2", false);
                shotBoom.rectTransform.anchoredPosition = hitPoint;
                shotBoom.gameObject.SetActive(true);

                StartCoroutine(DeactiveBoom());
            }

            // Misses and bare windbell hits finish here. Gift and dragon hits finish in
            // RequestShot after the response.
            if (hitGiftId <= 0)
                ShotComplete(false, hitWindbell, hitGiftId, hitPoint);
        });

        // During the guide, shots that hit nothing are not sent to the server.
        if (view.data.guideTimes > 0 && hitGiftId <= 0)
            return;

        StartCoroutine(RequestShot(hitWindbell, hitGiftId, hitPoint));
    }

    private void ShotComplete(bool requestFail, bool hitWindbell, int hitGiftId, Vector2 hitPoint)
    {
        // requestFail is only passed as true for hits, from RequestShot when ret is nonzero.
        if (requestFail)
            view.windbell.PlayGiftsStandBy();
        else if (hitGiftId > 0)
        {
            view.friendHead.OnHit();
            view.windbell.PlayGiftsCry();
        }
        else if (hitWindbell)
        {
            view.friendHead.OnHitWindbell();
            view.windbell.PlayGiftsLaugh();
        }
        else
        {
            view.friendHead.OnMiss();
            view.windbell.PlayGiftsLaugh();
        }

        if (view.data.guideTimes > 0)
            view.OnCheckShotSucceed();

        view.friendHead.standBy = true;

        // The flag is cleared first because LoadBird returns early while a bird is loaded. If no
        // shots remain, nothing is loaded.
        _loadedBird = false;
        LoadBird();
    }

    private IEnumerator RequestShot(bool hitWindbell, int hitGiftId, Vector2 hitPoint)
    {
        var post = new WWWForm();

        post.AddField("target", (view.data.isSelfSecne ? Global.userData.uid : view.data.friendUid).ToString());
        // boxId is -1 for a miss or bare windbell hit, 1–12 for a gift, and 100 for the dragon.
        post.AddField("boxId", hitGiftId);

        var http = HTTP.Submit("slingshot/shot/", post);

        // Buttons stay disabled for the duration of the request.
        view.mainUI.SetBtnsEnable(false);
        yield return http;
        view.mainUI.SetBtnsEnable(true);

        var data = http.GetJsonData();
        int ret = JsonUtils.GetRequestRet(data);

        data = JsonUtils.GetJson(data, "data");

        // 0 updates the model. -21 and -4 show specific messages, and any other code is reported
        // as a network failure.
        if (ret == 0)
            view.data.OnShot(data);
        else if (ret == -21)
            TopTip.Show(Language.GetText("AngryBird.main.shotOverLimit"), 2f);
        else if (ret == -4)
            TopTip.Show(Language.GetText("AngryBird.main.noGift"), 2f);
        else
            NetUtils.BadNetwork();

        // Measures how long the animation outlasted the response. The dragon pause of 1.5 s is
        // shortened by that amount; for example, a 0.4 s wait leaves 1.1 s.
        float breakTime = Time.time;

        while (!_shotDone)
            yield return 0;

        float runTime = Time.time - breakTime;

        if (ret == 0)
        {
            if (hitGiftId == HitDragon)
            {
                var boomReward = JsonUtils.GetJson(data, "boomReward");

                if (boomReward != null)
                {
                    view.SetInteractable(false);

                    yield return new WaitForSeconds(Mathf.Max(0f, 1.5f - runTime));

                    // The steps run in sequence: shells burst, then rewards play, and only then is
                    // interaction restored.
                    yield return view.dragon.BombGifts();

                    yield return PlayDragonReward(boomReward);

                    view.SetInteractable(true);
                }
            }
            else if (hitGiftId > 0)
            {
                var reward = JsonUtils.GetJson(data, "reward");

                if (reward != null)
                {
                    view.reward.PlayReward(reward, hitPoint, 1f);
                    DailyTaskModule.RecordMainMission("shotGiftBox", 1,
                    MonoSingleton<FriendMgr>.Instance.GetFriendTypeKey(view.data.currentUid));
                }
            }

            if (view.data.guideTimes > 0)
            {
                // Each successful guide shot decrements guideTimes, and reaching zero ends the
                // guide.
                if ((view.data.guideTimes -= 1) == 0)
                    view.OnGuideFinished(1.5f);
            }
        }

        // The scene is refreshed from the model whether or not the request succeeded.
        view.dragon.SetShellVisible(view.data.currentDragon);
        view.windbell.UpdateGifts(view.data.currentGifts, false);
        view.windbell.SetSuperGift(view.data.currentSuperGiftId);

        view.mainUI.SetRemainTimeActive();

        // A nonzero ret makes ShotComplete return the gifts to standby instead of reacting to the
        // hit.
        if (hitGiftId > 0)
            ShotComplete(ret != 0, hitWindbell, hitGiftId, hitPoint);
    }

    public IEnumerator PlayDragonReward(LitJson.JsonData json)
    {
        view.SetInteractable(false);

        float scaleBegin = 1.2f;
        float scaleEnd = 1.4f;

        // Keys "1" to "12" map to gifts 0 to 11, and absent keys are skipped. Each burst instance
        // is destroyed after 3 s.
        for (int i = 0; i < 12; ++i)
        {
            var rewardData = JsonUtils.GetJson(json, (i + 1).ToString());

            if (rewardData == null)
                continue;

            Vector2 giftPosition = view.windbell.GetRuntimeGiftPosition(i);

            var shotBoom = Instantiate(shotBoomPrefab).transform as RectTransform;
            shotBoom.SetParent(transform, false);
            shotBoom.anchoredPosition = giftPosition;

            Destroy(shotBoom.gameObject, 3f);

            view.windbell.SetGiftActive(i, false);

            view.reward.PlayReward(rewardData, giftPosition, scaleEnd);

            // The delay between rewards starts at 1.2 s and shrinks by 0.2 while above 0.6. The
            // reward scale starts at 1.4 and grows by 0.2 while below 2.
            yield return new WaitForSeconds(scaleBegin);

            if (scaleBegin > 0.6f)
                scaleBegin -= 0.2f;

            if (scaleEnd < 2f)
                scaleEnd += 0.2f;
        }

        view.SetInteractable(true);
    }

    private IEnumerator DeactiveBoom()
    {
        // Waits for the Spine animation to finish before hiding the shared burst.
        yield return shotBoom.WaitForCompletion();

        shotBoom.gameObject.SetActive(false);
    }

    public void PlayFriendShot(int giftId)
    {
        // giftId is 1-based. The gift position is predicted 0.96 s ahead for a flight that lasts 1
        // s.
        Vector2 giftPosition = view.windbell.GetGiftPosition(giftId - 1, 0.96f);

        GameObject go = Instantiate(shotBirdPrefab);

        var friendShotBird = go.transform as RectTransform;
        friendShotBird.SetParent(transform, false);

        var trailer = friendShotBird.Find("Trailer");
        trailer.localScale = new Vector3(1f, 0.2f, 1f);

        DOTween.Sequence().Append(trailer.DOScaleY(1f, 0.4f).SetEase(Ease.InSine))
            .Append(trailer.DOScaleY(0.1f, 0.4f).SetEase(Ease.InSine));

        // The bird starts 120 units past the right edge and 300 below the gift. Ids 6 to 11 mirror
        // the start to the left side.
        Vector2 startPosition = new Vector2(_viewRect.width * 0.5f + 120f, giftPosition.y - 300f);

        if (giftId == 6 || giftId == 7 || giftId == 8 || giftId == 9 || giftId == 10 || giftId == 11)
            startPosition.x = -startPosition.x;

        // The control point lies halfway across horizontally and 400 above the gift, which bends
        // the path into an arch.
        Vector2 middlePostion = new Vector2(startPosition.x - (startPosition.x - giftPosition.x) * 0.5f, giftPosition.y + 400f);

        var direction = giftPosition - startPosition;
        // The bird faces along the straight line from start to gift, not along the curve.
        friendShotBird.localEulerAngles = Vector3.forward * Mathf.Rad2Deg * Mathf.Atan2(-direction.x, direction.y);

        friendShotBird.anchoredPosition = startPosition;

        // A 0-to-1 parameter over 1 s drives the quadratic Bezier. The scale tween below has the
        // same duration, so its completion marks the impact.
        DOTween.To(new DOSetter<float>(delegate (float value)
        {
            friendShotBird.anchoredPosition = Bezier.GetPoint(startPosition, middlePostion, giftPosition, value);
        }), 0f, 1f, 1f).SetEase(Ease.InSine);

        friendShotBird.DOScale(0.5f, 1f).SetEase(Ease.InSine).OnComplete(delegate ()
        {
            Destroy(go);

            var shotBoom = Instantiate(shotBoomPrefab).transform as RectTransform;
            shotBoom.SetParent(transform, false);
            shotBoom.anchoredPosition = giftPosition;

            Destroy(shotBoom.gameObject, 3f);

            view.windbell.SetGiftActive(giftId - 1, false);

            view.mainUI.SetRemainTimeActive();
        });
    }

    void OnShotBirdChanged(object args)
    {
        LoadBird();
    }

    private Vector2 ScreenToLocalPoint(Vector2 screenPosition)
    {
        // The origin moves to the screen centre before scaling. On a 1080×1920 screen, a touch at
        // (540, 960) maps to (0, 0).
        screenPosition -= _resolution * 0.5f;

        return new Vector2(screenPosition.x * _screenScale.x, screenPosition.y * _screenScale.y);
    }

    private void UpdateWrapper(Vector2 direction)
    {
        // Offsetting 60 units downward keeps the vector nonzero at rest, where it is (0, -60) and
        // the angle is 0.
        shotDirection = direction - Vector2.up * 60f;

        wrapper.anchoredPosition = _wrapperInitPosition + direction;
        // The rotation points the pouch's local down along shotDirection.
        wrapper.localEulerAngles = Vector3.forward * Mathf.Rad2Deg * Mathf.Atan2(shotDirection.x, -shotDirection.y);
    }

    private void WrapperBack(bool playAudio, float duration = 0.75f)
    {
        if (playAudio)
            AudioPlayer.Play("AngryBirdWrapperBack.mp3");

        wrapper.DOAnchorPos(_wrapperInitPosition, duration).SetEase(Ease.OutElastic);
        // Both tweens share a duration, so redrawing the bands from the rotation tween alone
        // covers the whole spring-back.
        wrapper.DORotate(Vector3.zero, duration).SetEase(Ease.OutElastic).OnUpdate(UpdateBungee).OnComplete(UpdateBungee);
    }

    private void UpdateBungee()
    {
        float distance = Vector2.Distance(wrapper.anchoredPosition, _wrapperInitPosition);
        // Scale 0 at rest rises to 1 at full pull. The base and ties squash by up to 10% and drop
        // by up to 20 units.
        float scale = distance / _circleRadius;

        shotBase.localScale = new Vector3(1f, 1f - scale * 0.1f, 1f);

        bungeeLeft.anchoredPosition = new Vector2(bungeeLeft.anchoredPosition.x, _bungeeLeftInitY - scale * 20f);
        bungeeRight.anchoredPosition = new Vector2(bungeeRight.anchoredPosition.x, _bungeeRightInitY - scale * 20f);

        Vector2 wrapperLeftPosition = base.transform.InverseTransformPoint(wrapperLeft.position);
        Vector2 directionLeft = wrapperLeftPosition - bungeeLeft.anchoredPosition;

        // Band y-scale is (length + 4) / 8; a 60-unit span gives 8. The rotation points the band's
        // local down toward its pouch corner.
        bungeeLeft.localScale = new Vector3(1f, (directionLeft.magnitude + 4f) / 8f, 1f);
        bungeeLeft.localEulerAngles = Vector3.forward * Mathf.Atan2(directionLeft.x, -directionLeft.y) * Mathf.Rad2Deg;

        Vector2 wrapperRightPosition = base.transform.InverseTransformPoint(wrapperRight.position);
        Vector2 directionRight = wrapperRightPosition - bungeeRight.anchoredPosition;

        bungeeRight.localScale = new Vector3(1f, (directionRight.magnitude + 4f) / 8f, 1f);
        bungeeRight.localEulerAngles = Vector3.forward * Mathf.Atan2(directionRight.x, -directionRight.y) * Mathf.Rad2Deg;

        tieLeft.localScale = tieRight.localScale = new Vector3(1f, 1f - scale * 0.1f, 1f);

        tieLeft.anchoredPosition = new Vector2(tieLeft.anchoredPosition.x, _tieLeftInitY - scale * 20f);
        tieRight.anchoredPosition = new Vector2(tieRight.anchoredPosition.x, _tieRightInitY - scale * 20f);

        // Wood grain stretches by up to 20% and drops by up to 24 units at full pull.
        woodGrainLeft.localScale = woodGrainRight.localScale = new Vector3(1f, 1f + scale * 0.2f, 1f);
        woodGrainLeft.anchoredPosition = new Vector2(woodGrainLeft.anchoredPosition.x, _woodLeftInitY - scale * 24f);
        woodGrainRight.anchoredPosition = new Vector2(woodGrainRight.anchoredPosition.x, _woodRightInitY - scale * 24f);
    }

    public void LoadBird()
    {
        // Re-entry is blocked while loading or loaded, and loading also needs at least one shot.
        if (_loadingBird || _loadedBird || view.data.shotBird <= 0)
            return;

        _loadingBird = true;
        _loadedBird = false;

        AudioPlayer.Play("AngryBirdLoadBird.mp3");

        bird.anchoredPosition = _birdStartPosition;
        bird.localScale = Vector3.one * 0.7f;
        bird.localEulerAngles = Vector3.zero;

        _birdFrameCount = 0;
        // Restarting from _birdInitSpeed and frame 0 makes Update replay the arc computed in
        // Start.
        _birdSpeed = _birdInitSpeed;

        bird.gameObject.SetActive(true);

        birdAnimation.OnLoad();

        view.mainUI.OnLoadBird();
    }

    void LoadBirdComplete()
    {
        _loadedBird = true;
        _loadingBird = false;

        UpdateBungee();

        // After the load dip, the pouch springs back silently over 1.5 s.
        WrapperBack(false, 1.5f);

        birdAnimation.Rebound();
    }
}
