/*
 * MapModel keeps the big-map state: a rotation value clamped to [minRotation, maxRotation], plus
 * per-island ship prices, ship levels and friend lists. RequestData must run before the other
 * members that index islandInfos. It first loads the config file to build islandInfos, then fills
 * levels and friends from the server. Setting Rotation tilts the scene's bigMap and turns the
 * rotation into an island number; when that number changes, ArriveAtNextIsland refreshes the
 * scene, the UI and the events. The fish coroutines go through HTTP and update the static
 * CollectFishController, and the Logout and NewIsland listeners added in the constructor stay
 * until Release removes them.
 */
using System.Collections;
using Holoville.HOTween;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
public class MapModel
{
	public const float minRotation = 0.009f;
	private IslandInfo[] islandInfos;
	public static float CenterLine_X = 200;
	public static float maxRotation = 1.38f;
	public bool canMove = true;
	private MapScene mMapScene;
	/// <summary>
	/// Static, so every MapModel shares it; GetFishCount assigns it, so PostFishCollect needs
	/// GetFishCount to have run first.
	/// </summary>
	private static CollectFishController collectFishController;
	private bool mRequesting;
	private bool mRequestSuccess = true;
	public static int IslandIdBeforeFindNewIsland;
	/// <summary>
	/// Reused for each rotation update; only its x component is ever changed.
	/// </summary>
	private Vector3 m_MapLocalEulerAngles = new Vector3(0, 0, 0);
	private float mRotation;
	/// <summary>
	/// -1 means the island number has not been computed yet; CurrentIslandNum and
	/// ArriveAtNextIsland both check for it.
	/// </summary>
	private int currentIslandNum = -1;
	public static bool GuideIsInit;
	// constructor
	public MapModel()
	{
		// Each instance stays subscribed until Release is called with the same handlers.
		EventCenter.AddListener("Logout", OnLogout);
		EventCenter.AddListener("NewIsland", OnNewIsland);
	}
	public void Release()
	{
		EventCenter.RemoveListener("Logout", OnLogout);
		EventCenter.RemoveListener("NewIsland", OnNewIsland);
	}
	private void OnLogout(object args)
	{
		// Writes the field directly, not the rotation setter, so no scene update or island change
		// runs on logout.
		mRotation = 0;
		GuideIsInit = false;
	}
	// 是否正在请求大地图数据
	public bool requesting
	{
		get { return mRequesting; }	
	}
	// 大地图数据请求是否成功
	public bool requestSuccess
	{
		get	{ return mRequestSuccess; }
	}
	// 岛屿总数
	public int totalMap
	{
		get { return Global.userData.maxIslandId; }
	}
    //当前所在的岛屿序号
    public int IslandId
    {
        get { return Global.islandData.islandId; }
    }
	private float rotation
	{
		get { return mRotation; }
		set
		{
			// Compared before clamping, so setting a value below minRotation again still runs the
			// full update.
			if (mRotation == value)
			{
				return;
			}
			mRotation = value;
			if (mRotation < minRotation)
			{
				mRotation = minRotation;
			}
			if (mRotation > maxRotation)
			{
				mRotation = maxRotation;
			}
            // In overview mode the clamped value is kept, but the scene and the island number are
            // left untouched.
            if (MapManager.Instance.map.IsOverViewIsland())
            {
                return;
            }
			if (mMapScene == null)
			{
				mMapScene = MapManager.Instance.map.mapScene;
			}
			if (mMapScene != null)
			{
                if (mMapScene.bigMap != null)
				{
					// Mathf.Lerp clamps t to [0,1]: rotation 0.009 gives 8 + 360 × 0.991 = 364.76
					// degrees, while any rotation of 1 or more gives 8.
					m_MapLocalEulerAngles.x = Mathf.Lerp(8, 368, 1 - mRotation);
					mMapScene.bigMap.localEulerAngles = m_MapLocalEulerAngles;
				}

                if (!mMapScene.IsInitAllParts) 
                {
                    //当MapScene的载入View动画结束之前，不需要判断currentIslandNum的变化，
                    //以免旋转过程会刷新currentIslandNum而无机会执行View上的进入状态
                    currentIslandNum = GetCurrentIslandNumber();
                    return;
                }

				
				// Only reached once all scene parts are initialised, after the early return above.
				mMapScene.CalculateDistanceOfFog(mRotation);

				// ArriveAtNextIsland only fires when the rotation crosses into a different island,
				// not on every small drag.
				if (currentIslandNum != GetCurrentIslandNumber())
				{
					currentIslandNum = GetCurrentIslandNumber();
					ArriveAtNextIsland();
				}

                ShowTipsBySlideToEnd();
			}
		}
	}

