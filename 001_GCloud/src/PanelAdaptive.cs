/*
 * Stretches a panel's height on taller screens and can switch the panel between that height and
 * its authored one.
 */
using UnityEngine;
using DG.Tweening;

public class PanelAdaptive : MonoBehaviour
{
    public RectTransform target;
    private float InitHeight;
    private float targetHeight;
    public float targetHeightIn1920X1080 = 900;

    private bool adaptiveEnabled = true;

	void Awake () 
    {
        InitHeight = target.sizeDelta.y;

        var resolution = ScreenAdaptive.GetResolution();
        float ResByVert = resolution.y / resolution.x;

        // Aspect ratios of 1.5 or less keep the authored height as targetHeight.
        targetHeight = InitHeight;
        if (ResByVert <= 1.5f)
            return; //don't adaptive

        float ResB1 = 960.0F / 640;
        float ResB2 = 1920.0F / 1080;
        float Res1 = InitHeight;
        float BanHh1 = targetHeightIn1920X1080;

        // Fits a line through (1.5, authored height) and (1920/1080 ≈ 1.778,
        // targetHeightIn1920X1080) and reads it at the screen's y/x ratio; e.g. authored 1000 and
        // target 900 give a slope of -360 and an intercept of 1540, so a ratio of 2.0 yields 820.
        float matrixB = (Res1 - BanHh1) / (ResB1 - ResB2);
        float matrixA = ((ResB1 * BanHh1) - (ResB2 * Res1)) / (ResB1 - ResB2);

        targetHeight = (matrixB * ResByVert) + matrixA;

        target.sizeDelta = new Vector2(target.sizeDelta.x, targetHeight);

	}

    public void SetAdaptiveEnabled(bool value)
    {
        if (adaptiveEnabled == value) return;
        adaptiveEnabled = value;

        // The size is tweened over 0.2 s while the object is active and set at once otherwise.
        var size = new Vector2(target.sizeDelta.x, value ? targetHeight : InitHeight);
        if (gameObject.activeSelf)
        {
            target.DOSizeDelta(size, 0.2f);
        }
        else
        {
            target.sizeDelta = size;
        }
    }

}
