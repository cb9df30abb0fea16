/*
 * Places a single view-or-build button over an island and reports clicks. Show stores the island
 * id and build flag, moves the root to the island's on-screen position, and picks the label and
 * background for building or viewing. A click passes the stored pair to OnButtonClickCallback, if
 * one is set.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMapViewIslandButton : MonoBehaviour
{
    [SerializeField]
    private RectTransform _rtIslandOperateBtnRoot;

    [SerializeField]
    private Button _buttonViewOrBuildIsland;

    [SerializeField]
    private Image _imageButtonBg;

    [SerializeField]
    private Text _textButtonLabel;

    [SerializeField]
    private Sprite _spriteViewIslandButtonBg;

    [SerializeField]
    private Sprite _spriteBuildIslandButtonBg;

    private int _islandId;
    private bool _isBuild;

    private UnityAction<int,bool> _onButtonClickCallback;

    // Use this for initialization
    void Awake()
    {
        MapUtil.AddButtonClickListenerSafe(_buttonViewOrBuildIsland, OnButtonViewOrBuildIslandClick);
    }

    void OnDestroy()
    {
        MapUtil.RemoveButtonClickListenerSafe(_buttonViewOrBuildIsland, OnButtonViewOrBuildIslandClick);
    }

    private void OnButtonViewOrBuildIslandClick()
    {
        if (OnButtonClickCallback != null )
        {
            OnButtonClickCallback(_islandId, _isBuild);
        }
    }

    public void Show(Vector3 worldPosition, int islandId, bool isBuild)
    {
        _islandId = islandId;
        _isBuild = isBuild;

        // Projects through the map camera to screen space, then back into the UI camera's world
        // space so the button sits over the island; the z from the first step is reused as depth
        // in the second.
        var screenPoint = Global.camera.cameraComponent.WorldToScreenPoint(worldPosition);
        screenPoint = Global.uiCamera.ScreenToWorldPoint(screenPoint);
        _rtIslandOperateBtnRoot.transform.position = screenPoint;

        MapUtil.SetTextSafe(_textButtonLabel,Language.GetText(_isBuild? "ui.map.tobuildisland" : "ui.map.viewisland"));
        _imageButtonBg.sprite = (_isBuild ? _spriteBuildIslandButtonBg : _spriteViewIslandButtonBg);

        MapUtil.SetGameObjectActiveStateSafe(true, _buttonViewOrBuildIsland.gameObject);
        MapUtil.SetGameObjectActiveStateSafe(true, _rtIslandOperateBtnRoot.gameObject);
    }

    public void Hide()
    {
        // Only the root is hidden; Show reactivates both the root and the button.
        MapUtil.SetGameObjectActiveStateSafe(false, _rtIslandOperateBtnRoot.gameObject);
    }

    public UnityAction<int, bool> OnButtonClickCallback
    {
        get
        {
            return _onButtonClickCallback;
        }
        set
        {
            _onButtonClickCallback = value;
        }
    }
}
