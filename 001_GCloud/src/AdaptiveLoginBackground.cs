/*
 * On Awake, scales the login background uniformly when height over width lies above the 16:9 bound
 * or below the 4:3 bound of ScreenAdaptive. Otherwise it keeps scale one.
 */
using UnityEngine;

public class AdaptiveLoginBackground : MonoBehaviour 
{
	// Use this for initialization
	void Awake () 
    {
        Adaptive();
	}

    // 适配
    private void Adaptive()
    {
        Vector3 scaleValue = Vector3.one;
        Vector2 resolution = ScreenAdaptive.GetResolution();

        if (resolution.y / resolution.x > ScreenAdaptive.SCREEN_ASPECT_RATIO_16_9)
        {
            // The scale is the ratio over the bound, so a ratio 10% above it gives 1.1.
            scaleValue = Vector3.one * (resolution.y / resolution.x / ScreenAdaptive.SCREEN_ASPECT_RATIO_16_9);
        }
        else if (resolution.y / resolution.x < ScreenAdaptive.SCREEN_ASPECT_RATIO_4_3)
        {
            // The scale is the bound over the ratio, so a ratio at 0.9 of the bound gives about
            // 1.11.
            scaleValue = Vector3.one * (ScreenAdaptive.SCREEN_ASPECT_RATIO_4_3 / (resolution.y / resolution.x));
        }

        transform.localScale = scaleValue;
    }
}
