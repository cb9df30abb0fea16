/*
 * Use window for a fun prop held in stock, opened by UIFunPropDetail.Show or after a purchase in
 * the buy window. It shows the prop's title, description, remaining count and maximum time and
 * count, and its confirm button goes through the base OnEnsureBtnClick. OnHidePanel, registered as
 * the close callback, plays the prop's spine animation when the window reports success.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 中标枪和破坏的互免之后的表。
/// 使用道具表
/// </summary>
public class UIFunPropUse : UIFunPropDetail
{
    #region 组件
    [SerializeField]
    private Text text_title;
    [SerializeField]
    private Text text_remainProp;
    [SerializeField]
    private Text text_desc;
    [SerializeField]
    private Button ensureBtn;
    [SerializeField]
    private Text text_greenBtn;

    #endregion


    #region 生命走起
    protected override void OnMsgInit()
    {
        base.OnMsgInit();

        ensureBtn.onClick.AddListener(OnEnsureBtnClick);
    }

    protected override void OnMsgRemove()
    {
        base.OnMsgRemove();

        ensureBtn.onClick.RemoveListener(OnEnsureBtnClick);
    }
    #endregion

    #region 脚本调用

    public static new void Open(object parms = null)
    {
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIFunPropUse, OnHidePanel, parms));
    }

    private static UIFunPropUse GetInstance()
    {
        return MonoSingleton<UIManager>.Instance.GetWinInstance(WinID.UIFunPropUse) as UIFunPropUse;
    }

    private static void OnHidePanel(object buySuccess)
    {
        bool isSuccess = false;
        // A null result counts as failure, and a non-bool result throws when unboxed.
        if (buySuccess != null)
            isSuccess = (bool)buySuccess;
        // The instance is looked up again because this handler is static, and PlaySpine needs that
        // instance's PropType to be set.
        if(isSuccess && GetInstance() != null)
            GetInstance().PropType.PlaySpine();
    }
    #endregion

    protected override void SetView()
    {
        base.SetView();
        SetText();
    }

    private void SetText()
    {
        text_desc.text = Language.GetText("FunProp.Detail.desc." + PropType.GetTypeName());
        text_title.text = Language.GetText("FunProp.Name." + PropType.GetTypeName());
        text_greenBtn.text = Language.GetText("Common.ok");
        // The button shows a plain OK label, so its price icon is hidden.
        text_greenBtn.GetComponentInChildren<Image>().enabled = false;
        text_remainProp.text = string.Format(Language.GetText("FunProp.Detail.propNum"), MonoSingleton<FunPropMgr>.Instance.GetFunPropData(PropType.GetPropType()).ItemNum);
        text_time.text = _parms.data.GetMaxEffectiveTime();
        text_effectiveCount.text = _parms.data.GetMaxEffectiveCount();
        text_remainProp.gameObject.SetActive(true);
    }

    private void Update()
    {
    }
}
