/*
 * Builds the fog-of-war cloud layer over the aerial map from a UIMapAerialViewGridManager.
 * GenerateCloud turns the manager's per-cell cover state into a corner grid one larger than the
 * cell grid in each direction, where each corner holds a 4-bit mask of which adjacent cells are
 * covered, and builds a matching alpha grid. It then instantiates one prefab per kept corner, or
 * one large cloud over a fully covered 2x2 block of corners, under _objInstanceRoot. Every placed
 * cloud's alpha is cached by Transform instance ID, and the root's children are reordered by it
 * afterwards. SetCloudGroupOpenState and MoveCloudWhenViewportShift only toggle prebuilt groups
 * and shift this object.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;
using UnityEngine.UI;

[Hotfix]
public class UIMapAerialViewCoverCloud : MonoBehaviour
{
    /// <summary>
    /// Jitter ranges: rotation spans ±35 degrees and position spans ±75 units around the anchor
    /// point, halved at the grid border.
    /// </summary>
    private const float RandomRotationRange = 70f;
    private const float RandomPosX = 150f;
    private const float RandomPosY = 150f;

    [SerializeField]
    private GameObject[] _objCloudPrefabs;
    [SerializeField]
    private GameObject[] _largeCloudPrefabs;
    [SerializeField]
    private GameObject _objInstanceRoot;//作为生成出来的云的父亲

    [SerializeField]
    private GameObject[] _sceneCloudArr;//存储每个等级的大区的生成的云，开启迷雾时要一片一片开启

    /// <summary>
    /// 记录有层级关系的物体的透明度，用物体的InstanceID作为key值
    /// 在排列层级顺序时会用到
    /// </summary>
    private Dictionary<int, float> _dicAlphaCache = new Dictionary<int, float>();

    /// <summary>
    /// 根据不同sceneid的云设置开启状态
    /// </summary>
    public void SetCloudGroupOpenState(int sceneId)
    {
        if (_sceneCloudArr != null)
        {
            for (int i = 0; i < _sceneCloudArr.Length; i++)
            {
                // Group i is shown only when i >= sceneId. With four groups and a sceneId of 2,
                // groups 0 and 1 are hidden and groups 2 and 3 are shown; a sceneId of 0 or less
                // shows all groups.
                MapUtil.SetGameObjectActiveStateSafe(i >= sceneId, _sceneCloudArr[i]);
            }
        }
    }

    /// <summary>
    /// 在摄影机位置改变时，自动更新云的位置
    /// </summary>
    public void MoveCloudWhenViewportShift(float xOffset, float yOffset)
    {
        // The offset replaces the position rather than adding to it, so callers pass the total
        // shift; z is reset to 0.
        transform.localPosition = new Vector3(xOffset, yOffset, 0);
    }

    /// <summary>
    /// 生成云组件的主方法
    /// 需要调用该方法才能生成云
    /// </summary>
    public void GenerateCloud(UIMapAerialViewGridManager gridManager)
    {
        //由当前数据生成生成格子数据
        int[][] coverGridData = GenerateCoverOverlayData(gridManager);
        // Both grids are (CellRowCount + 1) x (CellColumnCount + 1) corners, so index [i][j]
        // addresses the same corner in each.
        int[][] alphaGridData = GenerateCoverOverlayAlphaData(gridManager);

        for (int i = 0; i < coverGridData.Length; i++)
        {
            for (int j = 0; j < coverGridData[i].Length; j++)
            {
                int bitValue = coverGridData[i][j];


                // True here means the corner gets a cloud. It stays true for any mask that is not
                // a single bit and for every border corner.
                bool needRandomHide = true;

                // A single bit means only one adjacent cell is covered, which marks the ragged
                // edge of the fog; interior corners of this kind get a cloud only 30% of the time.
                if (bitValue == 1 || bitValue == 2 || bitValue == 4 || bitValue == 8)
                {
                    if (i != 0 && i != coverGridData.Length - 1 && j != 0 && j != coverGridData[i].Length - 1)
                    {
                        needRandomHide = Random.value < 0.3f;
                    }
                }

                if (needRandomHide)
                {
                    bool isLargeCloud = false;

                    if (bitValue == 15)
                    {
                        // A large cloud needs this corner and its right, lower and lower-right
                        // neighbours all at 15, the corner at least two steps from every border, a
                        // 40% roll, and at least one large prefab.
                        if (i > 1 && i < coverGridData.Length - 2 && j > 1 && j < coverGridData[i].Length - 2 &&
                            coverGridData[i + 1][j] == 15 && coverGridData[i][j + 1] == 15 && coverGridData[i + 1][j + 1] == 15 && Random.value < 0.4f
                            && _largeCloudPrefabs != null && _largeCloudPrefabs.Length > 0)
                        {
                            isLargeCloud = true;
                            GameObject largeCloudPrefab = _largeCloudPrefabs[(int)(Random.value * _largeCloudPrefabs.Length)];
                            GameObject largeCloudInstance = Instantiate(largeCloudPrefab);

                            // Passing half a cell as the offset cancels the half-cell shift inside
                            // AddOneCloudToUi. The large cloud therefore sits at the centre of
                            // cell (i, j), between the four corners it replaces, with a fixed
                            // jitter of 75 units per axis.
                            AddOneCloudToUi(gridManager, alphaGridData[i][j], largeCloudInstance, i, j,
                             gridManager.HalfCellWidth, gridManager.HalfCellHeight, 75f, 75f, RandomRotationRange);

                            // Zeroing the three neighbour corners makes the loop skip them later,
                            // because mask 0 fails the prefab check, so no small clouds overlap
                            // the large one. The current corner's mask was already read into
                            // bitValue.
                            coverGridData[i][j] = coverGridData[i + 1][j] = coverGridData[i][j + 1] = coverGridData[i + 1][j + 1] = 0;

                        }
                    }

                    if (!isLargeCloud)
                    {
                        // Small clouds use one prefab per mask at index mask - 1; for example,
                        // mask 15 uses the 15th prefab. Masks above the prefab count get no cloud.
                        if (bitValue > 0 && bitValue <= _objCloudPrefabs.Length)
                        {
                            GameObject cloudPrefab = _objCloudPrefabs[bitValue - 1];
                            GameObject cloudInstance = Instantiate(cloudPrefab);

                            float lastPosRandomX = RandomPosX, lastPosRandomY = RandomPosY;
                            // Border rows halve the vertical jitter and border columns halve the
                            // horizontal one, giving ±37.5 instead of ±75.
                            if (i == 0 || i == coverGridData.Length - 1) lastPosRandomY *= 0.5f;
                            if (j == 0 || j == coverGridData[i].Length - 1) lastPosRandomX *= 0.5f;

                            if (i != 0 && i != coverGridData.Length - 1 && j != 0 && j != coverGridData[i].Length - 1)
                            {
                                AddOneCloudToUi(gridManager, alphaGridData[i][j], cloudInstance, i, j,
                                    0.0f, 0.0f, lastPosRandomX, lastPosRandomY, RandomRotationRange);
                            }
                            else
                            {
                                // Border clouds get no rotation.
                                AddOneCloudToUi(gridManager, alphaGridData[i][j], cloudInstance, i, j,
                                    0.0f, 0.0f, lastPosRandomX, lastPosRandomY, 0.0f);
                            }
                        }
                    }
                }
            }
        }

        // Every child of the root is gathered, including any that were there before this call.
        Transform[] arrInstanceTrans = new Transform[_objInstanceRoot.transform.childCount];
        for (int i = 0; i < _objInstanceRoot.transform.childCount; i++)
        {
            arrInstanceTrans[i] = _objInstanceRoot.transform.GetChild(i);
        }

        // A cloud without a cached alpha compares as equal to every other cloud.
        System.Array.Sort(arrInstanceTrans, (cloud1, cloud2) => {
            if (cloud1 != null && cloud2 != null &&
            _dicAlphaCache.ContainsKey(cloud1.GetInstanceID()) && _dicAlphaCache.ContainsKey(cloud2.GetInstanceID()))
            {
                return _dicAlphaCache[cloud1.GetInstanceID()].CompareTo(_dicAlphaCache[cloud2.GetInstanceID()]);
            }

            return 0;
        });

        // Lower alpha gets a lower sibling index and is drawn first, underneath more opaque
        // clouds, since later UI siblings render on top.
        for (int i = 0; i < arrInstanceTrans.Length; i++)
        {
            arrInstanceTrans[i].transform.SetSiblingIndex(i);
        }
    }

    /// <summary>
    /// 生成覆盖的云的占位数据
    /// 根据gridManager中迷雾占位数据进行计算生成
    /// 
    /// 未开启的格子向它的四个角点写入标记：
    /// 左上角 1，右上角 2，左下角 4，右下角 8。
    /// 角点的占位数值为覆盖到它的标记之和。
    /// </summary>
    public int[][] GenerateCoverOverlayData(UIMapAerialViewGridManager gridManager)
    {
        // One extra row and column are needed because every cell writes to corners at i + 1 and j
        // + 1.
        int[][] coverOverlayData = new int[gridManager.CellRowCount + 1][];

        //初始化格子占位数据
        for (int i = 0; i < gridManager.CellRowCount + 1; i++)
        {
            coverOverlayData[i] = new int[gridManager.CellColumnCount + 1];
        }

        for (int i = 0; i < gridManager.CellRowCount; i++)
        {
            for (int j = 0; j < gridManager.CellColumnCount; j++)
            {
                // A cover state of 0 under selector 0 counts as open; any other value marks the
                // cell as covered.
                bool mistIsOpen = gridManager.GetGridCoverState(i, j, 0) == 0;
                if (!mistIsOpen)
                {
                    // With only cell (i, j) covered, corner (i, j) holds 1 and corner (i + 1, j +
                    // 1) holds 8. A corner whose four surrounding cells are all covered collects 1
                    // + 2 + 4 + 8 = 15.
                    coverOverlayData[i][j] |= 1;
                    coverOverlayData[i][j + 1] |= 1 << 1;
                    coverOverlayData[i + 1][j] |= 1 << 2;
                    coverOverlayData[i + 1][j + 1] |= 1 << 3;
                }
            }
        }

        return coverOverlayData;
    }

    /// <summary>
    /// 生成格子透明度混合数据
    /// 格子中存储的是最终应该混合的透明度值（0 - 255）
    /// </summary>
    public int[][] GenerateCoverOverlayAlphaData(UIMapAerialViewGridManager gridManager)
    {
        int[][] coverAlphaOverlayData = new int[gridManager.CellRowCount + 1][];

        //初始化格子占位数据
        for (int i = 0; i < gridManager.CellRowCount + 1; i++)
        {
            coverAlphaOverlayData[i] = new int[gridManager.CellColumnCount + 1];

            for (int j = 0; j < coverAlphaOverlayData[i].Length; j++)
            {
                // Every corner starts fully opaque, so the minimum below is taken only over its
                // real neighbouring cells.
                coverAlphaOverlayData[i][j] = 0xff;
            }
        }

        for (int i = 0; i < gridManager.CellRowCount; i++)
        {
            for (int j = 0; j < gridManager.CellColumnCount; j++)
            {
                int aValue = gridManager.GetGridCoverState(i, j, 1);
                // Each corner ends at the lowest value among its up to four adjacent cells; for
                // example, a corner between cells of 200 and 120 gets 120.
                coverAlphaOverlayData[i][j] = System.Math.Min(coverAlphaOverlayData[i][j], aValue);
                coverAlphaOverlayData[i][j + 1] = System.Math.Min(coverAlphaOverlayData[i][j + 1], aValue);
                coverAlphaOverlayData[i + 1][j] = System.Math.Min(coverAlphaOverlayData[i + 1][j], aValue);
                coverAlphaOverlayData[i + 1][j + 1] = System.Math.Min(coverAlphaOverlayData[i + 1][j + 1], aValue);
            }
        }

        return coverAlphaOverlayData;
    }

    /// <summary>
    /// 添加一个云小图片到UI上
    /// </summary>
    private void AddOneCloudToUi(UIMapAerialViewGridManager gridManager, int alphaValue, GameObject instance, int i, int j,
        float offsetX, float offsetY, float randomPosX, float randomPosY, float rotationRange)
    {
        MapUtil.ResetParentAndTransformToRaw(instance, _objInstanceRoot);

        float fWidthPos, fHeightPos;

        gridManager.GetGridCenterPos(i, j, out fWidthPos, out fHeightPos);

        // The position is the centre of cell (i, j) minus half a cell, plus uniform jitter in
        // [-random/2, random/2], plus the offset. For example, a randomPosX of 150 gives ±75.
        instance.transform.localPosition = new Vector3(
            fWidthPos - gridManager.HalfCellWidth + Random.value * randomPosX - randomPosX * 0.5f + offsetX,
            fHeightPos - gridManager.HalfCellHeight + Random.value * randomPosY - randomPosY * 0.5f + offsetY,
            0
            );

        instance.transform.localRotation = Quaternion.Euler(
            0,
            0,
            Random.value * rotationRange - rotationRange * 0.5f
            );

        // The cached value is 1 for a fully opaque corner; otherwise it is the alpha of the last
        // Image processed.
        float aValue = 1;
        if (alphaValue != 0xff)
        {
            var images = instance.GetComponentsInChildren<Image>();

            for (int i2 = 0; i2 < images.Length; i2++)
            {
                var alpha = images[i2].color.a;
                // Each Image keeps its own base alpha scaled by the corner alpha; for example, a
                // base of 0.8 with an alphaValue of 128 gives about 0.40.
                aValue = alpha * (alphaValue / 255.0f);//对原始透明度重新设置
                images[i2].color = new Color(images[i2].color.r, images[i2].color.g, images[i2].color.b, aValue);
            }
        }

        instance.SetActive(true);

        // Keyed by the Transform's instance ID, which is the same key the sort in GenerateCloud
        // looks up.
        _dicAlphaCache[instance.transform.GetInstanceID()] = aValue;
    }
}
