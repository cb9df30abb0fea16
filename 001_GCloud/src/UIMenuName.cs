/*
 * Shows the player's VIP state and privilege badge beside the name, and opens the VIP panel when
 * tapped. Awake keeps the colour of the first Outline found under this object so UpdateStatus can
 * put it back when the player is not an active VIP. UpdateStatus reads Global.userData fresh each
 * time, so it must be called again whenever that data changes. OnVIPClick closes the enclosing
 * menu, if there is one, before the panel opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMenuName : MonoBehaviour
{
#pragma warning disable
    [SerializeField]
    private GameObject vip;
    [SerializeField]
    private GameObject carryOn;
    [SerializeField]
    private Image headBG;
    [SerializeField]
    private Image _vipIcon;
    [SerializeField]
    private Image privilege;
#pragma warning restore

    /// <summary>
    /// Keeps its default Color value when Awake finds no Outline.
    /// </summary>
    private Color outlineColor;

    private void Awake()
    {
        Outline outline = GetComponentInChildren<Outline>();
        if (null != outline)
        {
            outlineColor = outline.effectColor;
        }
    }

    public void UpdateStatus()
    {
        // Only these three statuses are handled; any other value leaves the VIP objects untouched,
        // while the privilege and name updates below still run.
        switch (Global.userData.Vip.Status)
        {
            case VIPStatus.vip:
                {
                    vip.SetActive(true);
                    _vipIcon.sprite = Global.assets.nickAssets.GetIcon(Global.userData.Vip.Status);
                    // An active VIP passes true here, and the overdue case below passes false.
                    Utils.SetImageGreyStatus(_vipIcon, true);
                    carryOn.SetActive(false);
                    headBG.sprite = Global.assets.nickAssets.GetHeadBG(true);
                }
                break;
            case VIPStatus.overdue:
                {
                    vip.SetActive(true);
                    _vipIcon.sprite = Global.assets.nickAssets.GetIcon(Global.userData.Vip.Status);
                    Utils.SetImageGreyStatus(_vipIcon, false);
                    // carryOn is shown only in the overdue case.
                    carryOn.SetActive(true);
                    headBG.sprite = Global.assets.nickAssets.GetHeadBG(false);
                }
                break;
            case VIPStatus.notVIP:
                {
                    vip.SetActive(false);
                    carryOn.SetActive(false);
                    headBG.sprite = Global.assets.nickAssets.GetHeadBG(false);
                }
                break;
        }

        // Visibility is set first and then read back through activeSelf, so the icon is looked up
        // only when the privilege type is not none.
        privilege.gameObject.SetActive(Global.userData.privilegeType != QQVipType.none);
        if (privilege.gameObject.activeSelf)
        {
            privilege.sprite = Global.assets.nickAssets.GetPrivilegeIcon(Global.userData.privilegeType);
            privilege.SetNativeSize();
        }

        // Takes the first Text under this object; the Outline on that same Text is the one
        // re-tinted below.
        Text nameText = GetComponentInChildren<Text>();
        nameText.color = Global.userData.Vip.Status == VIPStatus.vip ? NickAndIconsUtil.vipColor : Color.white;
        Outline outline1 = nameText.GetComponent<Outline>();
        if (null != outline1)
        {
            outline1.effectColor = Global.userData.Vip.Status == VIPStatus.vip ? Color.white : outlineColor;
        }
    }

    public void OnVIPClick()
    {
        // When this widget isn't under a UIMenu, closing the menu is skipped and the VIP panel
        // still opens.
        UIMenu uiMenu = GetComponentInParent<UIMenu>();
        if (null != uiMenu)
        {
            uiMenu.ToggleMenu();
        }
        VIPMgr.ShowPanel(VIPMgr.Source.none, Config.MainUITweenDuration);
    }
}
