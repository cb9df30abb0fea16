/*
 * Removes every click listener from the guest and Facebook buttons when this object is destroyed,
 * then clears both references.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookButtons : MonoBehaviour {

    public Button guestButton;
    public Button facebookButton;

    void OnDestroy()
    {
        guestButton.onClick.RemoveAllListeners();
        facebookButton.onClick.RemoveAllListeners();

        guestButton = null;
        facebookButton = null;
    }
}
