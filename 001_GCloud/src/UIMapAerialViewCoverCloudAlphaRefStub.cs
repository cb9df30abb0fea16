/*
 * Holds Inspector-set polygon colliders and a single alpha value, defaulting to 0, and exposes
 * both read-only.
 */
using UnityEngine;
using XLua;

[Hotfix]
public class UIMapAerialViewCoverCloudAlphaRefStub : MonoBehaviour
{
    [SerializeField]
    private PolygonCollider2D[] _polygonColliderArr;

    [SerializeField]
    private float alpha = 0;

    public PolygonCollider2D[] polygonColliderArr
    {
        get { return _polygonColliderArr; }
    }

    public float Alpha
    {
        get { return alpha; }
    }
}
