/*
 * Holds one island's number, GameObject and active flag. SetActive skips repeated values and
 * touches the GameObject only when Scene is set.
 */
using UnityEngine;

public class MapScenePart
{
    public bool HasInit = false;
    /// <summary>
    /// 岛屿编号  从1开始
    /// </summary>
    public int SceneNO = -1;
    /// <summary>
    /// 岛屿游戏对象
    /// </summary>
    public GameObject Scene;

    /// <summary>
    /// Starts true, so SetActive(true) before any false does nothing.
    /// </summary>
    bool mActive = true;
    /// <summary>
    /// 岛屿是否是活动状态
    /// </summary>
    public bool active
    {
        get
        {
            return mActive;
        }
    }
    public void SetActive(bool active)
    {
        //设置的值如果是相同的则无需任何操作
        if (active == this.mActive)
        {
            return;
        }
        this.mActive = active;
        if (Scene != null)
        {
            this.Scene.SetActive(active);
        }
    }
}
