using UnityEngine;

/// <summary>
/// Fits the canvas to the browser window on WebGL; named by the hotfix configuration only.
/// </summary>
public class WebGLScreenAdaptive : MonoBehaviour
{
}