	public float Rotation
	{
		get { return rotation; }
		set { rotation = value; }
	}
	public int CurrentIslandNum
	{
		get
		{
			// Computed lazily from the current rotation the first time it is read after the -1
			// reset.
			if (currentIslandNum == -1)
			{
				currentIslandNum = GetCurrentIslandNumber();
			}
			return currentIslandNum;
		}
		set { currentIslandNum = value; }
	}
	/// <summary>
	/// 通过岛屿来计算对应场景的索引
	/// </summary>
	public static int GetSceneNumFromIslandNum(int islandNO)
	{
		// Clamps islandNO to [1, maxIslandId] before the lookup, then asks for asset islandNO + 1;
		// island 0 therefore becomes 1 and reads asset 2.
		if (islandNO > Global.userData.maxIslandId)
		{
			islandNO = Global.userData.maxIslandId;
		}
		if (islandNO <= 0)
		{
			islandNO = 1;
		}
        return AssetBundleManager.GetIslandAsset(islandNO + 1).sceneIndex;
	}
	/// <summary>
	/// 根据当前旋转角度计算经过了多少个岛屿
	/// </summary>
	public int GetCurrentIslandNumber()
	{
		// Every 0.35 of rotation spans 13 islands. Rotation 0.1 gives 0.1 / 0.35 × 13 = 3.71,
		// which truncates to 3, plus 1 gives island 4, and the result is clamped to [1,
		// maxIslandId].
		return Mathf.Max(1, Mathf.Min(Global.userData.maxIslandId, (int)((rotation / 0.35f) * 13) + 1));
	}
    /// <summary>
    /// 通过岛屿编号来推算旋转角度
    /// </summary>
    /// <param name="islandNO">岛屿的编号</param>
    /// <returns>返回的旋转角度是岛屿中心的*上边界*（不要放在计算的过程里，算在GetCurrentIslandNumber内才是对的）</returns>
    public float GetRotation4IslandNO(int islandNO)
    {
        // Linear in islandNO: 3 gives 0.0801 + 0.015 = 0.0951, and GetCurrentIslandNumber maps
        // that back to island 4, so the argument is one less than the island it lands in.
        return 0.0267004331f* islandNO + 0.015f;
    }

    /// <summary>
    /// 计算当前岛屿的旋转角度
    /// </summary>
    /// <returns>返回的旋转角度是岛屿中心的*上边界*</returns>
    public float GetRotation4CurrentIslandNO()
    {
        // CurrentIslandNum 4 passes 3 and gets 0.0951, a rotation that maps back to island 4.
        return GetRotation4IslandNO(CurrentIslandNum - 1);
    }

