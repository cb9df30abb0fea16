/*
 * Sizes three child rectangles once, at start, from the screen resolution and the parent
 * CanvasScaler's reference resolution. One is fitted to the reference height, and one copies the
 * canvas size. The third picks between those two by comparing the screen and reference aspect
 * ratios.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CanvasLayer : MonoBehaviour {
    private Vector2 resolution;

    private Vector2 matchHeightSize;
    private Vector3 matchHeightScale;

    private Vector2 matchWidthSize;
    private Vector3 matchWidthScale;

    public CanvasScaler scaler;

    public RectTransform matchHeight;
    public RectTransform matchWidth;
    public RectTransform adaptive;

    private RectTransform canvasRect;

    private void Awake() {
        if (scaler == null) {
            scaler = GetComponentInParent<CanvasScaler>();
        }
        canvasRect = scaler.transform as RectTransform;
        // On WebGL, the canvas object named WorldCanvas gets a 760x960 reference resolution here,
        // before Adaptive reads it in Start.
        if (Utils.IsWebGL() && gameObject.name.Equals("WorldCanvas")) {
            scaler.referenceResolution = new Vector2(760, 960);
        }
    }

    private void Start() {
        Adaptive();
    }

    private void Adaptive() {
        Vector2 screenRes = GetResolution();
        matchHeightSize = new Vector2(scaler.referenceResolution.y * screenRes.x / screenRes.y, scaler.referenceResolution.y);
        // Example: a 760x960 reference on a 1080x1920 screen gives size (540, 960) and scale
        // (1920/960)/(1080/760), about 1.41.
        matchHeightScale = Vector3.one * (screenRes.y / scaler.referenceResolution.y) / (screenRes.x / scaler.referenceResolution.x);
        matchWidthSize = canvasRect.sizeDelta;
        matchWidthScale = Vector3.one;
        matchHeight.sizeDelta = matchHeightSize;
        matchHeight.localScale = matchHeightScale;
        matchWidth.sizeDelta = matchWidthSize;
        matchWidth.localScale = matchWidthScale;
        // Screens wider than the reference, such as 1920x1080 against 760x960, take the
        // height-matched values. Taller screens take the canvas size at scale one.
        if (screenRes.y / screenRes.x <= scaler.referenceResolution.y / scaler.referenceResolution.x) {
            adaptive.sizeDelta = matchHeightSize;
            adaptive.localScale = matchHeightScale;
        } else {
            adaptive.sizeDelta = matchWidthSize;
            adaptive.localScale = matchWidthScale;
        }
    }

    static Vector2 GetResolution() {
        Vector2 size = new Vector2(Screen.width, Screen.height);
        return size;
    }
}
