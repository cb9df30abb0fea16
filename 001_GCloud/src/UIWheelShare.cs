/*
 * A dialog asking the player to share, which shows the current MinLowerShareGoldMul multiplier in
 * its text and as an X-prefixed count. Both buttons close it: cancel passes false and share passes
 * true.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIWheelShare : UIWin
{
    public Button CancelBtn;
    public Button ShareBtn;
    public Text Desc;
    public Text AddNum;

    protected override void OnInit()
    {
        base.OnInit();
        CancelBtn.onClick.AddListener(OnCancelBtn);
        ShareBtn.onClick.AddListener(OnShareBtn);
    }
    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        // The QQ text is the default, and only a WX login swaps in the WX text, with both filled
        // from the same multiplier.
        var txt = string.Format(Language.GetText("ui.wheelshare.qq"), FriendsController.GetInstance().WheelShareController.MinLowerShareGoldMul);
        if (Global.loginType == (int)LoginType.WX)
        {
            txt = string.Format(Language.GetText("ui.wheelshare.wx"), FriendsController.GetInstance().WheelShareController.MinLowerShareGoldMul);
        }
        Desc.text = txt;
        AddNum.text = string.Format("X{0}", FriendsController.GetInstance().WheelShareController.MinLowerShareGoldMul);
    }
    void OnCancelBtn()
    {
        Close(false);
    }
    void OnShareBtn()
    {
        Close(true);
    }
}
