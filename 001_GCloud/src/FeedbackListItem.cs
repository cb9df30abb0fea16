/*
 * Sizes a feedback chat bubble to fit its message. The first message set on any item measures that
 * item's padding between background and text and derives the text size limits, stored in statics
 * and shared by all items. Each later change clamps the text width, sets its height from
 * preferredHeight, and resizes the background and LayoutElement to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeedbackListItem : MonoBehaviour
{
    public Text text;
    public HeadImage _head;
    public RectTransform background;

    [HideInInspector]
    public int feedbackType;

    private static Vector2 backgroundDeltaSize = Vector2.zero;
    private static Vector2 backgroundMin = new Vector2(162, 100);

    private static Vector2 textMin;
    private static Vector2 textMax;

    private LayoutElement layout;

    private void Awake()
    {
        layout = GetComponent<LayoutElement>();
        if (_head != null)
        {
            _head.SetHead(Global.userData.head, Global.userData.headUrl);
        }
    }

    public string message
    {
        get
        {
            return text.text;
        }
        set
        {
            // Example: background 200x120 and text 180x100 give padding (20,20), so textMin is
            // (142,80) and the bubble is never smaller than 162x100.
            if (backgroundDeltaSize == Vector2.zero)
            {
                backgroundDeltaSize = background.sizeDelta - text.rectTransform.sizeDelta;
                textMin = backgroundMin - backgroundDeltaSize;
                textMax = new Vector2(text.rectTransform.rect.width, int.MaxValue);
            }

            // Unchanged text returns early and skips the resize.
            if (text.text == value)
            {
                return;
            }

            text.text = value;
            float preferredWidth = text.preferredWidth;
            float width = Mathf.Clamp(preferredWidth, textMin.x, textMax.x);
            Vector2 textSize = new Vector2(width, textMin.y);
            text.rectTransform.sizeDelta = textSize;
            // The width is applied first so preferredHeight is measured at that width; a 40-high
            // line is raised to 80.
            textSize.y = Mathf.Clamp(text.preferredHeight, textMin.y, textMax.y);
            background.sizeDelta = textSize + backgroundDeltaSize;
            layout.preferredHeight = background.sizeDelta.y;
            // Text wider than the maximum wraps, so it is left-aligned; shorter text is centered.
            text.alignment = preferredWidth > textMax.x ? TextAnchor.MiddleLeft : TextAnchor.MiddleCenter;
        }
    }
}
