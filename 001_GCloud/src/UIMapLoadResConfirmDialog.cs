/*
 * Shows a single shared confirmation popup that asks whether to download island map resources, and
 * keeps the answer in a static flag. Callers run Show as a coroutine: it loads the dialog prefab
 * through Init, fills the localized texts with the download size and opens the popup.
 * WaitForFinish then yields until the popup closes, after which CanLoadIsland holds the choice.
 * Destroy removes the instance and clears the init flag, so the next Show loads the prefab again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XLua;

public class UIMapLoadResConfirmDialog : MonoBehaviour
{
    [SerializeField] private Text _textTips;
    [SerializeField] private Text _textResourceSize;
    [SerializeField] private Text _textButtonNo;
    [SerializeField] private Text _textButtonYes;
    [SerializeField] private Button _buttonNo;
    [SerializeField] private Button _buttonYes;
    /// <summary>
    /// Starts true, so CanLoadIsland reads true before any dialog is answered.
    /// </summary>
    private static bool canLoadIsland = true;
    private Popup _popup;
    
    private static UIMapLoadResConfirmDialog _instance;

    void Awake()
    {
        _buttonNo.onClick.AddListener(OnButtonNoClick);
        _buttonYes.onClick.AddListener(OnButtonYesClick);
        _popup = GetComponent<Popup>();
        _popup.independent = true;
    }

    void OnDestroy()
    {
        _buttonNo.onClick.RemoveListener(OnButtonNoClick);
        _buttonYes.onClick.RemoveListener(OnButtonYesClick);
    }

    public static bool CanLoadIsland
    {
        get { return canLoadIsland; }
    }

    public static IEnumerator Show(string downloadSize)
    {
        yield return Init();
        _instance.SetData(downloadSize);
        _instance.Show();
    }
    
    /// <summary>
    /// Set before the load begins, so a second Show during loading waits in Init's loop instead of
    /// loading another copy.
    /// </summary>
    private static bool _initialized;

    private static IEnumerator Init()
    {
        if (_instance == null && !_initialized)
        {
            _initialized = true;
            yield return MapUtil.LoadGameAssets("Map/UIMapLoadResConfirm",
                (request, resConfirmObj) => { _instance = resConfirmObj.GetComponent<UIMapLoadResConfirmDialog>(); });
        }
        else
        {
            // Yields frame by frame until the first caller's load callback assigns _instance.
            while (_instance == null && _initialized)
            {
                yield return null;
            }
        }
    }    
    
    
    public static IEnumerator WaitForFinish()
    {
        // If Show never created the dialog, this finishes at once.
        if (_instance != null)
        {
            while (_instance._popup.visible)
            {
                yield return null;
            }
        }
    }
    private static GameAssetRequest request;
    
    private void SetData(string strResourceSize)
    {
        _textTips.text = Language.GetText("ui.Map.MapLoadIsland.tip1");
        _textResourceSize.text = string.Format(Language.GetText("ui.Map.MapLoadIsland.resourceSize"), strResourceSize);
        _textButtonNo.text = Language.GetText("ui.Map.MapLoadIsland.btnTextNo");
        _textButtonYes.text = Language.GetText("ui.Map.MapLoadIsland.btnTextYes");        
    }

    private void Show()
    {
        CoroutineProxy.Start(_popup.Show());
    }

    private void Hide()
    {
        CoroutineProxy.Start(_popup.Hide());
    }

    private void OnButtonNoClick()
    {
        canLoadIsland = false;
        Hide();
    }

    private void OnButtonYesClick()
    {
        canLoadIsland = true;
        Hide();
    }

    public static void Destroy()
    {
        if (_instance)
        {
            Object.Destroy(_instance.gameObject);
            _instance = null;
        }

        // Cleared even when no instance exists, so a later Init starts a fresh load.
        _initialized = false;
    }
}
