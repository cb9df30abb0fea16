/*
 * Panel whose close button and SetBackInfo both route to OnClose, which hides it; on
 * initialisation it raises an ActivitiesUpdate event for the family entry with notice set to
 * false.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUnionUnlockPanel : UnionUIBase
{
    public Button _CloseButton;

    public override void Awake()
    {
        base.Awake();
        _CloseButton.onClick.AddListener(OnClose);
    }

    public override void InitData(params object[] args)
    {
        base.InitData(args);
        SetBackInfo(OnClose);
        Show();
    }

    private void Show()
    {
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "family", "notice", false));
    }

    public void OnClose()
    {
        Hiding();
    }
}
