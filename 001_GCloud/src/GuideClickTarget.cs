/*
 * Bundles a Unity transform with a scale and local offset as a plain data holder.
 */
using UnityEngine;

public class GuideClickTarget{

    public Transform transform;

    public float scale = 1f;

    public Vector3 localOffset = Vector3.zero;

    /// <summary>
    /// Scale defaults to 1.5 here, not the field's 1; new Vector3() gives zero, since Vector3.zero
    /// isn't a compile-time constant.
    /// </summary>
    public GuideClickTarget(Transform transform, float scale = 1.5f, Vector3 localOffset = new Vector3())
    {
        this.transform = transform;
        this.scale = scale;
        this.localOffset = localOffset;
    }

}
