/*
 * Shows a popup that ignores all pending friend requests at once, loading its prefab on first use.
 * Show waits for Initialize, which instantiates the prefab; that instance hides itself and
 * registers as _ignore in Awake. It then registers the window for back handling and plays the
 * popup animation with input locked. Confirming calls MyFriendsMgr.IgnoreAll, and its callback
 * refreshes the stranger list and closes the popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIMyFriendIgnore : MonoBehaviour
{
    static UIMyFriendIgnore _ignore;
	static GameAssetRequest _request;
	[SerializeField]
    Popup popUp;

	void Awake()
	{
		_ignore = this;
		gameObject.SetActive(false);//默认是隐藏
	}

	void OnDestroy()
	{
		// Releasing the request here lets the next Show load the prefab again.
		if (_request != null)
		{
			_request.Unload();
			_request = null;
		}
	}

	static IEnumerator Initialize()
	{
		// The asset is loaded while no instance is alive, and the instance it creates registers itself as _ignore
		// in Awake.
		if (_request == null)
		{
			_request = GameAssets.LoadAsync<GameObject>("MyFriends/UI_MyFriendsIgnore");
			yield return _request;
			GameObject.Instantiate(_request.asset);
		}
	}

	public static IEnumerator Show()
	{
		Global.locked = true;
		yield return Initialize();
		BackInfo info = new BackInfo(_ignore.name);
		info.close = _ignore.OnCancel;
		EventCenter.Invoke("WindowChange", info);
		_ignore.transform.SetAsLastSibling();
		yield return _ignore.popUp.Show();
		// Input stays locked until the popup's show animation has finished.
		Global.locked = false;
	}

    public void OnIgnore()
    {
        Global.loadingActive = true;
        MyFriendsMgr.instance.IgnoreAll(IgnoreAllCallBack);
    }

    void IgnoreAllCallBack(bool succ)
    {
        // The list is refreshed and the popup closed whether or not the call succeeded.
        UIMyFriends.RefreshList(UIMyFriends.showType.stranger);
        Global.loadingActive = false;
        OnCancel();
    }

    public void OnCancel()
    {
        CoroutineProxy.Start(popUp.Hide());
        BackInfo info = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", info);
    }
}
