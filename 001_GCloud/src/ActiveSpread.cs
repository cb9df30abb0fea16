/*
 * A windmill button expands and collapses a vertical list of activity buttons, trading places with
 * a row of permanent buttons in extList. A click runs ChangeListLength, which spins the windmill,
 * tweens the list height through HandleActContainer and then pops the buttons in or out one at a
 * time through HandleActBtns. The isMoving flag blocks new clicks and resizes until the whole
 * sequence ends. _visibleOfActList flips only at the very end, so during the animation it still
 * holds the old state, and every helper reads it that way. UpdateRedPoint resizes an open list
 * when activities change and shows the red point when any activity asks for notice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;


public class ActiveSpread : MonoBehaviour, ActBtnRedPointUpdate
{

    [SerializeField]private RectTransform actList;
    [SerializeField]private RectTransform actContainer;
    [SerializeField]private RectTransform extList;
	/// <summary>
	/// True while the list is expanded; flipped only after ChangeListLength finishes.
	/// </summary>
	private bool _visibleOfActList = false;
	[SerializeField]
    private Transform windmill;
    private Transform redTrans;
    [SerializeField]
    private GameObject _iconHide;
    /// <summary>
    /// Base duration in seconds; the windmill spin, the list resize and the total button stagger
    /// all derive from it.
    /// </summary>
    private float MaxTime = 0.5f;
    /// <summary>
    /// Holds the running ExtListActiveAni so that SetExtListActive(false) can stop it partway
    /// through the stagger.
    /// </summary>
    private Coroutine coroutine;
    public System.Action<bool> OnStartChangeStateCallback { get { return onStartChangeStateCallback; } set { onStartChangeStateCallback = value; } }
    private bool isMoving = false;
    private Action<bool> onStartChangeStateCallback;

    void Start()
    {
        // Starts collapsed: both rects get zero height, and actContainer takes actList's width.
        actList.sizeDelta = new Vector2(actList.sizeDelta.x, 0);
        actContainer.sizeDelta = new Vector2(actList.sizeDelta.x, 0);
        GetComponentInChildren<Button>().onClick.AddListener(OnClick);
        redTrans = transform.FindChild("content/redPoint");
    }


    //点击windmill显示隐藏actbtns---------
    private void OnClick()
    {
        // Ignores clicks while ActivityCenter's init playback runs, an animation is in progress,
        // or Global.busy is set.
        if (ActivityCenter.mInstance.isPlayingInit || isMoving||Global.busy)
        {
            return;
        }
        StartCoroutine(ChangeListLength());
    }

    public void ReHideActList()
    {
        Vector2 rect = new Vector2(actList.sizeDelta.x, 0);
        actList.sizeDelta = rect;
        actContainer.sizeDelta = rect;
        for (int i = 0, length = actList.GetChild(0).childCount; i < length; i++)
        {
            actList.GetChild(0).GetChild(i).localScale = Vector3.zero;
        }
    }

    public void HideListAndShowExtIcon()
    {
        if (!_visibleOfActList)
        {
            return;
        }

        // RotateWindmillAndRedPoint runs while the flag is still true, so it plays the closing
        // spin and brings the red point back.
        ReHideActList();
        SetExtListActive(true);
        RotateWindmillAndRedPoint();
        _visibleOfActList = false;
    }
	
    public void SetExtListActive(bool active)
    {
        // True starts a staggered pop-in; false stops that stagger and hides every permanent
        // button instantly.
        if (active)
        {
            coroutine = StartCoroutine(ExtListActiveAni());
        }
        else
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
            ActPermanentButton[] _permanentBtns =
                extList.GetComponentsInChildren<ActPermanentButton>();
            foreach (var btn in _permanentBtns)
            {
                DOTween.Kill(btn.transform);
                btn.transform.localScale = Vector3.zero;
                btn.DisableAnimator();
                btn.SetupAttachingPointVisible(false);
            }
        }
    }

    IEnumerator ExtListActiveAni()
    {
        var ActPbtns = extList.GetComponentsInChildren<ActPermanentButton>();

        foreach (var Apb in ActPbtns)
        {
            // Buttons already at full scale are skipped, so a rerun animates only the hidden ones,
            // 0.05 s apart.
            if (Apb.transform.localScale != Vector3.one)
            {
                DOTween.Kill(Apb.transform);
                Apb.transform.localScale = Vector3.zero;
                Apb.transform.DOScale(Vector3.one, 0.15f).SetEase(Ease.OutSine);
                Apb.Show();
                yield return new WaitForSeconds(0.05f);
            }
        }
    }
    IEnumerator ChangeListLength()
    {

        if (isMoving)
        {
            yield break;
        }

        // The callback gets the target state, which is true when opening.
        if (OnStartChangeStateCallback != null)
            OnStartChangeStateCallback(!_visibleOfActList);

        if (!_visibleOfActList)
        {
            // Opening hides the permanent buttons before the list grows.
            SetExtListActive(false);
        }
        isMoving = true;
        AudioPlayer.Play("ClickList.mp3");
        RotateWindmillAndRedPoint();

        // With MaxTime 0.5, opening takes 0.5 s and closing takes 0.55 s.
        var duration = !_visibleOfActList ? MaxTime : MaxTime + 0.05f;
        yield return HandleActContainer(duration);
        yield return HandleActBtns(_visibleOfActList);
        // Keeps isMoving set for another 0.55 s after opening or 0.6 s after closing, past the
        // stagger, before the flag flips.
        yield return new WaitForSeconds(0.05f + duration);
        isMoving = false;
        _visibleOfActList = !_visibleOfActList;

    }


    //点击windmill转动，红点出现或消失--------
    private void RotateWindmillAndRedPoint()
    {
        //rotate windmill--------
        if (_visibleOfActList)
        {
            Vector3 ro = windmill.localEulerAngles + Vector3.forward * 360;
            windmill.DOLocalRotate(ro, MaxTime,
                RotateMode.FastBeyond360).SetEase(Ease.OutBack);
            redTrans.DOScale(Vector3.one, 0.3f);
            _iconHide.SetActive(true);
        }
        else
        {
            GuideAudioPlayer.Instance.PlayActAudio("ActContorller.mp3", 0f);
            Vector3 ro = windmill.localEulerAngles - Vector3.forward * 360;
            windmill.DOLocalRotate(ro, MaxTime,
                RotateMode.FastBeyond360);
            redTrans.DOScale(Vector3.zero, 0.3f);
            _iconHide.SetActive(false);
        }
        windmill.localRotation = Quaternion.identity;
        transform.localRotation = Quaternion.identity;

    }

    //点击windmill显示出actBtns之后actContainer长度伸长-------
    IEnumerator HandleActContainer(float duration)
    {
        // Counts only active children, since inactive ones take no height.
        var length = 0;
        for (int i = 0, count = actContainer.childCount; i < count; i++)
        {
            length += actContainer.GetChild(i).gameObject.activeSelf ? 1 : 0;
        }
        // This sibling of actList, its parent's first child, copies actList's size on every tween
        // update.
        var count_ = actList.parent.GetChild(0).GetComponent<RectTransform>();


        // For example, 4 active buttons give 85*4+11 = 351 when opening; closing targets 0.
        Vector2 size = new Vector2(actList.sizeDelta.x, !_visibleOfActList ? 85 * length + 11 : 0);
        actList.DOSizeDelta(size, duration, false).OnComplete(() =>
        {
            // When the collapse reaches zero height, the permanent buttons pop back in.
            if (size.y <= 0)
                SetExtListActive(true);
        }).OnUpdate(() =>
        {
            count_.sizeDelta = actList.sizeDelta;
        });

        // Opening sets actContainer to full size at once and zero-scales its children so that
        // HandleActBtns can pop them in; closing leaves actContainer's size alone.
        if (!_visibleOfActList)
        {
            actContainer.sizeDelta = size;
            for (int i = 0; i < actContainer.childCount; i++)
            {
                actContainer.GetChild(i).localScale = Vector3.zero;
            }
            yield return new WaitForSeconds(0);
        }
    }

    //点击按钮依次出现活动按钮动画
    IEnumerator HandleActBtns(bool isOpen)
    {
        // The step divides MaxTime by all children, including inactive ones: with 5 children it is
        // 0.1 s, less 0.035 when closing or 0.03 when opening.
        float duration = MaxTime / actContainer.childCount;
        if (isOpen)
        {
            // Closing runs from the last child to the first; each shrinks in 0.08 s and then hides
            // its content.
            for (int i = actContainer.childCount - 1; i >= 0; i--)
            {
                DOTween.Kill(actContainer.GetChild(i).transform);
                ActButton btn = actContainer.GetChild(i).GetComponent<ActButton>();
                btn.DisableAnimator();
                btn.transform.DOScale(Vector3.zero, 0.08f).SetEase(Ease.InBounce).OnComplete(() =>
                {
                    btn.HideContent();
                });
                yield return new WaitForSeconds(duration - 0.035f);
            }
        }
        else
        {
            // Opening runs from the first child to the last, each scaling to one over 0.15 s.
            for (int i = 0; i < actContainer.childCount; i++)
            {
                DOTween.Kill(actContainer.GetChild(i).transform);
                actContainer.GetChild(i).localScale = Vector3.zero;
                ActButton btn = actContainer.GetChild(i).GetComponent<ActButton>();
                btn.Show();
                actContainer.GetChild(i).transform.DOScale(Vector3.one, 0.15f);
                yield return new WaitForSeconds(duration - 0.03f);
            }
        }
    }

    public void UpdateRedPoint()
    {
        int count = 0;
        foreach (var data in ActivityModule.instance.GetActDataList())
        {
            if (!data.isDone || data.permanent)
                count++;
        }
        StartCoroutine(UpdateLength());
        UpdatePoint();
    }

    IEnumerator UpdateLength()
    {
        // Skips the resize while ChangeListLength is animating, since that coroutine sets its own
        // sizes.
        if (isMoving)
        {
            yield break;
        }
        // Waits a frame and then the end of the frame before counting active children.
        yield return null;
        yield return new WaitForEndOfFrame();
        // Only an open list is resized; a closed one stays at zero height.
        if (_visibleOfActList)
        {
            int length = 0;
            for (int i = 0, count = actContainer.childCount; i < count; i++)
            {
                length += actContainer.GetChild(i).gameObject.activeSelf ? 1 : 0;
            }
            Vector2 size = new Vector2(actList.sizeDelta.x, 85 * length + 11);
            actList.sizeDelta = size;
            actContainer.sizeDelta = size;
        }
    }

    private void UpdatePoint()
    {
        // The red point shows if any activity has both notice and isShow; an empty activity list
        // hides it.
        bool isShow = false;
        foreach(var data in ActivityModule.instance.GetActDataList())
        {
            if (data.notice && data.isShow)
            {
                isShow = true;
                break;
            }
        }
        // redTrans is looked up in Start, so this guards against calls before Start or a missing
        // child.
        if (redTrans != null)
        {
            redTrans.gameObject.SetActive(isShow);
        }
    }

    //获得活动碎片时，转动windmill得到奖池--------
    public void GetPiece()
    {
        // Spins the windmill 720° back over 0.6 s while it dips to 0.8 scale and springs back to
        // 1.
        Vector3 ro = windmill.localEulerAngles - Vector3.forward * 720;
        windmill.DOLocalRotate(ro, 0.6f, RotateMode.Fast).SetEase(Ease.OutBack);
        windmill.DOScale(0.8f, 0.2f).SetEase(Ease.OutCirc)
            .OnComplete(() =>
            {
                windmill.DOScale(1, 0.4f).SetEase(Ease.OutBack);
                windmill.localRotation = Quaternion.identity;
            });
        transform.localRotation = Quaternion.identity;
    }
    public bool VisibleOfActList { get { return _visibleOfActList; } }
}
