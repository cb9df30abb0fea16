/*
 * Each frame, when the parent's width changes, resizes this dashed image to a whole number of
 * sprite-width tiles and centres it in the parent.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class DashLineFixedWidth : MonoBehaviour {
    private RectTransform rectTransform;
    private float offsetWidth;
    private float imageWidth;
    private float width;

    void Start() {
        rectTransform = transform as RectTransform;
        // Combined left and right inset of the rect as laid out at start.
        offsetWidth = rectTransform.offsetMin.x - rectTransform.offsetMax.x;
        Image image = GetComponent<Image>();
        imageWidth = image.sprite.textureRect.width;
    }

    void Update() {
        OnWidthChanged();
    }

    void OnWidthChanged() {
        RectTransform parent = transform.parent as RectTransform;
        if (parent != null) {
            // Width starts at 0, so the first Update lays out unless the parent is zero wide.
            if (width != parent.rect.width) {
                width = parent.rect.width;
                // Example: width 205, offsetWidth 5 and tile 20 give ceil(10)*20 = 200, so each
                // side is inset by 2.5.
                float realWidth = Mathf.Ceil((width - offsetWidth) / imageWidth) * imageWidth;
                rectTransform.offsetMin = new Vector2((width - realWidth) * 0.5f, rectTransform.offsetMin.y);
                rectTransform.offsetMax = new Vector2(-(width - realWidth) * 0.5f, rectTransform.offsetMax.y);
            }
        }
    }
}
