using UnityEngine;

/// <summary>
/// A path of cubic Bezier segments through child control points in world space: points 0-3 make
/// the first segment, 3-6 the next, and so on. GetPointAt takes 0..1 over the whole path.
/// </summary>
public class BezierCurve : MonoBehaviour
{
    private const int LengthSamples = 20;

    public Transform[] points;

    private int SegmentCount
    {
        get { return (points.Length - 1) / 3; }
    }

    public Vector3 GetPointAt(float t)
    {
        int count = SegmentCount;
        if (count == 0)
            return points.Length > 0 ? points[0].position : transform.position;

        float scaled = Mathf.Clamp01(t) * count;
        int segment = Mathf.Min((int)scaled, count - 1);
        int i = segment * 3;
        return Bezier.GetPoint(points[i].position, points[i + 1].position, points[i + 2].position, points[i + 3].position, scaled - segment);
    }

    /// <summary>
    /// Length along the path, summed over LengthSamples straight pieces per segment.
    /// </summary>
    public float length
    {
        get
        {
            int steps = Mathf.Max(1, SegmentCount) * LengthSamples;
            float sum = 0f;
            Vector3 last = GetPointAt(0f);
            for (int i = 1; i <= steps; ++i)
            {
                Vector3 next = GetPointAt((float)i / steps);
                sum += Vector3.Distance(last, next);
                last = next;
            }
            return sum;
        }
    }
}
