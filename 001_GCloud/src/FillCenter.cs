/*
 * Draws the center of a nine-sliced UI Image as a separate mesh object instead of letting the
 * Image fill it, and keeps that mesh in step with the Image's rect, scale and position. Awake
 * reads the sprite borders, creates the mesh from a per-type cached prefab under a shared
 * container and sets its color or texture. LateUpdate then moves and resizes the mesh every frame.
 * A static list tracks the enabled instances: when more than one is enabled, fill is turned off on
 * all of them and the Image draws its own center again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class FillCenter : MonoBehaviour
{
    public FillCenterType type;
    public Color color;

    public Texture texture;

    /// <summary>
    /// An empty or "default" value is replaced in Awake by "default" plus a shared counter, giving
    /// "default0", "default1" and so on.
    /// </summary>
    public string identify = defaultIdentify;
    private static List<FillCenter> fillCenters;
    private static bool fillCenterEnable = false;
    /// <summary>
    /// Types whose shared material has already had its texture offset and scale set, so later
    /// instances of the same type leave it alone.
    /// </summary>
    private static List<FillCenterType> settedTypes = new List<FillCenterType>();
    private static int identifyIncrement = 0;
    private static string defaultIdentify = "default";

    public static Transform container
    {
        get
        {
            if (mContainer == null)
            {
                GameObject containerObj = GameObject.Find("FillCenter");
                if (containerObj != null)
                {
                    mContainer = containerObj.transform;
                }
            }
            return mContainer;
        }
    }

    private bool mFillEnabled;
    private static Dictionary<FillCenterType, GameObject> centerPrefabs = new Dictionary<FillCenterType, GameObject>();

    private bool isStarted;
    private Image image;
    private Vector3 lossyScale = Vector3.zero;
    /// <summary>
    /// Starts far from any real position, so the first Fill sees a change and places the mesh.
    /// </summary>
    private Vector3 position = new Vector3(-10000, -10000, -10000);
    private Rect rect = new Rect();
    private Rect centerRect = new Rect();
    private Vector4 border;
    private GameObject center;
    /// <summary>
    /// Base padding in canvas units. Awake scales it by how many sides have a border.
    /// </summary>
    private Vector2 scaleOffset = Vector2.one * 1.5f;
    private Vector3 positionOffset = Vector3.zero;
    private static Transform mContainer;

    void Awake()
    {
        // Checked before any other work, so when it is off no mesh is created and the component
        // removes itself.
        if (!fillCenterEnable)
        {
            Destroy(this);
            return;
        }
        
        if (fillCenters == null)
        {
            fillCenters = new List<FillCenter>();
        }

        if (container == null)
        {
            Destroy(this);

            Debug.LogError("FillCenter container not found.");
            return;
        }

        if (!fillCenterEnable)
        {
            Destroy(this);
            return;
        }

        if (string.IsNullOrEmpty(identify) || identify.Trim() == defaultIdentify)
        {
            identify = defaultIdentify + identifyIncrement++;
        }

        identify = identify.Trim();

        image = GetComponent<Image>();
        border = image.sprite.border;
        // Sprite border order is left, bottom, right, top. With only a left border, x becomes
        // -1.5; with both left and right borders, the two cancel to 0.
        positionOffset.x = (border.x != 0 ? -scaleOffset.x : 0) + (border.z != 0 ? scaleOffset.x : 0);
        positionOffset.y = (border.y != 0 ? -scaleOffset.y : 0) + (border.w != 0 ? scaleOffset.y : 0);
        // No border gives 0, one side gives 2 and both sides give 1. A left-only border makes this
        // 3, so the mesh grows by 3 and shifts 1.5 to the left.
        scaleOffset.x *= ((border.x != 0 || border.z != 0 ? (border.x == 0 || border.z == 0 ? 2 : 1) : 0));
        scaleOffset.y *= ((border.y != 0 || border.w != 0 ? (border.y == 0 || border.w == 0 ? 2 : 1) : 0));

        center = InstantiateCenter(type);
        center.transform.SetParent(container, false);

        if (type == FillCenterType.Color)
        {
            var meshRenderer = center.GetComponentInChildren<MeshRenderer>();
            meshRenderer.material.color = this.color;
        }
        else
        {
            var meshRenderer = center.GetComponentInChildren<MeshRenderer>();
            Material material = null;
            Texture texture = null;

            // Prefab types other than Texture share one material, so its UVs are set only by the
            // first instance of that type. The Texture type uses a per-instance material with this
            // component's own texture.
            if (type != FillCenterType.Texture)
            {
                material = meshRenderer.sharedMaterial;
                texture = material.mainTexture;

                if (settedTypes.Contains(type))
                {
                    texture = null;
                }
                else
                {
                    settedTypes.Add(type);
                }
            }
            else
            {
                texture = this.texture;
                material = meshRenderer.material;
            }

            if (texture != null)
            {
                // Crops the texture to the region inside the borders. For a 100-pixel-wide texture
                // with borders of 10 and 20, the offset is 0.1 and the scale is 0.7.
                Vector2 origin;
                origin.x = border.x / texture.width;
                origin.y = border.y / texture.height;
                Vector2 size;
                size.x = (texture.width - border.x - border.z) / texture.width;
                size.y = (texture.height - border.y - border.w) / texture.height;

                material.mainTexture = texture;
                material.mainTextureOffset = origin;
                material.mainTextureScale = size;
            }
        }

        fillEnabled = true;
    }

    public bool fillEnabled
    {
        get
        {
            return mFillEnabled;
        }
        set
        {
            mFillEnabled = value;
            if (center != null && image != null)
            {
                // While fill is on, the Image stops drawing its own center so the two don't
                // overlap. The mesh shows only if this object is active itself.
                image.fillCenter = !mFillEnabled;
                center.gameObject.SetActive(gameObject.activeSelf && mFillEnabled);
            }
        }
    }

    void Start()
    {
        Fill();

        isStarted = true;

        // Unity's OnEnable runs before Start and returns early there, so registration happens here
        // once Start is done.
        OnEnable();
    }

    void OnEnable()
    {
        if (!isStarted)
        {
            return;
        }

        if (center != null)
        {
            center.gameObject.SetActive(mFillEnabled);
        }

        fillCenters.Add(this);

        // A second registration turns fill off on every registered instance, this one included.
        if (fillCenters.Count > 1)
        {
            Debug.LogWarning("FillCenter can only active one at the same time. Current total count: " + fillCenters.Count);

            foreach (FillCenter fillCenter in fillCenters)
            {
                Debug.LogWarning(Utils.GetTransformPath(fillCenter.transform, true));
                fillCenter.fillEnabled = false;
            }
        }
        else
        {
            fillEnabled = true;
        }
    }

    void OnDisable()
    {
        if (center != null)
        {
            center.gameObject.SetActive(false);
        }

        if (fillCenters != null)
        {
            fillCenters.Remove(this);
        }
    }

    void OnDestroy()
    {
        if (center != null)
        {
            // The mesh lives under the container rather than under this object, so it has to be
            // destroyed here explicitly.
            Destroy(center);
        }
    }

    void LateUpdate()
    {
        Fill();
    }

    void Fill()
    {
        if (center == null)
        {
            return;
        }

        var rect = image.rectTransform.rect;
        var lossyScale = transform.lossyScale;
        var position = transform.position;
        var scaleChanged = false;
        var positionChanged = false;

        if (this.rect != rect)
        {
            var newRect = new Rect(rect);
            newRect.xMin += border.x;
            newRect.xMax -= border.z;
            newRect.yMin += border.y;
            newRect.yMax -= border.w;
            // The inner rect is the Image rect minus the borders. Size and center are compared
            // separately, so a pure move does not rescale the mesh.
            scaleChanged = centerRect.width != newRect.width || centerRect.height != newRect.height;
            positionChanged = centerRect.center != newRect.center;
            centerRect = newRect;
        }

        scaleChanged = scaleChanged || this.lossyScale != lossyScale;
        // A change in lossy scale also moves the center in world space, so it marks both scale and
        // position as changed.
        positionChanged = positionChanged || this.position != position || this.lossyScale != lossyScale;

        if (scaleChanged)
        {
            Vector3 scale = Vector3.forward;
            // Converts the inner rect size to canvas units through lossy scale and canvas scale,
            // then adds the padding and rounds. The z scale stays 1.
            scale.x = centerRect.width * lossyScale.x / Global.canvas.transform.localScale.x;
            scale.y = centerRect.height * lossyScale.y / Global.canvas.transform.localScale.y;
            scale.x = Mathf.Round(scale.x + scaleOffset.x);
            scale.y = Mathf.Round(scale.y + scaleOffset.y);
            center.transform.localScale = scale;
        }

        if (positionChanged)
        {
            // Maps the inner rect center from this object's local space to the canvas local space
            // and applies the border-side shift.
            Vector3 pos = Global.canvas.transform.InverseTransformPoint(transform.TransformPoint(centerRect.center));
            center.transform.localPosition = pos + positionOffset;
        }

        this.lossyScale = lossyScale;
        this.position = position;
        this.rect = rect;
    }

    private GameObject InstantiateCenter(FillCenterType type)
    {
        GameObject prefab;
        // Prefabs are loaded from Resources once per type and cached statically, so later
        // instances only call Instantiate.
        if (!centerPrefabs.TryGetValue(type, out prefab))
        {
            prefab = Resources.Load<GameObject>("Prefabs/FillCenter/" + type.ToString());
            centerPrefabs[type] = prefab;
        }
        return Instantiate(prefab);
    }
}
