/*
 * Lays out one assistant list row in one of two horizontal arrangements. UIAssistant.UpdateData
 * calls SetData on each pooled row, passing true unless the scene has exactly five icons, and
 * pairs true with a 204 row height and false with 144.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIAssistantListItem : MonoBehaviour
{
    public Image img;
    public Text title;
    public Text desc;
    public GameObject line;
    public Image titleBg;

    /// <summary>
    /// Only x positions and widths are set, and each element keeps its current y. Reusing a pooled
    /// row in either layout therefore gives the same result however often it is applied.
    /// </summary>
    public void SetData(bool isHight)
    {
        if (isHight)
        {
            img.transform.localPosition             =   new Vector3(-135, 0, 0);
            title.transform.localPosition           =   new Vector3(-36, title.transform.localPosition.y, 0);
            titleBg.transform.localPosition         =   new Vector3(36, titleBg.transform.localPosition.y, 0);
            var titleRect                           =   (RectTransform)title.transform;
            titleRect.sizeDelta                     =   new Vector2(280, titleRect.sizeDelta.y);
            desc.transform.localPosition            =   new Vector3(-36, desc.transform.localPosition.y, 0);
            var desctRect                           =   (RectTransform)desc.transform;
            desctRect.sizeDelta                     =   new Vector2(280, desctRect.sizeDelta.y);
        }
        else
        {
            // The false layout moves the image and text further left. It widens the title to 376
            // and the description to 333, where the true layout uses 280 for each.
            img.transform.localPosition             =   new Vector3(-172, 0, 0);
            title.transform.localPosition           =   new Vector3(-82, title.transform.localPosition.y, 0);
            titleBg.transform.localPosition         =   new Vector3(-27, titleBg.transform.localPosition.y, 0);
            var titleRect                           =   (RectTransform)title.transform;
            titleRect.sizeDelta                     =   new Vector2(376, titleRect.sizeDelta.y);
            desc.transform.localPosition            =   new Vector3(-82, desc.transform.localPosition.y, 0);
            var desctRect                           =   (RectTransform)desc.transform;
            desctRect.sizeDelta                     =   new Vector2(333, desctRect.sizeDelta.y);
        }
    }
}
