/*
 * Turns vertical drags on the map into a rotation value on the shared map model and, on release,
 * snaps that rotation onto an island position with a per-frame lerp coroutine. Update calls
 * MapSlide only while nothing else holds the screen, and MapSlide picks the mouse or touch handler
 * by controlType. Both handlers smooth a Speed value while the drag lasts, then on release turn it
 * into a jump of one to three islands. MoveToIsLandBySlide and Rebound share the IsSliding flag,
 * which lets only one snap run at a time; the drag handlers clear it when they stop a snap.
 * Tweened moves, the island to open the map on, ship upgrades and the new-island lock animation
 * are further public entry points.
 */
using Holoville.HOTween;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[XLua.Hotfix]
public class MapOperate : MonoBehaviour
{
    /// <summary>
    /// 选择移动触发方式
    /// </summary>
    public ControlType controlType;

    /// <summary>
    /// 地图对象
    /// </summary>
    private Map mMap;

    /// <summary>
    /// Multiplies every drag step applied to the rotation; at 1 the step is deltaTime * Speed /
    /// 1000.
    /// </summary>
    private float rotSpeedScalar = 1;

    /// <summary>
    /// 滑动速度
    /// </summary>
    private float Speed;

    /// <summary>
    /// 移动协同程序
    /// </summary>
    private Coroutine MapSlideCoroutine;

    /// <summary>
    /// 是否在移动中
    /// </summary>
    private bool IsSliding;

    /// <summary>
    /// 最小、最大的滑动距离，小于最小的距离不移动，大于最大的距离取最大值
    /// </summary>
    private float minSlideDistance = 10;
    /// <summary>
    /// Both limits act on Speed, which is smoothed axis input per second rather than a distance;
    /// the minimum is also the release threshold for a one-island jump.
    /// </summary>
    private float maxSlideDistance = 350;

    /// <summary>
    /// 强制构建上一关满船时的闭锁动画
    /// </summary>
    private FindNewIslandLock lockAnim;

    /// <summary>
    /// Caches the map here; SetModel can replace it later.
    /// </summary>
    void Awake()
    {
        //初始化游戏地图
        mMap = MapManager.Instance.map;
    }

    void OnDestroy()
    {
    }

    void Start()
    {
        //-------------windows & ios & mac & android-------------
        //在WebGL平台时（用于激励视频），使用鼠标
        if (Utils.IsWebGL() || Application.isEditor)
        {
            // Platforms that match neither test keep whatever controlType was already set on the
            // component.
            controlType = ControlType.mouseControl;
        }
        else if (Utils.IsAndroid() || Utils.IsIPhone())
        {
            controlType = ControlType.touchControl;
        }
        //如果当前状态是寻找新岛屿，那么整个地图的转动都被限制
        if (MapManager.Instance.map.IsFindNewIsland)
        {
            // The upper rotation limit is an island's rotation plus the constant 0.0178944, the
            // same constant Rebound scales by drag speed for its overshoot past the last island.
            // The island number is capped at maxIslandId - 1.
            MapModel.maxRotation = 0.0178944f + MapManager.Instance.mapModel.
                GetRotation4IslandNO(Mathf.Min(MapModel.IslandIdBeforeFindNewIsland, Global.userData.maxIslandId - 1));
        }
        //如果当前状态是遍历整个地图，那么整个地图的转动都被限制
        else
        {
            // Outside the new-island search the cap uses the current islandId - 1, again no higher
            // than maxIslandId - 1; OnTouchSlide and Rebound both read this limit.
            MapModel.maxRotation = 0.0178944f + MapManager.Instance.mapModel.
                GetRotation4IslandNO(Mathf.Min(Global.islandData.islandId - 1, Global.userData.maxIslandId - 1));
        }
    }

    void Update()
    {
        //没有点击商店、转盘等按钮，并且正在寻找岛屿时，游戏地图才能够滑动、游戏正在教程中、相机从一般视角到往地图视角转换中、游在全岛概览这四种情况均不能滑动地图
        if (!Global.busy && !MapShipGuide.isGuiding &&
            Global.camera.status == CameraStatus.Map && !MapManager.Instance.map.IsOverViewIsland())
        {
            // Busy UI, the map guide, a camera not in Map status or the island overview each
            // suspend dragging, and Speed keeps its last value until a frame passes this test.
            MapSlide();
        }
    }

