using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One channel row; pooled, so SetData may run many times on the same instance.
/// </summary>
public class CommunityViewItem : MonoBehaviour
{
	[SerializeField]
	private Image background;
	[SerializeField]
	private Button button;
	[SerializeField]
	private Image icon;
	[SerializeField]
	private Text hanzi;
	[SerializeField]
	private Text pinyin;

	void OnDestroy()
	{
		button.onClick.RemoveAllListeners();
	}

	public void SetData(Sprite sprite_background, Sprite sprite_icon, string strHanzi, string strPinyin, Color fontColor, UnityEngine.Events.UnityAction clickEvent)
	{
		background.sprite = sprite_background;
		// AddListener adds to the existing ones, so earlier ones are cleared first and a reused row
		// runs only the current channel's action.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(clickEvent);
		icon.sprite = sprite_icon;
		hanzi.text = strHanzi;
		// The label needs an Outline component or this line throws.
		hanzi.GetComponent<Outline>().effectColor = fontColor;
		pinyin.text = strPinyin;
		pinyin.color = fontColor;
	}
}
