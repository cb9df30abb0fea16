/*
 * Shows a popup that lists the rewards of one StarUpBox, with at most three entries.
 * ShowRewardPanel moves the popup to the box's position, sets the background height from the
 * reward count, fills one slot per reward and hides the unused slots. Any mouse or touch press
 * seen in Update closes it again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StarUpRewardShowPanel : MonoBehaviour {

	//显示奖励列表
	public GameObject[] rewardList;
	public GameObject reward;
	/// <summary>
	/// Background heights by reward count: 1 → 110, 2 → 182, 3 → 235. The count must therefore be 1
	/// to 3.
	/// </summary>
	private int[] _rewardPoss = new int[] {110, 182, 235};
	private bool _isRewardShow;

	private bool IsRewardShow
	{
		set
		{
			// An unchanged value skips SetActive.
			if (_isRewardShow == value)
			{
				return;
			}
			_isRewardShow = value;
			reward.SetActive(_isRewardShow);
		}
		get
		{
			return _isRewardShow;
		}
	}

	void Awake(){
		// The field is seeded from the object's real active state, so the false assignment below
		// does deactivate a reward panel that starts out active.
		_isRewardShow = reward.activeSelf;
		IsRewardShow = false;
	}

	/// <summary>
	/// 显示奖励列表
	/// </summary>
	/// <param name="box"></param>
	public void ShowRewardPanel(StarUpBox box)
	{
		Transform target = box.transform;

		this.IsRewardShow = true;
		this.transform.localPosition = new Vector3(target.localPosition.x, target.localPosition.y, 0);

		((RectTransform)reward.transform).sizeDelta = new Vector3(180, _rewardPoss [box.Data.rewards.Count - 1]);
		
		int i = 0;
		foreach (KeyValuePair<string, long> pair in box.Data.rewards) {
			rewardList [i].gameObject.SetActive (true);
			var image = rewardList [i].transform.Find ("icon").gameObject.GetComponent<Image> ();
			image.sprite = Global.userData.GetUserPropertyData (pair.Key).IconSprite;
			image.SetNativeSize ();
			rewardList [i].transform.Find ("count").gameObject.GetComponent<Text> ().text = Utils.ShortenMoney (pair.Value);
			i++;
		}
		// Slots past the last reward are hidden, so entries from a box shown earlier do not stay
		// visible.
		for (var j = i; j < 3; j++) {
			rewardList [j].gameObject.SetActive (false);
		}
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			if (this.IsRewardShow)
			{
				this.IsRewardShow = false;
			}
		}
	}
}
