/*
 * Facebook and guest login panel. InitUI registers both buttons, and Init must come after Awake
 * because it uses the fields InitUI sets; it wires the buttons to LoginMgr with login types 1 and
 * 0.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// FaceBook平台登录按钮
/// </summary>
public class LoginButtonFacebook : LoginButtonBase
{
    private Button _facebookButton;    //facebook登录按钮
    private Button _guestButton;       //游客登录按钮
    
    protected override void InitUI()
    {
        // Clearing first leaves only this panel's buttons registered.
        _buttonList.Clear();

        _facebookButton = FindButton("FacebookButton");
        _guestButton = FindButton("GuestButton");

    }

    public override void Init()
    {
        _facebookButton.onClick.AddListener(OnLogin);
        _guestButton.onClick.AddListener(OnGuestLogin);
    }

    private void OnLogin()
    {
        ///FaceBook平台的登录方式为 - 1
        LoginMgr.Instance.LoginByType(1);
    }

    private void OnGuestLogin()
    {
        ///游客登录方式为 - 0
        LoginMgr.Instance.LoginByType(0);
    }
}
