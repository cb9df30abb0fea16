/*
 * On Awake, puts this object under the shared canvas, keeping its local values.
 */
using UnityEngine;

/// <summary>
/// 用于自动配置Canvas层级信息
/// </summary>
public class GlobalCanvasLayout : MonoBehaviour
{
    void Awake()
    {
        transform.SetParent(CanvasSingleton.GetCanvas(), false);
    }
}
