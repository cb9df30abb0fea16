using UnityEngine;

/// <summary>
/// Screen size for layout fitting. The game is portrait, so ratios are height over width.
/// </summary>
public static class ScreenAdaptive
{
    public const float SCREEN_ASPECT_RATIO_16_9 = 16f / 9f;
    public const float SCREEN_ASPECT_RATIO_4_3 = 4f / 3f;

    public static Vector2 GetResolution()
    {
        return new Vector2(Screen.width, Screen.height);
    }
}