	/// <summary>
	/// 获取升级需要的钱
	/// </summary>
	public int GetMoneyForUpgradeShip(int islandNo)
	{
		// islandNo is 1-based here. int.MaxValue works as an unaffordable price when the island is
		// out of range, has no ships, or its level already reaches the ship count. islandInfos
		// must be non-null.
		if(islandNo <= 0 || (islandInfos.Length <= (islandNo - 1)) 
            || islandInfos[islandNo - 1].Ships == null || islandInfos[islandNo - 1].Ships.Length <= islandInfos[islandNo - 1].CurrentlLevel)
		{
			return int.MaxValue;
		}
		return islandInfos[islandNo - 1].Ships[islandInfos[islandNo - 1].CurrentlLevel].Money;
	}
	public IslandInfo[] IslandInfos
	{
		get { return islandInfos; }
	}
	// 请求大地图数据
	public IEnumerator RequestData()
	{
		// A second call while a request runs ends at once and does not wait for the first.
		if (mRequesting)
		{
			yield break;
		}
		mRequesting = true;
		// Reset to true for each request; the sub-steps only ever set it to false.
		mRequestSuccess = true;
		// The config must load first, because GetMapData needs islandInfos to exist.
		yield return GetShipConfig();
		yield return GetMapData();
		mRequesting = false;
	}
	// 获取渔船的配置
	private IEnumerator GetShipConfig()
	{
		// The config is loaded at most once per instance; later requests reuse it.
		if (islandInfos != null)
		{
			yield break;
		}
		CacheFile file = new CacheFile();
		yield return file.Request("mapConfig.json", Global.userData.mapConfig);
		JsonData js_shipConfig = file.Data;
		if (js_shipConfig == null)
		{
			Debug.LogError("load mapConfig failed!");
			mRequestSuccess = false;
		}
		else
		{
			// Sized from maxIslandId at load time; the other loops here also run to totalMap and
			// expect that size.
			islandInfos = new IslandInfo[totalMap];
			for (int i = 0; i < totalMap; ++i)
			{
				islandInfos[i] = new IslandInfo();
			}
			for (int i = 0; i < totalMap; ++i)
			{
				JsonData js_island = JsonUtils.GetJson(js_shipConfig, (i + 1).ToString());
				// Three ships per island, keyed "1" to "3"; missing keys give 0. Each Ships array
				// must already hold at least three entries.
				for (int j = 0; j < 3; ++j)
				{
					JsonData js_shipInfo = JsonUtils.GetJson(js_island, (j + 1).ToString());
					islandInfos[i].Ships[j].Money = JsonUtils.GetInt(js_shipInfo, "money", 0);
					islandInfos[i].Ships[j].Reward = JsonUtils.GetInt(js_shipInfo, "reward", 0);
				}
			}
		}
	}
	// 从服务器中获取地图和朋友的数据
	private IEnumerator GetMapData()
	{
		HTTPOperation op = HTTP.Submit("bigMap/getData");
		yield return op;

		JsonData js_result = op.GetJsonData();
		// A missing "ret" reads as int.MinValue, so it counts as a failure.
		if (JsonUtils.GetInt(js_result, "ret", int.MinValue) == 0)
		{
			JsonData js_mapdate = JsonUtils.GetJson(js_result, "mapData");
			// The "friend" object holds the per-island friend lists and goes to InitFriendsData,
			// despite the variable name.
			JsonData js_shipsLevel = JsonUtils.GetJson(js_result, "friend");

			if (ReferenceEquals(islandInfos, null))
			{
				Debug.LogWarning("[GetMapData] request GetShipConfig.");
				mRequestSuccess = false;
			}
			else
			{
				// Levels are set before friends; if either step fails, mRequestSuccess stays false
				// and the coroutine ends.
				if (!InitShipLevel(js_mapdate))
				{
					yield break;
				}
				if (!InitFriendsData(js_shipsLevel))
				{
					yield break;
				}
			}
		}
		else
		{
			switch (JsonUtils.GetInt(js_result, "ret", int.MinValue))
			{
				case -500: Debug.LogError("获取大地图渔船的等级信息,服务器错误:" + -500); break;
				default: Debug.LogError("获取大地图渔船的等级信息失败:" + JsonUtils.GetInt(js_result, "ret", int.MinValue)); break;
			}
			mRequestSuccess = false;
		}

	}

	private bool InitShipLevel(JsonData js_shipsLevel)
	{
		for (int i = 0; i < totalMap; ++i)
		{
			if (islandInfos[i] == null)
			{
				mRequestSuccess = false;
				return false;
			}
			// Keyed by the 1-based island number as a string; an island missing from the data gets
			// level 0.
			islandInfos[i].CurrentlLevel = JsonUtils.GetInt(js_shipsLevel, (i + 1).ToString(), 0);
		}
        // Runs only after every island's level is set, because MapGuideInit reads all of them.
        MapGuideInit();
		return true;
	}

