using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tab of a TabGroup: the button shows while it is not selected, the selected image while it is.
/// </summary>
public class TabButton : MonoBehaviour
{
    public Button button;
    public RectTransform selectedImage;

    public void SetSelected(bool selected)
    {
        button.gameObject.SetActive(!selected);
        selectedImage.gameObject.SetActive(selected);
    }
}
