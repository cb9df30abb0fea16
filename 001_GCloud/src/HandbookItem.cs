/*
 * Draws one island slot in the handbook list: locked when no sprite is given, otherwise a scaled
 * portrait. It marks the current island with focus and shows a notice while HandbookMgr reports
 * the island can be lit. Clicks are forwarded with the island id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HandbookItem : MonoBehaviour
{
	private Action<int> _onClick;

	[SerializeField]
	private Image _role;

	[SerializeField]
	private GameObject _lock;

	[SerializeField]
	private GameObject _focus;

	[SerializeField]
	private GameObject _notice;

	public int IslandId { get; private set; }

	public void Init(int index, Action<int> onClick, Sprite role = null)
	{
		IslandId = index;
		_onClick = onClick;

		_lock.SetActive(role == null);
		_role.gameObject.SetActive(role != null);
		if (role != null)
		{
			_role.sprite = role;
			_role.SetNativeSize();
			// Scales the sprite so its shorter side becomes 93: a 186x300 native size gives factor
			// 2 and ends at 93x150.
			float scaleFactor = Mathf.Min(_role.preferredHeight, _role.preferredWidth)/93f;
			_role.rectTransform.sizeDelta/=scaleFactor;

		}

		_focus.SetActive(IslandId == Global.islandData.islandId);
		// Reads HandbookMgr.Instance, so the manager must be awake before Init runs.
		_notice.SetActive(HandbookMgr.Instance.CanLighten(IslandId));
	}

	public void LoseFocus()
	{
		_focus.SetActive(false);
	}

	public void ShowFocus()
	{
		_focus.SetActive(true);
	}

	public void OnClick()
	{
		if (_onClick != null)
			_onClick(IslandId);
	}
}