	private bool InitFriendsData(JsonData js_friends)
	{
		for (int i = 0; i < totalMap; ++i)
		{
			JsonData js_friend = JsonUtils.GetJson(js_friends, (i + 1).ToString());
			if (!ReferenceEquals(js_friend, null))
			{
				int friendCount = 0;
				// Counts leading non-null entries and stops at the first null: [a, b, null, c]
				// gives 2.
				for (int j = 0; j < js_friend.Count; ++j)
				{
					if (!ReferenceEquals(js_friend[j], null))
					{
						friendCount++;
					}
					else
					{
						break;
					}
				}
				// fix void reference
				if (islandInfos[i] == null)
						{
					mRequestSuccess = false;
					return false;
					}
				// An island with no friends keeps whatever Friends value it had before.
				if (friendCount > 0)
				{
					islandInfos[i].Friends = new FriendInfo[friendCount];
					for (int j = 1; j <= friendCount; ++j)
					{
						islandInfos[i].Friends[j - 1] = new FriendInfo();
						JsonData js_friend1 = js_friend[j - 1];
						islandInfos[i].Friends[j - 1].Uid = JsonUtils.GetInt(js_friend1, "uid", 0);
						islandInfos[i].Friends[j - 1].Cur_pic = JsonUtils.GetInt(js_friend1, "cur_pic", 0);
						islandInfos[i].Friends[j - 1].Name = JsonUtils.GetString(js_friend1, "name", string.Empty);
						islandInfos[i].Friends[j - 1].Fb_pic = JsonUtils.GetString(js_friend1, "fbpic", string.Empty);
						islandInfos[i].Friends[j - 1].Star = JsonUtils.GetInt(js_friend1, "star", 0);
					}
				}
			}
		}
		return true;
	}
	public static IEnumerator GetFishCount(UnityAction callback = null)
	{
		// The controller GameObject is created once, under the main scene, and then reused.
		if (MapManager.Instance.collectFishController == null)
		{
			GameObject go = new GameObject("FishCollectController");
			go.transform.SetParent(Global.mainScene, false);
			MapManager.Instance.collectFishController = go.AddComponent<CollectFishController>();
		}
		collectFishController = MapManager.Instance.collectFishController;
		HTTPOperation op = HTTP.Submit("bigMap/getFish");
		yield return op;

		JsonData js_result = op.GetJsonData();
		if (JsonUtils.GetInt(js_result, "ret", int.MinValue) == 0)
		{
			Global.userData.Fish.Value = JsonUtils.GetInt(js_result, "fish", 0);
			collectFishController.fishCount = Global.userData.Fish.ValueInt;
			collectFishController.fishCollect = JsonUtils.GetInt(js_result, "collectFish", 0);
			collectFishController.indicatorTime = JsonUtils.GetFloat(js_result, "indicatorTime", 0);
			collectFishController.recoverTime = JsonUtils.GetFloat(js_result, "recoverTime", 0);
			//add min collect number of fish
			collectFishController.MinCollectCount4Map = JsonUtils.GetInt(js_result, "minFish", 0);
			collectFishController.FishCountTextViewUpdate();

			// The previous calculation coroutine is stopped before a new one starts, so only one
			// runs at a time.
			if (collectFishController.indicatorTime > 0)
			{
				CoroutineProxy.Stop(collectFishController.CalculationCoroutine);
				collectFishController.CalculationCoroutine = CoroutineProxy.Start(collectFishController.StartCalculation());
			}

			// The callback runs only on success; when OnNewIsland passes MapGuideInit, a failed
			// fetch skips the guide setup.
			if (callback != null)
			{
				callback();
			}
		}
		else
		{
			switch (JsonUtils.GetInt(js_result, "ret", int.MinValue))
			{
				case -500: Debug.LogError("获取鱼的总数,服务器错误:" + -500); break;
				default: Debug.LogError("获取鱼的总数失败:" + JsonUtils.GetInt(js_result, "ret", int.MinValue)); break;
			}
		}
	}
	public IEnumerator PostFishCollect(int fishCollectCount)
	{
        //隐藏登陆之后的自动引导文本
        EventCenter.Invoke("MapGuideHideText", null);

		// Set before the request and cleared on both the success and the failure path.
		collectFishController.Collecting = true;
        MapManager.Instance.uiMap.CloseFriendsInfo();

        CoroutineProxy.Start(MapManager.Instance.uiMap.FishUICollectAnimation());

		// The loading indicator stays on only while the request is in flight.
		Global.loadingActive = true;
		var form = new WWWForm();
		form.AddField("fish", fishCollectCount);
		HTTPOperation op = HTTP.Submit("bigMap/calFish", form);
		yield return op;
		JsonData js_result = op.GetJsonData();
		Global.loadingActive = false;
		if (JsonUtils.GetInt(js_result, "ret", int.MinValue) == 0)
		{
			int totalfish = JsonUtils.GetInt(js_result, "totalfish", 0);

			//add daily task.
			EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "collectFish", "record", fishCollectCount));            
			// The collect animation finishes first, then the fish value tweens linearly to the
			// server's total over 0.9 seconds.
			yield return CollectFishAnimation.Play (MapManager.Instance.uiMap.CollectFishEndPositin);
			HOTween.To(Global.userData.Fish, 0.9f, new TweenParms().Prop("Value", totalfish).Ease(EaseType.Linear));

