/*
 * Draws a curve through six editable control points every frame, moves one marker object onto each
 * point, and shows or hides a popup on key presses.
 */
using UnityEngine;

public class DrawBezier : MonoBehaviour
{
    public GameObject[] balls;
    public GameObject line;
    public Popup popUp;

    private LineRenderer LineRenderer;

    public Vector2 pos0 = Vector2.zero;
    public Vector2 pos1 = Vector2.one * 0.25f;
    public Vector2 pos2 = Vector2.one * 0.5f;
    public Vector2 pos3 = Vector2.one * 0.75f;
    public Vector2 pos4 = Vector2.one * 1f;
    public Vector2 pos5 = Vector2.one * 1f;
    private int pointCount = 300;

    void Awake()
    {
        LineRenderer = line.GetComponent<LineRenderer>();
        LineRenderer.SetVertexCount(pointCount);
    }

    void Update()
    {
        for (int i = 0; i < pointCount; i++)
        {
            // t runs from 1/300 up to exactly 1.0, so vertex 299 lands on the curve's end and t =
            // 0 is never sampled.
            Vector3 pos = Bezier.GetPoint(pos0, pos1, pos2, pos3, pos4, pos5, (i + 1) * (1.0f / pointCount));
            LineRenderer.SetPosition(i, pos);
        }
        // Needs at least six entries in balls, one per control point.
        balls[0].transform.position = pos0;
        balls[1].transform.position = pos1;
        balls[2].transform.position = pos2;
        balls[3].transform.position = pos3;
        balls[4].transform.position = pos4;
        balls[5].transform.position = pos5;

        if (Input.GetKeyDown(KeyCode.S))
        {
            StartCoroutine(popUp.Show());
        }
        if (Input.GetKeyDown(KeyCode.B))
        {
            StartCoroutine(popUp.Hide());
        }
    }
}
