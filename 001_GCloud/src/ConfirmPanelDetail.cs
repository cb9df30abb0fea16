/*
 * One row of the detail list: Awake finds the icon and content children, and Init sets the sprite
 * at native size and the message text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPanelDetail : MonoBehaviour {

    Image icon;
    Text content;

    void Awake() {
        icon = transform.FindChild("icon").GetComponent<Image>();
        content = transform.FindChild("content").GetComponent<Text>();
    }

    public void Init(Sprite sprite, string msg) {
        icon.sprite = sprite;
        icon.SetNativeSize();
        content.text = msg;
    }
}
