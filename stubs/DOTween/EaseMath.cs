// Stand-in for the easing equations of the tween libraries (DOTween and HOTween both compile this file).
using System;

internal static class EaseMath
{
    // index 0 = Linear, then In/Out/InOut for Sine, Quad, Cubic, Quart, Quint, Expo, Circ, Elastic, Back, Bounce.
    public static float Evaluate(int index, float t)
    {
        if (index <= 0 || index > 30) return t;
        int curve = (index - 1) / 3, mode = (index - 1) % 3;
        float s = mode == 2 ? 1.70158f * 1.525f : 1.70158f;
        if (mode == 0) return In(curve, t, s);
        if (mode == 1) return 1f - In(curve, 1f - t, s);
        return t < 0.5f ? In(curve, 2f * t, s) / 2f : 1f - In(curve, 2f - 2f * t, s) / 2f;
    }

    private static float In(int curve, float t, float s)
    {
        switch (curve)
        {
            case 0: return 1f - (float)Math.Cos(t * Math.PI / 2);
            case 1: case 2: case 3: case 4: return (float)Math.Pow(t, curve + 1);
            case 5: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
            case 6: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
            case 7: return t <= 0f || t >= 1f ? t : -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((10 * t - 10.75) * 2 * Math.PI / 3));
            case 8: return (s + 1f) * t * t * t - s * t * t;
            default: return 1f - OutBounce(1f - t);
        }
    }

    private static float OutBounce(float x)
    {
        const float n = 7.5625f, d = 2.75f;
        if (x < 1f / d) return n * x * x;
        if (x < 2f / d) { x -= 1.5f / d; return n * x * x + 0.75f; }
        if (x < 2.5f / d) { x -= 2.25f / d; return n * x * x + 0.9375f; }
        x -= 2.625f / d;
        return n * x * x + 0.984375f;
    }
}
