/*
 * Shakes the compass with a punch rotation, first completing any running compass tween so repeated
 * calls don't stack.
 */
using DG.Tweening;
using UnityEngine;

public class UIMenuFoot : MonoBehaviour
{
    [SerializeField]
    private Transform _compass;

    public float Rotation = 90f;
    public float time = 1f;

    public void RotateCompass()
    {
        _compass.DOKill(true);
        _compass.DOPunchRotation(new Vector3(0, 0, Rotation), time, 10, 1);
    }
}