    /// <summary>
    /// 地图滑动的总体情况
    /// </summary>
    private void MapSlide()
    {
        if (controlType == ControlType.mouseControl)
        {
            OnMouseSlide();
        }
        else if (controlType == ControlType.touchControl)
        {
            OnTouchSlide();
        }
    }

    private void OnMouseSlide()
    {
        if (Input.GetMouseButton(0))
        {
            // Speed blends half of the old value with the new per-second drag rate, then halves
            // the result; starting from 0 with Mouse Y / deltaTime = 400 it becomes (0 + 400) / 2
            // * 0.5 = 100.
            Speed = Mathf.Lerp(Speed, Input.GetAxis("Mouse Y") / Time.deltaTime, 0.5f) * 0.5f;
            // Anything up to 10 in magnitude counts as no drag, so after these two checks Speed is
            // either 0 or between 10 and 350 in magnitude.
            if (Mathf.Abs(Speed) <= minSlideDistance)
            {
                Speed = 0;
            }
            if (Mathf.Abs(Speed) > maxSlideDistance)
            {
                Speed = (Speed > 0) ? maxSlideDistance : -maxSlideDistance;
            }
            // Grabbing the map stops a running snap. IsSliding is cleared first because the
            // stopped coroutine never reaches the line that clears it, and MoveToIsLandBySlide
            // would then refuse every later snap.
            if (MapSlideCoroutine != null)
            {
                IsSliding = false;
                CoroutineProxy.Stop(MapSlideCoroutine);
            }
            // Positive Speed lowers the rotation; with Speed 100 and deltaTime 0.02 the rotation
            // drops by 0.002 this frame.
            MapManager.Instance.mapModel.Rotation -= Time.deltaTime * Speed * rotSpeedScalar / 1000f;
        }
        else
        {
            // With no fling, the map snaps back to the current island unless it is already near it
            // or a snap is running.
            if (Speed == 0)
            {
                if (!mMap.NearDestination(MapManager.Instance.mapModel.CurrentIslandNum) && !IsSliding)
                {
                    MapSlideCoroutine = CoroutineProxy.Start((MoveToIsLandBySlide(MapManager.Instance.mapModel.CurrentIslandNum)));
                }
            }
            else
            {
                // The release speed picks the jump: 100 or more moves three islands, 70 up to 100
                // moves two, above 10 moves one, and negative Speed moves to higher island
                // numbers, so Speed -85 goes from island 4 to 6. MoveToIsLandBySlide turns targets
                // out of range into a rebound.
                if (Mathf.Abs(Speed) >= 100)
                {
                    MapSlideCoroutine = CoroutineProxy.Start((MoveToIsLandBySlide(MapManager.Instance.mapModel.CurrentIslandNum + ((Speed < 0) ? 3 : -3))));
                    // Speed is zeroed so later frames without input take the Speed == 0 path
                    // instead of starting another jump.
                    Speed = 0;
                }
                else if (Mathf.Abs(Speed) >= 70)
                {
                    MapSlideCoroutine = CoroutineProxy.Start((MoveToIsLandBySlide(MapManager.Instance.mapModel.CurrentIslandNum + ((Speed < 0) ? 2 : -2))));
                    Speed = 0;
                }
                else if (Mathf.Abs(Speed) >= minSlideDistance)
                {
                    MapSlideCoroutine = CoroutineProxy.Start(
                        (MoveToIsLandBySlide(MapManager.Instance.mapModel.CurrentIslandNum + ((Speed < 0) ? 1 : -1))));
                    Speed = 0;
                }
            }
        }
    }

