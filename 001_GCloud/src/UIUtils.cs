using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers for UI graphics and for moving rectangles between world, screen and UI space.
/// </summary>
public static class UIUtils
{
    public static void SetAlpha(Graphic graphic, float alpha)
    {
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    public static bool IsUILayer(GameObject go)
    {
        return go.layer == LayerMask.NameToLayer("UI");
    }

    /// <summary>
    /// Screen rectangle of a rect drawn by the UI camera.
    /// </summary>
    public static Rect UISpaceToScreen(RectTransform rt)
    {
        return ToScreen(rt, Global.uiCamera);
    }

    /// <summary>
    /// Screen rectangle of a rect in the 3D world, seen by the game camera.
    /// </summary>
    public static Rect WorldSpaceToScreen(RectTransform rt)
    {
        return ToScreen(rt, Global.camera.cameraComponent);
    }

    /// <summary>
    /// A world rect as the UI shows it, in the local space of a UI transform.
    /// </summary>
    public static Rect WorldSpaceToUISpace(this RectTransform rt, Transform space)
    {
        Rect screen = WorldSpaceToScreen(rt);
        Vector3 min = space.InverseTransformPoint(Global.uiCamera.ScreenToWorldPoint(new Vector3(screen.xMin, screen.yMin, 0f)));
        Vector3 max = space.InverseTransformPoint(Global.uiCamera.ScreenToWorldPoint(new Vector3(screen.xMax, screen.yMax, 0f)));
        return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
    }

    private static Rect ToScreen(RectTransform rt, Camera camera)
    {
        Vector3[] corners = new Vector3[4];
        rt.GetWorldCorners(corners);
        // Corners run bottom left, top left, top right, bottom right.
        Vector3 min = camera.WorldToScreenPoint(corners[0]);
        Vector3 max = camera.WorldToScreenPoint(corners[2]);
        return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
    }
}
