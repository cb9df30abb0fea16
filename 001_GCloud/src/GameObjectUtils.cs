/*
 * Static Transform helpers that re-place a Transform as if its local values were relative to
 * another space, average renderer centers, and get or add a component. The overload that takes a
 * position, angles and scale builds that space on one hidden, inactive GameObject, which is kept
 * in a static field and created on first need.
 */
using UnityEngine;
using System;

public static class GameObjectUtils
{
    private static Transform tempTransform;

    /// <summary>
    /// 以localSpace为基准设置target的transform参数(会改变target的local属性)
    /// </summary>
    /// <param name="target">目标物体</param>
    /// <param name="localSpace">参照物体</param>
    public static void AsLocalToWorld(Transform target, Transform localSpace)
    {
        // Reads target's current local position as a point in localSpace and moves it there in
        // world space; e.g. localPosition (1,0,0) under a localSpace at (5,0,0) with no rotation
        // or scale ends at world (6,0,0).
        target.position = localSpace.TransformPoint(target.localPosition);
        // Adds localSpace's angles on top of target's current rotation, about world axes, rather
        // than replacing that rotation.
        target.Rotate(localSpace.eulerAngles, Space.World);
        // Per axis, lossy scale divided by localSpace's own local scale; e.g. lossy 2 over 4 gives
        // 0.5. A zero axis in localSpace.localScale yields an infinite or NaN scale.
        target.localScale = new Vector3(target.lossyScale.x / localSpace.localScale.x, target.lossyScale.y / localSpace.localScale.y, target.lossyScale.z / localSpace.localScale.z);
    }

    /// <summary>
    /// 以父对象设置target的transform参数(会改变target的local属性)
    /// </summary>
    /// <param name="target">目标物体</param>
    /// <param name="assumeParentPosition">假设父对象的位置</param>
    /// <param name="assumeParentEulerAngles">假设父对象的欧拉角</param>
    /// <param name="assumeParentScale">假设父对象的大小</param>
    public static void AsLocalToWorld(Transform target, Vector3 assumeParentPosition, Vector3 assumeParentEulerAngles, Vector3 assumeParentScale)
    {
        // The shared temp Transform is moved to the assumed pose on every call, so the values from
        // the latest call are the ones in use.
        CreatTempGameObject();
        tempTransform.position = assumeParentPosition;
        tempTransform.eulerAngles = assumeParentEulerAngles;
        tempTransform.localScale = assumeParentScale;
        AsLocalToWorld(target, tempTransform);
    }

    /// <summary>
    /// 以localSpace为基准设置target的transform参数(会改变target的local属性)
    /// 注意：在预览中会出现设置该方法（忽略父物体不为空时）
    /// </summary>
    /// <param name="target">目标物体</param>
    /// <param name="localSpace">参照物体</param>
    public static void DebugGetLocalSpace(Transform target, Transform localSpace)
    {
        // Performs the same three steps as AsLocalToWorld(Transform, Transform).
        target.position = localSpace.TransformPoint(target.localPosition);
        target.Rotate(localSpace.eulerAngles, Space.World);
        target.localScale = new Vector3(target.lossyScale.x / localSpace.localScale.x, target.lossyScale.y / localSpace.localScale.y, target.lossyScale.z / localSpace.localScale.z);
    }

    #region private
    /// <summary>
    /// 创建临时游戏对象
    /// </summary>
    private static void CreatTempGameObject()
    {
        // Unity's null check also matches a destroyed object, so the temp object is rebuilt if it
        // was destroyed.
        if (tempTransform == null)
        {
            GameObject tempGameObject = new GameObject("GameObjectUtils");
            tempTransform = tempGameObject.transform;
            tempTransform.gameObject.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Get the center of a gameobject(based on its MeshRenderers)
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public static Vector3 GetCenter(GameObject go)
    {
        Renderer[] allRenderers = go.GetComponentsInChildren<Renderer>();
        Vector3 center = Vector3.zero;
        int meshRendererCount = 0;
        foreach (Renderer elem in allRenderers)
        {
            Type type = elem.GetType();
            // The type must match exactly, so only MeshRenderer and SkinnedMeshRenderer count;
            // e.g. centers (0,0,0) and (2,0,0) average to (1,0,0).
            if (type == typeof(MeshRenderer) || type == typeof(SkinnedMeshRenderer))
            {
                meshRendererCount++;
                center += elem.bounds.center;
            }
        }
        if (meshRendererCount > 0)
            return center / meshRendererCount;
        // Zero is also returned when go has no mesh renderer, so this result can't be told apart
        // from a real center at the origin.
        return Vector3.zero;
    }

    /// <summary>
    /// Get or add the component of the given (go)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="go"></param>
    /// <returns></returns>
    public static T EnsureComponent<T>(this GameObject go) where T : MonoBehaviour
    {
        T com = go.GetComponent<T>();
        if (com == null)
            com = go.AddComponent<T>();
        return com;
    }
}
