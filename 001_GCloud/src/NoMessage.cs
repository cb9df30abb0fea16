/*
 * Sizes and shows a text bubble for a message with a dark or light background, and hides the
 * bubble when the message is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoMessage : MonoBehaviour
{
	private const float minWidth = 258;
	private const float padding = 56;
	private const float lineWidth = 14;

	public RectTransform textFrame;
	public Text text;
	public Transform spine;
	public GameObject darkBg;
	public GameObject lightBg;

	private void Awake()
	{
		textFrame.gameObject.SetActive(false);
	}

	public void SetText(string message, NoMessageWrapper.TextBgType textBgType)
	{
		if (!string.IsNullOrEmpty(message))
		{
			textFrame.gameObject.SetActive(true);
			text.text = message;
			float preferredWidth = text.preferredWidth + padding;
			if (preferredWidth < minWidth)
			{
				preferredWidth = minWidth;
			}
			else
			{
				// Wider text grows in whole 14-unit steps: text width 310 plus padding 56 gives
				// 366, and 258 + ceil(108/14)*14 = 370.
				preferredWidth = minWidth + Mathf.CeilToInt((preferredWidth - minWidth) / lineWidth) * lineWidth;
			}
			textFrame.sizeDelta = new Vector2(preferredWidth, textFrame.sizeDelta.y);
			darkBg.SetActive(textBgType == NoMessageWrapper.TextBgType.Dark);
			lightBg.SetActive(textBgType == NoMessageWrapper.TextBgType.Light);
		}
		else
		{
			textFrame.gameObject.SetActive(false);
		}
	}
}
