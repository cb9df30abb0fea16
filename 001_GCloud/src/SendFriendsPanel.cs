/*
 * Single shared send-to-friends popup: Show loads and instantiates the prefab the first time, then
 * fills the list from SendFriendsContext and refreshes that data when it is stale. Opening and
 * closing raise WindowChange and CloseWindow events, and choosing a friend closes the panel before
 * the item is passed to the context's callback.
 */
using System.Collections;
using UnityEngine;

public class SendFriendsPanel : MonoBehaviour
{
	private static SendFriendsPanel mInstance;

	private static GameAssetRequest request;

	public Popup popup;
	public GameObject noFriends;
	public FriendsListWrapper friendList;

	private void Awake()
	{
		noFriends.SetActive(false);
	}

	private void OnDestroy()
	{
		request.Unload();
	}

	public static IEnumerator Show()
	{
		if (mInstance == null)
		{
			Global.locked = true;
			request = GameAssets.LoadAsync<GameObject>("Common/FriendsList/SendFriendsPanel");

			yield return request;

			GameObject go = Instantiate(request.asset as GameObject);
			mInstance = go.GetComponent<SendFriendsPanel>();

			Global.locked = false;
		}

		mInstance.ShowInternal();
	}

	private void ShowInternal()
	{
		var backInfo = new BackInfo(name);
		backInfo.close = Hide;
		EventCenter.Invoke("WindowChange", backInfo);

		CoroutineProxy.Start(popup.Show());

		if(SendFriendsContext.Instance.NeedRequestData())
		{
			SendFriendsContext.Instance.SetupData();
		}

		friendList.SetData(SendFriendsContext.Instance.datas, OnSendFriends);
		// The no-friends notice appears when the data is null or empty.
		noFriends.SetActive(!SendFriendsContext.Instance.HasFriends());
	}


	public void Hide()
	{
		var backInfo = new BackInfo(mInstance.name);
		EventCenter.Invoke("CloseWindow", backInfo);

		CoroutineProxy.Start(popup.Hide());
	}

	private void OnSendFriends(FriendsItemData data)
	{
		// Hides first, so the callback runs while the panel is already closing.
		Hide();
		if(SendFriendsContext.Instance.onSendFriends != null)
		{
			SendFriendsContext.Instance.onSendFriends(data);
		}
	}
}
