/*
 * Removes every click listener from the guest and LINE buttons when this object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineButtons : MonoBehaviour {

    public Button guestButton;
    public Button lineButton;

    void OnDestroy()
    {
        guestButton.onClick.RemoveAllListeners();
        lineButton.onClick.RemoveAllListeners();
    }
}
