// Stand-in for the Unity engine's UI graphics (UnityEngine.UI): Graphic, Image, RawImage, Text, masks and mesh effects keep what is set; nothing is drawn.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        LatePreRender = 4,
        MaxUpdateValue = 5
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        protected Graphic()
        {
            useLegacyMeshGeneration = true;
        }

        protected bool useLegacyMeshGeneration { get; set; }

        public virtual Color color { get; set; } = Color.white;

        public virtual bool raycastTarget { get; set; } = true;

        public virtual Material material { get; set; }

        public virtual Material materialForRendering
        {
            get { return material; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void SetNativeSize()
        {
        }

        /// <summary>
        /// Unity's Graphic rebuilds its geometry and material here; this stub does nothing at any
        /// update stage.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate update)
        {
        }

        /// <summary>
        /// Unity's base Graphic fills a quad covering its rect in its color; this stub only empties
        /// the mesh.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public Sprite overrideSprite { get; set; }

        public Type type { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public bool fillCenter { get; set; } = true;

        private Sprite activeSprite
        {
            get { return overrideSprite != null ? overrideSprite : sprite; }
        }

        // Sprite pixels per canvas unit.
        private float pixelsPerUnit
        {
            get
            {
                Canvas canvas = GetComponentInParent<Canvas>();
                return activeSprite.pixelsPerUnit / (canvas != null ? canvas.referencePixelsPerUnit : 100f);
            }
        }

        // A sliced or tiled image needs only its borders; any other the whole sprite.
        public virtual float preferredWidth
        {
            get
            {
                if (activeSprite == null)
                {
                    return 0f;
                }
                Vector4 b = activeSprite.border;
                return (type == Type.Sliced || type == Type.Tiled ? b.x + b.z : activeSprite.rect.width) / pixelsPerUnit;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                if (activeSprite == null)
                {
                    return 0f;
                }
                Vector4 b = activeSprite.border;
                return (type == Type.Sliced || type == Type.Tiled ? b.y + b.w : activeSprite.rect.height) / pixelsPerUnit;
            }
        }

        public override void SetNativeSize()
        {
            if (activeSprite != null)
            {
                rectTransform.anchorMax = rectTransform.anchorMin;
                rectTransform.sizeDelta = activeSprite.rect.size / pixelsPerUnit;
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        private static readonly Regex s_Tag = new Regex(@"\G</?(b|i|size|color|material|quad)(=[^>]*)?>");
        private string m_Text = string.Empty;
        private TextGenerator m_TextCache;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;

        public FontStyle fontStyle { get; set; }

        public TextAnchor alignment { get; set; }

        public float lineSpacing { get; set; } = 1f;

        public HorizontalWrapMode horizontalOverflow { get; set; }

        public VerticalWrapMode verticalOverflow { get; set; }

        public TextGenerator cachedTextGenerator
        {
            get { return m_TextCache ?? (m_TextCache = new TextGenerator()); }
        }

        // Estimates: a wide (CJK) character is fontSize wide, any other half that; rich-text tags take no room.
        public virtual float preferredWidth
        {
            get
            {
                float widest;
                LineStarts(0f, out widest);
                return widest;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                float widest;
                float wrapWidth = horizontalOverflow == HorizontalWrapMode.Wrap ? rectTransform.rect.width : 0f;
                return LineStarts(wrapWidth, out widest).Count * fontSize * lineSpacing;
            }
        }

        public override void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender)
            {
                return;
            }
            float widest;
            float wrapWidth = horizontalOverflow == HorizontalWrapMode.Wrap ? rectTransform.rect.width : 0f;
            List<int> starts = LineStarts(wrapWidth, out widest);
            List<UILineInfo> lines = new List<UILineInfo>();
            foreach (int start in starts)
            {
                lines.Add(new UILineInfo { startCharIdx = start, height = fontSize });
            }
            cachedTextGenerator.lines = lines;
        }

        // Start index of every line: after each '\n' and, when wrapWidth > 0, where the line would run past it.
        private List<int> LineStarts(float wrapWidth, out float widest)
        {
            List<int> starts = new List<int> { 0 };
            float x = 0f;
            widest = 0f;
            for (int i = 0; i < m_Text.Length; i++)
            {
                Match tag = s_Tag.Match(m_Text, i);
                if (tag.Success)
                {
                    i += tag.Length - 1;
                    continue;
                }
                char c = m_Text[i];
                if (c == '\n')
                {
                    starts.Add(i + 1);
                    x = 0f;
                    continue;
                }
                float w = c >= '\u2E80' ? fontSize : fontSize * 0.5f;
                if (wrapWidth > 0f && x > 0f && x + w > wrapWidth)
                {
                    starts.Add(i);
                    x = 0f;
                }
                x += w;
                widest = Mathf.Max(widest, x);
            }
            return starts;
        }
    }

    // A mesh being built: vertices and the triangles over them, three indices each.
    public class VertexHelper
    {
        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public int currentVertCount
        {
            get { return m_Vertices.Count; }
        }

        public void Clear()
        {
            m_Vertices.Clear();
            m_Indices.Clear();
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = m_Vertices[i];
        }

        // Every triangle's three vertices in turn.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in m_Indices)
            {
                stream.Add(m_Vertices[i]);
            }
        }

        // Replaces the contents with these triangles, as the engine does.
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            Clear();
            m_Vertices.AddRange(verts);
            for (int i = 0; i < verts.Count; i++)
            {
                m_Indices.Add(i);
            }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);

        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);

        /// <summary>
        /// Unity's Shadow and Outline add copies of the vertices, offset by effectDistance and
        /// tinted with effectColor; here the mesh is left unchanged.
        /// </summary>
        public override void ModifyMesh(VertexHelper vh)
        {
        }
    }

    public class Outline : Shadow
    {
    }

    /// <summary>
    /// Unlike Unity's Mask and RectMask2D, neither one clips anything here, so children outside the
    /// rect stay visible.
    /// </summary>
    public class Mask : UIBehaviour
    {
    }

    public class RectMask2D : UIBehaviour
    {
    }
}
