/*
 * Shows or hides this object to follow a mask flag. It starts from Global.maskActive, then follows
 * each InternalMaskActive event, whose argument must be a bool.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasMask : MonoBehaviour {
    private void Awake() {
        EventCenter.AddListener("InternalMaskActive", OnMaskActive);
        gameObject.SetActive(Global.maskActive);
    }

    private void OnDestroy() {
        EventCenter.RemoveListener("InternalMaskActive", OnMaskActive);
    }

    private void OnMaskActive(object args) {
        bool active = (bool)args;
        // Stops here if the component has already been destroyed.
        if (!this) {
            return;
        }
        gameObject.SetActive(active);
    }
}
