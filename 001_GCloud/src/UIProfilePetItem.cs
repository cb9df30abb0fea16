/*
 * Click handler for a profile pet item that shows a two-second tip when all items are hidden or
 * this item is not shown.
 */
using UnityEngine;

public class UIProfilePetItem : MonoBehaviour
{
    public bool isShow;

    public void OnClickBtn()
    {
        if (UIProfile.isAllHide)
        {
            TopTip.Show(Language.GetText("UI.UIProfile.tip1"), 2f);
            return;
        }

        if (!isShow) TopTip.Show(Language.GetText("UI.UIProfile.tip2"), 2f);
    }
}
