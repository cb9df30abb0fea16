/*
 * Base for game windows. Awake caches the transform, GameObject and optional Popup and then calls
 * OnInit, while enabling and disabling add and remove the GameStart and Logout listeners. Open
 * stores the close callback, shows the popup, announces the window with WindowChange for the
 * back-button types, and then calls OnOpen. Close(msg) calls the callback once, sends CloseWindow,
 * and calls OnClose; it then either hides the popup, which stays cached, or drops the cache entry
 * and destroys the object. OnDestroy asks UIManager to unload the window's asset.
 */
using UnityEngine;
using System;
using XLua;

[Hotfix]
public class UIWin : MonoBehaviour
{
    /// <summary>
    /// Response and Block both send WindowChange and CloseWindow; they differ only in the
    /// parameterless Close, which closes for Response and does nothing for Block.
    /// </summary>
    [SerializeField]
    protected BackButtonInteractiveType _backButtonType;
    
    [HideInInspector]
    public WinID ID;
    
    protected Transform     _transform;
    protected GameObject    _gameObject;

    protected Popup         _popup;

    protected float         _popupMaskAlpha;

    private Action<object>   _onCloseCallback;
    
    protected virtual void OnInit() { }
    protected virtual void OnStart() { }
    
    /// <summary>
    /// Overrides must call base or mirror it, or the GameStart and Logout handlers go unregistered
    /// or stay attached after disable.
    /// </summary>
    protected virtual void OnMsgInit()
    {
        EventCenter.AddListener("GameStart", OnGameStart);
        EventCenter.AddListener("Logout", OnLogout);
    }

    protected virtual void OnMsgRemove()
    {
        EventCenter.RemoveListener("GameStart", OnGameStart);
        EventCenter.RemoveListener("Logout", OnLogout);
    }

    protected virtual void OnOpen(object openParams) { }
    protected virtual void OnClose() { }
    protected virtual void OnWinDestroy() { }


    protected virtual void OnGameStart(object args) { }
    protected virtual void OnLogout(object args){}

    void Awake()
    {
        _transform = transform;
        _gameObject = gameObject;
        _popup = _gameObject.GetComponent<Popup>();
        // The byte value 122 divided by 255, passed to Popup.Show on each Open.
        _popupMaskAlpha = 0.47843137f; // 122
        
        OnInit();
    }

	void Start ()
    {
        OnStart();
	}

    void OnEnable()
    {
        OnMsgInit();
    }

    void OnDisable()
    {
        OnMsgRemove();
    }

    void OnDestroy()
    {
        if(null != MonoSingleton<UIManager>.Instance)
        {
            MonoSingleton<UIManager>.Instance.UnloadAssetRequest(ID);
        }
        OnWinDestroy();
    }

    public void Open(Action<object> closeCallback = null, object openParams = null)
    {
        _onCloseCallback = closeCallback;
        
        if (null != _popup)
        {
            CoroutineProxy.Start(_popup.Show(_popupMaskAlpha));
        }
        switch(_backButtonType)
        {
            case BackButtonInteractiveType.Response:
                BackInfo info = new BackInfo(_gameObject.name);
                // The back-button path calls the parameterless Close, so a Block window ignores
                // it.
                info.close = Close;
                EventCenter.Invoke("WindowChange", info);
                break;
            case BackButtonInteractiveType.Block:
                goto case BackButtonInteractiveType.Response;
        }
        OnOpen(openParams);
    }

    public virtual void Close(object msg)
    {
        // Unity's overloaded bool test is false once the component is destroyed, so a late Close
        // does nothing.
        if(!this)
        {
            return;
        }

        if(null != _onCloseCallback)
        {
            _onCloseCallback(msg);
            // Cleared so a second Close does not call it again.
            _onCloseCallback = null;
        }

        switch (_backButtonType)
        {
            case BackButtonInteractiveType.Response:
                BackInfo info = new BackInfo(_gameObject.name);
                EventCenter.Invoke("CloseWindow", info);
                break;
            case BackButtonInteractiveType.Block:
                goto case BackButtonInteractiveType.Response;
        }

        OnClose();

        if (null != _popup)
        {
            CoroutineProxy.Start(_popup.Hide());
        }
        else
        {
            // The entry is removed first so that OpenWin will load a fresh instance next time.
            MonoSingleton<UIManager>.Instance.CleanWinCache(ID);
            Destroy(_gameObject);
        }
    }

    /// <summary>
    /// Passes null as msg to the close callback.
    /// </summary>
    public virtual void Close()
    {
        switch(_backButtonType)
        {
            case BackButtonInteractiveType.Response:
                Close(null);
                break;
            case BackButtonInteractiveType.Block:
                break;
        }
    }
}
