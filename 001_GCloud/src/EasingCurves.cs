/// <summary>
/// Easing between two values for a progress t from 0 to 1.
/// </summary>
public static class EasingCurves
{
    public static float linear(float from, float to, float t)
    {
        return from + (to - from) * t;
    }
}
