/*
 * Moves its GameObject into one of the shared canvas containers on Awake. layer picks the Content
 * or Popup CanvasLayer of Global.canvas, and matchMode picks that layer's adaptive, matchHeight or
 * matchWidth RectTransform. The object's layer is forced to the UI layer along the way. Outside
 * the editor the component destroys itself in Start, once the reparenting is done, so it does no
 * further work.
 */
using UnityEngine;

/// <summary>
/// 设置UI到UI画布.
/// 自动将脚本所在的GameObject的Layer，设置为UI层.
/// 
/// 画布是一个 4:3 的虚拟画布，在不同分辨率下的表现：
/// - 在 16:9 等其宽度超过4:3时候，画布宽度会大于屏幕宽度
/// - 在 4:3 是，可视区域和画布一样大小
/// - 在 3:4 的时候，可视区域和画布一样宽，但可视区域的高度大于画布高度
/// 
/// 在画布中有三个容器：
/// - adaptive容器，能够自适应可视化区域，让其始终能够完全包裹整个画布，其高度或宽度有可能超过画布，不能保证其内容保持在画布中。
/// - matchWidth容器，起始的高度大小与画布一致，并且能够通过调节高度来让开始宽度和画布宽度一样，可以保证其内容保持在画布中。
/// - matchHeight容器，起始的宽度大小与画布一致，并且能够通过调节宽度来让开始高度和画布高度一样，可以保证其内容保持在画布中。
/// 
/// </summary>
public class CanvasLayout : MonoBehaviour
{
    public enum Layer
    {
        Content,
        Popup
    }

    public enum MatchMode
    {
        Adaptive,
        MatchHeight,
        MatchWidth
    }

    /// <summary>
    /// 窃取对象，实现UI层
    /// </summary>
    public Layer layer = Layer.Content;

    /// <summary>
    /// 匹配模式，确定窃取后对象在画布中的位置和比例
    /// </summary>
    public MatchMode matchMode = MatchMode.Adaptive;

    /// <summary>
    /// 是否让对象保持世界坐标
    /// </summary>
	[HideInInspector]
    public bool worldPositionStays = false;

    /// <summary>
    /// 在 WebGL 平台是否匹配高度而非宽度，目的是为了在横屏时尽可能显示更多内容
    /// </summary>
    [HideInInspector]
    public bool dontMatchWidthForWebGL = true;

    void Awake()
    {
        // Without a canvas nothing is moved; an error is logged unless this is an editor-time
        // nested prefab or the game is still at the Login status.
        if (Global.canvas == null)
        {
            if (Application.isEditor && transform.parent != null)
            {
                // 编辑器模式下嵌套 Prefab 可能会触发 Awake 的执行，
                // 但该时机可能无法获取 Global.canvas，所以忽略这种情况
            }
            else
            {
                if (Global.gameStatus != GameStatus.Login)
                {
                    Debug.LogError(string.Format("Global.canvas is null. Game status: {0} GameObject: {1}", Global.gameStatus, gameObject.name));
                }
            }

            return;
        }

        CanvasLayer canvasLayer;
        switch (layer)
        {
            default:
            case Layer.Content: canvasLayer = Global.canvas.content; break;
            case Layer.Popup: canvasLayer = Global.canvas.popup; break;
        }

        int uiLayer = LayerMask.NameToLayer("UI");
        if (gameObject.layer != uiLayer)
        {
            gameObject.layer = uiLayer;
        }

        // On WebGL, with dontMatchWidthForWebGL set, MatchWidth is turned into MatchHeight, and
        // the change is written back to matchMode itself.
        if (Utils.IsWebGL() && matchMode == MatchMode.MatchWidth && dontMatchWidthForWebGL)
        {
            matchMode = MatchMode.MatchHeight;
        }

        RectTransform container;
        switch (matchMode)
        {
            default:
            case MatchMode.Adaptive:
                container = canvasLayer.adaptive;
                break;

            case MatchMode.MatchHeight:
                container = canvasLayer.matchHeight;
                break;

            case MatchMode.MatchWidth:
                container = canvasLayer.matchWidth;
                break;
        }

        // With worldPositionStays false the local position, rotation and scale are kept, so the
        // object is laid out relative to the container.
        transform.SetParent(container, worldPositionStays);
    }

    void Start()
    {
        if (!Application.isEditor)
        {
            Object.Destroy(this);
        }
    }
}
