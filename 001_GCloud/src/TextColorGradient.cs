using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Colours a text's vertices from color0 to color1 across its bounds, top to bottom (vertical) or
/// left to right (horizontal); bend pushes the middle of the blend towards color1 (positive) or
/// color0 (negative).
/// </summary>
public class TextColorGradient : BaseMeshEffect
{
    public enum ColorDirection
    {
        vertical,
        horizontal,
    }

    public ColorDirection direction = ColorDirection.vertical;
    public Color color0 = Color.white;
    public Color color1 = Color.black;
    public float bend;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || vh.currentVertCount == 0)
            return;

        List<UIVertex> vertices = new List<UIVertex>();
        vh.GetUIVertexStream(vertices);

        bool vertical = direction == ColorDirection.vertical;
        float min = float.MaxValue;
        float max = float.MinValue;
        foreach (UIVertex v in vertices)
        {
            float p = vertical ? v.position.y : v.position.x;
            min = Mathf.Min(min, p);
            max = Mathf.Max(max, p);
        }
        float size = max - min;

        for (int i = 0; i < vertices.Count; ++i)
        {
            UIVertex v = vertices[i];
            float p = vertical ? v.position.y : v.position.x;
            float t = size > 0f ? (p - min) / size : 0f;
            // Vertical runs from the top (color0) down to the bottom (color1).
            if (vertical)
                t = 1f - t;
            t = Mathf.Clamp01(t + bend * t * (1f - t));
            Color32 color = Color.Lerp(color0, color1, t);
            color.a = v.color.a;
            v.color = color;
            vertices[i] = v;
        }

        vh.Clear();
        vh.AddUIVertexTriangleStream(vertices);
    }
}
