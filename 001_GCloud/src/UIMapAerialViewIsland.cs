/*
 * Clickable island icon on the aerial map. Awake turns the object into a Button wired to a short
 * scale pulse and fills the name label from the island asset. The group view then drives greying,
 * label visibility and whether clicks animate, through the public setters.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 岛屿视图
/// </summary>
public class UIMapAerialViewIsland : MonoBehaviour
{
    [SerializeField]
    private Image _imageIcon;

    [SerializeField] 
    private RectTransform _rtNameLabelRoot;
    
    [SerializeField] 
    private Text _textName;
    
    [SerializeField] 
    private int _islandId;
    public int IslandId
    {
        get { return _islandId; }
    }
    
    [SerializeField]
    private BezierCurve _bezierCurveForPathGen;
    public BezierCurve BezierCurveForPathGen { get { return _bezierCurveForPathGen; } }

    private Button _buttonSelf;

    /// <summary>
    /// The name label is active only when this flag and _textVisibleOnImageScaleChanged are both
    /// true. Neither setter runs in Awake, so the label keeps its authored active state until one
    /// is called.
    /// </summary>
    private bool _textOpenState = true;
    private bool _textVisibleOnImageScaleChanged = false;

    private bool _clickAniEnable = true;

    private void Awake()
    {
        // Setting Transition to None leaves all click feedback to the scale tween in
        // OnButtonSelfClick.
        _buttonSelf = GameObjectUtils.EnsureComponent<Button>(gameObject);
        _buttonSelf.transition = Selectable.Transition.None;
        MapUtil.AddButtonClickListenerSafe(_buttonSelf, OnButtonSelfClick);

        if (AssetBundleManager.GetIslandAsset(IslandId) != null)
        {
            _textName.text = AssetBundleManager.GetIslandAsset(IslandId).islandName;
        }
    }

    private void OnDestroy()
    {
        MapUtil.RemoveButtonClickListenerSafe(_buttonSelf, OnButtonSelfClick);
        // Stops any scale tween still targeting this transform once the object is destroyed.
        DOTween.Kill(transform);
    }

    private void OnButtonSelfClick()
    {
        if (_clickAniEnable)
        {
            AudioPlayer.Play("UIClick.mp3");
            // Killing running tweens and resetting scale to 1 first stops rapid clicks from
            // stacking the pulse. The pulse goes up to 1.03 over 0.1 s, then back to 1 over 0.1 s.
            DOTween.Kill(transform);
            transform.localScale = Vector3.one;
            transform.DOScale(Vector3.one * 1.03f, 0.1f).SetEase(Ease.OutCirc).OnComplete(() =>
            {
                transform.DOScale(Vector3.one, 0.1f).SetEase(Ease.InCirc);
            });
            
            
        }
    }
    
    public void ToggleTextVisiblityOnImageScaleChanged(bool show)
    {
        _textVisibleOnImageScaleChanged = show;
        CheckTextVisiblity();
    }

    public void SetTextOpenState(bool open)
    {
        _textOpenState = open;
        CheckTextVisiblity();
    }

    public void SetClickAniEnableState(bool open)
    {
        _clickAniEnable = open;
    }

    private void CheckTextVisiblity()
    {
        MapUtil.SetGameObjectActiveStateSafe(_textVisibleOnImageScaleChanged && _textOpenState, _textName);
    }

    public void ToggleOpenState(bool open)
    {
        // 通用灰度管理逻辑
        if (this)
        {
            // `this` is false for a destroyed Unity object, so greying is skipped in that case,
            // while the text colour branch below still runs.
            Utils.SetGreyStatusRecursively(gameObject, open);
        }
        
        if (!open && _textName != null)
        {
            _textName.color = Color.grey;
        }
    }
}
