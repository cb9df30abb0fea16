/*
 * Lazily created shared state for the send-to-friends panel, holding the callback passed to
 * ShowPanel and a cached array of friend items built from the friend manager. The cache counts as
 * stale when absent or when more than RequestTime (180) seconds have passed since lastRequestTime.
 * A Logout event drops the instance, so the next access builds a fresh one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SendFriendsContext
{
	private const float RequestTime = 180f;

	public static SendFriendsContext mInstance;
	public static SendFriendsContext Instance
	{
		get
		{
			return mInstance ?? (mInstance = new SendFriendsContext());
		}
	}

	private float lastRequestTime;

	private UnityAction<FriendsItemData> _onSendFriends;
	public UnityAction<FriendsItemData> onSendFriends
	{
		get
		{
			return _onSendFriends;
		}
		private set
		{
			_onSendFriends = value;
		}
	}

	private FriendsItemData[] _datas;
	public FriendsItemData[] datas
	{
		get
		{
			return _datas;
		}
		private set
		{
			_datas = value;
		}
	}

	public SendFriendsContext()
	{
		EventCenter.AddListener("Logout", (args) =>
		{
			mInstance = null;
		});
	}

	public void ShowPanel(UnityAction<FriendsItemData> onSendFriends)
	{
		this.onSendFriends = onSendFriends;
		CoroutineProxy.Start(SendFriendsPanel.Show());
	}

	public bool NeedRequestData()
	{
		return datas == null || (Time.time - lastRequestTime > RequestTime);
	}

	public bool HasFriends()
	{
		return datas != null && datas.Length > 0;
	}

	public void SetupData()
	{
		List<FriendData> list = MonoSingleton<FriendMgr>.Instance.GetFriendListByType(FriendType.FBandTencent);
		if (list.Count <= 0)
		{
			// An empty array rather than null, so HasFriends is false while NeedRequestData does
			// not treat the data as absent.
			datas = new FriendsItemData[0];
		}
		else
		{
			datas = new FriendsItemData[list.Count];
			for (int i = 0, max = list.Count; i < max; i++)
			{
				datas[i] = new FriendsItemData(list[i]);
			}
		}
	}
}
