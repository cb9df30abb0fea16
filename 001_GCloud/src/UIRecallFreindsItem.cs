/*
 * Drives one selectable friend row in the recall-friends list. The row finds its checkbox, name
 * and energy texts by child name and shows the data given by SetItem. A click flips its own check
 * mark and reports its index, and while enabled the row follows the select-all event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRecallFreindsItem : MonoBehaviour {
	private Transform _transform;

	private Text _energyText;
	private Text _nameText;
	private Image _selectImage;
	
	private int _index;
	private FriendData _friendData;
	private bool _isSelect;

	private void Awake () {
		InitUI();
	}

	private void InitUI() {
		_transform = transform;
		_transform.GetComponent<Button>().onClick.AddListener(OnClickItem);

		// Only direct children named CheckBox, Name or Energy are bound; the check mark is the
		// Checked child under CheckBox.
		for (int i = 0, l = _transform.childCount; i < l; i++) {
			var child = _transform.GetChild(i);
			switch (child.name) {
				case "CheckBox":
					_selectImage = child.Find("Checked").GetComponent<Image>();
					break;
				case "Name":
					_nameText = child.GetComponent<Text>();
					break;
				case "Energy":
					_energyText = child.GetComponent<Text>();
					break;
			}
		}
	}

	private void OnEnable () {
		EventCenter.AddListener("OnRecallSelectAllChange", OnSelectAllChange);
	}

	private void OnDisable () {
		EventCenter.RemoveListener("OnRecallSelectAllChange", OnSelectAllChange);
	}
	
	public void SetItem(int index, FriendData friendData, bool isSelect) {
		_index = index;
		_friendData = friendData;
		_isSelect = isSelect;
		_energyText.text = string.Format("+{0}", RecallFriendsData.data.callReward);
		_nameText.text = _friendData.name.ShortenNick(6);
		_selectImage.enabled = _isSelect;
	}

	private void OnClickItem() {
		_isSelect = !_isSelect;
		_selectImage.enabled = _isSelect;
		// The row toggles itself before announcing the click, so listeners receive only the index
		// and must track the new state on their own.
		EventCenter.Invoke("OnRecallItemClick", _index);
	}

	private void OnSelectAllChange(object isSelect) {
		_isSelect = (bool) isSelect;
		_selectImage.enabled = _isSelect;
	}
}
