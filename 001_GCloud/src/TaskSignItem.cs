/*
 * Draws one sign-in day from DailySignModel.GetData(index). The label key uses index + 1, so index
 * 0 reads "UI.dailybonus.day1". A day shows as done if it lies before DayIndex, or is DayIndex
 * itself once Rewarded is true. For example, with DayIndex 2 and Rewarded false, items 0 and 1 are
 * done. Icons of days not yet done are greyed. Pet rewards hide the icon and count and show the
 * optional pet background instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskSignItem : MonoBehaviour
{
	[SerializeField]
	private Text _dayIndex;

	[SerializeField]
	private Text _num;

	[SerializeField]
	private Image _petBg;

	[SerializeField]
	private GameObject _done;

	[SerializeField]
	private ShopIconWrapper _icon;

	public void Clear()
	{
		base.gameObject.SetActive(false);
	}

	public void Init(int index)
	{
		SignRewardData data = DailySignModel.Instance.GetData(index);
		_dayIndex.text = Language.GetText($"UI.dailybonus.day{index + 1}");
		_num.text = Utils.FormatNum(data.Num);
		_done.SetActive(DailySignModel.Instance.DayIndex > index || (DailySignModel.Instance.DayIndex == index && DailySignModel.Instance.Rewarded));
		Utils.SetImageGreyStatus(_icon.gameObject, !_done.activeSelf);
		if (data.PetId > 0)
		{
			if (_petBg != null)
			{
				_petBg.enabled = true;
				Utils.SetImageGreyStatus(_petBg.gameObject, !_done.activeSelf);
			}
			_icon.gameObject.SetActive(false);
			_num.enabled = false;
		}
		else
		{
			if (_petBg != null)
			{
				_petBg.enabled = false;
			}
			_icon.gameObject.SetActive(true);
			_icon.SetIcon(data.Img);
			_num.enabled = true;
		}
		base.gameObject.SetActive(true);
	}
}