    private void OnTouchSlide()
    {
        // While a finger is down, phases other than Moved, and Stationary away from both ends,
        // leave Speed and rotation untouched; release is handled only once no touch remains.
        if (Input.touchCount > 0)
        {
            // Operator precedence groups this as two stationary-finger tests, one at or below the
            // 0.009 floor and one at or above maxRotation, so a finger held still at either end
            // still updates Speed and rotation.
            if (Input.GetTouch(0).phase == TouchPhase.Stationary && 
                MapManager.Instance.mapModel.Rotation <= 0.009f || 
                Input.GetTouch(0).phase == TouchPhase.Stationary && 
                MapManager.Instance.mapModel.Rotation >= MapModel.maxRotation)
            {
                // Touch uses the same smoothing as the mouse but scales by 0.3, so an input of 400
                // gives 60 instead of 100.
                Speed = Mathf.Lerp(Speed, Input.GetAxis("Mouse Y") / Time.deltaTime, 0.5f) * 0.3f;
                if (Mathf.Abs(Speed) <= minSlideDistance)
                {
                    Speed = 0;
                }
                if (Mathf.Abs(Speed) > maxSlideDistance)
                {
                    Speed = (Speed > 0) ? maxSlideDistance : -maxSlideDistance;
                }
                if (MapSlideCoroutine != null)
                {
                    IsSliding = false;
                    CoroutineProxy.Stop(MapSlideCoroutine);
                }
                MapManager.Instance.mapModel.Rotation -= Time.deltaTime * Speed * rotSpeedScalar / 1000f;
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                Speed = Mathf.Lerp(Speed, Input.GetAxis("Mouse Y") / Time.deltaTime, 0.5f) * 0.3f;
                if (Mathf.Abs(Speed) <= minSlideDistance)
                {
                    Speed = 0;
                }
                if (Mathf.Abs(Speed) > maxSlideDistance)
                {
                    Speed = (Speed > 0) ? maxSlideDistance : -maxSlideDistance;
                }
                if (MapSlideCoroutine != null)
                {
                    IsSliding = false;
                    CoroutineProxy.Stop(MapSlideCoroutine);
                }
                MapManager.Instance.mapModel.Rotation -= Time.deltaTime * Speed * rotSpeedScalar / 1000f;
            }
        }
        else
        {
            // Release works as for the mouse: snap back when still, otherwise jump one to three
            // islands by the size of Speed.
            if (Speed == 0)
            {
                if (!mMap.NearDestination(MapManager.Instance.mapModel.CurrentIslandNum) && !IsSliding)
                {
                    MapSlideCoroutine = CoroutineProxy.Start((MoveToIsLandBySlide(MapManager.Instance.mapModel.CurrentIslandNum)));
                }
            }
            else
            {
                if (Mathf.Abs(Speed) >= 100)
                {
                    MapSlideCoroutine = CoroutineProxy.Start((MoveToIsLandBySlide(MapManager.Instance.mapModel.CurrentIslandNum + ((Speed < 0) ? 3 : -3))));
                    Speed = 0;
                }
                else if (Mathf.Abs(Speed) >= 70)
                {
                    MapSlideCoroutine = CoroutineProxy.Start((MoveToIsLandBySlide(MapManager.Instance.mapModel.CurrentIslandNum + ((Speed < 0) ? 2 : -2))));
                    Speed = 0;
                }
                else if (Mathf.Abs(Speed) >= minSlideDistance)
                {
                    MapSlideCoroutine = CoroutineProxy.Start(
                        (MoveToIsLandBySlide(MapManager.Instance.mapModel.CurrentIslandNum + ((Speed < 0) ? 1 : -1))));
                    Speed = 0;
                }
            }
        }
    }

    /// <summary>
    /// 直接滑动到第几个岛屿
    /// </summary>
    /// <param name="index"></param>
    public void MoveToIsLandImmediately(int index)
    {
        //判断输入的岛屿标志是否符合规范
        if (index < 1 || index > mMap.Islands.Length || mMap.islandPosition.Length <= 0)
        {
            Debug.LogError("岛屿标号不对 : " + index + "MapScene.Instance.isLands.Length = " +
                mMap.Islands.Length + "MapScene.Instance.islandPosition.Length = " + mMap.islandPosition.Length);
            return;
        }
        // Island numbers are 1-based, so island 1 maps to islandPosition[0]; the rotation is set
        // at once and IsSliding is left as it is.
        MapManager.Instance.mapModel.Rotation = mMap.islandPosition[index - 1];
    }

