/*
 * Keeps a ScrollRect list virtual: only the items near the viewport exist as objects, while two
 * spacer LayoutElements, Front and Behind, stand in for the size of everything before and after
 * them. On setup the content's layout group is copied onto an inner list object placed between the
 * spacers, and an estimated or measured size per item is kept in itemSizes. A coroutine polls the
 * normalized scroll position; when it moves or a size changes, TryRequestItem measures how far
 * each realized edge lies from the viewport edge, releases items that drifted too far out and asks
 * the requestItem callback for the next neighbour. Released items are either returned through
 * releaseItem or deactivated and cached for reuse by index. Both callbacks must be assigned and
 * Rebuild or AddItems must set a nonzero count before anything is requested.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 虚拟列表
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class VirtualList : MonoBehaviour
{
    /// <summary>
    /// 大列表释放阈值（当列表项数大于该值时自动释放隐藏的项）
    /// </summary>
    public const int ReleaseThreshold = 20;
    /// <summary>
    /// 列表项尺寸改变
    /// </summary>
    private const float ItemChanged = -100f;
    /// <summary>
    /// 列表重建
    /// </summary>
    private const float Rebuilding = -200f;
    /// <summary>
    /// 请求一项
    /// </summary>
    public VirtualListRequestItem requestItem;
    /// <summary>
    /// 释放一项
    /// </summary>
    public VirtualListReleaseItem releaseItem;
    /// <summary>
    /// 统一间隔时间
    /// </summary>
    public float gap = 0.05f;
    /// <summary>
    /// 是否允许反向请求。当滚动条到达最后时，从最后一项向前请求（默认只请求第一项）
    /// </summary>
    public bool allowReverseRequest { get; set; }

    /// <summary>
    /// 缓存列表项
    /// </summary>
    private List<VirtualListItem> items = new List<VirtualListItem>();
    /// <summary>
    /// 缓存不可见项
    /// </summary>
    private List<VirtualListItem> invisibleItems = new List<VirtualListItem>();
    /// <summary>
    /// The content's original layout group; after setup it only stacks the Front, InnerList and
    /// Behind children, and whether it is vertical decides isVertical.
    /// </summary>
    private HorizontalOrVerticalLayoutGroup layoutGroup;
    private RectTransform view;
    /// <summary>
    /// Spacer whose main-axis preferred size stands for all items before the first realized one.
    /// </summary>
    private LayoutElement front;
    /// <summary>
    /// Holds the realized items under its own copy of the layout group; its preferred size is the
    /// sum of their sizes.
    /// </summary>
    private LayoutElement list;
    /// <summary>
    /// Spacer for all items after the last realized one.
    /// </summary>
    private LayoutElement behind;
    private Rect viewRect;
    /// <summary>
    /// Size assumed for every item not yet measured: a quarter of GetSize(viewRect), recomputed on
    /// every OnAwake call.
    /// </summary>
    private float itemDefaultSize;
    /// <summary>
    /// Last processed scroll value in [0,1], or one of the negative sentinels ItemChanged and
    /// Rebuilding, which never equal a formatted value and so force the next poll to do work.
    /// </summary>
    private float previousValue;
    /// <summary>
    /// Layout spacing captured before it is zeroed on the outer group; every VirtualListItem adds
    /// it to its measured size.
    /// </summary>
    private float spacing;
    private bool isAwaked;
    private bool isVertical = true;
    /// <summary>
    /// Set by a size change so the next poll reprocesses even if the scroll value has not moved.
    /// </summary>
    private bool itemSizeChanged;
    /// <summary>
    /// Set when the requestItem callback throws or gives no RectTransform; polling skips all work
    /// until Rebuild clears it.
    /// </summary>
    private bool error;
    /// <summary>
    /// 列表项尺寸
    /// </summary>
    private List<float> itemSizes = new List<float>();

    /// <summary>
    /// Setup runs here and again from Rebuild and AddItems, so those may be called before Awake.
    /// </summary>
    private void Awake()
    {
        OnAwake();
    }

    private void OnAwake()
    {
        // Falls back to the ScrollRect's own transform when no viewport is assigned.
        view = scrollRect.viewport != null ? scrollRect.viewport : scrollRect.transform as RectTransform;
        viewRect = (view.transform as RectTransform).rect;
        itemDefaultSize = GetSize(viewRect) * 0.25f;
        // The viewport measurement above is refreshed on every call, but the structural setup
        // below happens only once.
        if (!isAwaked)
        {
            isAwaked = true;
            previousValue = ItemChanged;
            // A VerticalLayoutGroup on the content means vertical scrolling; otherwise a
            // HorizontalLayoutGroup is expected.
            layoutGroup = scrollRect.content.GetComponent<VerticalLayoutGroup>();
            if (layoutGroup == null)
            {
                isVertical = false;
                layoutGroup = scrollRect.content.GetComponent<HorizontalLayoutGroup>();
            }
            // Each is appended as the last child of the content, so the order here gives the child
            // order Front, InnerList, Behind.
            front = CreatLayoutElement("Front");
            list = CreatLayoutElement("InnerList");
            behind = CreatLayoutElement("Behind");
            // Read before TransformLayoutGroup sets the outer spacing to 0.
            spacing = layoutGroup.spacing;
            TransformLayoutGroup();
            SetPovit();
        }
    }

    private void OnEnable()
    {
        // The poll interval is never shorter than 0.05 seconds, even when gap is 0 or negative;
        // gap only decides how many requests happen per poll.
        StartCoroutine(OnUpdate(new WaitForSeconds(Mathf.Max(gap, 0.05f))));
    }

    private float FormatValue(Vector2 normalizedPosition)
    {
        // Maps the position so 0 is the start of the list: for vertical scrolling a normalized y
        // of 1 is the top, hence 1 - y.
        float value = isVertical ? 1 - normalizedPosition.y : normalizedPosition.x;
        // Rounding to three decimals keeps tiny jitter from counting as movement; e.g. y = 0.12345
        // gives 0.87655, rounded to 0.877.
        return Mathf.Clamp01(Mathf.Round(value * 1000) / 1000);
    }

    private IEnumerator OnUpdate(WaitForSeconds waitForSeconds)
    {
        while (true)
        {
            yield return waitForSeconds;
            // Skips work but keeps looping, so a later Rebuild or assigned callback resumes
            // processing without restarting the coroutine.
            if (error) continue;
            if (requestItem == null || releaseItem == null) continue;
            if (scrollRect == null || layoutGroup == null) continue;
            float currentValue = FormatValue(scrollRect.normalizedPosition);
            if (itemCount > 0)
            {
                if (currentValue != previousValue || itemSizeChanged)
                {
                    itemSizeChanged = false;
                    if (gap > 0)
                    {
                        // One request per poll; after a successful request the Rebuilding sentinel
                        // makes the next poll run again, so the list fills one item per interval
                        // until nothing more is needed.
                        previousValue = TryRequestItem(currentValue) ? Rebuilding : currentValue;
                    }
                    else
                    {
                        // With gap zero or less, requests repeat within this poll until
                        // TryRequestItem reports that nothing was added.
                        previousValue = currentValue;
                        while (TryRequestItem(currentValue)) ;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds at most one item per call: first trims realized items lying too far outside the
    /// viewport, then seeds an empty list, else adds one neighbour on a side that shows a spacer.
    /// Returns true only when an item was added; releases alone return false.
    /// </summary>
    private bool TryRequestItem(float value)
    {
        //计算头尾尺寸差
        float frontSizeDelta;
        float behindSizeDelta;
        // A positive delta is how far realized items overhang that viewport edge; a negative one
        // means the spacer reaches into the viewport and an item is needed there.
        CalculateSizeDelta(value, out frontSizeDelta, out behindSizeDelta);

        // Trimming stops once the overhang is at most itemDefaultSize or the edge item is not
        // smaller than what remains. Example: default 100 and a front overhang of 250 with items
        // of 100 releases two items, leaving 50.
        if (items.Count > 0)
        {
            //尺寸差过大则释放
            while (frontSizeDelta > itemDefaultSize && ReleaseItem(true, ref frontSizeDelta)) ;
            while (behindSizeDelta > itemDefaultSize && ReleaseItem(false, ref behindSizeDelta)) ;
        }

        //当列表为空时请求第一项
        if (items.Count == 0 && RequestFirstItem(value))
        {
            return true;
        }

        //请求尺寸差
        if (frontSizeDelta < 0 && RequestItem(true))
        {
            // Front is tried before behind, so gaps at both ends are filled front first on
            // successive calls.
            return true;
        }
        if (behindSizeDelta < 0 && RequestItem(false))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 请求一项
    /// </summary>
    /// <returns>是否成功请求</returns>
    private bool RequestItem(bool isFront)
    {
        // Requests the index just before the first or just after the last realized item; with no
        // realized items, or past either end of the range, nothing is requested.
        VirtualListItem item = null;
        int count = items.Count;
        int requestIndex = -1;
        if (count > 0)
        {
            requestIndex = isFront ? items[0].index - 1 : items[count - 1].index + 1;
        }

        if (requestIndex >= 0 && requestIndex < itemCount)
        {
            item = RequestItemInternal(requestIndex);
            if (item != null)
            {
                // The stored size moves from the spacer to the list here; OnItemSizeChanged below
                // then corrects the list by the difference between measured and stored size.
                SetLayoutSize(list, GetLayoutSize(list) + itemSizes[requestIndex]);
                if (isFront)
                {
                    items.Insert(0, item);
                    // Sibling order inside InnerList must follow the items order, because the
                    // inner layout group places children by sibling order.
                    item.rectTransform.SetAsFirstSibling();
                    SetLayoutSize(front, GetLayoutSize(front) - itemSizes[requestIndex]);
                }
                else
                {
                    items.Add(item);
                    item.rectTransform.SetAsLastSibling();
                    SetLayoutSize(behind, GetLayoutSize(behind) - itemSizes[requestIndex]);
                }
                // The index now lies inside the realized range, so the correction lands on the
                // list size and the measured size is stored in itemSizes.
                OnItemSizeChanged(requestIndex, item.size);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 请求一项（先尝试重用缓存）
    /// </summary>
    /// <param name="requestIndex"></param>
    /// <returns></returns>
    private VirtualListItem RequestItemInternal(int requestIndex)
    {
        // A hidden cached item with the same index is reused first; the callback is called only on
        // a miss.
        VirtualListItem item = null;
        int count = invisibleItems.Count;
        for (int i = 0; i < count; i++)
        {
            if (invisibleItems[i].index == requestIndex)
            {
                item = invisibleItems[i];
                item.rectTransform.gameObject.SetActive(true);
                invisibleItems.RemoveAt(i);
                break;
            }
        }
        if (item == null)
        {
            RectTransform rectTransform;
            try
            {
                // The callback's result must be a RectTransform; anything else is treated like
                // null.
                rectTransform = requestItem(requestIndex) as RectTransform;
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
                // After an exception no further requests happen until Rebuild resets error.
                error = true;
                return null;
            }
            if (rectTransform != null)
            {
                item = new VirtualListItem(rectTransform, requestIndex, spacing, isVertical);
                // Passing false keeps the item's local layout values when it is moved under
                // InnerList.
                item.rectTransform.SetParent(list.transform, false);
            }
            else
            {
                Debug.LogError("[VirtualList]RequestItem failed." + Utils.GetTransformPath(transform, false));
                error = true;
            }
        }
        return item;
    }

    /// <summary>
    /// 释放一项
    /// </summary>
    /// <param name="isFront"></param>
    /// <param name="sizeDelta"></param>
    /// <returns></returns>
    private bool ReleaseItem(bool isFront, ref float sizeDelta)
    {
        VirtualListItem item = null;
        int count = items.Count;
        if (count > 0)
        {
            // Only the edge item on the chosen side is released, keeping the realized items a
            // contiguous index range.
            int index = isFront ? 0 : count - 1;
            item = items[index];
            // The item must be strictly smaller than the overhang, so after removal its spacer
            // still does not reach into the viewport.
            if (item.size < sizeDelta)
            {
                sizeDelta -= item.size;
                // Handing the item to releaseItem drops it from this list entirely; otherwise it
                // stays a hidden child of InnerList in invisibleItems for reuse by index.
                if (invisibleRelease)
                {
                    releaseItem(item.rectTransform, item.index);
                    CheckReleasedItem(item.rectTransform);
                }
                else
                {
                    item.rectTransform.gameObject.SetActive(false);
                    invisibleItems.Add(item);
                }
                items.RemoveAt(index);
                // Its last measured size, which also sits in itemSizes, moves from the list back
                // into the spacer on that side.
                SetLayoutSize(list, GetLayoutSize(list) - item.size);
                if (isFront)
                {
                    SetLayoutSize(front, GetLayoutSize(front) + item.size);
                }
                else
                {
                    SetLayoutSize(behind, GetLayoutSize(behind) + item.size);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Destroys the object and returns false when a released item is still parented to InnerList,
    /// so it does not linger as an unmanaged child in the layout.
    /// </summary>
    private bool CheckReleasedItem(RectTransform rectTransform)
    {
        if (rectTransform != null && rectTransform.parent == list.transform)
        {
            Destroy(rectTransform.gameObject);
            Debug.LogError("[VirtualList]ReleaseItem failed(Maybe item has been destroyed by object pool). Path:" + Utils.GetTransformPath(transform, false));
            return false;
        }
        return true;
    }

    /// <summary>
    /// 清空列表
    /// </summary>
    public void ClearList()
    {
        // Clearing is a rebuild with zero items: everything is released and all three sizes become
        // 0.
        Rebuild(0);
    }

    #region 公开
    /// <summary>
    /// 获取滚动组件
    /// </summary>
    public ScrollRect scrollRect
    {
        get
        {
            // Looked up on first access and kept in mScrollRect afterwards.
            return mScrollRect ?? (mScrollRect = GetComponent<ScrollRect>());
        }
    }
    private ScrollRect mScrollRect;

    /// <summary>
    /// 获取项数
    /// </summary>
    public int itemCount
    {
        get
        {
            return mItemCount;
        }
    }
    private int mItemCount;

    /// <summary>
    /// 清除缓存，按照特定数量重新构建列表
    /// </summary>
    /// <param name="itemCount">项数</param>
    public void Rebuild(int itemCount)
    {
        mItemCount = Mathf.Max(0, itemCount);
        // Ensures the spacers exist even when Rebuild runs before Awake.
        OnAwake();

        int count = items.Count;
        for (int i = 0; i < count; i++)
        {
            VirtualListItem item = items[i];
            // Every realized and every cached item is given back, then checked for still being
            // under InnerList.
            if (releaseItem != null) releaseItem(item.rectTransform, item.index);
            CheckReleasedItem(item.rectTransform);
        }
        items.Clear();

        count = invisibleItems.Count;
        for (int i = 0; i < count; i++)
        {
            VirtualListItem item = invisibleItems[i];
            if (releaseItem != null) releaseItem(item.rectTransform, item.index);
            CheckReleasedItem(item.rectTransform);
        }
        invisibleItems.Clear();

        // All measured sizes are discarded; every item starts at itemDefaultSize and the whole
        // estimate sits in Behind, e.g. 50 items with a default of 100 give Behind 5000.
        itemSizes = new List<float>(mItemCount);
        for (int i = 0; i < mItemCount; i++)
        {
            itemSizes.Add(itemDefaultSize);
        }
        SetLayoutSize(front, 0);
        SetLayoutSize(list, 0);
        SetLayoutSize(behind, mItemCount * itemDefaultSize);

        error = false;
        // Forces the next poll to process even if the scroll position is unchanged.
        previousValue = Rebuilding;
    }

    /// <summary>
    /// 添加项
    /// </summary>
    /// <param name="count">添加数量</param>
    public void AddItems(int count)
    {
        count = Mathf.Max(0, count);
        OnAwake();

        // New items are appended after the existing ones, so only Behind grows; realized items and
        // measured sizes stay as they are.
        mItemCount += count;
        for (int i = 0; i < count; i++)
        {
            itemSizes.Add(itemDefaultSize);
        }
        SetLayoutSize(behind, GetLayoutSize(behind) + count * itemDefaultSize);
        previousValue = Rebuilding;
    }
    #endregion

    #region Utils
    /// <summary>
    /// 创建布局元素
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private LayoutElement CreatLayoutElement(string name)
    {
        // Its cross-axis preferred size fills the viewport minus the layout padding, and its
        // main-axis size starts at 0.
        GameObject go = new GameObject(name, typeof(RectTransform));
        LayoutElement layout = go.AddComponent<LayoutElement>();
        layout.transform.localPosition = Vector3.zero;
        if (isVertical)
        {
            layout.preferredWidth = viewRect.width - layoutGroup.padding.horizontal;
            layout.preferredHeight = 0;
        }
        else
        {
            layout.preferredWidth = 0;
            layout.preferredHeight = viewRect.height - layoutGroup.padding.vertical;
        }
        layout.transform.SetParent(scrollRect.content, false);
        return layout;
    }

    /// <summary>
    /// 转移布局组
    /// </summary>
    private void TransformLayoutGroup()
    {
        // The inner list gets its own group of the same orientation with copied spacing, alignment
        // and force-expand settings, so realized items are laid out as under the content.
        HorizontalOrVerticalLayoutGroup newLayoutGroup;
        if (isVertical)
        {
            newLayoutGroup = list.gameObject.AddComponent<VerticalLayoutGroup>();
        }
        else
        {
            newLayoutGroup = list.gameObject.AddComponent<HorizontalLayoutGroup>();
        }
        newLayoutGroup.spacing = layoutGroup.spacing;
        newLayoutGroup.childAlignment = layoutGroup.childAlignment;
        newLayoutGroup.childForceExpandWidth = layoutGroup.childForceExpandWidth;
        newLayoutGroup.childForceExpandHeight = layoutGroup.childForceExpandHeight;
        // With zero spacing on the outer group, Front, InnerList and Behind touch, so spacer sizes
        // map directly to scroll offsets.
        layoutGroup.spacing = 0;
    }

    /// <summary>
    /// 设置中心点
    /// </summary>
    private void SetPovit()
    {
        // Each spacer's pivot is on the edge touching InnerList: bottom of Front and top of Behind
        // when vertical, right of Front and left of Behind when horizontal.
        RectTransform frontTransform = front.transform as RectTransform;
        RectTransform behindTransform = behind.transform as RectTransform;
        if (isVertical)
        {
            frontTransform.pivot = new Vector2(0.5f, 0);
            behindTransform.pivot = new Vector2(0.5f, 1f);
        }
        else
        {
            frontTransform.pivot = new Vector2(1f, 0.5f);
            behindTransform.pivot = new Vector2(0, 0.5f);
        }
    }

    /// <summary>
    /// 计算头尾尺寸差
    /// </summary>
    /// <param name="value">滚动条位置</param>
    /// <param name="frontSizeDelta">头部尺寸差（来自设置尺寸，可能为负值）</param>
    /// <param name="behindSizeDelta">尾部尺寸差（来自设置尺寸，可能为负值）</param>
    private void CalculateSizeDelta(float value, out float frontSizeDelta, out float behindSizeDelta)
    {
        float headSpacing = isVertical ? layoutGroup.padding.top : layoutGroup.padding.left;
        float tailSpacing = isVertical ? layoutGroup.padding.bottom : layoutGroup.padding.right;
        float listSize = GetLayoutSize(list);
        float frontSize = GetLayoutSize(front);
        float behindSize = GetLayoutSize(behind);
        // Content size is summed from the stored preferred sizes rather than read from the
        // laid-out content, so it already includes changes not yet laid out.
        float contentSize = listSize + frontSize + behindSize + headSpacing + tailSpacing;
        float viewSize = GetSize(viewRect);
        // When everything fits in the viewport, both deltas are minus the spacer sizes, so any
        // nonzero spacer leads to a request.
        if (contentSize <= viewSize)
        {
            frontSizeDelta = -frontSize;
            behindSizeDelta = -behindSize;
        }
        else
        {
            // contentValue is the offset of the viewport's leading edge from the content start.
            // Example: content 2000, view 400, value 0.5 gives 800; with no padding and Front 600,
            // frontSizeDelta is 200.
            float contentValue = (contentSize - viewSize) * value;
            frontSizeDelta = contentValue - frontSize - headSpacing;
            behindSizeDelta = contentSize - contentValue - viewSize - behindSize - tailSpacing;
        }
    }

    /// <summary>
    /// 重建布局
    /// </summary>
    public void ForceRebuildLayout()
    {
        // Makes the UI layout system lay out the content immediately instead of at the next layout
        // pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.content);
    }

    /// <summary>
    /// 当列表为空时请求第一项确保不会因为头尾尺寸差快速释放列表项导致位置错乱
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private bool RequestFirstItem(float value)
    {
        // Picks the one item that should show at the current offset, splits the rest of the stored
        // size between Front and Behind around it and realizes it; RequestItem then grows the list
        // outward from there.
        float listSize = GetLayoutSize(list);
        float frontSize = GetLayoutSize(front);
        float behindSize = GetLayoutSize(behind);
        float size = 0;
        float frontDelta = 0;
        float behindDelta = 0;
        int requestIndex = -1;
        // At the start, item 0 is taken and all other size goes to Behind.
        if (value == 0)
        {
            requestIndex = 0;
            size = itemSizes[requestIndex];
            frontDelta = 0;
            behindDelta = frontSize + behindSize - size;
        }
        else if (value == 1 && allowReverseRequest)
        {
            // At the end, with allowReverseRequest set, the last item is taken and all other size
            // goes to Front.
            requestIndex = itemCount - 1;
            size = itemSizes[requestIndex];
            frontDelta = frontSize + behindSize - size;
            behindDelta = 0;
        }
        else
        {
            float headSpacing = isVertical ? layoutGroup.padding.top : layoutGroup.padding.left;
            float tailSpacing = isVertical ? layoutGroup.padding.bottom : layoutGroup.padding.right;
            float viewSize = GetSize(viewRect);
            float contentSize = listSize + frontSize + behindSize + headSpacing + tailSpacing;
            if (listSize != 0)
            {
                Debug.LogWarning("[VirtualList]List is not empty:" + listSize.ToString("F4"));
            }
            if (contentSize <= viewSize)
            {
                requestIndex = 0;
                size = itemSizes[requestIndex];
                frontDelta = 0;
                behindDelta = frontSize + behindSize - size;
            }
            else if (value <= 0.5f)
            {
                // Takes the first item whose trailing edge reaches the offset. Example: items of
                // 100, no padding, offset 250: items 0 and 1 end at 100 and 200, item 2 ends at
                // 300, so index 2 with Front 200.
                float contentValue = (contentSize - viewSize) * value;
                for (int i = 0; i < itemCount; i++)
                {
                    if (headSpacing + frontDelta + itemSizes[i] >= contentValue)
                    {
                        requestIndex = i;
                        break;
                    }
                    frontDelta += itemSizes[i];
                }
                // If no item qualifies, index stays -1 and nothing is requested.
                size = requestIndex >= 0 ? itemSizes[requestIndex] : 0;
                behindDelta = frontSize + behindSize - frontDelta - size;
            }
            else
            {
                float contentValue = (contentSize - viewSize) * value;
                // Front starts as the whole stored size and drops each item's size from the end
                // until it no longer exceeds the offset. Example: ten items of 100, offset 550:
                // Front goes 900, 800, 700, 600, 500, so index 5 with Front 500.
                frontDelta = frontSize + behindSize;
                for (int i = itemCount - 1; i >= 0; i--)
                {
                    frontDelta -= itemSizes[i];
                    if (frontDelta <= contentValue)
                    {
                        requestIndex = i;
                        break;
                    }
                }
                size = requestIndex >= 0 ? itemSizes[requestIndex] : 0;
                behindDelta = frontSize + behindSize - frontDelta - size;
            }
        }
        // Spacer sizes are set before the item arrives; OnItemSizeChanged then corrects the list
        // by the measured size.
        SetLayoutSize(front, frontDelta);
        SetLayoutSize(behind, behindDelta);
        SetLayoutSize(list, listSize + size);
        if (requestIndex >= 0)
        {
            VirtualListItem item = RequestItemInternal(requestIndex);
            if (item != null)
            {
                // items is empty here, so the new item needs no sibling reordering among realized
                // ones.
                items.Add(item);
                OnItemSizeChanged(requestIndex, item.size);
                return true;
            }
        }
        return false;
    }

    #region 绕接
    private float GetLayoutSize(LayoutElement layout)
    {
        return isVertical ? layout.preferredHeight : layout.preferredWidth;
    }

    private void SetLayoutSize(LayoutElement layout, float size)
    {
        // Negative sizes are clamped to 0, so no element shrinks below empty.
        size = size < 0 ? 0 : size;
        if (isVertical)
        {
            layout.preferredHeight = size;
        }
        else
        {
            layout.preferredWidth = size;
        }
    }

    private float GetSize(Vector2 size)
    {
        return isVertical ? size.y : size.x;
    }

    private float GetSize(Rect rect)
    {
        return isVertical ? rect.height : rect.width;
    }
    #endregion

    /// <summary>
    /// -1 means unset; 0 or 1 hold an explicit value from the setter.
    /// </summary>
    private int mInvisibleRelease = -1;
    /// <summary>
    /// 不可见项自动释放
    /// </summary>
    public bool invisibleRelease
    {
        set { mInvisibleRelease = value == false ? 0 : 1; }
        get
        {
            // Unset means automatic: release when the count exceeds ReleaseThreshold, e.g. 21
            // items are released while 20 are kept hidden.
            return mInvisibleRelease >= 0 ? mInvisibleRelease != 0 : mItemCount > ReleaseThreshold;
        }
    }
    #endregion

    #region 尺寸变化
    /// <summary>
    /// 根据缓存对象刷新列表
    /// </summary>
    /// <param name="transform"></param>
    public void OnItemSizeChanged(Transform transform)
    {
        // Only realized items are remeasured; a hidden, released or unknown transform is ignored.
        int count = items.Count;
        for (int i = 0; i < count; i++)
        {
            VirtualListItem item = items[i];
            if (item.rectTransform == transform)
            {
                item.CalculateSize();
                OnItemSizeChanged(item.index, item.size);
            }
        }
    }

    /// <summary>
    /// 根据索引刷新列表
    /// </summary>
    /// <param name="index"></param>
    public void OnItemSizeChanged(int index)
    {
        // Same as the transform overload but matched by index.
        int count = items.Count;
        for (int i = 0; i < count; i++)
        {
            VirtualListItem item = items[i];
            if (item.index == index)
            {
                item.CalculateSize();
                OnItemSizeChanged(index, item.size);
            }
        }
    }

    /// <summary>
    /// 更新列表
    /// </summary>
    /// <param name="index"></param>
    /// <param name="size"></param>
    private void OnItemSizeChanged(int index, float size)
    {
        // Adds the difference from the stored size to whichever of Front, list or Behind holds
        // that index. Example: stored 100 and measured 130 for a realized index adds 30 to the
        // list size.
        if (index < 0 || index >= mItemCount) return;
        int count = 0;
        float sizeDelta = size - itemSizes[index];
        if (sizeDelta == 0) return;
        // Nothing happens when no items are realized, so the stored size then stays unchanged.
        if ((count = items.Count) > 0)
        {
            //1.标识列表项尺寸已改变
            itemSizeChanged = true;
            //2.更新列表相关数据
            if (index < items[0].index)
            {
                SetLayoutSize(front, GetLayoutSize(front) + sizeDelta);
            }
            else if (index > items[count - 1].index)
            {
                SetLayoutSize(behind, GetLayoutSize(behind) + sizeDelta);
            }
            else
            {
                SetLayoutSize(list, GetLayoutSize(list) + sizeDelta);
            }
            //3.更新尺寸数据
            itemSizes[index] = size;
            //4.强制执行更新
            previousValue = ItemChanged;
        }
    }
    #endregion
}

/// <summary>
/// One realized item: its transform, its index in the virtual list and its measured main-axis size
/// including spacing.
/// </summary>
class VirtualListItem
{
    public RectTransform rectTransform;
    public int index;
    public float size;
    private float spacing;
    private bool isVertical;

    public VirtualListItem(RectTransform rectTransform, int index, float spacing, bool isVertical)
    {
        this.rectTransform = rectTransform;
        this.index = index;
        this.spacing = spacing;
        this.isVertical = isVertical;
        CalculateSize();
    }

    public void CalculateSize()
    {
        // Prefers the LayoutElement's preferred size along the axis and falls back to sizeDelta
        // only when that is exactly 0; spacing is then added, e.g. a height of 80 with spacing 10
        // gives 90.
        LayoutElement layout = rectTransform.GetComponent<LayoutElement>();
        size = 0;
        if (layout != null)
        {
            size = isVertical ? layout.preferredHeight : layout.preferredWidth;
        }
        if (size == 0)
        {
            size = isVertical ? rectTransform.sizeDelta.y : rectTransform.sizeDelta.x;
        }
        size += spacing;
    }
}
