/*
 * Plays an occasional animated effect on the island. _init loads a prefab once, parents it under
 * /SelfIsland and caches its Container, Circle and Shark_Ani_001 transforms in static fields, with
 * the container hidden. A CameraStatus event starts show with a one-in-eight chance, but only when
 * the camera is on the island, no guide is active and it is daytime. show picks one of six tween
 * sequences (two cases times three variants) and chains HOTween tweens through OnComplete
 * callbacks. The static isAni flag blocks a new run until the chosen sequence's last callback
 * clears it and hides the container.
 */
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;
public class SharkWaves : MonoBehaviour
{
    /// <summary>
    /// Set by _init only after the prefab has loaded; once non-null, later _init calls do nothing.
    /// </summary>
    private static SharkWaves mInstance;
    /// <summary>
    /// Guard set at the start of show and cleared only by the last callback of each sequence; while
    /// it is true, camera events start nothing new.
    /// </summary>
    private static bool isAni = false;

    /// <summary>
    /// Sideways x offset of circle, chosen in show from the smallRadius fields; callbacks read it
    /// when they run, not when they are created.
    /// </summary>
    private float circleRadius;
    /// <summary>
    /// With MaxIslandR, this bounds the random starting x distance r of the container from the
    /// root's origin.
    /// </summary>
    [SerializeField]
    float MinIslandR = 3.1f;
    public float MaxIslandR = 3.2f;
    /// <summary>
    /// Bounds for the root's starting yaw; an int Random.Range excludes its maximum, so the
    /// defaults give 70 to 99 degrees.
    /// </summary>
    public int MaxAriseAngle = 100;
    public int MinAriseAngle = 70;

    public float timeArise = 3.5f; //升起时间
    public float timeOneRound = 9f; //转一圈时间

    /// <summary>
    /// Target root yaw for the first sweep (case 1 uses angleDR, case 2 uses angleDL); from a start
    /// of 80 the defaults mean -340 or +351 degrees, nearly a turn each way.
    /// </summary>
    public int angleDR = -260; //右下角方案角度
    public int angleDL = 431;  //左下角方案角度
    public float timeDownRight = 1.5f;
    public float timeDownLeft = 7f;
    /// <summary>
    /// Extra root yaw added in the second stage; it also sets the container's own yaw then
    /// (angleDRchange, or 180 - angleDLchange).
    /// </summary>
    public int angleDRchange = 50;
    public int angleDLchange = 70;

    /// <summary>
    /// x distance the container moves out to in the second stage; it is also the base r for later
    /// offsets.
    /// </summary>
    public float DRradius = 3.5f;
    public float DLradius = 6.5f;

    /// <summary>
    /// Candidates for circleRadius, chosen by case and variant in show.
    /// </summary>
    public float smallRadiusCase1 = 0.3f;
    public float smallRadiusCase1_3 = 4f;
    public float smallRadiusCase2_2 = 1f;
    public float smallRadiusCase2_3 = 3f;

    public float timeCase1 = 3f;
    public float timeCase1_2 = 4f;
    public float timeCase1_3 = 6f;
    public float PositionCase1_1 = 3.3f;
    public float PositionCase1_2 = 13f;
    public float PositionCase1_3 = 8f;

    public float timeCase2 = 4f;
    public float timeCase2_2 = 5f;
    public float timeCase2_3 = 10f;
    public float PositionCase2_1 = 4f;
    public float PositionCase2_2 = 10f;

    /// <summary>
    /// Last roll from OnCameraChanged; only 0 out of 0–7 starts a show.
    /// </summary>
    static int randomNum;

    /// <summary>
    /// Shared by static and instance code; set by _init, so show and reset need _init to have
    /// finished.
    /// </summary>
    static Transform go;
    static Transform circle;
    static Transform child;
	static GameObject shark = null;

    public static void init()
    {
        CoroutineProxy.Start(_init());
    }

