using UnityEngine;

public class UnderwaterBlendEffect : MonoBehaviour {
    public Shader underwaterShader;
    /// <summary>
    /// Read again every frame, so changes show immediately.
    /// </summary>
    public Color blendColor = new Color(0.086f, 0.216f, 0.714f);

    private Material material;

    void Start() {
        if (underwaterShader)
        {
            material = new Material(underwaterShader);
        }
    }

    /// <summary>
    /// Uses the material that Start creates only when underwaterShader is assigned; without it
    /// the source is copied unchanged. Uses shader pass 0.
    /// </summary>
    void OnRenderImage(RenderTexture source, RenderTexture destination) {
        if (material == null) {
            Graphics.Blit(source, destination);
            return;
        }
        var tempRT = RenderTexture.GetTemporary(source.width, source.height);
        material.SetColor("_BlendColor", blendColor);
        Graphics.Blit(source, destination, material, 0);
        RenderTexture.ReleaseTemporary(tempRT);
    }
}
