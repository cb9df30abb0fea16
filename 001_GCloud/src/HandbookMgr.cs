/*
 * Tracks which islands' handbook pages are lit, using server data keyed by island index, and loads
 * the page asset bundles named in config. SetConfig fills the bundle list, and LoadAB then hands
 * every page prefab to a callback. LoadData and LightHandbook sync the lit set with the server.
 * Check2Lighten opens the handbook window once per island, when the tracked building reaches level
 * 5.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;

public class HandbookMgr : MonoBehaviour
{
	private GameTask _task;
	
	/// <summary>
	/// True once the auto-open is done or not due for the current island; a NewIsland event clears
	/// it.
	/// </summary>
	private bool _isCurFullOpened = true;
	
	/// <summary>
	/// Key is the island index and value is the localized light-time text. Having a key at all is
	/// what marks an island as lit.
	/// </summary>
	private Dictionary<int, string> _unlockDatas = new Dictionary<int, string>();

	private Dictionary<int, PageConfig> _abConfig = new Dictionary<int, PageConfig>();
	
	public enum WheelUpgradeType
	{
		money,
		starMutiple
	}

	public class WheelUpgradeConfig
	{
		public Dictionary<int, WheelItem> items;
		
		public WheelUpgradeConfig(JsonData json)
		{
			items = new Dictionary<int, WheelItem>();
			// Items are keyed by id, so a repeated id keeps the later entry.
			foreach (JsonData data in JsonUtils.GetArray(json, "info"))
			{
				int id = JsonUtils.GetInt(data, "id", 0);
				var item = new WheelItem(
					id,
					JsonUtils.GetString(data, "type", ""),
					JsonUtils.GetInt(data, "value", 0)
				    	);
				items[id] = item;
			}
		}
	}
	
	/// <summary>
	/// One page's bundle. The prefab inside is looked up by the page id as a string.
	/// </summary>
	private class PageConfig
	{
		private int _page;
		
		private string _abPath;
		
		private AssetBundle _bundle;

		public GameObject PageAsset { get; private set; }
		public PageConfig(JsonData json)
		{
			_page = JsonUtils.GetInt(json, "id", 0);
			_abPath = AssetBundleManager.AddAssetBundle(JsonUtils.GetString(json, "page", ""));
		}
		
		public IEnumerator LoadAB()
		{
			// A loaded bundle is kept, so repeated calls keep the earlier PageAsset and skip the
			// reload.
			if (_bundle != null)
				yield break;

			AssetBundleOperation operation = AssetBundleManager.Load(_abPath);
			yield return operation;
			
			if (!string.IsNullOrEmpty(operation.error))
			{
				Debug.LogError(operation.error);
				yield break;
			}
			_bundle = operation.assetBundle;
			
			PageAsset = _bundle.LoadAsset<GameObject>(_page.ToString());
		}
		
		public void UnloadAB()
		{
			if (_bundle != null)
			{
				AssetBundleManager.Unload(_abPath, true);
				_bundle = null;
			}
		}
	}

	public static HandbookMgr Instance { get; private set;}
	
	private void Awake()
	{
		Instance = this;
		IsDataBack = false;
		
		EventCenter.AddListener<object>("NewIsland", OnNewIsland);
		// The task wraps AutoShow. Check2Lighten fires it, and StopAutoTask completes it.
		_task = new GameTask(() => CoroutineProxy.Start(AutoShow()));
	}

	private IEnumerator AutoShow()
	{
		// A completed island ends the task instead of opening the window.
		if (Global.islandData.isCompleted)
			StopAutoTask();
		else
		{
			Global.locked = true;
			// The pre-handbook guide and 3 second wait are skipped while the novice guide runs.
			if (!GuideMgr.Instance.IsGuideingById(GuideID.Novice))
			{
				GuideMgr.Instance.ActiveGuide(GuideID.HandBookBefore);
				yield return new WaitForSeconds(3f);
			}

			yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIHandbook);
			Global.locked = false;
		}
	}
	private int _lightBuild;
	/// <summary>
	/// Index into Global.islandData.buildings, clamped to 0..4. Login handBook 0 gives -1, clamped
	/// to 0, and 7 gives 6, clamped to 4.
	/// </summary>
	public int lightBuild
	{
		get { return _lightBuild; }
		private set { _lightBuild = Mathf.Clamp(value, 0, 4); }
	}

	public void SetConfig(JsonData json)
	{
		int len = json.Count;
		_abConfig.Clear();
		for (int i = 0; i < len; ++i)
		{
			// Later entries with the same id replace earlier ones.
			_abConfig[JsonUtils.GetInt(json[i], "id", 0)] = new PageConfig(json[i]);
		}
	}
	
	public void SetLoginData(JsonData json)
	{
		lightBuild = JsonUtils.GetInt(json,"handBook",0) - 1;
		// A building already at level 5 or more at login marks the auto-open as done.
		_isCurFullOpened = Global.islandData.buildings[lightBuild] >= 5;
	}
	
	public IEnumerator LoadAB(Action<GameObject[]> callBack)
	{
		var pageAssets = new List<GameObject>();

		// Pages are collected in dictionary enumeration order.
		var iter = _abConfig.Values.GetEnumerator();
		while (iter.MoveNext())
		{
			yield return iter.Current.LoadAB();
			// A failed bundle load leaves PageAsset null. The callers place each page by its index,
			// so then no pages are handed back (the scroll's wait for them ends as a bad network).
			if (iter.Current.PageAsset == null)
				yield break;
			pageAssets.Add(iter.Current.PageAsset);
		}
		callBack(pageAssets.ToArray());
	}

	public void UnloadAB()
	{
		var iter = _abConfig.Values.GetEnumerator();
		while (iter.MoveNext())
		{
			iter.Current.UnloadAB();
		}
	}

	private void OnNewIsland(object obj)
	{
		// Resets the once-per-island flag and refetches without a callback.
		_isCurFullOpened = false;
		LoadData(null);
	}

	public void Check2Lighten()
	{
		// Opens only when this island isn't auto-opened or lit, its tracked building is at least
		// level 5, the island isn't completed and no guide runs.
		if (!_isCurFullOpened && !IsLighten(Global.islandData.islandId) 
		                      && _task != null && Global.islandData.buildings[lightBuild] >= 5 
	                          && !Global.islandData.isCompleted && !GuideMgr.Instance.IsGuideing)
		{
			EventCenter.Invoke("BuildEffect", -1);
			_task.Invoke();
			// Set after firing, so it won't repeat until the next NewIsland.
			_isCurFullOpened = true;
		}
	}

	public void StopAutoTask()
	{
		if (_task != null)
			_task.Complete();
	}

	private bool _isDataBack;
	public bool IsDataBack
	{
		get { return _isDataBack; }
		private set { _isDataBack = value; }
	}
	
	/// <summary>
	/// Static, but it writes through Instance. On a nonzero ret the callback gets false and the
	/// stored data is left as it was.
	/// </summary>
	public static void LoadData(Action<bool> callBack)
	{
		HTTP.Submit("handBook/get/", null, json =>
		{
			if(JsonUtils.GetRequestRet(json) != 0)
			{
				if(callBack != null)
					callBack(false);
	
				return;
			}
	
			Instance.SetData(json);	
			if(callBack != null)
				callBack(true);
            EventCenter.Invoke("UpdateNoticeNum", null);
        });
	}

	private void SetData(JsonData json)
	{
		JsonData handbook = JsonUtils.GetJson(json, "handBook");
		// Cleared before refilling, so a missing handBook field leaves nothing lit while
		// IsDataBack still becomes true.
		_unlockDatas.Clear();
		if (handbook != null && handbook.Count > 0)
		{
			foreach (string key in handbook.Keys)
			{
				// Keys must parse as integers, since int.Parse throws otherwise.
				_unlockDatas[int.Parse(key)] = string.Format(Language.GetText("UI.Handbook.awakeTime"),
					JsonUtils.GetString(handbook[key], "lightTime", string.Empty));
			}
		}
		IsDataBack = true;
	}

	public bool IsLighten(int islandIndex)
	{
		return _unlockDatas.ContainsKey(islandIndex);
	}

	public bool CanLighten(int islandIndex)
	{
		// Earlier islands can be lit whenever they are unlit, and later islands never can. The
		// current island also needs its tracked building at exactly level 5.
		if (islandIndex < Global.islandData.islandId)
		{
			return !_unlockDatas.ContainsKey(islandIndex);
		}
		else if (islandIndex > Global.islandData.islandId)
		{
			return false;
		}
		else
		{
			IslandData islandData = Global.islandData;
			return !_unlockDatas.ContainsKey(islandIndex) && islandData.buildings != null && lightBuild < islandData.buildings.Length && islandData.buildings[lightBuild] == 5;
		}
	}

	public string UnlockTime(int islandIndex)
	{
		if (!_unlockDatas.ContainsKey(islandIndex))
			return string.Empty;

		return _unlockDatas[islandIndex];
	}

	public int LightenNum
	{
		get { return _unlockDatas.Count; }
	}
	
	public int CanLightenNum
	{
		get 
		{
			// Treats the islands below the current one as islandId - 1 in number. With islandId 5
			// and 2 lit (not the current one), it returns 5 - 1 - 2 = 2, plus 1 if the current
			// island can be lit.
			if (IsLighten(Global.islandData.islandId))
				return Global.islandData.islandId - LightenNum;

			int num = Global.islandData.islandId - 1 - LightenNum;
			if (CanLighten(Global.islandData.islandId))
				num++;
			
			return num;
		}
	}

	public void LightHandbook(int islandIndex, Action<WheelUpgradeConfig> callBack)
	{
		Global.loadingActive = true;
		WWWForm form = new WWWForm();
		form.AddField("planet", islandIndex);
		HTTP.Submit("handBook/light/", form, json =>
		{
			Global.loadingActive = false;
			int ret = JsonUtils.GetRequestRet(json);
			// The server returns 0 or 1 on success, and either one records the island as lit,
			// hands back the wheel config, refreshes notices and logs the daily mission. Any other
			// ret passes null to the callback.
			if (ret == 0 || ret == 1)
			{
				_unlockDatas[islandIndex] = string.Format(Language.GetText("UI.Handbook.awakeTime"),
					JsonUtils.GetString(json, "lightTime", string.Empty));
				if (callBack != null)
					callBack(new WheelUpgradeConfig(JsonUtils.GetJson(json,"conf")));
				EventCenter.Invoke("UpdateNoticeNum", null);
				
				DailyTaskModule.RecordMainMission("handBook", 1L, islandIndex.ToString());
			}
			else
			{
				if (callBack != null)
					callBack(null);
			}
		});
	}
}
