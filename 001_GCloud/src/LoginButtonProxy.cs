/*
 * Loads the platform's LoginButton prefab once, parents the instance under this object, and keeps
 * its LoginButtonBase so the buttons can be greyed later.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 登录按钮转接器 - 根据不同平台创建相应登陆按钮
/// </summary>
public class LoginButtonProxy : MonoBehaviour
{
    /// <summary>
    /// The request is static, so every proxy shares one request and destroying any proxy unloads
    /// it.
    /// </summary>
    private static GameAssetRequest s_assetRequest;

    //按钮对象
    private LoginButtonBase _loginButton;

    //是不是已经创建按钮
    public bool IsButtonCreated
    {
        get { return null != _loginButton; }
    }

    public IEnumerator CreateLoginButtons()
    {
        if (null == _loginButton)
        {
            s_assetRequest = GameAssets.LoadAsync<GameObject>(GameAssets.PlatformPath + "LoginButton");
            yield return s_assetRequest;

            var gameObjInstance = Instantiate(s_assetRequest.asset as GameObject);
            // Passing false keeps the prefab's local layout under the new parent.
            gameObjInstance.transform.SetParent(transform, false);
            _loginButton = gameObjInstance.GetComponent<LoginButtonBase>();
            // For an active prefab, Instantiate has already run the panel's Awake, so its buttons
            // are found before Init adds listeners.
            _loginButton.Init();
        }
        yield break;
    }

    private void OnDestroy()
    {
        if (s_assetRequest != null)
        {
            s_assetRequest.Unload();
        }
        s_assetRequest = null;
    }
    
    public void SetGreyStatus(bool isGrey)
    {
        if (null != _loginButton)
        {
            _loginButton.SetGrey(isGrey);
        }
    }
}
