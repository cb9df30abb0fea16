/*
 * Grows a help entry once at Start so its text fits. Each Text and its parent rect grow by how far
 * the text's preferred height exceeds its current height, and the LayoutElement grows by both
 * amounts.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpListItem : MonoBehaviour
{
    public Text questionText;
    public Text answerText;

    private LayoutElement layout;

    void Start()
    {
        layout = GetComponent<LayoutElement>();
        // A preferred height of 120 against a height of 80 adds 40; shorter text adds 0, so
        // nothing shrinks.
        Vector2 qd = new Vector2(0, Mathf.Max(questionText.preferredHeight - questionText.rectTransform.sizeDelta.y, 0));
        Vector2 ad = new Vector2(0, Mathf.Max(answerText.preferredHeight - answerText.rectTransform.sizeDelta.y, 0));
        questionText.rectTransform.sizeDelta += qd;
        answerText.rectTransform.sizeDelta += ad;
        RectTransform qp = questionText.rectTransform.parent as RectTransform;
        qp.sizeDelta += qd;
        RectTransform ap = answerText.rectTransform.parent as RectTransform;
        ap.sizeDelta += ad;
        layout.preferredHeight += qd.y + ad.y;
    }
}
