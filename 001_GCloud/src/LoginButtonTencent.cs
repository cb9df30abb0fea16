/*
 * Tencent login panel with wx, qq and iOS guest buttons. InitUI registers all three, OnOpen
 * adjusts the layout for the platform and verification state, and Init wires each button to
 * LoginMgr with login types 4, 3 and 10.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 腾讯平台登录，目前是QQ与wx
/// </summary>
public class LoginButtonTencent : LoginButtonBase
{
    private Button _wxButton;          //wx登录按钮
    private Button _qqButton;          //qq登录按钮
    private Button _iosGuestButton;     //iOS游客模式
    
    protected override void InitUI()
    {
        _buttonList.Clear();
        _wxButton = FindButton("WXButton/WXButton");
        _qqButton = FindButton("QQButton/QQButton");
        _iosGuestButton = FindButton("iOSGuestButton/GuestButton");
    }

    protected override void OnOpen()
    {
        // The guest button stays registered while hidden, so SetGrey still reaches it.
        if (Application.platform == RuntimePlatform.Android && null != _iosGuestButton)
        {
            _iosGuestButton.gameObject.SetActive(false);
        }

        if(Global.IsAppStoreVerify)
        {
            // During App Store verification, if the wx app is missing, its button is hidden and
            // the qq button's parent moves to x = 0, keeping its y and z.
            if (!PlatformUtil.IsWXInstalled())
            {
                _wxButton.gameObject.SetActive(false);
                var position = _qqButton.transform.parent.localPosition;
                _qqButton.transform.parent.localPosition = new Vector3(0, position.y, position.z);
            }
        }
    }

    public override void Init()
    {
        _qqButton.onClick.AddListener(OnQQLogin);
        _wxButton.onClick.AddListener(OnWXLogin);
        _iosGuestButton.onClick.AddListener(OnGuestLogin);
    }

    private void OnQQLogin()
    {
        ///QQ登录方式Type - 3
        LoginMgr.Instance.LoginByType(3);
    }

    private void OnWXLogin()
    {
        // Login type 4 is used for the wx button.
        LoginMgr.Instance.LoginByType(4);
    }

    private void OnGuestLogin()
    {
        ///游客登录方式为 - 10
        LoginMgr.Instance.LoginByType(10);
    }
}