    /// <summary>
    /// 滑动到第几个岛屿
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public IEnumerator MoveToIsLandBySlide(int index)
    {
        // While a snap is running, a second call ends at once without moving anything.
        if (!IsSliding)
        {
            IsSliding = true;
            // Targets below island 1 or above the smaller of islandId and maxIslandId are not
            // reached directly; Rebound overshoots toward that edge and settles on the nearest
            // allowed island, clearing IsSliding when done.
            if (index < 1)
            {
                index = 1;
                yield return Rebound(index);
                yield break;
            }
            if (index > Mathf.Min(Global.islandData.islandId, Global.userData.maxIslandId))
            {
                index = Mathf.Min(Global.islandData.islandId, Global.userData.maxIslandId);
                yield return Rebound(index);
                yield break;
            }
            float rot = mMap.islandPosition[index - 1];   //先赋值为最小值
            // The snap ends once the rotation is within 0.000047 of the target, and the rotation
            // is then set exactly.
            float springLengthCoefficient = 47f / 1000000;
            float Temp = 0.05f;
            while (IsSliding)
            {
                //判断小值是否依然小于大值；如果小，则将当前位置赋值为大值；如果大，IsSliding则赋值为false，结束遍历循环
                if (Mathf.Abs(rot - MapManager.Instance.mapModel.Rotation) <= springLengthCoefficient)
                {
                    MapManager.Instance.mapModel.Rotation = rot;
                    IsSliding = false;
                }
                else
                {
                    MapManager.Instance.mapModel.Rotation = Mathf.Lerp(MapManager.Instance.mapModel.Rotation, rot, Temp);
                    // Each fixed step covers Temp of the remaining gap and Temp grows by 0.005, so
                    // the approach speeds up: from 0.1 toward 0.2 the first step reaches 0.105.
                    // After about 190 steps Temp reaches 1, Mathf.Lerp clamps it, and the next
                    // step lands on the target.
                    Temp += 0.005f;
                    yield return new WaitForFixedUpdate();
                }
            }
        }
    }

    private IEnumerator Rebound(int index)
    {
        // Island 1 is the lower edge. A positive release Speed overshoots below its position with
        // vS = Speed / 135 capped at 1, so Speed 67.5 aims at half of islandPosition[0]; a
        // negative Speed gives a target above it, which the clamp resets to islandPosition[0].
        if (index == 1)
        {
            float vS = Speed / 135f;
            if (vS > 1)
            {
                vS = 1f;
            }
            float maxR = mMap.islandPosition[0] * (1 - vS);
            // The overshoot target stays between 0.009 and the first island's position; 0.009 is
            // the same lower bound that OnTouchSlide tests.
            if (maxR < 0.009f)
            {
                maxR = 0.009f;
            }
            if (maxR > mMap.islandPosition[0])
            {
                maxR = mMap.islandPosition[0];
            }
            float springLengthCoefficient = 47f / 1000000;
            float Temp = 0.05f;
            float i = 0.05f;

            // Phase one lerps toward the overshoot with a factor i rising 0.05 per fixed step, so
            // i reaches 1 and the rotation lands exactly after about 19 steps.
            while (IsSliding)
            {
                if (i >= 1)
                {
                    MapManager.Instance.mapModel.Rotation = maxR;
                    break;
                }
                MapManager.Instance.mapModel.Rotation = Mathf.Lerp(MapManager.Instance.mapModel.Rotation, maxR, i);
                i += Temp;
                yield return new WaitForFixedUpdate();
            }
            // Phase two eases back onto the island with a factor rising 0.015 per step and clears
            // IsSliding on arrival, which frees MoveToIsLandBySlide for the next snap.
            maxR = mMap.islandPosition[index - 1];   //先赋值为最小值
            springLengthCoefficient = 47f / 1000000;
            Temp = 0.05f;
            while (IsSliding)
            {
                //判断小值是否依然小于大值；如果小，则将当前位置赋值为大值；如果大，IsSliding则赋值为false，结束遍历循环
                if (Mathf.Abs(maxR - MapManager.Instance.mapModel.Rotation) <= springLengthCoefficient)
                {
                    MapManager.Instance.mapModel.Rotation = maxR;
                    IsSliding = false;
                }
                else
                {
                    MapManager.Instance.mapModel.Rotation = Mathf.Lerp(MapManager.Instance.mapModel.Rotation, maxR, Temp);
                    Temp += 0.015f;
                    yield return new WaitForFixedUpdate();
                }
            }
        }
        // The upper edge mirrors the lower one. Negative Speed overshoots upward by up to
        // 0.0178944 past the rotation for island index - 1, held between the island's own position
        // and maxRotation; Speed -67.5 adds 0.0089472. When the cap is 1 both blocks run, but the
        // first has already cleared IsSliding, so this block's loops are skipped.
        if (index == Mathf.Min(Global.islandData.islandId, Global.userData.maxIslandId))
        {
            float vS = Speed / -135f;
            if (vS > 1)
            {
                vS = 1f;
            }
            float maxR = 0.0178944f * vS;
            maxR = maxR + MapManager.Instance.mapModel.GetRotation4IslandNO(index - 1);
            if (maxR > MapModel.maxRotation)
            {
                maxR = MapModel.maxRotation;
            }
            if (maxR < mMap.islandPosition[index - 1])
            {
                maxR = mMap.islandPosition[index - 1];
            }
            float springLengthCoefficient = 47f / 1000000;
            float Temp = 0.05f;
            float i = 0.05f;

            while (IsSliding)
            {
                if (i >= 1)
                {
                    MapManager.Instance.mapModel.Rotation = maxR;
                    break;
                }
                MapManager.Instance.mapModel.Rotation = Mathf.Lerp(MapManager.Instance.mapModel.Rotation, maxR, i);
                i += Temp;
                yield return new WaitForFixedUpdate();
            }
            maxR = mMap.islandPosition[index - 1];   //先赋值为最小值
            springLengthCoefficient = 47f / 1000000;
            Temp = 0.05f;
            while (IsSliding)
            {
                //判断小值是否依然小于大值；如果小，则将当前位置赋值为大值；如果大，IsSliding则赋值为false，结束遍历循环
                if (Mathf.Abs(maxR - MapManager.Instance.mapModel.Rotation) <= springLengthCoefficient)
                {
                    MapManager.Instance.mapModel.Rotation = maxR;
                    IsSliding = false;
                }
                else
                {
                    MapManager.Instance.mapModel.Rotation = Mathf.Lerp(MapManager.Instance.mapModel.Rotation, maxR, Temp);
                    Temp += 0.015f;
                    yield return new WaitForFixedUpdate();
                }
            }
        }
    }

