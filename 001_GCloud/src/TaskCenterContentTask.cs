/*
 * Fills the daily task panel from DailyTaskModule. The task list is a VirtualList that takes item
 * views from an ObjectPool and returns them there. Two flags steer OnEnable: _isLoadingData shows
 * the spinner while a load is still running, and _firstShow starts a load. When neither flag is
 * set, the panel is simply redrawn. The loading coroutine goes through CoroutineProxy and checks
 * activeSelf afterwards, because the panel may be hidden before the load ends. Event listeners
 * added in Awake are removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskCenterContentTask : MonoBehaviour
{
	[SerializeField]
	private GameObject _itemPrefab;

	[SerializeField]
	private GameObject _loadingParentGO;

	private Transform _transform;

	private Text _dayRewardCountText;

	private VirtualList _virtualList;

	private ObjectPool _itemPool;

	private Animator _dayRewardAnimator;

	private GameObject _hasGetDayRewardGO;

	private GameObject _canGetDayRewardEffectGO;

	private MainMissionUI _mainMissionUI;

	private bool _firstShow;

	private bool _isLoadingData;

	private void InitUI()
	{
		_transform = base.transform;
		_mainMissionUI = _transform.Find("MainMission").GetComponent<MainMissionUI>();
		InitDailyTaskUI(_transform.Find("DailyTask"));
	}

	/// <summary>
	/// Only children named "DayAward" and "Scroll" are wired; other children are ignored. Wiring
	/// the VirtualList callbacks here means Rebuild can ask for item views.
	/// </summary>
	private void InitDailyTaskUI(Transform parent)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			Transform transform = null;
			switch (child.name)
			{
			case "DayAward":
				_dayRewardCountText = child.Find("Count").GetComponent<Text>();
				transform = child.Find("Get");
				transform.GetComponent<Button>().onClick.AddListener(OnClickDayRewardBox);
				_dayRewardAnimator = transform.GetComponent<Animator>();
				_hasGetDayRewardGO = transform.Find("HasGet").gameObject;
				_canGetDayRewardEffectGO = transform.Find("GiftEffect").gameObject;
				break;
			case "Scroll":
				_virtualList = child.GetComponent<VirtualList>();
				_virtualList.requestItem = RequestItem;
				_virtualList.releaseItem = ReleaseItem;
				break;
			}
		}
	}

	private void Awake()
	{
		InitUI();
		SetupFlag();
		// The pool must exist before the VirtualList calls RequestItem during the first Rebuild.
		_itemPool = new ObjectPool(_itemPrefab, 10, false);
		EventCenter.AddListener("OnTaskCenterClose", OnTaskCenterClose);
		// SetContent's optional object parameter lets it serve directly as the "RefreshTaskPanel"
		// event handler.
		EventCenter.AddListener("RefreshTaskPanel", SetContent);
		EventCenter.AddListener("GetMainMissionRewardDone", OnGetMainMissionRewardDone);
	}

	private void OnDestroy()
	{
		_itemPool.Destroy();
		EventCenter.RemoveListener("OnTaskCenterClose", OnTaskCenterClose);
		EventCenter.RemoveListener("RefreshTaskPanel", SetContent);
		EventCenter.RemoveListener("GetMainMissionRewardDone", OnGetMainMissionRewardDone);
	}

	private void SetupFlag()
	{
		_firstShow = true;
		_isLoadingData = false;
	}

	/// <summary>
	/// Resetting _firstShow makes the next open go through LoadDailyTaskData again. That reload
	/// only re-requests data if DailyTaskModule.datas is empty.
	/// </summary>
	private void OnTaskCenterClose(object obj)
	{
		SetupFlag();
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// The index points into DailyTaskModule.datas, which SetContent sorts before Rebuild, so rows
	/// match the sorted order.
	/// </summary>
	private Transform RequestItem(int index)
	{
		Transform transform = _itemPool.Retrive().transform;
		UIDailyTaskItem component = transform.GetComponent<UIDailyTaskItem>();
		component.Init(DailyTaskModule.datas[index]);
		return transform;
	}

	private void ReleaseItem(Transform itemTrans, int index)
	{
		_itemPool.Recycle(itemTrans.gameObject);
	}

	private void OnEnable()
	{
		if (_isLoadingData)
		{
			_loadingParentGO.SetActive(true);
		}
		else if (_firstShow)
		{
			CoroutineProxy.Start(LoadDailyTaskData());
		}
		else
		{
			SetContent();
		}
	}

	private IEnumerator LoadDailyTaskData()
	{
		_isLoadingData = true;
		_loadingParentGO.SetActive(true);
		// A new load starts only when none is running and no tasks are cached. Otherwise the
		// coroutine just waits for or reuses the module's data.
		if (!DailyTaskModule.isLoading && DailyTaskModule.datas.Count <= 0)
		{
			DailyTaskModule.LoadDatas();
		}
		while (DailyTaskModule.isLoading)
		{
			yield return null;
		}
		int num = DailyTaskModule.datas.Count;
		// With zero tasks, _firstShow stays true, so the next enable tries loading again. For
		// example, a failed load leaves Count at 0, shows the network error and draws an empty
		// list.
		_firstShow = num <= 0;
		_isLoadingData = false;
		// If the panel was hidden while loading, drawing is skipped. The next OnEnable calls
		// SetContent because _isLoadingData is now false.
		if (!base.gameObject.activeSelf)
		{
			yield break;
		}
		_loadingParentGO.SetActive(false);
		DailyTaskModule.SetupRedPoint();
		if (num <= 0)
		{
			NetUtils.BadNetwork();
		}
		SetContent();
	}

	private void SetContent(object obj = null)
	{
		_loadingParentGO.SetActive(false);
		StartCoroutine(_mainMissionUI.SetupContent(false));
		DailyTaskModule.Sort();
		_virtualList.Rebuild(DailyTaskModule.datas.Count);
		// A value of 1 scrolls the list back to the top on every refresh.
		_virtualList.scrollRect.verticalNormalizedPosition = 1f;
		SetDayRewardStatus();
	}

	private void SetDayRewardStatus()
	{
		// Shows finished tasks out of all tasks, for example "3/5".
		_dayRewardCountText.text = $"{DailyTaskModule.GetFinishTaskCount()}/{DailyTaskModule.datas.Count}";
		_hasGetDayRewardGO.SetActive(DailyTaskModule.HasGetDayAward);
		_canGetDayRewardEffectGO.SetActive(!DailyTaskModule.HasGetDayAward && DailyTaskModule.HasFinishAllTask);
		// Once the day award is taken, the animator is turned off. While it is still unclaimed,
		// the box plays "reward" if every task is done and "idle" otherwise.
		if (DailyTaskModule.HasGetDayAward)
		{
			_dayRewardAnimator.enabled = false;
			return;
		}
		if (DailyTaskModule.HasFinishAllTask)
		{
			_dayRewardAnimator.SetTrigger("reward");
		}
		else
		{
			_dayRewardAnimator.SetTrigger("idle");
		}
	}

	private void OnClickDayRewardBox()
	{
		if (DailyTaskModule.HasGetDayAward)
		{
			return;
		}
		// If not all tasks are done, a tip appears for 2 seconds instead of a claim request.
		if (!DailyTaskModule.HasFinishAllTask)
		{
			TopTip.Show(Language.GetText("UI.DailyTask.DayAward.UnDoneTips"), 2f, null);
		}
		else
		{
			DailyTaskModule.GetDayReward();
		}
	}

	private void OnGetMainMissionRewardDone(object args)
	{
		// The event argument must be a bool. True rebuilds the main mission content, and false
		// only refreshes its status from MainMissionData.
		bool flag = (bool)args;
		if (flag)
		{
			StartCoroutine(_mainMissionUI.SetupContent(true));
		}
		else
		{
			_mainMissionUI.SetupStatus(DailyTaskModule.MainMissionData);
		}
	}
}
