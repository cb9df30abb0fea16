/*
 * Slides the island screen's back-button bar and fun-prop bar in and out by tweening their
 * anchored positions. LateUpdate checks global UI, camera, popup and guide state every frame and
 * sets Visible. Visible only starts tweens when its value changes. The back button asks the camera
 * to switch to its Play status.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIIsland : UIWin
{
    [SerializeField]
    private Button _backBtn;

    private RectTransform _backBtnRootTrans;
    private RectTransform _funPropRootTrans;

    private Vector2 _showBackBtnPosition;
    private Vector2 _hideBackBtnPosition;

    private Vector2 _showFunPropPosition;
    private Vector2 _hideFunPropPosition;

    private FunPropEntranceRoot _funPropEntranceRoot;

    private bool _visible;

    /// <summary>
    /// The early return keeps tweens from restarting every frame. DOKill(false) stops a running
    /// tween without completing it, so the new tween starts from the current position.
    /// </summary>
    private bool Visible
    {
        get { return _visible; }
        set
        {
            if (_visible == value) return;
            _visible = value;

            _funPropRootTrans.DOKill(false);

            _funPropRootTrans.DOAnchorPos(_visible ? _showFunPropPosition : _hideFunPropPosition,
                Config.MainUITweenDuration);


            _backBtnRootTrans.DOKill(false);

            _backBtnRootTrans.DOAnchorPos(_visible ? _showBackBtnPosition : _hideBackBtnPosition,
                Config.MainUITweenDuration);
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        
        InitUI();

        //弹出面板初始化位置
        this._showFunPropPosition = this._funPropRootTrans.anchoredPosition;
        // Vector2.left is (-1, 0), so subtracting it times 100 adds 100 to x. A shown position of
        // (20, 0) therefore hides at (120, 0), to the right. The back button, by contrast, hides
        // 100 units to the left.
        this._hideFunPropPosition = this._showFunPropPosition - Vector2.left * 100;

        // Both bars start at their hidden positions, which matches _visible defaulting to false,
        // so the first true assignment slides them in.
        this._funPropRootTrans.anchoredPosition = this._hideFunPropPosition;

        this._showBackBtnPosition = this._backBtnRootTrans.anchoredPosition;
        this._hideBackBtnPosition = this._showBackBtnPosition - Vector2.right * 100;

        this._backBtnRootTrans.anchoredPosition = this._hideBackBtnPosition;
    }

    private void InitUI()
    {
        _funPropEntranceRoot = transform.Find("FunPropContainer/FunPropEntrance").GetComponent<FunPropEntranceRoot>();

        _backBtnRootTrans = transform.Find("BackContainer").GetComponent<RectTransform>();
        _funPropRootTrans = transform.Find("FunPropContainer").GetComponent<RectTransform>();
        
        _backBtn.onClick.AddListener(BackWheel);
    }

    private void LateUpdate()
    {
        // Any one of these conditions hides both bars, including a guide step above zero.
        if (!Global.mainUIVisible || 
            Global.camera.status != CameraStatus.Island ||
            Global.camera.focusing ||
            Global.isPopup ||
            Global.userData.guide > 0)
        {
            Visible = false;
        }
        else
        {
            Visible = true;
        }
        // Runs every frame, whether or not visibility changed.
        _funPropEntranceRoot.RefreshOpenStatus();
    }
    
    void BackWheel()
    {
        CoroutineProxy.Start(Global.camera.Play(CameraStatus.Play));
    }
}