    /// <summary>
    /// 缓慢滑动方法
    /// </summary>
    /// <param name="index">岛屿标号</param>
    /// <param name="speedFactor">速度因子；1按岛屿数匀速转动；0按距离缓动转动；其他值以固定时长转动</param>
    /// <returns></returns>
    public IEnumerator MoveToIsLandSlowly(int index, float speedFactor = 1)
    {
        // These moves tween the model's Rotation property through HOTween and wait out the tween's
        // duration. speedFactor is compared exactly with 1 and 0, so any other value, such as
        // 0.18, takes the fixed-time branch.
        if (index < 1 || index > mMap.Islands.Length)
        {
            Debug.LogWarning("岛屿标号不对");
            yield break;
        }
        float r = mMap.islandPosition[index - 1];   //判断下一个岛屿的角度的大小
        float rotMax = 0f;      //当前位置与所观察岛屿转动值相差之大值
        if (speedFactor == 1)
        {
            if (!mMap.NearDestination(index))
            {
                Global.locked = true;
                // Duration comes from the model's IslandId, not from the distance: IslandId 5
                // gives 0.75 * 4 = 3 seconds, and island 1 gives 0. Global.locked stays set until
                // that time has passed.
                rotMax = 0.75f * (MapManager.Instance.mapModel.IslandId - 1);
                HOTween.To(MapManager.Instance.mapModel, rotMax,
                    new TweenParms().Prop("Rotation", r).Ease(EaseType.EaseOutCubic));
                yield return new WaitForSeconds(rotMax);
                Global.locked = false;
            }
        }
        else if (speedFactor == 0)
        {
            if (!mMap.NearDestination(index))
            {
                // One island gap is taken as the spacing of the first two positions, so this
                // branch needs at least two islands. Each gap of distance costs 0.5 seconds, so a
                // distance of two gaps takes 1 second.
                float temp = mMap.islandPosition[1] - mMap.islandPosition[0];
                Global.locked = true;
                rotMax = 0.5f * Mathf.Abs(r - MapManager.Instance.mapModel.Rotation) / temp;
                HOTween.To(MapManager.Instance.mapModel, rotMax,
                    new TweenParms().Prop("Rotation", r).Ease(EaseType.Linear));
                yield return new WaitForSeconds(rotMax);
                Global.locked = false;
            }
        }
        else
        {
            // This branch neither checks NearDestination nor sets Global.locked, and it waits 0.1
            // seconds beyond the 1.5-second tween.
            HOTween.To(MapManager.Instance.mapModel, 1.5f,
                    new TweenParms().Prop("Rotation", r).Ease(EaseType.Linear));
            yield return new WaitForSeconds(1.6f);
        }
    }

