/*
 * Holds the head image and sub-message text of a dropdown item.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessageDropDownItem : MonoBehaviour {

    public Image Head;
    public Text subMsg;
    
}
