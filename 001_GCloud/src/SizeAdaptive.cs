using UnityEngine;

/// <summary>
/// Scales layout for screens taller than 16:9, by how much taller they are.
/// </summary>
public static class SizeAdaptive
{
    /// <summary>
    /// Scales the chosen axes; with shrink they are divided instead. For example a 2:1 screen
    /// gives the factor 2 / (16 / 9) = 1.125.
    /// </summary>
    public static Vector3 Vec3Change(Vector3 value, bool x, bool y, bool z, bool shrink)
    {
        float factor = Mathf.Max(1f, (float)Screen.height / Screen.width / ScreenAdaptive.SCREEN_ASPECT_RATIO_16_9);
        if (shrink)
            factor = 1f / factor;
        if (x) value.x *= factor;
        if (y) value.y *= factor;
        if (z) value.z *= factor;
        return value;
    }
}
