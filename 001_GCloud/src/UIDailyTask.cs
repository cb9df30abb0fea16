/*
 * Shows the daily challenge panel. The static Show starts data loading, creates the panel from its
 * prefab once and keeps it in a static field, then runs ShowPanel. ShowPanel shows a spinner until
 * DailyTaskModule stops loading, sorts the data and rebuilds a virtual list whose pooled rows are
 * bound to the data by index. Closing reports through EventCenter whether any task can still be
 * claimed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XLua;

/// <summary>
/// 每日挑战面板
/// </summary>
public class UIDailyTask : MonoBehaviour
{
	/// <summary>
	/// 弹出框
	/// </summary>
	[SerializeField] private Popup popup;
	/// <summary>
	/// 加载背景
	/// </summary>
	[SerializeField] private GameObject loading;
	/// <summary>
	/// 每项预制体
	/// </summary>
	[SerializeField] private GameObject itemPrefab;
	/// <summary>
	/// 虚拟列表组件
	/// </summary>
	[SerializeField] private VirtualList list;
	/// <summary>
	/// 每项池
	/// </summary>
	private ObjectPool itemPool;

	/// <summary>
	/// 圆圆球球
	/// </summary>
	[SerializeField] private Sprite[] itemSprites;

	private static UIDailyTask task;
	private static GameAssetRequest request;

	/// <summary>
	/// 显示每日挑战
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Show()
	{
		// Global.locked is cleared once ShowPanel has been started, not when it finishes.
		Global.locked = true;
		yield return Initialize();
		CoroutineProxy.Start(task.ShowPanel());
		Global.locked = false;
	}

	/// <summary>
	/// 初始化窗口
	/// </summary>
	static IEnumerator Initialize()
	{
		// Data loading starts on every Show, before the prefab request, and ShowPanel later waits
		// while isLoading is true.
		DailyTaskModule.LoadDatas();
		if (task == null)
		{
			request = GameAssets.LoadAsync<GameObject>("DailyTask/UI_DailyTask");
			yield return request;
			GameObject obj = Instantiate(request.asset as GameObject);
			task = obj.GetComponent<UIDailyTask>();
		}
	}

	/// <summary>
	/// 获取某个下标对应的球球图
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public static Sprite GetItemSprite(int index)
	{
		// Returns null until Initialize has created the panel.
		if (task != null)
			return task.itemSprites[index];
		return null;
	}

	/// <summary>
	/// unity的生命周期方法
	/// </summary>
	void Awake()
	{
		// The virtual list calls these to fetch and return rows, and the pool starts with five
		// items.
		list.requestItem = RequestItem;
		list.releaseItem = ReleaseItem;

		itemPool = new ObjectPool(itemPrefab, 5, false);
	}

	/// <summary>
	/// unity的生命周期方法
	/// </summary>
	void Start()
	{
		Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform, false);
	}

	/// <summary>
	/// 显示窗口和弹出动画
	/// </summary>
	/// <returns></returns>
	IEnumerator ShowPanel()
	{
		BackInfo info = new BackInfo(this.name);
		info.close = OnBtnCloseClick;
		EventCenter.Invoke("WindowChange", info);

		list.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
		list.ClearList();
		CoroutineProxy.Start(popup.Show());

		loading.SetActive(true);
		// Reloads only when nothing is loading and no data exists, then polls once per frame until
		// loading ends.
		if (!DailyTaskModule.isLoading && DailyTaskModule.datas.Count <= 0)
			DailyTaskModule.LoadDatas();
		while (DailyTaskModule.isLoading) yield return null;
		loading.SetActive(false);

		// The bad-network notice appears only if the list is still empty and the popup is still
		// shown, so a panel closed while waiting stays quiet.
		if (DailyTaskModule.datas.Count <= 0 && popup.gameObject.activeInHierarchy)
			NetUtils.BadNetwork();

		DailyTaskModule.Sort();
		list.Rebuild(DailyTaskModule.datas.Count);
	}

	/// <summary>
	/// 请求某个下标对应的每项
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	Transform RequestItem(int index)
	{
		Transform item = itemPool.Retrive().transform;
		item.GetComponent<UIDailyTaskItem>().Init(DailyTaskModule.datas[index]);
		return item;
	}

	/// <summary>
	/// 释放某个每项回池
	/// </summary>
	/// <param name="item"></param>
	/// <param name="index"></param>
	void ReleaseItem(Transform item, int index)
	{
		itemPool.Recycle(item.gameObject);
	}

	/// <summary>
	/// 点击窗口关闭按钮
	/// </summary>
	public void OnBtnCloseClick()
	{
		BackInfo info = new BackInfo(this.name);
		info.isCleanList = true;
		EventCenter.Invoke("CloseWindow", info);
		GuideAudioPlayer.Instance.StopActAudio();
		StartCoroutine(popup.Hide());

		// The notice is true as soon as one task has canClaim and false otherwise, including for
		// an empty list.
		foreach (DailyTaskData data in DailyTaskModule.datas)
		{
			if (data.canClaim)
			{
				EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "dailyTask", "notice", true));
				return;
			}
		}
		EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "dailyTask", "notice", false));
	}

	/// <summary>
	/// unity的生命周期方法
	/// </summary>
	void OnDestroy()
	{
		itemPool.Destroy();
		request.Unload();
	}
}
