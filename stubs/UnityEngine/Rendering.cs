// Stand-in for the Unity engine's core (UnityEngine): textures, sprites, materials, meshes, renderers, cameras and canvases; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's texture, sprite, material, mesh, renderer, camera and canvas types so game
    /// code can set and read their state, while upload, render and blit calls have empty bodies.
    /// Textures keep their sizes but no pixel data, and materials keep set properties in a
    /// dictionary. Camera works out viewport, screen and ray conversions from its transform, its
    /// projection settings and the Screen size.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7, R8 = 16 }
    public enum RenderTextureReadWrite { Default, Linear, sRGB }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        internal int m_w, m_h;
        public virtual int width { get { return m_w; } set { m_w = value; } }
        public virtual int height { get { return m_h; } set { m_h = value; } }
        public FilterMode filterMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        int m_pixels;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { m_w = width; m_h = height; this.format = format; m_pixels = Math.Max(0, width * height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height, format, mipChain) { }
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        public bool Resize(int width, int height)
        {
            m_w = width; m_h = height;
            // A size past int's range fails as allocating its pixels would
            if (width * height < 0) throw new OverflowException();
            m_pixels = width * height;
            return true;
        }
        // No pixel decoder here: a PNG or JPEG gives its size and blank pixels; other data is refused
        public bool LoadImage(byte[] data)
        {
            int w = 0, h = 0;
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') { w = BE(data, 16, 4); h = BE(data, 20, 4); }
            else if (data[0] == 0xFF && data[1] == 0xD8)
                for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + BE(data, i + 2, 2))
                    if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC3) { h = BE(data, i + 5, 2); w = BE(data, i + 7, 2); break; }
            if (w <= 0 || h <= 0) return false;
            Resize(w, h);
            return true;
        }
        static int BE(byte[] d, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = (v << 8) | d[at + i]; return v; }
        public bool LoadImage(byte[] data, bool markNonReadable) { return LoadImage(data); }
        /// <summary>
        /// Copies nothing into the texture, unlike Unity, which reads pixels from the active render
        /// target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
        // No encoder here: the texture's blank pixels, four zero bytes each
        public byte[] EncodeToPNG() { return new byte[m_pixels * 4]; }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { m_w = width; m_h = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }
        public bool generateMips { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; }
        public static RenderTexture active { get; set; }
        /// <summary>
        /// Allocates nothing and always reports success.
        /// </summary>
        public bool Create() { return true; }
        public void Release() { }
        /// <summary>
        /// Every call builds a new texture, unlike Unity, which can hand back a released temporary
        /// from its pool; ReleaseTemporary accordingly does nothing.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) { return new RenderTexture(width, height, depthBuffer, format); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public enum SpriteMeshType { FullRect, Tight }
    public sealed class Sprite : Object
    {
        Texture2D m_tex;
        Rect m_rect;
        Vector2 m_pivot;
        float m_ppu = 100;
        Vector4 m_border;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default(Vector4))
        {
            return new Sprite { m_tex = texture, m_rect = rect, m_pivot = Vector2.Scale(pivot, rect.size), m_ppu = pixelsPerUnit, m_border = border, name = texture != null ? texture.name : "" };
        }
        // Every sprite is over a texture: a blank one where none was given
        public Texture2D texture { get { return m_tex ?? (m_tex = new Texture2D(0, 0) { name = name }); } }
        public Rect rect { get { return m_rect; } }
        public Rect textureRect { get { return m_rect; } }
        public Vector2 pivot { get { return m_pivot; } }
        public float pixelsPerUnit { get { return m_ppu; } }
        public Vector4 border { get { return m_border; } }
        public Bounds bounds { get { return new Bounds((Vector3)((m_rect.size / 2 - m_pivot) / m_ppu), (Vector3)(m_rect.size / m_ppu)); } }
        public Vector2[] uv { get { return new Vector2[0]; } }
        public Texture2D associatedAlphaSplitTexture { get { return null; } }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null for a shader it
        /// cannot find; isSupported is likewise always true.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public bool isSupported { get { return true; } }
        public static void SetGlobalTexture(string name, Texture value) { }
    }

    // Keeps the properties set on it so reads answer them
    public class Material : Object
    {
        Dictionary<string, object> m_props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) : this(source.shader) { m_props = new Dictionary<string, object>(source.m_props); name = source.name; }
        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        T Get<T>(string n, T d) { object v; return m_props.TryGetValue(n, out v) && v is T ? (T)v : d; }
        public void SetFloat(string name, float value) { m_props[name] = value; }
        /// <summary>
        /// An id is stored under its decimal text, so a value set by id is not read back by the
        /// property's name, whereas in Unity an id from Shader.PropertyToID and its name reach the
        /// same property; the same holds for SetColor and SetTexture by id.
        /// </summary>
        public void SetFloat(int id, float value) { m_props[id.ToString()] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetInt(string name, int value) { m_props[name] = (float)value; }
        public int GetInt(string name) { return (int)Get(name, 0f); }
        public void SetColor(string name, Color value) { m_props[name] = value; }
        public void SetColor(int id, Color value) { m_props[id.ToString()] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetVector(string name, Vector4 value) { m_props[name] = value; }
        public void SetTexture(string name, Texture value) { m_props[name] = value; }
        public void SetTexture(int id, Texture value) { m_props[id.ToString()] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureOffset(string name, Vector2 value) { m_props[name + "_ST_o"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_o", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { m_props[name + "_ST_s"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST_s", Vector2.one); }
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size { get { return extents * 2; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }
        public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }
        public bool Contains(Vector3 p) { Vector3 a = min, b = max; return p.x >= a.x && p.y >= a.y && p.z >= a.z && p.x <= b.x && p.y <= b.y && p.z <= b.z; }
        public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
    }

    public class Renderer : Component
    {
        bool m_enabled = true;
        Material[] m_mats = new Material[0];
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        // A placeholder's renderer has a blank material, as the prefab's would have its own
        Material[] Mats { get { if (m_mats.Length == 0 && m_gameObject.m_placeholder != null) m_mats = new[] { new Material((Shader)null) { name = name } }; return m_mats; } }
        public Material material { get { return Mats.Length > 0 ? m_mats[0] : null; } set { m_mats = new[] { value }; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return Mats; } set { m_mats = value ?? new Material[0]; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; }
        public int sortingLayerID { get; set; }
        /// <summary>
        /// Always a zero-size box at the transform's position, unlike Unity, which bounds the
        /// rendered geometry.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public sealed class MeshRenderer : Renderer { }
    public sealed class SkinnedMeshRenderer : Renderer { }
    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; }
    }
    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_pts = new Vector3[0];
        public int positionCount { get { return m_pts.Length; } set { Array.Resize(ref m_pts, value); } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { m_pts[index] = position; }
        public Vector3 GetPosition(int index) { return m_pts[index]; }
        public float startWidth { get; set; }
        public float endWidth { get; set; }
        public Color startColor { get; set; }
        public Color endColor { get; set; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }
    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; }
        public void Clear() { }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    // Projects with its real transform and settings; the screen is Screen.width x Screen.height
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Takes the first camera tagged MainCamera without checking that it is enabled, while
        /// Unity returns only an enabled one.
        /// </summary>
        public static Camera main { get { foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c; return null; } }
        public static Camera current { get { return null; } }
        public static Camera[] allCameras { get { return Array.ConvertAll(FindObjectsOfType(typeof(Camera)), o => (Camera)o); } }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        /// <summary>
        /// A set aspect is ignored and the getter always derives it from pixelRect, while Unity
        /// keeps a set ratio in place of the derived one.
        /// </summary>
        public float aspect { get { return pixelRect.height == 0 ? 1 : pixelRect.width / pixelRect.height; } set { } }
        public DepthTextureMode depthTextureMode { get; set; }
        public void SetReplacementShader(Shader shader, string replacementTag) { }
        public void Render() { }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                float h = orthographicSize, w = h * aspect;
                return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
            }
        }
        // The camera looks down its +z while view space looks down -z
        public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; } }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(p);
            Vector4 c = projectionMatrix * new Vector4(v.x, v.y, v.z, 1);
            float w = c.w == 0 ? 1 : c.w;
            return new Vector3((c.x / w + 1) / 2, (c.y / w + 1) / 2, -v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
            float z = -p.z;
            // depth in clip space for the view distance p.z
            Vector4 c = projectionMatrix * new Vector4(0, 0, z, 1);
            float ndcZ = c.w == 0 ? c.z : c.z / c.w;
            return inv.MultiplyPoint(new Vector3(p.x * 2 - 1, p.y * 2 - 1, ndcZ));
        }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
        public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
        public Ray ViewportPointToRay(Vector3 p)
        {
            Vector3 a = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), b = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane + 1));
            return new Ray(a, b - a);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1;
        public float referencePixelsPerUnit { get; set; } = 100;
        public float planeDistance { get; set; } = 100;
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class CanvasRenderer : Component
    {
        Color m_color = Color.white;
        float m_alpha = 1;
        public void SetColor(Color c) { m_color = c; }
        public Color GetColor() { return m_color; }
        public void SetAlpha(float a) { m_alpha = a; }
        public void SetTexture(Texture t) { }
        public void Clear() { }
    }

    public static class SortingLayer
    {
        public static int NameToID(string name) { return name == "Default" ? 0 : name.GetHashCode(); }
    }

    public static class Graphics
    {
        /// <summary>
        /// Leaves dest unchanged, unlike Unity, which copies source into it.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300;
    }

    // Nothing is drawn, so combining meshes into static batches leaves the objects as they are
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
    }

    public enum LightType { Spot, Directional, Point, Area }
    public sealed class Light : Behaviour
    {
        public LightType type { get; set; }
        public Color color { get; set; } = Color.white;
        public float range { get; set; } = 10;
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public int fontSize { get { return 16; } }
    }

    public struct UILineInfo { public int startCharIdx; public int height; public float topY; public float leading; }
    public struct UICharInfo { public Vector2 cursorPos; public float charWidth; }
    public struct UIVertex
    {
        public Vector3 position, normal;
        public Color32 color;
        public Vector4 tangent;
    }


    // Line information is filled in by the UI text stand-in
    public sealed class TextGenerator
    {
        public TextGenerator() { }
        public TextGenerator(int initialCapacity) { }
        public IList<UILineInfo> lines { get; set; } = new List<UILineInfo>();
        public IList<UICharInfo> characters { get; set; } = new List<UICharInfo>();
        public IList<UIVertex> verts { get; set; } = new List<UIVertex>();
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }
}
