/*
 * Shows the friend heads above a map island and a small info panel for one friend. RefreshData
 * lays out up to three heads centred on this object. With one friend the row expands at once;
 * otherwise it collapses to a single head with an expand arrow. Each icon item reports clicks by
 * index to OnFriendHeadClick, which expands a collapsed row or toggles the info panel over the
 * clicked head. Expand and Shrink share one DOTween sequence and the panel has its own tweener,
 * and each is killed before a new one starts.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 岛屿好友头像显示、展示总控脚本
/// </summary>
public class UIMapFriendHead : MonoBehaviour
{
    /// <summary>
    /// Scale the info panel starts from; Awake also reuses it as the 0.4 second leg of the arrow's
    /// pulse.
    /// </summary>
    private const float InfoRootScaleStart = 0.4f;

    /// <summary>
    /// Spacing in UI units between head slots; also the raycast blocker's width per head and its
    /// fixed height.
    /// </summary>
    private const int HeadItemWidth = 110;

    private const int MaxHeadIconItemCount = 3;

    [SerializeField]
    private GameObject _headIconItemTemplete;

    [SerializeField]
    private GameObject _objExpandArrow;

    [SerializeField]
    private GameObject _objFriendInfoRoot;

    [SerializeField]
    private Text _textFriendName;

    [SerializeField]
    private Text _textFriendStar;

    [SerializeField]
    private RectTransform _raycastBlocker;

    /// <summary>
    /// Added to the followed transform's world position each frame, so the row sits 0.25 units
    /// above it.
    /// </summary>
    private Vector3 _vecIslandFollowPosOffset = new Vector3(0f, 0.25f, 0f);

    private UIMapFriendHeadIconItem[] _headObjectArr;

    /// <summary>
    /// Slot targets filled by RefreshData and read by Expand; with three friends the x values are
    /// -110, 0 and 110.
    /// </summary>
    private Vector3[] _headObjectTarPosArr;

    private RectTransform _infoRootRectTransformCache;

    /// <summary>
    /// Only x is changed per click, so the panel keeps its designed y and z.
    /// </summary>
    private Vector3 _vecInfoRootPosCache;

    private FriendData[] _currentFriendDatas;

    private int _currentFriendIndex;

    private Transform _targetTransformToFollow;

    private Sequence _currentTweenSequence;

    private Tweener _infoRootTween;

    private bool _expanded;

    private bool _friendInfoShowing;

    /// <summary>
    /// -1 means no island yet, and RefreshData updates it only for positive ids, so the pop-in
    /// plays only when the island changes.
    /// </summary>
    private int _currentShowingIslandId = -1;

    private void Awake()
    {
        // The template is only a source for copies and stays hidden.
        _headIconItemTemplete.SetActive(false);

        _headObjectTarPosArr = new Vector3[MaxHeadIconItemCount];
        // Each copy passed to the callback learns its slot index and reports clicks back here.
        MapUtil.DuplicateMonoBehaviourToArray<UIMapFriendHeadIconItem>(
            ref _headObjectArr, MaxHeadIconItemCount, _headIconItemTemplete, "FriendHeadIcon#",
            (index, item) =>
            {
                item.SetIndex(index);
                item.OnButtonClick += OnHeadIconItemClick;
            });

        ResetSiblingMode(false);

        _infoRootRectTransformCache = _objFriendInfoRoot.GetComponent<RectTransform>();
        _infoRootRectTransformCache.localScale = new Vector3(InfoRootScaleStart, InfoRootScaleStart, 1f);
        _vecInfoRootPosCache = _infoRootRectTransformCache.anchoredPosition3D;

        // Null data makes showFriendsHead false, so the whole object is deactivated until real
        // data arrives.
        RefreshFriendData(-1, null);
        _objFriendInfoRoot.SetActive(false);

        _objExpandArrow.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        // Pulses the arrow between 0.7 and 1.2 scale forever.
        _objExpandArrow.transform.DOScale(1.2f, InfoRootScaleStart).SetLoops(-1, LoopType.Yoyo);
    }

    //  forward:    0...->    OR   ->...0
    private void ResetSiblingMode(bool forward)
    {
        if (forward)
        {
            for (int i = 0; i < _headObjectArr.Length; i++)
            {
                _headObjectArr[i].transform.SetSiblingIndex(i);
            }
        }
        else
        {
            // With three heads, false gives head 2 sibling index 0, head 1 index 1 and head 0
            // index 2, so head 0 draws over the others where they overlap.
            int idx = 0;
            for (int i = _headObjectArr.Length - 1; i >= 0; i--)
            {
                _headObjectArr[i].transform.SetSiblingIndex(idx++);
            }
        }
    }

    private void OnHeadIconItemClick(int index)
    {
        OnFriendHeadClick(index);
    }

    public void RefreshFriendData(int islandId, FriendData[] friendDatas)
    {
        // An island id of -1 or 0 never counts as new.
        bool newIsland = islandId > 0 && _currentShowingIslandId != islandId;

        _currentFriendDatas = friendDatas;

        bool showFriendsHead = _currentFriendDatas != null && _currentFriendDatas.Length > 0;
        bool showFriendsHeadWithNoExpandArrow = _currentFriendDatas != null && _currentFriendDatas.Length == 1;

        if (friendDatas != null && _headObjectArr != null)
        {
            for (int i = 0; i < friendDatas.Length && i < _headObjectArr.Length; i++)
            {
                _headObjectArr[i].RefreshData(friendDatas[i]);
                // Centres the slots on x = 0: two friends give (0 - 0.5) * 110 = -55 and 55, and
                // one friend gives 0.
                _headObjectTarPosArr[i] = new Vector3((i - (friendDatas.Length - 1) * 0.5f) * HeadItemWidth, 0f, 0f);
            }
        }

        gameObject.SetActive(showFriendsHead);

        if (showFriendsHead)
        {
            HideFriendInfo();

            //「只有一个好友的时候展开」
            if (showFriendsHeadWithNoExpandArrow)
            {
                _expanded = true;
                Expand(true);
            }
            else
            {
                _expanded = false;
                Shrink(true);
            }

            if (newIsland)
            {
                _currentShowingIslandId = islandId;

                // Starts almost invisible and grows to 0.001 in 0.3 seconds; any earlier tween on
                // this transform is killed first.
                transform.localScale = Vector3.one * 0.0001f;
                DOTween.Kill(transform);
                transform.DOScale(0.001f, 0.3f);
            }
        }
    }
    
    private void KillLastTween()
    {
        // Only one expand or shrink sequence may move the heads, so a stale one cannot keep
        // pushing them to old targets.
        if (_currentTweenSequence != null)
        {
            _currentTweenSequence.Kill();
            _currentTweenSequence = null;
        }
    }

    private void ResetRaycastBlockerSize(int itemCount)
    {
        // Width covers the visible heads: three heads give 330 by 110, and zero heads give a width
        // of 0.
        _raycastBlocker.sizeDelta = new Vector2(itemCount * HeadItemWidth, 110);
    }

    private void Expand(bool directly = false)
    {
        HideFriendInfo();
        KillLastTween();
        _objExpandArrow.SetActive(false);
        int len = _currentFriendDatas.Length;

        ResetRaycastBlockerSize(len);
        // Heads beyond the friend count are hidden.
        for (int i = 0; i < _headObjectArr.Length; i++)
        {
            _headObjectArr[i].gameObject.SetActive(i < len);
        }

        _expanded = true;

        // Snaps the heads to their slots without tweening; RefreshData uses this.
        if (directly)
        {
            for (int i = 0; i < _headObjectArr.Length && i < len; i++)
            {
                _headObjectArr[i].transform.localPosition = _headObjectTarPosArr[i];
            }

            return;
        }

        float singleMoveDuration = 0.15f;
        _currentTweenSequence = DOTween.Sequence();

        // Two heads slide to their slots in 0.15 seconds; counts other than two or three add no
        // tweens.
        if (len == 2)
        {
            for (int i = 0; i < _headObjectArr.Length && i < len; i++)
            {
                _currentTweenSequence.Insert(0f, _headObjectArr[i].transform.DOLocalMove(_headObjectTarPosArr[i], singleMoveDuration))
                    .SetEase(Ease.Linear);
            }
        }
        else if (len == _headObjectArr.Length)
        {
            // With all three heads, each first moves to the last slot's target (x = 110) and then,
            // from 0.15 seconds on, to its own slot, so the whole move lasts 0.3 seconds.
            Vector3 midTarPos = _headObjectTarPosArr[_headObjectTarPosArr.Length - 1];
            float singleSubMoveDuration = 0.15f;
            for (int i = 0; i < _headObjectArr.Length && i < len; i++)
            {
                _currentTweenSequence.Insert(0f, _headObjectArr[i].transform.DOLocalMove(midTarPos, singleSubMoveDuration))
                    .SetEase(Ease.Linear);
                _currentTweenSequence.Insert(singleSubMoveDuration, _headObjectArr[i].transform.DOLocalMove(_headObjectTarPosArr[i], singleMoveDuration))
                    .SetEase(Ease.Linear);
            }
        }
    }

    private void Shrink(bool directly = false)
    {
        HideFriendInfo();
        KillLastTween();
        _expanded = false;

        int len = _currentFriendDatas.Length;
        // When collapsed, the blocker covers one head, or nothing when there are no friends.
        ResetRaycastBlockerSize(len == 0 ? 0 : 1);

        // Keeps only head 0 visible at the origin and shows the arrow.
        if (directly)
        {
            for (int i = 0; i < _headObjectArr.Length; i++)
            {
                _headObjectArr[i].gameObject.SetActive(i == 0);
            }
            ResetHeadIconItemPos(_headObjectArr[0], 0);

            _objExpandArrow.SetActive(true);
            return;
        }

        float singleMoveDuration = 0.15f;
        _currentTweenSequence = DOTween.Sequence();

        if (len == 2)
        {
            for (int i = 0; i < _headObjectArr.Length; i++)
            {
                // Only heads that are currently visible are tweened back to the origin.
                if (_headObjectArr[i].gameObject.activeSelf)
                {
                    _currentTweenSequence.Insert(0f, _headObjectArr[i].transform.DOLocalMove(Vector3.zero, singleMoveDuration))
                    .SetEase(Ease.Linear);
                }
            }
        }
        else if (len == _headObjectArr.Length)
        {
            Vector3 midTarPos = _headObjectTarPosArr[_headObjectTarPosArr.Length - 1];
            float singleSubMoveDuration = 0.15f;
            for (int i = 0; i < _headObjectArr.Length; i++)
            {
                if (_headObjectArr[i].gameObject.activeSelf)
                {
                    _currentTweenSequence.Insert(0f, _headObjectArr[i].transform.DOLocalMove(midTarPos, singleSubMoveDuration))
                        .SetEase(Ease.Linear);
                    _currentTweenSequence.Insert(singleSubMoveDuration, _headObjectArr[i].transform.DOLocalMove(Vector3.zero, singleMoveDuration))
                        .SetEase(Ease.Linear);
                }
            }
        }

        // Extra heads stay active while they move and are hidden only when the sequence finishes,
        // after which the arrow returns.
        _currentTweenSequence.OnComplete(() =>
        {
            for (int i = 0; i < _headObjectArr.Length; i++)
            {
                _headObjectArr[i].gameObject.SetActive(i == 0);
            }
            _objExpandArrow.SetActive(true);
        });
    }

    private void ResetHeadIconItemPos(UIMapFriendHeadIconItem item, int posItemOffset)
    {
        // Unity's bool check skips a missing or destroyed item; x = 110 * posItemOffset, so an
        // offset of 0 puts it at the origin.
        if (item)
        {
            (item.transform as RectTransform).anchoredPosition3D = new Vector3(HeadItemWidth * posItemOffset, 0, 0);
        }
    }

    private void OnDestroy()
    {
        if (_currentTweenSequence != null)
        {
            _currentTweenSequence.Kill();
            _currentTweenSequence = null;
        }
    }
    private void Update()
    {
        if (_targetTransformToFollow != null)
        {
            // Runs every frame; with no target set, the object stays where it is.
            transform.position = _targetTransformToFollow.position + _vecIslandFollowPosOffset;
        }
    }
    /// <summary>
    /// 物理模型根物体
    /// </summary>
    /// <param name="rootTransform"></param>
    public void FollowTarget(Transform rootTransform)
    {
        _targetTransformToFollow = rootTransform;
    }

    public void OnFriendHeadClick(int index)
    {
        // On a collapsed row, any head click expands it instead of opening the panel.
        if (_expanded)
        {
            if (index >= 0 && index < _currentFriendDatas.Length && index < _headObjectArr.Length)
            {
                // Clicking another head, or the same head while the panel is hidden, shows its
                // info; clicking the shown head again hides it.
                if (_currentFriendIndex != index || !_friendInfoShowing)
                {
                    _currentFriendIndex = index;
                    _friendInfoShowing = true;

                    FriendData friendData = _currentFriendDatas[index];
                    UIMapFriendHeadIconItem friendHeadItem = _headObjectArr[index];

                    // A null entry still moves the panel but leaves it inactive with its old text.
                    bool anyFriend = friendData != null;
                    _objFriendInfoRoot.SetActive(anyFriend);
                    // Places the panel over the clicked head, for example at x = -110 for the
                    // first of three.
                    _vecInfoRootPosCache.x = friendHeadItem.transform.GetComponent<RectTransform>().anchoredPosition3D.x;
                    _infoRootRectTransformCache.anchoredPosition3D = _vecInfoRootPosCache;

                    if (anyFriend)
                    {
                        MapUtil.SetTextSafe(_textFriendName, Utils.ShortenNick(friendData.name, 6));
                        MapUtil.SetTextSafe(_textFriendStar, friendData.star.ToString());

                        ShowOrHideFriendInfo(true);
                    }
                }
                else
                {
                    _friendInfoShowing = false;
                    HideFriendInfo();
                }
            }
        }
        else
        {
            Expand(false);
        }
    }

    private void HideFriendInfo()
    {
        ShowOrHideFriendInfo(false);
    }

    public void HideTempPopupUis()
    {
        if (_objFriendInfoRoot.gameObject.activeSelf)
        {
            HideFriendInfo();
        }

        // A single friend stays expanded, so only rows of two or more collapse.
        bool showFriendsHeadWithNoExpandArrow = _currentFriendDatas != null && _currentFriendDatas.Length == 1;
        if (_expanded && !showFriendsHeadWithNoExpandArrow)
        {
            Shrink();
        }
    }

    private void ShowOrHideFriendInfo(bool isShow)
    {
        if (isShow)
        {
            // The panel is activated before it scales up so the grow animation is visible.
            _objFriendInfoRoot.SetActive(true);
        }

        // Stops a running show or hide so the two never compete for the scale.
        if (_infoRootTween != null)
        {
            _infoRootTween.Kill();
            _infoRootTween = null;
        }

        float endScale = isShow ? 1f : 0f;
        // Scales to 1 or 0 over 0.1 seconds from the current scale; on completion it sets that
        // exact scale and, when hiding, deactivates the panel.
        _infoRootTween = _infoRootRectTransformCache.DOScale(endScale, 0.1f)
            .SetEase(Ease.Linear).OnComplete(() =>
        {
            _infoRootRectTransformCache.localScale = new Vector3(endScale, endScale, 1f);
            if (!isShow)
            {
                _objFriendInfoRoot.SetActive(false);
            }
        });
    }
}
