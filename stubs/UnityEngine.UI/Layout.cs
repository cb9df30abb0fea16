// Stand-in for the Unity engine's UI layout and canvas parts (UnityEngine.UI): layout components keep their settings (no layout pass runs), CanvasScaler scales the canvas to the screen.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        public virtual float preferredWidth { get; set; } = -1f;

        public virtual float preferredHeight { get; set; } = -1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();

        public TextAnchor childAlignment { get; set; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }

        public bool childForceExpandWidth { get; set; } = true;

        public bool childForceExpandHeight { get; set; } = true;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
    }

    public static class LayoutRebuilder
    {
        // No layout pass runs here: sizes and positions stay as the code set them.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);

        public float matchWidthOrHeight { get; set; }

        // Scales with the screen size as the game's canvases do: width and height fits blended in log space by
        // matchWidthOrHeight; the canvas then covers the screen in canvas units.
        protected virtual void OnEnable()
        {
            Handle();
        }

        protected virtual void Update()
        {
            Handle();
        }

        private void Handle()
        {
            float logWidth = Mathf.Log(Screen.width / referenceResolution.x, 2f);
            float logHeight = Mathf.Log(Screen.height / referenceResolution.y, 2f);
            float scale = Mathf.Pow(2f, Mathf.Lerp(logWidth, logHeight, matchWidthOrHeight));
            GetComponent<Canvas>().scaleFactor = scale;
            ((RectTransform)transform).sizeDelta = new Vector2(Screen.width / scale, Screen.height / scale);
        }
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }
}
