/*
 * Union ranking help panel that only closes; its close button and the back handler both call
 * Hiding.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUnionRankHelpPanel : UnionUIBase
{
    public Button CloseBtn;

    public override void Awake()
    {
        base.Awake();
        CloseBtn.onClick.AddListener(OnCloseBtn);
    }

    public override void InitData(params object[] args)
    {
        base.InitData(args);
        SetBackInfo(OnCloseBtn);
    }

    void OnCloseBtn()
    {
        Hiding();
    }
}
