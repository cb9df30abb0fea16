/*
 * Runs the aerial map's ambient animations: three ships that shuttle along fixed routes, and four
 * Spine whales whose positions are re-picked at random inside their show areas.
 * UIMapAerialViewAniController builds both animation sets in Start and drives them through the
 * shared IUIMapAerialAni lifecycle, forwarding each call to every entry of its list. OnInit must
 * run before OnWork, because the work coroutines read the RectTransforms and positions that OnInit
 * looks up by path under the given parent. Ship loops are timed coroutines with DOTween moves,
 * while whale moves are triggered by the Spine events "Show" and "Hide".
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;
using XLua;

[Hotfix]
public class UIMapAerialViewAniController : MonoBehaviour, IUIMapAerialAni
{
    /// <summary>
    /// Filled in Start, so Destroy, OnInit and OnWork all depend on Start having run.
    /// </summary>
    private List<IUIMapAerialAni> _listAni;

    /// <summary>
    /// Unity calls this when the object is destroyed; forwarding to Destroy lets every animation
    /// set run its own cleanup.
    /// </summary>
    private void OnDestroy()
    {
        this.Destroy();
    }    

    public void Destroy()
    {
        foreach (var item in _listAni)
        {
            item.Destroy();
        }
    }

    public void OnInit(Transform parent)
    {
        foreach (var item in _listAni)
        {
            item.OnInit(parent);
        }
    }

    public void OnWork()
    {
        foreach (var item in _listAni)
        {
            item.OnWork();
        }
    } 

    /// <summary>
    /// Order matters here: the list is built, then every set resolves its objects under this
    /// transform, and only then are the animations started.
    /// </summary>
    void Start()
    {
        _listAni = new List<IUIMapAerialAni>();
        _listAni.Add(new UIMapAerialViewAniCoat());
        _listAni.Add(new UIMapAerialViewAniWhale());

        OnInit(transform);
        OnWork();
    }
}

/// <summary>
/// Ship animation in which each ship has its own endless coroutine that moves it from its route
/// start to its route end and back.
/// </summary>
internal class UIMapAerialViewAniCoat : IUIMapAerialAni
{
    private RectTransform _coat1;
    private RectTransform _coat2;
    private RectTransform _coat3;

    /// <summary>
    /// Route ends are copied as values from marker objects' anchored positions once in OnInit, so
    /// moving the markers later does not affect loops already running.
    /// </summary>
    private Vector3 _route1Start;
    private Vector3 _route1End;

    private Vector3 _route2Start;
    private Vector3 _route2End;

    private Vector3 _route3Start;
    private Vector3 _route3End;

    /// <summary>
    /// Handles kept so Destroy can stop the loops; they stay null until OnWork runs.
    /// </summary>
    private Coroutine _coatAni1;
    private Coroutine _coatAni2;
    private Coroutine _coatAni3;
    public void OnInit(Transform parent)
    {
        _coat1 = parent.FindChild("Ships/Ship (1)").GetComponent<RectTransform>();
        _route1Start = parent.FindChild("Ships/Routes/Route1Start").GetComponent<RectTransform>().anchoredPosition3D;
        _route1End = parent.FindChild("Ships/Routes/Route1End").GetComponent<RectTransform>().anchoredPosition3D;

        _coat2 = parent.FindChild("Ships/Ship (2)").GetComponent<RectTransform>();
        _route2Start = parent.FindChild("Ships/Routes/Route2Start").GetComponent<RectTransform>().anchoredPosition3D;
        _route2End = parent.FindChild("Ships/Routes/Route2End").GetComponent<RectTransform>().anchoredPosition3D;

        _coat3 = parent.FindChild("Ships/Ship").GetComponent<RectTransform>();
        _route3Start = parent.FindChild("Ships/Routes/Route3Start").GetComponent<RectTransform>().anchoredPosition3D;
        _route3End = parent.FindChild("Ships/Routes/Route3End").GetComponent<RectTransform>().anchoredPosition3D;
    }

    /// <summary>
    /// The last two arguments are the outbound and return durations in seconds. The Work variants
    /// differ only in their turnaround delays and loop pause, and each is sized so the loop period
    /// matches one full trip.
    /// </summary>
    public void OnWork()
    {
        _coatAni1 = CoroutineProxy.Start(Work1(_coat1, _route1Start, _route1End, 8, 10));
        _coatAni2 = CoroutineProxy.Start(Work2(_coat2, _route2Start, _route2End, 14, 10));
        _coatAni3 = CoroutineProxy.Start(Work3(_coat3, _route3Start, _route3End, 9, 11));
    }

    /// <summary>
    /// Cycle: wait 5 s, go 9 s, wait 2 s, back 11 s, for 27 s in total. That equals the loop wait
    /// of 9 + 11 + 7, so the ship is snapped back to the start just as the return ends. Changing a
    /// delay without changing the constant 7 would make the snap land mid-tween or add an idle
    /// pause.
    /// </summary>
    private IEnumerator Work3(RectTransform _coat, Vector3 startPos, Vector3 endPos, float goTime, float backTime)
    {
        while (true)
        {
            _coat.anchoredPosition3D = startPos;

            // Facing is yaw 0 on the return leg and 180 once the ship is home. The outbound leg
            // therefore uses the 180 set at the end of the previous trip; the first trip uses
            // whatever rotation the ship has in the scene.
            _coat.DOAnchorPos3D(endPos, goTime).SetDelay(5).OnComplete(() => {
                _coat.localEulerAngles = Vector3.zero;
                _coat.DOAnchorPos3D(startPos, backTime).SetDelay(2).OnComplete(() => {
                    _coat.localEulerAngles = Vector3.up * 180;
                });
            });

            yield return new WaitForSeconds(goTime + backTime + 7);
        }
    }

    /// <summary>
    /// Cycle: wait 3 s, go 8 s, wait 4 s, back 10 s, which is 25 s and matches the loop wait of 8 +
    /// 10 + 7.
    /// </summary>
    private IEnumerator Work1(RectTransform _coat, Vector3 startPos, Vector3 endPos, float goTime, float backTime)
    {
        while (true)
        {
            _coat.anchoredPosition3D = startPos;

            _coat.DOAnchorPos3D(endPos, goTime).SetDelay(3).OnComplete(() => {
                _coat.localEulerAngles = Vector3.zero;

                _coat.DOAnchorPos3D(startPos, backTime).SetDelay(4).OnComplete(() => {
                    _coat.localEulerAngles = Vector3.up * 180;
                });
            });

            yield return new WaitForSeconds(goTime + backTime + 7);
        }
    }

    /// <summary>
    /// Cycle: wait 4 s, go 14 s, wait 2 s, back 10 s, which is 30 s. The loop pause here is 6
    /// rather than 7, so the wait of 14 + 10 + 6 still equals the trip.
    /// </summary>
    private IEnumerator Work2(RectTransform _coat, Vector3 startPos, Vector3 endPos, float goTime, float backTime)
    {
        while (true)
        {
            _coat.anchoredPosition3D = startPos;

            _coat.DOAnchorPos3D(endPos, goTime).SetDelay(4).OnComplete(() => {
                _coat.localEulerAngles = Vector3.zero;

                _coat.DOAnchorPos3D(startPos, backTime).SetDelay(2).OnComplete(() => {
                    _coat.localEulerAngles = Vector3.up * 180;
                });
            });

            yield return new WaitForSeconds(goTime + backTime + 6);
        }
    }
  

    /// <summary>
    /// The null checks cover a Destroy that runs before OnWork has started the loops.
    /// </summary>
    public void Destroy()
    {
        if (_coatAni1 != null)
        {
            CoroutineProxy.Stop(_coatAni1);
        }

        if (_coatAni2 != null)
        {
            CoroutineProxy.Stop(_coatAni2);
        }

        if (_coatAni3 != null)
        {
            CoroutineProxy.Stop(_coatAni3);
        }
    }
}

/// <summary>
/// Whale animation driven by each whale's Spine events. Whales 1 and 3 pick a new target on "Hide"
/// and swim to it on "Show", while whales 2 and 4 jump straight to a new random spot on "Hide".
/// </summary>
internal class UIMapAerialViewAniWhale : IUIMapAerialAni
{
    private RectTransform _whale1;
    private RectTransform _whale2;
    private RectTransform _whale3;
    private RectTransform _whale4;

    /// <summary>
    /// Each Rect has its min at the area's anchored position and the area's sizeDelta as its size.
    /// The random-point formula subtracts half the size, so points land in a box centred on that
    /// anchored position.
    /// </summary>
    private Rect rectForShow1;
    private Rect rectForShow2;
    private Rect rectForShow3;
    private Rect rectForShow4;

    /// <summary>
    /// Swim targets for whales 1 and 3, written on "Hide" and read on the next "Show".
    /// </summary>
    Vector3 newPosition1, newPosition3;
    public void OnInit(Transform parent)
    {
        _whale1 = parent.FindChild("Whales/Whale").GetComponent<RectTransform>();      
        RectTransform area1 = parent.FindChild("Whales/ShowAreas/Area1").GetComponent<RectTransform>();
        rectForShow1 = new Rect(area1.anchoredPosition, area1.sizeDelta);

        _whale2 = parent.FindChild("Whales/Whale (2)").GetComponent<RectTransform>();
        RectTransform area2 = parent.FindChild("Whales/ShowAreas/Area2").GetComponent<RectTransform>();
        rectForShow2 = new Rect(area2.anchoredPosition, area2.sizeDelta);

        _whale3 = parent.FindChild("Whales/Whale (4)").GetComponent<RectTransform>();
        RectTransform area3 = parent.FindChild("Whales/ShowAreas/Area3").GetComponent<RectTransform>();
        rectForShow3 = new Rect(area3.anchoredPosition, area3.sizeDelta);

        _whale4 = parent.FindChild("Whales/Whale (5)").GetComponent<RectTransform>();
        RectTransform area4 = parent.FindChild("Whales/ShowAreas/Area4").GetComponent<RectTransform>();
        rectForShow4 = new Rect(area4.anchoredPosition, area4.sizeDelta);
    }

    private void OnCallBack1(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.Data.Name.Equals("Show"))
        {
            // The duration is 2 seconds per 100 units of distance, a constant speed of 50 units
            // per second; for example, a target 250 units away takes 5 s.
            _whale1.DOAnchorPos(newPosition1, Vector2.Distance(newPosition1, _whale1.anchoredPosition) / 100f * 2);
        }

        if (e.Data.Name.Equals("Hide"))
        {
            // Example: an area at (100, 50) with size (200, 80) gives x in 0..200 (random 0..200,
            // plus 100, minus 100) and y in 10..90 (random 0..80, plus 50, minus 40).
            newPosition1 = new Vector2(UnityEngine.Random.value * rectForShow1.width, UnityEngine.Random.value * rectForShow1.height)  + rectForShow1.min - rectForShow1.size / 2;

            // Yaw 0 is used for a target to the left of the current position, and yaw 180 mirrors
            // the whale for a target to the right. The turn is set at the "Hide" event, before the
            // next swim starts.
            if (newPosition1.x < _whale1.anchoredPosition.x)
            {
                _whale1.localEulerAngles = Vector3.zero;
            }
            else
            {
                _whale1.localEulerAngles = Vector3.up * 180;
            }
        }
    }

    private void OnCallBack2(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.Data.Name.Equals("Hide"))
        {
            // The whale is placed directly instead of tweened, using the same centred-box formula
            // as OnCallBack1.
            _whale2.anchoredPosition = new Vector2(UnityEngine.Random.value * rectForShow2.width, UnityEngine.Random.value * rectForShow2.height ) + rectForShow2.min - rectForShow2.size / 2;
        }
    }
    private void OnCallBack3(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.Data.Name.Equals("Show"))
        {
            _whale3.DOAnchorPos(newPosition3, Vector2.Distance(newPosition3, _whale3.anchoredPosition) / 100f * 2);
        }

        if (e.Data.Name.Equals("Hide"))
        {
            newPosition3 = new Vector2(UnityEngine.Random.value * rectForShow3.width, UnityEngine.Random.value * rectForShow3.height) + rectForShow3.min - rectForShow3.size / 2;

            if (newPosition3.x < _whale3.anchoredPosition.x)
            {
                _whale3.localEulerAngles = Vector3.zero;
            }
            else
            {
                _whale3.localEulerAngles = Vector3.up * 180;
            }
        }
     
    }

    private void OnCallBack4(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.Data.Name.Equals("Hide"))
        {
            _whale4.anchoredPosition = new Vector2(UnityEngine.Random.value * rectForShow4.width, UnityEngine.Random.value * rectForShow4.height ) + rectForShow4.min - rectForShow4.size / 2;
        }
    }
    /// <summary>
    /// Each whale gets its own coroutine, so the four start-up delays run in parallel.
    /// </summary>
    public void OnWork()
    {
        CoroutineProxy.Start(AddEvent1());
        CoroutineProxy.Start(AddEvent2());
        CoroutineProxy.Start(AddEvent3());
        CoroutineProxy.Start(AddEvent4());
    }

    /// <summary>
    /// The whale is hidden, then shown after its own delay (1, 3, 3.6 and 1.4 s for the four
    /// whales), so the whales' animations do not start together. The event handler is attached at
    /// the moment the whale is shown.
    /// </summary>
    IEnumerator AddEvent1()
    {
        _whale1.gameObject.SetActive(false);
        yield return new WaitForSeconds(1);

        // Unity's overloaded null check is true if the whale was destroyed during the wait, which
        // skips activating it.
        if (_whale1 != null)
        {
            _whale1.gameObject.SetActive(true);
            _whale1.GetComponent<SkeletonGraphic>().AnimationState.Event += OnCallBack1;
        }
    }

    IEnumerator AddEvent2()
    {
        _whale2.gameObject.SetActive(false);
        yield return new WaitForSeconds(3);

        if (_whale2 != null)
        {
            _whale2.gameObject.SetActive(true);
            _whale2.GetComponent<SkeletonGraphic>().AnimationState.Event += OnCallBack2;
        }
    }

    IEnumerator AddEvent3()
    {
        _whale3.gameObject.SetActive(false);
        yield return new WaitForSeconds(3.6f);

        if (_whale3 != null)
        {
            _whale3.gameObject.SetActive(true);
            _whale3.GetComponent<SkeletonGraphic>().AnimationState.Event += OnCallBack3;
        }
    }

    IEnumerator AddEvent4()
    {
        _whale4.gameObject.SetActive(false);
        yield return new WaitForSeconds(1.4f);

        if (_whale4 != null)
        {
            _whale4.gameObject.SetActive(true);
            _whale4.GetComponent<SkeletonGraphic>().AnimationState.Event += OnCallBack4;
        }
       
    }

  

    public void Destroy()
    {
        
    }
}
