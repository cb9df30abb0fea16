/*
 * Shows a one-time reward popup and lets the player claim its reward from the server. The static
 * Show coroutine loads the prefab asynchronously, creates the popup and queues a GameTask that
 * opens it once the camera is in play or island mode and nothing is busy. Claiming posts to the
 * server, then hides the popup, plays the reward display, completes the task and destroys the
 * popup.
 */
using System.Collections;
using LitJson;
using Spine.Unity;
using UnityEngine;

public class ConnectFBReward : MonoBehaviour
{
	private static GameAssetRequest request;

	private static ConnectFBReward mInstance;

	private GameAssetRequest mRequest;

	public SkeletonGraphic spineAni;

	private Popup popup;

	private GameTask task;

	private void Awake()
	{
		popup = GetComponent<Popup>();
	}

	public static IEnumerator Show(bool isNewbie)
	{
		// Only one popup is kept: an earlier one is destroyed first, and because the static
		// request is then overwritten, each instance holds its own request in mRequest.
		if (mInstance != null)
		{
			UnityEngine.Object.Destroy(mInstance.gameObject);
		}
		request = GameAssets.LoadAsync<GameObject>("InviteFriend/ConnectFBReward");
		yield return request;
		GameObject original = request.asset as GameObject;
		GameObject instance = UnityEngine.Object.Instantiate(original);
		mInstance = instance.GetComponent<ConnectFBReward>();
		mInstance.mRequest = request;
		mInstance.ShowTask();
	}

	protected void ShowTask()
	{
		// The task is built once and reused, and ShowPredicate decides when its action may start
		// popup.Show.
		task = task ?? new GameTask(() => CoroutineProxy.Start(popup.Show()), 100, ShowPredicate);
		task.Invoke();
	}

	private bool ShowPredicate()
	{
		return Global.camera.isPlayOrIsland && !Global.busy;
	}

	public void OnGetReward()
	{
		CoroutineProxy.Start(GetReward());
	}

	private IEnumerator GetReward()
	{
		HTTPOperation req = HTTP.Submit("guideNew/conn/");
		Global.loadingActive = true;
		yield return req;
		Global.loadingActive = false;
		JsonData retData = req.GetJsonData();
		// A return code of 0 means success. On failure the popup stays open and the task is left
		// incomplete, so the player can retry.
		if (JsonUtils.GetRequestRet(retData) == 0)
		{
			yield return popup.Hide();
			yield return MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(retData).Display().WaitForComplete();
			task.Complete();
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			NetUtils.BadNetwork();
		}
	}

	private void OnDestroy()
	{
		// The request that loaded this popup is unloaded here, when this popup is destroyed.
		(mRequest ?? request).Unload();
	}
}
