/*
 * Picks the Android or iOS payment sprite for the running platform, sizes the image to that
 * sprite, and hides the object on Tencent.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWantedPayIcon : MonoBehaviour
{
    public void SetType()
    {
        string type = UnityEngine.Application.platform == RuntimePlatform.Android ? "android" : "ios";
        var image = GetComponent<Image>();
        image.sprite = Global.assets.shopAssets.GetSprite(type);
        image.SetNativeSize();
        if (Global.platform == Platform.Tencent)
        {
            gameObject.SetActive(false);
        }
    }
}
