/*
 * Base window and parameters for the fun-prop detail flow. Show builds a FunPropDetailParms from a
 * FunPropData and picks one of three subclass windows: using while the prop is active, use when
 * items are held, otherwise buy. OnOpen stores those parameters, picks an IPropType implementation
 * from the prop type and calls SetView, which subclasses override to fill their widgets. The
 * confirm handler then buys through TradeController or uses through FunPropMgr, and a refresh
 * event redraws the view.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 方便的传参数而已
/// </summary>
public class FunPropUseParam
{
    /// <summary>
    /// When true, confirming always buys, and the buy window closes after a successful trade
    /// instead of moving on to the use window.
    /// </summary>
    public bool buyButNotUse;
    public bool isHeightenMask;
    public FunPropUseParam(bool justBuy, bool heightenMask)
    {
        buyButNotUse = justBuy;
        isHeightenMask = heightenMask;
    }
}

public class ProtectPropUseParam : FunPropUseParam
{
    /// <summary>
    /// 1-用道具时；2-点击小岛进入朋友求援步骤时，才需要
    /// 能否送保护卡，可谓好生复杂
    /// </summary>
    public int friendUid;
    public FriendProtectPropStatus friendStatus;
    public bool isTargetIslandEmpty;
    public bool reachTimesLimit;

    public ProtectPropUseParam(int uid, FriendProtectPropStatus status, bool targetEmpty,
        bool timesLimit)
        : base(false, true)
    {
        friendUid = uid;
        friendStatus = status;
        isTargetIslandEmpty = targetEmpty;
        reachTimesLimit = timesLimit;
    }
}

/// <summary>
/// 中标枪和破坏的互免之后的表。
/// 从UIFunProp转过来必须用Show方法，否则会由于连个继承类而NullRefrence到UIPropTest
/// </summary>
public class UIFunPropDetail : UIWin
{
    protected class FunPropDetailParms
    {
        public FunPropData data;
        public string text;
        public FunPropStatus status;
        public FunPropUseParam useParam;
        public FunPropType type;
    }

    #region 组件
    [SerializeField]
    protected GameObject spineNode;
    [SerializeField]
    protected Button closeBtn;

    [SerializeField]
    protected Text text_time;
    [SerializeField]
    protected Text text_effectiveCount;


    [SerializeField]
    protected Text text_time_content;
    [SerializeField]
    protected Text text_effectiveCount_content;

    #endregion

    #region 构造方法
    protected IPropType PropType { get; private set; }
    protected FunPropDetailParms _parms;
    #endregion

    #region 静态数据
    /// <summary>
    /// Static so that Show can set it before the window exists; OnInit copies it into the instance,
    /// so it must be set before the window initialises.
    /// </summary>
    private static float s_popupMaskAlpha;
    #endregion

    #region 内部接口
    /// <summary>
    /// Each implementation ties one FunPropType to the shop property name passed to
    /// PaymentData.GetPropItem, its localisation name and its spine animation; Protect maps to
    /// "umbrella".
    /// </summary>
    protected interface IPropType
    {
        string GetPropertyName();
        void PlaySpine();
        string GetTypeName();
        FunPropType GetPropType();
    }

    private class MercyInterface : IPropType
    {
        public string GetPropertyName()
        {
            return "mercy";
        }

        public void PlaySpine()
        {
            
            CoroutineProxy.Start(FunPropSpine.Play(FunPropType.Mercy.ToString(),true));
        }

        public string GetTypeName()
        {
            return FunPropType.Mercy.ToString();
        }


        public FunPropType GetPropType()
        {
            return FunPropType.Mercy;
        }
    }

    private class PoliceInterface : IPropType
    {
        public string GetPropertyName()
        {
            return "police";
        }

        public void PlaySpine()
        {
            CoroutineProxy.Start(FunPropSpine.Play(FunPropType.Police.ToString(), true));
        }

        public string GetTypeName()
        {
            return FunPropType.Police.ToString();
        }

        public FunPropType GetPropType()
        {
            return FunPropType.Police;
        }
    }

    private class ProtectInterface : IPropType
    {
        public string GetPropertyName()
        {
            return "umbrella";
        }

        public void PlaySpine()
        {
            CoroutineProxy.Start(FunPropSpine.Play(FunPropType.Protect.ToString(), true));
        }

        public string GetTypeName()
        {
            return FunPropType.Protect.ToString();
        }

        public FunPropType GetPropType()
        {
            return FunPropType.Protect;
        }

        // 展示文字区
        private void CreateEnsureText(bool active)
        {
        }
    }
    #endregion

    public UIFunPropDetail()
    {
    }

    public static void Show(FunPropData data, FunPropUseParam paramOnUse = null)
    {
        FunPropDetailParms parms = new FunPropDetailParms();
        parms.text = data.type.ToString();
        parms.type = data.type;
        parms.useParam = paramOnUse;
        parms.data = data;
        s_popupMaskAlpha = 0.8f;
        // An active prop opens the using window whatever paramOnUse asks for.
        if (data.Status == FunPropStatus.Using)
        {
            UIFunPropUsing.Open(parms);
            return;
        }

        // ItemNum 2 with buyButNotUse false opens the use window, while ItemNum 2 with
        // buyButNotUse true, or ItemNum 0, opens the buy window.
        if (data.ItemNum > 0)
        {
            if (paramOnUse != null && paramOnUse.buyButNotUse)
                UIFunPropBuy.Open(parms);
            else
                UIFunPropUse.Open(parms);
        }
        else
            UIFunPropBuy.Open(parms);
    }

    private void SetType(FunPropType type)
    {
        // Types other than these three leave PropType unchanged.
        switch (type)
        {
            case FunPropType.Mercy:
                PropType = new MercyInterface();
                break;
            case FunPropType.Police:
                PropType = new PoliceInterface();
                break;
            case FunPropType.Protect:
                PropType = new ProtectInterface();
                break;
        }
    }

    #region Monobehavior

    protected override void OnInit()
    {
        base.OnInit();
        base._popupMaskAlpha = s_popupMaskAlpha;
    }
    protected override void OnStart()
    {
    }

    protected override void OnMsgInit()
    {
        base.OnMsgInit();
        closeBtn.onClick.AddListener(Hide);

        EventCenter.AddListener<object>("FunProp_DetailRefresh", RefreshData);

    }

    private void RefreshData(object data)
    {
        // A null payload keeps the current data and only redraws.
        if (data != null)
            _parms.data = (FunPropData)data;

        SetView();
    }

    protected override void OnMsgRemove()
    {
        base.OnMsgRemove();
        closeBtn.onClick.RemoveListener(Hide);

        EventCenter.RemoveListener<object>("FunProp_DetailRefresh", RefreshData);

    }
    protected override void OnOpen(object openParams)
    {
        // openParams must be a FunPropDetailParms as built by Show, since anything else becomes
        // null and SetType then throws. PropType is set before SetView because subclass views read
        // it.
        _parms = openParams as FunPropDetailParms;
        SetType(_parms.type);
        // 不需要调用基类的方法，否则就会方向流程反复。

        SetView();
    }

    protected override void OnClose()
    {
        // Closing destroys the window object, so _parms and PropType last only for one opening.
        Object.Destroy(_gameObject);
    }

    protected override void OnGameStart(object args)
    {
    }

    protected override void OnLogout(object args)
    {
    }
    #endregion

    protected virtual void SetView()
    {
    }

    #region 按键执行方法
    protected void OnEnsureBtnClick()
    {
        // The item count is read live from FunPropMgr, not from _parms.data, so a count that has
        // dropped to 0 since opening turns the button into a purchase.
        if ((_parms.useParam != null && _parms.useParam.buyButNotUse) //购买后使用
            || MonoSingleton<FunPropMgr>.Instance.GetFunPropData(PropType.GetPropType()).ItemNum <= 0)
            ExchangeProp();
        else
            UseProp();
    }

    protected void UseProp()
    {
        MonoSingleton<FunPropMgr>.Instance.UseProp(PropType.GetPropType(), _parms.useParam);
    }

    protected void ExchangeProp()
    {
        // Without payment data for "official" the click does nothing.
        if (!PaymentData.CheckDataBack("official"))
            return;

        UnityEngine.Events.UnityAction hideEvent = Hide;
        // The completion callback removes Hide from the local delegate. If it runs before the
        // check below, Hide is skipped and the window stays open; otherwise the window hides right
        // after the trade starts.
        TradeController.TradeGoods(PaymentData.GetPropItem(PropType.GetPropertyName()), () => hideEvent -= Hide, "action", string.Empty, 1);

        if (null != hideEvent)
            hideEvent();
        hideEvent = null;
    }

    protected void Hide()
    {
        base.Close();
    }
    #endregion
}
