/*
 * A row in a social list with a button, a text, a head image and two gap styles. Clicks run the
 * optional OnButtonClick callback and then always route through FriendsController. The source type
 * shifts or places the head, text and button.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialListItem : MonoBehaviour
{
	[SerializeField]
	private Button _button;
	[SerializeField]
	private Text _text;
	[SerializeField]
	private GameObject _itemGap;
	[SerializeField]
	private GameObject _itemGapFullLine;
	[SerializeField]
	private RectTransform _head;

	private LayoutElement _layoutElement;

	public UnityEngine.Events.UnityAction OnButtonClick { get; set; }

    public UnityEngine.UI.Button Button
    {
        get
        {
            return _button;

        }
    }

	public enum SourceType
	{
		Default,
		LeaderBorad,
		FreeSpins
	}

	private void Awake()
	{
		// SetWidth relies on this LayoutElement, so it works only after Awake has run.
		_layoutElement = base.GetComponent<LayoutElement>();
		_button.onClick.AddListener(ButtonClick);
	}

	private void ButtonClick()
	{
		if (OnButtonClick != null)
		{
			OnButtonClick();
		}

		FriendsController.GetInstance().Route(null, ShopType.None);
	}

	public void SetText(string value)
	{
		_text.text = value;
	}

	public void SetWidth(float value)
	{
		_layoutElement.preferredWidth = value;
	}

	public void SetItemGapStyle(bool isFullLine)
	{
		// Exactly one of the two gap objects is shown.
		_itemGap.gameObject.SetActive(!isFullLine);
		_itemGapFullLine.gameObject.SetActive(isFullLine);
	}

	public void SetSourceType(SourceType type)
	{
		// The offsets are added to the current values, so calling this twice with LeaderBorad
		// shifts the head and text by 116.
		if (SourceType.LeaderBorad == type)
		{
			float n = 58f;
			_head.anchoredPosition += new Vector2(n, 0f);
			_text.rectTransform.anchoredPosition += new Vector2(n, 0f);
			_text.rectTransform.sizeDelta += new Vector2(n, 0f);
		}

		if (type == SourceType.FreeSpins)
		{
			SetPos4FreeSpins();
		}
	}
	/// <summary>
	/// Unlike the leaderboard case, positions are set absolutely, so repeated calls give the same
	/// layout.
	/// </summary>
	void SetPos4FreeSpins()
	{
		_head.anchoredPosition = new Vector2(66f, 0f);
		_button.GetComponent<RectTransform>().anchoredPosition = new Vector2(-80, 0f);
		_text.GetComponent<RectTransform>().anchoredPosition = new Vector2(140, 0f);
	}
}