    public static IEnumerator _init()
    {
        // mInstance is assigned only after the asynchronous load, so this check stops reloading
        // only once a load has completed.
        if (mInstance == null)
        {
            ResourceRequest resourceRequest = Resources.LoadAsync<GameObject>("Prefabs/NewIslandEffect/Sharkwaves/SharkWave");

            yield return resourceRequest;


            mInstance = GameObject.Instantiate(resourceRequest.asset as GameObject).GetComponent<SharkWaves>();
            shark = mInstance.gameObject;
            // Parents the instance under the root object /SelfIsland; false keeps the prefab's
            // local position, rotation and scale under the new parent.
            shark.transform.SetParent(GameObject.Find("/SelfIsland").transform, false);
            // A plain-name lookup searches direct children only, so go is a direct child of the
            // instance root, and show later rotates that root as container.
            go = shark.transform.FindChild("Container");
            circle = go.FindChild("Circle").GetComponent<Transform>();
            child = circle.FindChild("Shark_Ani_001").GetComponent<Transform>();
            // The container stays hidden until show activates it.
            go.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        EventCenter.AddListener("CameraStatus", OnCameraChanged);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("CameraStatus", OnCameraChanged);
    }

    /// <summary>
    /// Does nothing while Global.userData.guide is positive or a show is running.
    /// </summary>
    void OnCameraChanged(object args)
    {
        if (Global.userData.guide > 0)
        {
            return;
        }

        if (!isAni)
        {
            if (Global.camera.status == CameraStatus.Island)
            {
                // The local hour must be 6 to 19 inclusive; Random.Range(0, 8) then yields 0–7, so
                // about one qualifying camera change in eight starts a show.
                int hour = DateTime.Now.Hour;

                if (hour > 5 && hour < 20)
                {
                    randomNum = UnityEngine.Random.Range(0, 8);
                    if (randomNum == 0)
                    {
                        StartCoroutine(show());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs one random sequence; the run ends only in the final OnComplete of the chosen branch.
    /// </summary>
    IEnumerator show()
    {
        if (isAni == false)
        {
            // reset clears rotations left by the last run; isAni is set before the 2–7 s wait (int
            // Range(2, 8)), so events during the wait start nothing.
            reset();

            isAni = true;

            yield return new WaitForSeconds(UnityEngine.Random.Range(2, 8));

			// Deactivating first makes the activation a fresh enable even if the container was
			// still active; it then grows from zero scale over timeArise.
			go.gameObject.SetActive(false);
            go.gameObject.SetActive(true);
            go.localScale = Vector3.zero;
            HOTween.To(go, timeArise, new TweenParms().Prop("localScale", Vector3.one));

            // randomCase is 1 or 2 and randomAngle is 1 to 3, because int Range excludes its
            // maximum.
            int randomCase = UnityEngine.Random.Range(1, 3);
            int randomAngle = UnityEngine.Random.Range(1, 4);

            // A float Range includes both ends, so r lies in [MinIslandR, MaxIslandR].
            float r = UnityEngine.Random.Range(MinIslandR, MaxIslandR);
            int rAngleY = UnityEngine.Random.Range(MinAriseAngle, MaxAriseAngle);

            Vector3 position = new Vector3(r, -0.8f, 0);
            Vector3 angle = new Vector3(0, rAngleY, 0);

            // circleRadius per variant: 1 gives ±smallRadiusCase1 (negative in case 2); 2 gives
            // smallRadiusCase1 or smallRadiusCase2_2; 3 gives smallRadiusCase1_3 or
            // smallRadiusCase2_3. For example, case 2, variant 2 gives 1.
            if (randomAngle == 1)
            {
                if (randomCase == 2)
                {
                    circleRadius = -smallRadiusCase1;
                }
                else
                {
                    circleRadius = smallRadiusCase1;
                }
            }
            if (randomAngle == 2)
            {
                if (randomCase == 1)
                {
                    circleRadius = smallRadiusCase1;
                }
                if (randomCase == 2)
                {
                    circleRadius = smallRadiusCase2_2;
                }
            }
            if (randomAngle == 3)
            {
                if (randomCase == 1)
                {
                    circleRadius = smallRadiusCase1_3;
                }
                if (randomCase == 2)
                {
                    circleRadius = smallRadiusCase2_3;
                }
            }

            go.localPosition = position;

            // The instance root, since go is its direct child; rotating the root swings the
            // container around the root's origin at distance r.
            Transform container = go.parent;

            // circle and child get opposite x offsets, so circle's pivot sits beside the child and
            // later circle rotations swing the child around it; case 1, variant 3 flips the signs.
            if (randomCase == 1)
            {
                if (randomAngle == 1 || randomAngle == 2)
                {
                    circle.localPosition = new Vector3(circleRadius, 0, 0);
                    child.localPosition = new Vector3(-circleRadius, 0, 0);
                }
                else
                {
                    circle.localPosition = new Vector3(-circleRadius, 0, 0);
                    child.localPosition = new Vector3(circleRadius, 0, 0);
                }
            }
            else
            {
                circle.localPosition = new Vector3(circleRadius, 0, 0);
                child.localPosition = new Vector3(-circleRadius, 0, 0);
            }
            container.localEulerAngles = angle;

            // 转一圈
            if (randomCase == 1)
            {
                angle.y = angleDR;
                r = DRradius;
            }
            else
            {
                angle.y = angleDL;
                r = DLradius;
                // Case 2 also turns the container's own yaw back 180 degrees before its sweep.
                go.localEulerAngles -= new Vector3(0, 180, 0);
            }
            // Callbacks below capture r, position and angle and reassign position and angle, so
            // each step starts from the values earlier steps left.
            position = new Vector3(r, -0.8f, 0);

            // First stage: the root sweeps from rAngleY to angle.y over timeOneRound, and its
            // completion starts the chosen case's second stage.
            HOTween.To(container, timeOneRound, new TweenParms().Prop("localEulerAngles", angle).Ease(EaseType.EaseInOutSine).OnComplete(delegate()
            {
                if (randomCase == 1)
                {
                    // Defaults give 360 - 260 - 50 = 50; the getter reports -260 as 100, so the
                    // root turns angleDRchange further the same way.
                    angle.y = 360 + angleDR - angleDRchange;
                    HOTween.To(container, timeDownRight, new TweenParms().Prop("localEulerAngles", angle).Ease(EaseType.Linear));
                    HOTween.To(go, timeDownRight, new TweenParms().Prop("localEulerAngles", new Vector3(0, angleDRchange, 0)).Ease(EaseType.Linear));
                    // All three tweens last timeDownRight; the variant chain starts when this
                    // outward move to DRradius completes.
                    HOTween.To(go, timeDownRight, new TweenParms().Prop("localPosition", position).Ease(EaseType.EaseInOutBack).OnComplete(delegate()
                    {
                        if (randomAngle == 1)
                        {
                            // Variant 1: circle turns half round and slides back PositionCase1_1
                            // in z, then the container steps 0.17 and 0.6 past r while circle
                            // spins on.
                            HOTween.To(circle, 1f, new TweenParms().Prop("localEulerAngles", new Vector3(0, 180, 0)).Ease(EaseType.Linear).OnComplete(delegate()
                            {
                                HOTween.To(circle, timeCase1, new TweenParms().Prop("localPosition", new Vector3(circleRadius, 0, -PositionCase1_1)).Ease(EaseType.EaseInOutSine).OnComplete(delegate()
                                {
                                    position = new Vector3(r + 0.17f, -0.8f, 0);
                                    HOTween.To(go, 2.5f, new TweenParms().Prop("localPosition", position).Ease(EaseType.EaseInOutBack).OnComplete(delegate()
                                    {
                                        position = new Vector3(r + 0.6f, -0.8f, 0);
                                        HOTween.To(go, 2f, new TweenParms().Prop("localPosition", position).Ease(EaseType.EaseInBack));
                                        HOTween.To(circle, 2f, new TweenParms().Prop("localEulerAngles", new Vector3(0, 400, 0)).Ease(EaseType.EaseInOutQuart).OnComplete(delegate()
                                        {
                                            HOTween.To(circle, 2.5f, new TweenParms().Prop("localEulerAngles", new Vector3(0, 1 * 75, 0)).Ease(EaseType.EaseOutSine));
                                            // The child's x switches here from -circleRadius to
                                            // +circleRadius while it travels to z 8 and then 10.
                                            HOTween.To(child, 8f, new TweenParms().Prop("localPosition", new Vector3(circleRadius, 0, 8)).Ease(EaseType.Linear).OnComplete(delegate()
                                            {
                                                HOTween.To(child, 2f, new TweenParms().Prop("localPosition", new Vector3(circleRadius, -0.5f, 10)).Ease(EaseType.Linear).OnComplete(delegate()
                                                {
                                                    // Clears the guard so a later camera event can roll
                                                    // again, and hides the container until the next run.
                                                    isAni = false;
                                                    go.gameObject.SetActive(false);
                                                }));
                                            }));
                                        }));
                                    }));
                                }));
                            }));
                        }
                        if (randomAngle == 2)
                        {
                            // Variant 2: the container moves 0.3 past r over timeCase1_2 / 1.5
                            // (about 2.67 s by default) while the child reaches z 3.25, a quarter
                            // of PositionCase1_2, and then 13.
                            HOTween.To(circle, 1f, new TweenParms().Prop("localEulerAngles", new Vector3(0, 180, 0)).Ease(EaseType.EaseInOutQuad).OnComplete(delegate()
                            {
                                position = new Vector3(r + 0.3f, -0.8f, 0);
                                HOTween.To(go, timeCase1_2 / 1.5f, new TweenParms().Prop("localPosition", position).Ease(EaseType.EaseInBounce));
                                HOTween.To(child, timeCase1_2, new TweenParms().Prop("localPosition", new Vector3(-circleRadius, 0, PositionCase1_2 / 4)).Ease(EaseType.EaseInOutSine).OnComplete(delegate()
                                {
                                    HOTween.To(child, timeCase1_2, new TweenParms().Prop("localPosition", new Vector3(-circleRadius, 0, PositionCase1_2)).Ease(EaseType.EaseInOutSine).OnComplete(delegate()
                                    {
                                        HOTween.To(child, 2f, new TweenParms().Prop("localPosition", new Vector3(-circleRadius, -0.5f, PositionCase1_2 + 2)).Ease(EaseType.Linear).OnComplete(delegate() 
                                        {
                                            isAni = false;
                                            go.gameObject.SetActive(false);
                                        }));
                                    }));
                                }));
                            }));
                        }
                        if (randomAngle == 3)
                        {
                            // Variant 3: after circle turns to -120, the root turns 60 degrees
                            // further (50 to -10 by default) while the child turns to -65 and
                            // travels to z 15 over timeCase1_3 + 3 (9 s).
                            HOTween.To(circle, timeCase1, new TweenParms().Prop("localEulerAngles", new Vector3(0, -120, 0)).Ease(EaseType.Linear).OnComplete(delegate()
                            {
                                angle.y = angle.y - 60;
                                position = new Vector3(r + 3f, -0.8f, 0);
                                HOTween.To(container, timeCase1_3, new TweenParms().Prop("localEulerAngles", angle).Ease(EaseType.Linear));
                                HOTween.To(child, timeCase1_3 + 2, new TweenParms().Prop("localEulerAngles", new Vector3(0, -65, 0)).Ease(EaseType.Linear));
                                HOTween.To(child, timeCase1_3 + 3, new TweenParms().Prop("localPosition", new Vector3(-circleRadius, 0, 15)).Ease(EaseType.Linear).OnComplete(delegate()
                                {
                                    HOTween.To(child, 2f, new TweenParms().Prop("localPosition", new Vector3(-circleRadius, -0.5f, 17)).OnComplete(delegate()
                                    {
                                        isAni = false;
                                        go.gameObject.SetActive(false);
                                    }));
                                }));
                            }));
                        }
                    }));
                }
                if (randomCase == 2)
                {
                    // Defaults give 431 - 360 + 70 = 141; the getter reports 431 as 71, so the
                    // root turns angleDLchange further forward over timeDownLeft.
                    angle.y = angleDL - 360 + angleDLchange;
                    HOTween.To(container, timeDownLeft, new TweenParms().Prop("localEulerAngles", angle).Ease(EaseType.EaseInOutBack).OnComplete(delegate()
                    {
                        if (randomAngle == 1)
                        {
                            // r is DLradius here, so the container eases to 7 by default while
                            // circle turns to -70; then both move forward in z, and after short
                            // delays circle turns to 250 and the child reaches z 4.
                            position = new Vector3(r + 0.5f, -0.8f, 0);
                            HOTween.To(circle, 1.6f, new TweenParms().Prop("localEulerAngles", new Vector3(0, -70, 0)));
                            HOTween.To(go, 2f, new TweenParms().Prop("localPosition", position).Ease(EaseType.EaseOutBack).OnComplete(delegate()
                            {
                                HOTween.To(circle, 2f, new TweenParms().Prop("localPosition", new Vector3(circleRadius, 0, -0.8f)).Ease(EaseType.EaseInOutCubic));
                                HOTween.To(child, 2f, new TweenParms().Prop("localPosition", new Vector3(-circleRadius, 0, 1)).Ease(EaseType.EaseInOutQuad).OnComplete(delegate()
                                {
                                    HOTween.To(circle, 1.8f, new TweenParms().Prop("localEulerAngles", new Vector3(0, 250, 0)).Delay(0.8f).Ease(EaseType.Linear));
                                    HOTween.To(child, 1.9f, new TweenParms().Prop("localPosition", new Vector3(-circleRadius, 0, 4)).Delay(0.9f).Ease(EaseType.EaseInOutSine).OnComplete(delegate()
                                    {
                                        HOTween.To(child, 2f, new TweenParms().Prop("localPosition", new Vector3(-circleRadius, -0.5f, 6)).Ease(EaseType.EaseInOutSine).OnComplete(delegate()
                                        {
                                            isAni = false;
                                            go.gameObject.SetActive(false);
                                        }));
                                    }));
                                }));
                            }));
                        }
                        if (randomAngle == 2)
                        {
                            // Variant 2: the container's moves to r + 0.5 and r + 3 take 2 +
                            // timeCase2_2 = 7 s, less than the child's 1.5 s delay plus 5 s plus 2
                            // s, so the child chain ends the run.
                            HOTween.To(circle, timeCase2, new TweenParms().Prop("localEulerAngles", new Vector3(0, 205, 0)).Ease(EaseType.Linear).OnComplete(delegate()
                            {
                                position = new Vector3(r + 0.5f, -0.8f, 0);
                                HOTween.To(go, 2f, new TweenParms().Prop("localPosition", position).Ease(EaseType.EaseInBack).OnComplete(delegate()
                                {
                                    position = new Vector3(r + 3f, -0.8f, 0);
                                    HOTween.To(go, timeCase2_2, new TweenParms().Prop("localPosition", position).Ease(EaseType.EaseInOutBack));
                                }));
                                HOTween.To(child, timeCase2_2, new TweenParms().Prop("localPosition", new Vector3(-circleRadius, 0, PositionCase2_2)).Delay(1.5f).Ease(EaseType.EaseInOutQuad).OnComplete(delegate()
                                {
                                    HOTween.To(child, 2f, new TweenParms().Prop("localPosition", new Vector3(-circleRadius, -0.5f, PositionCase2_2 + 2)).Ease(EaseType.Linear).OnComplete(delegate()
                                    {
                                        isAni = false;
                                        go.gameObject.SetActive(false);
                                    }));
                                }));
                            }));
                        }
                        if (randomAngle == 3)
                        {
                            // Variant 3: the root turns 20 more degrees (141 to 161 by default)
                            // over timeCase2_3; the child reaches z 8 after timeCase2_3 / 1.5,
                            // waits 3 s, reaches z 23, then sinks 0.5.
                            HOTween.To(circle, timeCase2, new TweenParms().Prop("localEulerAngles", new Vector3(0, 150, 0)).Ease(EaseType.Linear).OnComplete(delegate()
                            {
                                angle.y = angle.y + 20;
                                position = new Vector3(r + 3f, -0.8f, 0);
                                HOTween.To(container, timeCase2_3, new TweenParms().Prop("localEulerAngles", angle).Ease(EaseType.Linear));
                                HOTween.To(go, timeCase2_3 / 1.5f, new TweenParms().Prop("localPosition", position).Ease(EaseType.EaseInBack));
                                HOTween.To(child, timeCase2_3 / 1.5f, new TweenParms().Prop("localPosition", new Vector3(-circleRadius, 0, 8)).Ease(EaseType.Linear).OnComplete(delegate()
                                {
                                    HOTween.To(child, timeCase2_3 / 3f, new TweenParms().Prop("localPosition", new Vector3(-circleRadius, 0, 23)).Delay(3).Ease(EaseType.Linear).OnComplete(delegate()
                                    {
                                        HOTween.To(child, 1f, new TweenParms().Prop("localPosition", new Vector3(-circleRadius, -0.5f, 25)).OnComplete(delegate()
                                        {
                                            isAni = false;
                                            go.gameObject.SetActive(false);
                                        }));
                                    }));
                                }));
                            }));
                        }
                    }));
                    // These start alongside the root's timeDownLeft turn: the container yaws from
                    // 180 toward 180 - angleDLchange and moves to the position computed before any
                    // callback ran.
                    HOTween.To(go, timeDownLeft, new TweenParms().Prop("localEulerAngles", new Vector3(0, 180 - angleDLchange, 0)).Ease(EaseType.Linear));
                    HOTween.To(go, timeDownLeft, new TweenParms().Prop("localPosition", position).Ease(EaseType.EaseInQuad));
                }
            }));
        }
    }

    /// <summary>
    /// Zeroes rotations only; show sets positions and scale itself.
    /// </summary>
    static void reset()
    {
        go.localEulerAngles = Vector3.zero;
        circle.localEulerAngles = Vector3.zero;
        child.localEulerAngles = Vector3.zero;
    }
}
