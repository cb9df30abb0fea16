/*
 * Fills one leaderboard row when data is assigned: rank badge or number, decorated nickname, star
 * count, head image and union label. The head click builds a CheckIslandInfo for that player at
 * click time.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardListItem : MonoBehaviour
{
	public Sprite[] rankSprites;

	public HeadImage headImg;

	public Text rank;

	public Text nick;

	public Text valueText;

	public Text unionName;

	public Image top3;

	public Image unionFlag;

	[SerializeField]
	private HeadClickUtils headClick;

	private LeaderboardData mData;

	private Action mOnCheckIslandBack;

	public Action onCheckIslandBack
	{
		get
		{
			return mOnCheckIslandBack;
		}
		set
		{
			mOnCheckIslandBack = value;
		}
	}

	private void Awake()
	{
		// The union label stays hidden until data with a family name arrives.
		unionName.gameObject.SetActive(false);
	}

	public LeaderboardData data
	{
		get
		{
			return mData;
		}
		set
		{
			// Assigning null stores it but leaves the previous display unchanged.
			mData = value;
			if (mData != null)
			{
				SetRank();
				NickAndIconsUtil component = nick.GetComponent<NickAndIconsUtil>();
				NickAndIconsUtil.NickInfo nickInfo = new NickAndIconsUtil.NickInfo(mData.name, 6);
				nickInfo.SetVipStatus(mData.isVIP, true, false);
				nickInfo.SetSex(mData.sex);
				nickInfo.SetPrivilege(mData.privilegeType);
				component.Init(nickInfo);
				valueText.text = mData.star.ToString();
				// For example, 999 stars shows at size 29 and 1000 at size 24.
				valueText.fontSize = ((mData.star < 1000) ? 29 : 24);
				headImg.SetHead(mData.head, mData.headUrl);
				SetHeadClickInfo();
				// The flag sprite updates only when a family name exists; the label's visibility
				// follows the same test.
				if (!string.IsNullOrEmpty(mData.familyName))
				{
					unionName.text = mData.familyName;
					unionFlag.sprite = UnionManager.Instance.Utils.GetUnionFlage(mData.familyIcon);
				}
				unionName.gameObject.SetActive(!string.IsNullOrEmpty(mData.familyName));
			}
		}
	}

	private void SetRank()
	{
		// Ranks 1 to 3 use rankSprites[rank - 1], so at least three sprites are needed. Any other
		// rank, including 0, shows as text, e.g. rank 7 at size 45, 42 at size 40 and 150 at size
		// 32.
		if (data.rank <= 3 && data.rank >= 1)
		{
			top3.gameObject.SetActive(true);
			top3.sprite = rankSprites[data.rank - 1];
			top3.SetNativeSize();
			rank.gameObject.SetActive(false);
		}
		else
		{
			top3.gameObject.SetActive(false);
			rank.gameObject.SetActive(true);
			rank.text = data.rank.ToString();
			if (data.rank < 10)
			{
				rank.fontSize = 45;
			}
			else if (data.rank < 100)
			{
				rank.fontSize = 40;
			}
			else
			{
				rank.fontSize = 32;
			}
		}
	}

	private void SetHeadClickInfo()
	{
		headClick.Init(GetCheckIslandInfo);
	}

	private CheckIslandInfo GetCheckIslandInfo()
	{
		// A positive head id becomes "local+N", so head 3 gives "local+3"; otherwise headUrl is
		// used. The info is read from the current data when clicked, and closing the opened panel
		// hides the leaderboard.
		CheckIslandInfo checkIslandInfo = new CheckIslandInfo(data.uid, data.name, (data.head <= 0) ? data.headUrl : $"local+{data.head}", data.isVIP, data.star);
		checkIslandInfo.CheckJumpInfo.SetOpenPanel(onCheckIslandBack);
		checkIslandInfo.CheckJumpInfo.SetClosePanel(delegate
		{
			LeaderboardPanel.Hide(false);
		});
		return checkIslandInfo;
	}
}
