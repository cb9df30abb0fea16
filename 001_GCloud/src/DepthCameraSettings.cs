/*
 * Renders the layers in depthObjectMask through a replacement shader into a screen-sized render
 * texture and publishes that texture to all shaders as the global "_CustomDepthTexture". Awake
 * builds the texture and configures the camera before it subscribes to "CameraStatus" events, so
 * OnCameraChange always finds a camera to toggle. Each event turns rendering on or off from
 * Global.camera state, and turning it on or off also sets or clears the global texture at once.
 * OnDestroy releases the texture, disables the camera, clears the global and unsubscribes.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class DepthCameraSettings : MonoBehaviour
{
    #region Fields

    private Camera _depthCamera;
    private RenderTexture _depthTexture;
    private Shader _depthShader;

    /// <summary>
    /// 生成的深度图的大小
    /// </summary>
    private float _textureSize = 1024f;

    /// <summary>
    /// Defaults to every layer. It is copied to cullingMask only once in InitShadow, so changing it
    /// after Awake does not change what the camera draws.
    /// </summary>
    public LayerMask depthObjectMask = ~0;

    #endregion Fields

    #region Private Methods

    private void Awake()
    {
        InitShadow();

        EventCenter.AddListener("CameraStatus", OnCameraChange);
    }

    private void OnDestroy()
    {
        CloseShadow();

        EventCenter.RemoveListener("CameraStatus", OnCameraChange);
    }

    private void OnCameraChange(object parms)
    {
        // Renders only while the game camera is enabled and its status is not Map, MapGold or Sky.
        RenderEnable(Global.camera.cameraEnabled && Global.camera.status != CameraStatus.Map &&
            Global.camera.status != CameraStatus.MapGold && Global.camera.status != CameraStatus.Sky);
    }

    private void InitShadow()
    {
        // Guard so a repeated call keeps the existing texture and camera setup instead of creating
        // a second texture.
        if (_depthTexture != null)
        {
            return;
        }
        Vector2 resolution = ScreenAdaptive.GetResolution();
        _depthShader = Shader.Find("Custom/Utils/FormatDepthTexture");

        // Sized to the adaptive screen resolution with a 24-bit depth buffer, so texels line up
        // with screen pixels.
        _depthTexture = new RenderTexture((int)resolution.x, (int)resolution.y, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
        _depthTexture.generateMips = false;
        _depthTexture.filterMode = FilterMode.Bilinear;

        _depthCamera = GetComponent<Camera>();
        if (_depthCamera == null)
        {
            _depthCamera = gameObject.AddComponent<Camera>();
            _depthCamera.transform.localPosition = Vector3.zero;
        }

        _depthCamera.enabled = true;
        _depthCamera.targetTexture = _depthTexture;
        // A low depth makes this camera render before cameras with higher depth, so the texture is
        // filled before they sample it.
        _depthCamera.depth = -50;
        // Pixels that no drawn object covers keep this white clear colour.
        _depthCamera.backgroundColor = Color.white;
        _depthCamera.cullingMask = depthObjectMask;
        _depthCamera.clearFlags = CameraClearFlags.SolidColor;
        // Objects are drawn with the matching subshader picked by their "RenderType" tag; objects
        // whose tag has no match are not drawn.
        _depthCamera.SetReplacementShader(_depthShader, "RenderType");
    }

    public void RenderEnable(bool enable)
    {
        _depthCamera.enabled = enable;
        if (enable)
        {
            // Called directly so the global texture is set now rather than after the next render.
            OnPostRender();
        }
        else
        {
            OnPreRender();
        }
    }

    /// <summary>
    /// Unity calls this before this camera renders, so the texture is unbound while it is being
    /// written and rebound in OnPostRender.
    /// </summary>
    private void OnPreRender()
    {
        Shader.SetGlobalTexture("_CustomDepthTexture", null);
    }

    private void OnPostRender()
    {
        if (_depthCamera == null || _depthTexture == null)
        {
            return;
        }

        Shader.SetGlobalTexture("_CustomDepthTexture", _depthTexture);
    }

    private void CloseShadow()
    {
        if (_depthTexture != null)
        {
            _depthTexture.Release();
            _depthTexture = null;
        }

        // Unity's bool check also catches a camera that has been destroyed.
        if (_depthCamera)
        {
            _depthCamera.enabled = false;
        }

        _depthCamera = null;

        Shader.SetGlobalTexture("_CustomDepthTexture", null);
    }

    #endregion Private Methods
}
