/*
 * Holds two button references and removes every click listener from both when the component is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using LitJson;
using UnityEngine.Assertions;
using XLua;

public class TencentButtons : MonoBehaviour {

    public Button QQButton;

    public Button WXButton;

    void OnDestroy()
    {
        QQButton.onClick.RemoveAllListeners();
        WXButton.onClick.RemoveAllListeners();
    }

}
