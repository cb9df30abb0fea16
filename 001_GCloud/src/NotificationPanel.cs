/*
 * Shows a lazily loaded notification popup and closes it through Hide. ShowNotify queues a
 * GameTask that starts Show; Show instantiates the prefab on first use and hands off to
 * ShowInternal. Hide runs the close callback once and completes the task.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class NotificationPanel : MonoBehaviour
{
	private static NotificationPanel mInstance;

	private static GameAssetRequest request;

	public Popup popup;

	private static GameTask task;

	private UnityAction _CloseCallBack;

	private void Awake()
	{
		popup.independent = true;
	}

	private void OnDestroy()
	{
		request.Unload();
	}

	public static void ShowNotify(UnityAction _closeBack = null)
	{
		// While a task is pending, later calls reuse it along with the callback captured by the
		// first call.
		task = task ?? new GameTask(delegate
		{
			CoroutineProxy.Start(Show(_closeBack));
		}, 0, ShowPredicate);
		task.Invoke();
	}

	private static bool ShowPredicate()
	{
		return Global.camera.isPlayOrIsland && !Global.busy;
	}

	public static IEnumerator Show(UnityAction _closeBack = null)
	{
		if (mInstance == null)
		{
			// Global.locked stays true only while the prefab loads.
			Global.locked = true;
			request = GameAssets.LoadAsync<GameObject>("Settings/NotificationPanel");
			yield return request;
			mInstance = UnityEngine.Object.Instantiate(request.asset as GameObject).GetComponent<NotificationPanel>();
			Global.locked = false;
		}
		mInstance._CloseCallBack = _closeBack;
		mInstance.ShowInternal();
	}

	public void OnConfirm()
	{
		Hide();
		NotificationContext.Instance.OpenPushAuthUI();
	}

	public void OnCancel()
	{
		Hide();
	}

	private void ShowInternal()
	{
		// Skips an already visible popup; the back info carries Hide so the window system can
		// close it.
		if (!popup.visible)
		{
			BackInfo backInfo = new BackInfo(base.name);
			backInfo.close = Hide;
			EventCenter.Invoke("WindowChange", backInfo);
			CoroutineProxy.Start(popup.Show());
		}
	}

	private void Hide()
	{
		BackInfo backInfo = new BackInfo(mInstance.name);
		EventCenter.Invoke("CloseWindow", backInfo);
		CoroutineProxy.Start(popup.Hide());
		if (_CloseCallBack != null)
		{
			_CloseCallBack();
			_CloseCallBack = null;
		}
		// Clearing the task lets the next ShowNotify create a fresh one.
		if (task != null)
		{
			task.Complete();
			task = null;
		}
	}
}
