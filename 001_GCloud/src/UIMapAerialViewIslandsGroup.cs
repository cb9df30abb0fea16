/*
 * Holds the islands and polygon areas of one map scene. Awake shows the scene's name and reorders
 * the island children by height. The owner then sets the group's open state along with the
 * player's current island id. That id decides, for each island, whether it is greyed, labelled and
 * click-animated.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

/// <summary>
/// 岛屿组视图（包含上面铺满的岛屿和场地区域）
/// </summary>
public class UIMapAerialViewIslandsGroup : MonoBehaviour
{
    [SerializeField]
    private int _sceneId;

    [SerializeField]
    private UIMapAerialViewIsland[] _islandArr;
    public UIMapAerialViewIsland[] IslandArr
    {
        get { return _islandArr; }
    }
    
    [SerializeField]
    private PolygonCollider2D[] _polygonColliderArr;
    public PolygonCollider2D[] PolygonColliderArr
    {
        get { return _polygonColliderArr; }
    }
    
    [SerializeField] 
    private Text _sceneName;

    private bool _groupIsOpen = false;

    /// <summary>
    /// 场景ID
    /// </summary>
    public int SceneId
    {
        get { return _sceneId; }
    }

    private void Awake()
    {
        // A missing scene asset only logs an error, and the rest of Awake still runs.
        SceneAsset sceneAsset = AssetBundleManager.GetSceneAsset(SceneId);
        if (sceneAsset == null)
        {
            Debug.LogError("UIMapAerialViewIslandsGroup:SceneAsset not found:" + SceneId);
        }
        else
        {
            MapUtil.SetTextSafe(_sceneName, sceneAsset.SceneName);
        }

        
        // 按顺序添加
        Array.Sort(_islandArr, (island1, island2) =>
        {
            if (island1 == null || island2 == null)
            {
                return 0;
            }

            // Sorts by descending localPosition.y, so higher islands come first. A null entry
            // compares equal to anything.
            return island2.transform.localPosition.y.CompareTo(island1.transform.localPosition.y);
        });
        
        for (int i = 0; i < _islandArr.Length; ++i)
        {
            // Sibling order follows the sort, so higher islands are drawn first and lower ones
            // render over them in the UI.
            _islandArr[i].transform.SetSiblingIndex(i);
        }
    }

    public void ToggleTextVisiblity(bool show)
    {
        if (_islandArr != null)
        {
            for (int i = 0; i < _islandArr.Length; ++i)
            {
                _islandArr[i].ToggleTextVisiblityOnImageScaleChanged(show);
            }
        }
    }

    public void SetGroupOpenState(bool open, int currentUserIslandId)
    {
        _groupIsOpen = open;
        InitializeOpenState(currentUserIslandId);
    }

    public bool GetGroupOpenState()
    {
        return _groupIsOpen;
    }

    private void InitializeOpenState(int currentUserIslandId)
    {
        for (int i = 0; i < _islandArr.Length; ++i)
        {
            // An island is open only if the group is open and its id does not exceed
            // currentUserIslandId. Example: with a current id of 5, island 6 is greyed and island
            // 5 stays open. The label and click pulse follow the group state alone.
            _islandArr[i].ToggleOpenState(_groupIsOpen && !(_islandArr[i].IslandId > currentUserIslandId));
            _islandArr[i].SetTextOpenState(_groupIsOpen);
            _islandArr[i].SetClickAniEnableState(_groupIsOpen);
        }
    }

    public UIMapAerialViewIsland GetIslandById(int islandId)
    {
        // Linear scan that returns the first island with a matching id, or null when none matches.
        for (int i = 0; i < _islandArr.Length; ++i)
        {
            if (_islandArr[i].IslandId == islandId)
            {
                return _islandArr[i];
            }
        }

        return null;
    }

    public void IterateIslandDoAction(Action<UIMapAerialViewIsland> action)
    {
        for (int i = 0; i < _islandArr.Length; ++i)
        {
            action(IslandArr[i]);
        }
    }
}
