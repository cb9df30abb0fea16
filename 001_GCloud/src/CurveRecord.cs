/*
 * Maps popup types and string names to animation curves assigned in the Unity inspector. The
 * static accessors reach the instance at Global.assets.curves and search its two arrays one entry
 * at a time. Each lookup returns the curve of the first matching entry and skips null slots. When
 * nothing matches, it logs an error and returns an empty curve.
 */
using System;
using UnityEngine;

/// <summary>
/// 动画曲线记录表
/// </summary>
public class CurveRecord : MonoBehaviour
{
    [Serializable]
    class PopCurveDic
    {
        public PopupType Type;
        public AnimationCurve Curve;
    }

    [Serializable]
    class CurveDic
    {
        public string Name;
        public AnimationCurve Curve;
    }

    [SerializeField]
    private PopCurveDic[] _popCurve;

    [SerializeField]
    private CurveDic[] _curves;

    private AnimationCurve FindPopupCurve(PopupType type)
    {
        for (int i = 0; i < _popCurve.Length; i++)
        {
            // If two entries share a type, the earlier one wins.
            if (null == _popCurve[i] || _popCurve[i].Type != type)
                continue;
            return _popCurve[i].Curve;
        }
        Debug.LogError("No Curve About Pop Type : " + type.ToString());
        // A miss gives a new curve with no keys instead of null.
        return new AnimationCurve();
    }

    private AnimationCurve FindCurve(string name)
    {
        for (int i = 0; i < _curves.Length; i++)
        {
            if (null == _curves[i] || _curves[i].Name != name)
                continue;
            return _curves[i].Curve;
        }
        Debug.LogError("No Curve Of Name : " + name);
        return new AnimationCurve();
    }

    public static AnimationCurve GetPopupCurve(PopupType type)
    {
        // Global.assets.curves must already be assigned when this is called.
        return Global.assets.curves.FindPopupCurve(type);
    }

    public static AnimationCurve GetCurve(string name)
    {
        return Global.assets.curves.FindCurve(name);
    }
}