    public int GetIslandForIntoMap(ToMapType toMapType = ToMapType.Normal)
    {
        switch (toMapType)
        {
            // Unknown values fall through to the same branch as Normal.
            case ToMapType.Normal:
            default:
                //为什么会出现mapModel为空？因为离线攻击、排行榜返回时，有时会直接切换回MapScene场景，此时ActionChange没有运行，
                //因为它比MapScene的生命周期延长了；当ActionChange运行时，MapModel.Instance == null，而当直到会地图玩法时，ActionChange没再
                //运行，这时直接调用mapModel的话，该值依然为空
                if (MapManager.Instance.mapModel == null)
                {
                    return Global.islandData.islandId;
                }
                //找出重点建造的岛屿的编号
                int island4MapView = 1;
                // Picks the lowest island below the current one whose ship upgrade the player can
                // afford, and falls back to islandId when none qualifies. With islandId 4 and only
                // island 3 affordable it returns 3; with islandId 1 the loop never runs and 1 is
                // returned.
                for (; island4MapView < Global.islandData.islandId; island4MapView++)
                {
                    if (Global.userData.Money.Value >= MapManager.Instance.mapModel.GetMoneyForUpgradeShip(island4MapView))
                    {
                        break;
                    }
                }
                return island4MapView;
            case ToMapType.FindNewIsland:
                return MapModel.IslandIdBeforeFindNewIsland;
            case ToMapType.Overview:
                return 15;
        }
    }

    /// <summary>
    /// 为了适应大屏手机UI而采取的升级措施
    /// </summary>
    /// <param name="islandNo"></param>
    /// <param name="shipLevel"></param>
    /// <param name="seconds"></param>
    /// <returns></returns>
    public IEnumerator SetShipModelLevel(int islandNo, int shipLevel, float seconds)
    {
        //第一步 : 找到对应的Ship的root坐标节点
        Transform shipPositionRoot = null;
        MapGangkou newGangkou = null;

        // The ship position is looked up one number above islandNo, while islandNo itself goes to
        // LevelUp unchanged. If no root is found, the coroutine ends without doing anything.
        shipPositionRoot = mMap.GetShipPositonByNO(islandNo + 1);
        if (shipPositionRoot != null)
        {
            newGangkou = shipPositionRoot.GetComponentInChildren<MapGangkou>();
            // The caller's coroutine waits until LevelUp on the MapGangkou found under that root
            // finishes.
            yield return newGangkou.LevelUp(islandNo, shipLevel, seconds);
        }
    }

    /// <summary>
    /// 如果玩家满船成功，为了实现自动跳转到新岛屿模拟而采取的措施
    /// </summary>
    /// <returns></returns>
    public IEnumerator FindNewIslandBuildRoad()
    {
        // The road jump runs as a separate coroutine on this component while the rotation tween is
        // awaited here; 0.18 selects the fixed 1.5-second tween, which is waited for 1.6 seconds.
        StartCoroutine(mMap.RoadSAndSceneSRoot.JumpToNextIsland(MapModel.IslandIdBeforeFindNewIsland + 1));
        yield return MapManager.Instance.map.mapOperate.MoveToIsLandSlowly(MapModel.IslandIdBeforeFindNewIsland + 1, 0.18f);
        //意味着正上方岛屿添加了防盗锁
        mMap.Islands[MapModel.IslandIdBeforeFindNewIsland].gameObject.SetActive(false);
        // The lock component is kept in lockAnim so that ReleaseFindNewIslandLock can reach it
        // later. The island hidden just above is Islands[IslandIdBeforeFindNewIsland], which on
        // the 0-based array is the new island one number above the old one.
        lockAnim = mMap.FindNewIslandLockIsland.GetComponent<FindNewIslandLock>();
        lockAnim.NewIslandShowAnim();
        yield return new WaitForSeconds(0.1f);
        // After 0.1 seconds the placeholder model and shadow are hidden and the real island is
        // shown again; 0.1 seconds later the whole lock island object is turned off.
        lockAnim.emptyIslandMode.SetActive(false);
        lockAnim.Shadow.SetActive(false);
        mMap.Islands[MapModel.IslandIdBeforeFindNewIsland].gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        mMap.FindNewIslandLockIsland.SetActive(false);
    }

    public void SetModel(Map map)
    {
        // Replaces the map cached in Awake for every method that reads mMap; Start and Update
        // still go through MapManager directly.
        this.mMap = map;
    }

    /// <summary>
    /// 鉴于ReleaseLockAction亦要调用之
    /// </summary>
    public void ReleaseFindNewIslandLock()
    {
        // lockAnim is set only by FindNewIslandBuildRoad, so before that runs this call does
        // nothing.
        if (lockAnim != null)
        {
            lockAnim.Release();
        }
    }
}