            MapManager.Instance.uiMap.FishCollectClickAnimation();
            MapManager.Instance.uiMap.UIMapToPetShow();
            if (MapManager.Instance.mapshipguide != null)
            {
                // A half-second pause comes before the ship guide switches to the pet entrance.
                yield return new WaitForSeconds(0.5f);
                MapManager.Instance.mapshipguide.CurrentMapShipGuideStatus = MapShipGuideStatus.PetEntrance;
            }
            collectFishController.Collecting = false;
		}
		else
		{
			switch (JsonUtils.GetInt(js_result, "ret", int.MinValue))
			{
				case -5:
					Debug.LogError("收集鱼的总数,参数格式或数量不正确:" + -500);
					break;
				case -40:
					Debug.LogError("收集鱼的总数,数据更新失败:" + -500);
					break;
				case -500:
					Debug.LogError("收集鱼的总数,服务器错误:" + -500);
					break;
				default:
					Debug.LogError("收集鱼的总数失败:" + JsonUtils.GetInt(js_result, "ret", int.MinValue));
					break;
			}

            // The failure path reports a bad network and releases the Collecting flag.
            NetUtils.BadNetwork();
			collectFishController.Collecting = false;
		}
		yield return 0;
	}

	/// <summary>
	/// 返回从现在开始，只剩下那几项可以升级，此时金钱为0
	/// </summary>
	public int CanLevelUpShips()
	{
		// Counts islands up to the current islandId whose level is 0 to 2 and whose next ship
		// costs no more than the current money. With 500 money and next costs 300, 800 and 500, it
		// returns 2.
		int CanLevelFistNum = 0;
		if (islandInfos == null || islandInfos.Length <= 0)
		{
			return CanLevelFistNum;
		}
		long tempMoney = Global.userData.Money.Value;
		// Runs islandId times, so islandId must not exceed islandInfos.Length.
		for (int i = 0; i < Global.islandData.islandId; i++)
		{
			if (islandInfos[i].CurrentlLevel >= 0 && islandInfos[i].CurrentlLevel <= 2 && tempMoney >= islandInfos[i].Ships[islandInfos[i].CurrentlLevel].Money)
			{
				CanLevelFistNum++;
			}
		}
		return CanLevelFistNum;
	}

	public bool CanLevelUpShip(int islandNO)
	{
		// islandNO indexes islandInfos directly here, so it is 0-based, unlike in
		// GetMoneyForUpgradeShip; levels 0 and -1 give false and every other level gives true.
		if (islandInfos[islandNO].CurrentlLevel == 0 || islandInfos[islandNO].CurrentlLevel == -1)
		{
			return false;
		}
		return true;
	}

    //运来新岛屿后，刷新引导
    void OnNewIsland(object obj)
    {
        // Once the map is unlocked, the fish count is refreshed before the guide starts.
        if (Global.userData.MapIsOpen)
        {
            CoroutineProxy.Start(GetFishCount(MapGuideInit));
        }
        else
        {
            MapGuideInit();
        }
    }

    //主船引导初始化
    void MapGuideInit()
    {
        //注：确认推图中额外加岛数据（如：17岛）这些额外岛屿无法解锁，所以无论如何去检查这些岛屿的解锁状态时都将得不到有效值
        if (!Global.userData.MapIsOpen)
        {
            //什么也不做，认为当前引导还没完成
            return;
        }

        // The loop breaks at the first island whose level is nonzero, so lockStatus stays 0 only
        // when every island's level is 0.
        int lockStatus = 0;
        for (int i = 0; i < Global.userData.maxIslandId; i++)
        {
            lockStatus += this.IslandInfos[i].CurrentlLevel;
            if (lockStatus != 0)
                break;
        }
        //如果所有岛屿，都是等于0的状态，配合每日分享奖励，视为第12岛无锁，因为意味着这些额外的岛屿还有等待解锁中
        if (lockStatus == 0)
        {
      
            // Every level is 0, so the guide is marked initialised and started.
            GuideIsInit = true;
            MapManager.Instance.StartGuide();
        }
        else
        {
            GuideIsInit = false;
            //推图引导完成，移除主船引导
            if (Global.userData.MapIsOpen && MapManager.Instance.mapshipguide != null)
            {
                MapManager.Instance.mapshipguide.CurrentMapShipGuideStatus = MapShipGuideStatus.Destroy;
            }

        }
    }

    public void ArriveAtNextIsland()
	{
        // Does nothing until an island number has been computed at least once.
        if (currentIslandNum == -1)
        {
            return;
        }

		if (!MapManager.Instance.map.IsFindNewIsland)  // 找到新岛屿时的UI从顶部显示登陆确认的提示，所以不显示好友（在XBackPanel.Update中控制）
		{
        	if (MapManager.Instance.uiMap != null)
        	{
				CoroutineProxy.Start(MapManager.Instance.uiMap.ShowFriendsUI(CurrentIslandNum));
			}
        }

		if (mMapScene == null)
		{
			mMapScene = MapManager.Instance.map.mapScene;
		}
		if (mMapScene != null)
		{
			// Both coroutines run on the MapScene, so they stop with its GameObject.
			mMapScene.StartCoroutine(mMapScene.InitIsland4Index(CurrentIslandNum));
			mMapScene.StartCoroutine(mMapScene.InitMapSceneParts4Index(CurrentIslandNum));

            //不属于MapOverView或MapExpanding，或者MapExpanding完成，变回MapNormal
            if (mMapScene.ToMapIsNormal())
            {
                mMapScene.ChangeIslandStatus(CurrentIslandNum - 1);
            }


			//转动的时候实时刷新
			mMapScene.SetFuBiaosPosition(CurrentIslandNum);
			mMapScene.StartOrRestartFishFlyLogic();

            //属于MapOverView或MapExpanding，不需要进行场景滑入动画
            if (mMapScene.ToMapIsNormal())
            {
                EventCenter.Invoke("MapArriveAtNextIsland", null);
            }
		}
	}

    //当滑动无法再继续滑动时给出提示
    void ShowTipsBySlideToEnd()
    {
		if (MapManager.Instance.map.IsFindNewIsland)
		{
			return;
		}

        // Tips appear only once the rotation passes the unlocked island; IslandId 5 gives a limit
        // of GetRotation4IslandNO(4) = 0.1218.
        if (rotation <= GetRotation4IslandNO(IslandId - 1))
        {
            return;
        }

        // At the last island the end-of-map text is shown; short of it, the text is the unlock
        // prompt.
        if (currentIslandNum == totalMap)
        {
            TopTip.Show(Language.GetText("UI.Map.SlideToEnd"));
        }
        else
        {
            TopTip.Show(Language.GetText("UI.Map.SlideToUnlock"));
        }
    }
}
