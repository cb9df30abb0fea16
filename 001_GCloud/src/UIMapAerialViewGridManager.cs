/*
 * Tracks a rectangular grid laid over a map area centred on the origin, storing four independent
 * 8-bit state values per cell. Initialize sizes the grid and must run before any other call,
 * because the state array is allocated there. Positions convert to cell indices and back through
 * GetGridIndexByPos and GetGridCenterPos. CoverGridByRect and PopulatePolygonColliderCoverState
 * use those conversions to pick cells, then write them through SetGridCoverState. A cell counts as
 * inside a polygon when its centre passes the even-odd ray test in CheckPointInPolygon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using DG.Tweening;

/// <summary>
/// 飞空艇地图格子管理
/// </summary>
public class UIMapAerialViewGridManager
{
    private int _cellColumnCount;
    private int _cellRowCount;
    /// <summary>
    /// Cell states stored row by row at index row * _cellColumnCount + column. Each int packs four
    /// separate 8-bit slots, chosen by byteIndex 0 to 3.
    /// </summary>
    private int[] _gridStateArr = null;

    // 格子相关数据
    private float _totalWidth;
    private float _totalHeight;
    private float _halfWidth;
    private float _halfHeight;
    private float _cellWidth;
    private float _cellHeight;
    private float _halfCellWidth;
    private float _halfCellHeight;
    public float HalfCellWidth
    {
        get { return _halfCellWidth; }
    }
    public float HalfCellHeight
    {
        get { return _halfCellHeight; }
    }
    public int CellColumnCount
    {
        get { return _cellColumnCount; }
    }
    public int CellRowCount
    {
        get { return _cellRowCount; }
    }

    public UIMapAerialViewGridManager()
    {
    }
    
    /// <summary>
    /// 构建坐标信息
    /// </summary>
    public void Initialize(float totalWidth, float totalHeight, int cellRowCount, int cellColumnCount)
    {
        _cellRowCount = cellRowCount;
        _cellColumnCount = cellColumnCount;
        _gridStateArr = new int[_cellRowCount * _cellColumnCount];

        _totalWidth = totalWidth;
        _totalHeight = totalHeight;
        _halfWidth = _totalWidth * 0.5f;
        _halfHeight = _totalHeight * 0.5f;

        // The grid is centred on the origin, so x runs from -_halfWidth to +_halfWidth and y from
        // -_halfHeight to +_halfHeight. Example: a width of 100 over 10 columns gives cells 10
        // wide, each with a half width of 5.
        _cellWidth = totalWidth / _cellColumnCount;
        _cellHeight = _totalHeight / _cellRowCount;
        _halfCellWidth = _cellWidth * 0.5f;
        _halfCellHeight = _cellHeight * 0.5f;

        ClearState();
    }

    /// <summary>
    /// 清除状态，重置为默认。
    /// </summary>
    private void ClearState()
    {
        for (int i = 0; i < _gridStateArr.Length; ++i)
        {
            _gridStateArr[i] = 0;
        }
    }
    
    /// <summary>
    /// 设置格子状态，根据矩形范围计算包含的格子并设置其状态。
    /// </summary>
    public void CoverGridByRect(Rect rect)
    {
        int minRowIdx, minColumnIdx;
        // Both rect corners are turned into cell indices. The loops stop before the max index, so
        // cells holding xMax or yMax are not set. Corners are not clamped to the grid here. Each
        // covered cell gets state 1 in slot 0, and its other slots are kept.
        GetGridIndexByPos(rect.xMin, rect.yMin, out minRowIdx, out minColumnIdx);

        int maxRowIdx, maxColumnIdx;
        GetGridIndexByPos(rect.xMax, rect.yMax, out maxRowIdx, out maxColumnIdx);

        for (int rowIdx = minRowIdx; rowIdx < maxRowIdx; ++rowIdx)
        {
            for (int columnIdx = minColumnIdx; columnIdx < maxColumnIdx; ++columnIdx)
            {
                SetGridCoverState(rowIdx, columnIdx, 1);
            }
        }
    }
    
    /// <summary>
    /// 获取某个格子中心位置。
    /// </summary>
    public void GetGridCenterPos(int rowIndex, int columnIndex, out float centerX, out float centerY)
    {
        // Example: with a total width of 100 and 10 columns, column 0 centres at 0*10 - 50 + 5 =
        // -45 and column 9 at 45.
        centerX = columnIndex * _cellWidth - _halfWidth + _halfCellWidth;
        centerY = rowIndex * _cellHeight - _halfHeight + _halfCellHeight;
    }

    /// <summary>
    /// 获取某个坐标点属于的格子索引。
    /// </summary>
    public void GetGridIndexByPos(float x, float y, out int rowIndex, out int columnIndex)
    {
        // This reverses GetGridCenterPos: it shifts the position into 0..total, divides by the
        // cell size and truncates, so x = -45 gives 5/10 = 0.5, which is column 0. The cast
        // truncates toward zero, so positions up to one cell past the min edge also map to 0. No
        // clamping is applied past the max edge.
        rowIndex = (int)((y + _halfHeight) / _cellHeight);
        columnIndex = (int)((x + _halfWidth) / _cellWidth);
    }

    /// <summary>
    /// 获取某个格子的状态。
    /// </summary>
    public int GetGridCoverState(int rowIndex, int columnIndex, int byteIndex = 0)
    {
        // The multiplication binds before the shift, so the chosen slot is moved down by
        // byteIndex*8 and masked to 0..255. Example: a stored 0x0201 read with byteIndex 1 yields
        // 2.
        return _gridStateArr[rowIndex * _cellColumnCount + columnIndex] >> byteIndex * 8 & 0xff;
    }

    /// <summary>
    /// 设置某个格子的状态。
    /// </summary>
    public void SetGridCoverState(int rowIndex, int columnIndex, int state, int byteIndex = 0)
    {
        int idx = rowIndex * _cellColumnCount + columnIndex;
        // Only the chosen 8-bit slot is cleared before the new value is OR-ed in, so the other
        // slots keep their values. The & 31 keeps the shift within 0..31. state is not masked, so
        // it must fit in 0..255 or it also sets bits of higher slots.
        _gridStateArr[idx] &= ~(0xff << (byteIndex * 8 & 31));
        _gridStateArr[idx] |= state << (byteIndex * 8 & 31);
    }

    /// <summary>
    /// 强制刷新所有状态。
    /// </summary>
    public void FulfilGridCoverState(int state, int byteIndex = 0)
    {
        // Overwrites one byte slot in every cell and leaves the other three slots unchanged.
        for (int rowIdx = 0; rowIdx < _cellRowCount; ++rowIdx)
        {
            for (int columnIdx = 0; columnIdx < _cellColumnCount; ++columnIdx)
            {
                SetGridCoverState(rowIdx, columnIdx, state, byteIndex);
            }
        }
    }
    
    
    /// <summary>
    /// 设置polygon范围内的格子状态。
    /// </summary>
    public void PopulatePolygonColliderCoverState(PolygonCollider2D polygonCollider, Transform rootTransform = null, int state = 1, int byteIndex = 0)
    {
        if (polygonCollider)
        {
            // 多边形碰撞盒点坐标
            Vector2[] polygonPoints = new Vector2[polygonCollider.points.Length];
            polygonCollider.points.CopyTo(polygonPoints, 0);
            // 遍历格子的范围限制
            int minRowIndex = 0;
            int maxRowIndex = _cellRowCount;
            int minColumnIndex = 0;
            int maxColumnIndex = _cellColumnCount;
            // 为加速运算，首先需要检查是否存在某个子元素集合，如果存在，那么需要准确的计算出这个子元素集合的范围，然后用于碰撞计算。
            if (rootTransform != null
                && polygonCollider.transform.GetInstanceID() != rootTransform.GetInstanceID())
            {
                // Bounds of the local points start from extreme values, so the first point sets
                // both corners.
                Vector2 posMin = new Vector2(Int32.MaxValue, Int32.MaxValue);
                Vector2 posMax = new Vector2(Int32.MinValue, Int32.MinValue);
                for (int i = 0; i < polygonCollider.points.Length; ++i)
                {
                    posMin.x = Math.Min(posMin.x, polygonCollider.points[i].x);
                    posMin.y = Math.Min(posMin.y, polygonCollider.points[i].y);
                    posMax.x = Math.Max(posMax.x, polygonCollider.points[i].x);
                    posMax.y = Math.Max(posMax.y, polygonCollider.points[i].y);
                }
                
                Vector2[] colliderBondspoints = new Vector2[]{ posMin, posMax };

                // 根据父节点变化修改原始坐标系的坐标
                var trans = polygonCollider.transform;
                // Walks from the collider's transform up to rootTransform without including it,
                // adding each anchoredPosition to both the bounds and the polygon points. Rotation
                // and scale are not applied. Every transform on the way must be a RectTransform
                // and rootTransform must be an ancestor; otherwise the cast fails, or trans.parent
                // becomes null.
                do
                {
                    float doffsetX = ((RectTransform)trans).anchoredPosition.x;
                    float doffsetY = ((RectTransform) trans).anchoredPosition.y;
                             
                    for (int i = 0; i < colliderBondspoints.Length; ++i)
                    {
                        colliderBondspoints[i].x += doffsetX;
                        colliderBondspoints[i].y += doffsetY;
                    }
                             
                    for (int i = 0; i < polygonPoints.Length; ++i)
                    {
                        polygonPoints[i].x = polygonPoints[i].x + doffsetX;
                        polygonPoints[i].y = polygonPoints[i].y + doffsetY;
                    }
                    trans = trans.parent;
                } while (trans.GetInstanceID() != rootTransform.GetInstanceID());
                
                GetGridIndexByPos(colliderBondspoints[0].x, colliderBondspoints[0].y, out minRowIndex, out minColumnIndex);
                GetGridIndexByPos(colliderBondspoints[1].x, colliderBondspoints[1].y, out maxRowIndex, out maxColumnIndex);
                // Widens the scan window by one cell on each side and clamps it to the grid. The
                // max values are exclusive loop bounds, so the +1 also includes the cell holding
                // the max corner.
                minRowIndex = Math.Max(0, minRowIndex - 1);
                minColumnIndex = Math.Max(0, minColumnIndex - 1);
                maxRowIndex = Math.Min(_cellRowCount, maxRowIndex + 1);
                maxColumnIndex = Math.Min(_cellColumnCount, maxColumnIndex + 1);
            }

            // 格子中心点坐标
            Vector2 posCenter = new Vector2();
            // Only cells whose centre lies inside the polygon get the new state; all other cells
            // keep theirs.
            for (int rowIndex = minRowIndex; rowIndex < maxRowIndex; ++rowIndex)
            {
                for (int columnIndex = minColumnIndex; columnIndex < maxColumnIndex; ++columnIndex)
                {
                    GetGridCenterPos(rowIndex, columnIndex, out posCenter.x, out posCenter.y);
                    if (CheckPointInPolygon(polygonPoints, posCenter))
                    {
                        SetGridCoverState(rowIndex, columnIndex, state, byteIndex);
                    }
                }
            }
        }
    }
    #region 射线碰撞判定

    /// <summary>
    /// Even-odd test that casts a horizontal ray from checkPoint toward +x and flips isIn at each
    /// edge it crosses. An edge counts only when one end is strictly above checkPoint.y and the
    /// other is at or below it, so a vertex lying on the ray is counted once. An empty array
    /// returns false.
    /// </summary>
    public bool CheckPointInPolygon(Vector2[] polygonPoints, Vector2 checkPoint)
    {
        bool isIn = false;
        int pointNum = polygonPoints.Length;
        Vector2 linePoint1;
        Vector2 linePoint2;

        for (int i = 0, j = pointNum - 1; i < pointNum; j = i++)
        {
            linePoint1 = polygonPoints[i];
            linePoint2 = polygonPoints[j];

            if (checkPoint.y < linePoint2.y)            //linePoint2 上行  
            {
                //p1在射线之上  
                if (linePoint1.y <= checkPoint.y)
                {
                    //p1正向靠近射线，此时点p在p1p2右侧      
                    if ((checkPoint.y - linePoint1.y) * (linePoint2.x - linePoint1.x) > (checkPoint.x - linePoint1.x) * (linePoint2.y - linePoint1.y))
                    {
                        isIn = !isIn;
                    }
                }
            }
            else if (checkPoint.y < linePoint1.y)
            {
                //p2正向靠近射线，此时点p在p1p2左侧
                if ((checkPoint.y - linePoint1.y) * (linePoint2.x - linePoint1.x) < (checkPoint.x - linePoint1.x) * (linePoint2.y - linePoint1.y))
                {
                    isIn = !isIn;
                }
            }
        }

        return isIn;
    }

    #endregion
}
