/*
 * Shows a window announcing a newly unlocked feature, built on the UIWin base and fed by
 * FucUnlockMgr. OnInit caches the manager's current unlock data, moves the dim mask under the
 * global canvas and wires the close button. OnOpen can replace that data by id, then attaches the
 * feature's role sprite to the Spine character, loops its animation list and fills the label
 * group, star count and description. The text canvas is hidden at first and pops in 0.5 s later.
 * OnClose and OnWinDestroy handle the mask themselves because it no longer sits under this window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIFucUnlock : UIWin
{
    /// <summary>
    /// Spine slot name that OnOpen passes to the attacher for the role sprite.
    /// </summary>
    public const string RoleSlot = "juese"; //spine插槽 角色slot
    public const string TextSlot = "wenzi"; //spine插槽 文字slot

    /// <summary>
    /// Found under this window in OnInit, then moved under the global canvas, so closing and
    /// destroying must handle it explicitly.
    /// </summary>
    private GameObject   _mask;

    [SerializeField]
    private Button       _closeBtn;

    [SerializeField]
    private GameObject   _spineGo; //Spine角色

    private AttachSpriteToSpine _unlockAttacher;
    /// <summary>
    /// Sprite cache that is looked up by unlock id.
    /// </summary>
    private ObjectCache _roleAssets;

    //道具字体
    [SerializeField]
    private GameObject _specialUnlockGo; //特殊功能解锁
    [SerializeField]
    private GameObject _bossUnlockGo; //疯狂模式解锁
    [SerializeField]
    private GameObject _normalUnlockGo; // 普通玩法解锁
    [SerializeField]
    private Image _specialId;
    [SerializeField]
    private Image _bossId;
    [SerializeField]
    private Image _normalId;
    [SerializeField]
    private Text _unlockStar;
    [SerializeField]
    private Text _unlockScript;  //解锁描述
    [SerializeField]              
    private CanvasGroup _uiCanvas;  //道具字体

    [SerializeField]
    private List<string>         _animationList = new List<string>();  //角色动画组

    private Canvas _canvas;
    private FucUnlockData _data;

    protected override void OnInit()
    {
        // Default data for a plain open; OnOpen replaces it when it receives an id.
        _data  = MonoSingleton<FucUnlockMgr>.Instance.curUnlockData;
        _roleAssets = transform.Find("RoleAssets").GetComponent<ObjectCache>();
        _mask  = transform.Find("UIFucUnlockMask").gameObject;
        // Passing false keeps the mask's local layout values under its new parent.
        _mask.transform.SetParent(Global.canvas.transform, false);
        _canvas = GetComponent<Canvas>();
        _canvas.sortingLayerID = SortingLayer.NameToID("UI");
        _unlockAttacher = _spineGo.GetComponentInChildren<AttachSpriteToSpine>();
        _closeBtn.onClick.AddListener(Close);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        // A null parameter keeps the manager's current unlock data; a non-null one must be a
        // string id, or the cast throws.
        if (openParams != null)
        {
            string id = (string)openParams;
            _data = MonoSingleton<FucUnlockMgr>.Instance.GetUnlockDataById(id);
        }
        _mask.SetActive(true);
        _spineGo.SetActive(true);
        _unlockAttacher.Attach(_roleAssets.GetSprite(_data.id), RoleSlot, 1f);
        _unlockAttacher.PlayAnimationList(_animationList, true);
        SetSpirteAndText();
    }

    private void SetSpirteAndText()
    {
        // The text canvas starts hidden so that UIShow can reveal it after the delay, including
        // when the window is reopened.
        _uiCanvas.gameObject.SetActive(false);
        // Only one of the three label groups stays active, because each branch turns off the other
        // two first. For example, "dungeon" shows the boss group, and "pet" falls through to the
        // normal group with sprite key "pet_unlockId".
        if(_data.id.Equals("superWheel") || _data.id.Equals("bet"))//本金大转 / 下注功能
        {
            _normalUnlockGo.SetActive(false);
            _bossUnlockGo.SetActive(false);
            LocalizationSprite.SetSprite(_specialId, _data.id + "_unlockId");
            _specialUnlockGo.SetActive(true);
        }
        else if (_data.id.Equals("dungeon"))//噩梦模式
        {
            _normalUnlockGo.SetActive(false);
            _specialUnlockGo.SetActive(false);
            LocalizationSprite.SetSprite(_bossId, _data.id + "_unlockId");
            _bossUnlockGo.SetActive(true);
        }
        else
        {
            _specialUnlockGo.SetActive(false);
            _bossUnlockGo.SetActive(false);
            LocalizationSprite.SetSprite(_normalId, _data.id + "_unlockId");
            _normalUnlockGo.SetActive(true);
        }
        _unlockStar.text = _data.star.ToString();
        // For example, "bet" reads the key "FucUnlock.script.bet".
        _unlockScript.text = Language.GetText("FucUnlock.script." + _data.id);
        // Runs on this object, so the reveal stops if the window is deactivated first.
        StartCoroutine(UIShow());
    }

    IEnumerator UIShow()
    {
        // The canvas appears 0.5 s after opening and grows from zero to full size over 0.3 s, so
        // it is fully shown 0.8 s after opening.
        yield return new WaitForSeconds(0.5f);
        _uiCanvas.gameObject.SetActive(true);
        _uiCanvas.transform.localScale = Vector3.zero;
        _uiCanvas.transform.DOScale(Vector3.one, 0.3f);
    }

    protected override void OnClose()
    {
        base.OnClose();
        // The mask is not a child of this window, so closing must hide it directly.
        _mask.SetActive(false);
    }

    protected override void OnWinDestroy()
    {
        // Destroying the window does not remove the mask, which lives under the global canvas, so
        // it is destroyed here unless it is already gone.
        if (_mask != null)
        {
            GameObject.Destroy(_mask);
        }
    }
}
