/*
 * Tracks a nine-piece puzzle activity on the client. It fetches the player's piece counts and
 * reward info from the server, saves which pieces sit on the frame in PlayerPrefs, and keeps the
 * puzzle UI and the activity red dot in sync. Construction starts the flow: once the player's
 * island reaches the activity's opening island, Request fetches and parses the data, restores
 * placement, sets isDataBack and then loads the picture's asset bundle. PuzzleUse and PuzzleChange
 * return early until then. Placing all nine pieces sends the completion request, and RequestReward
 * claims the prize and resets the completed state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using LitJson;

public class PuzzleData
{
    public enum RedPointType
    {
        complete,           //完成拼图可领取
		getPiece,			//可领碎片
        sentPiece,          //别人可送出碎片
        canFillWith         //能够填满拼图
	}

    #region Property
    public AssetBundle assetbundle;
    public string fileName;
    private bool _isDataBack;
    /// <summary>
    /// Any assignment, true or false, unsubscribes RequestDelegate from RequestSuccess. So once
    /// data arrives, later RequestSuccess events no longer refetch the list.
    /// </summary>
    private bool isDataBack    //是否请求到了拼图所需数据
    {
        get { return _isDataBack; }
        set
        {
            _isDataBack = value;
            EventCenter.RemoveListener("RequestSuccess", RequestDelegate);
        }
    }
    /// <summary>
    /// Set by Request and RequestComplete around their HTTP calls; RequestDelegate checks it to
    /// avoid starting another fetch.
    /// </summary>
    public bool requesting;           //是否正在请求数据

    //活动完成后才会用到
    public int propNum;     //道具数量
    public int minTili;
    public int maxTili;
    public long minMoney;
    public long maxMoney;
    public string propName;    //道具名
    private long _remainTime;       //活动结束倒计时，秒为单位
    private long recordTimeStamp;       //记录收到服务器活动结束时间的时间戳，作为活动结束倒计时参考时间
    public int loginDay { get; private set; }           //记录首次登陆本活动的天数
    public TimeSpan remainTimeSpan
    {
        get
        {
            //返回剩余时长
            return new TimeSpan(0, 0, (int)Mathf.Max(0, (_remainTime) - (NewDays.LocalTimeStamp - recordTimeStamp)));
        }
    }
    private long remainTime
    {
        set
        {
            // Setting the countdown also stamps the local time it arrived, which remainTimeSpan
            // subtracts from.
            _remainTime = value;
            recordTimeStamp = NewDays.LocalTimeStamp;
        }
    }
    private bool mComplete;
    public bool isComplete
    {
        get { return mComplete; }
        set
        {
            mComplete = value;

            // Only setting true has side effects. Because isComplete is already true inside this
            // block, the loop writes "False" for all nine placement keys and their special keys.
            // Setting false leaves storage and red points alone.
            if (mComplete)
            {
                UIPuzzle.mPuzzleData.MarkRedPoint(RedPointType.complete, true); //add 拼图完成红点

                //清空拼图的保存记录
                for (int i = 0; i < 9; i++)
                {
                    //该活动防作弊代码有问题，完成拼图要清空拼图使用记录
                    PlayerPrefs.SetString(string.Concat(fileName, Global.userData.uid.ToString(), i.ToString()), (isComplete ? false : isOnFrame[i]).ToString());
                    PlayerPrefs.SetString(string.Concat(fileName, Global.userData.uid.ToString(), i.ToString(), "_special"), false.ToString());
                }
            }
        }
    }
    private List<int> mTotalPuzzleList = new List<int>();
    public List<int> totalPuzzleList
    {
        get { return mTotalPuzzleList; }
        set
        {
            mTotalPuzzleList = value;
            // Only replacing the whole list rechecks the fill red point. Parse edits the list in
            // place, so Request calls CheckCanFillWith itself.
            CheckCanFillWith();
        }
    }
    /// <summary>
    /// Indexed by piece id minus one and filled by ReadUseData, so it stays empty until the first
    /// successful request.
    /// </summary>
    public List<bool> isOnFrame = new List<bool>();                   //记录每个拼图碎片是否使用过
    public List<int> friendSentPuzzleList = new List<int>();    //记录玩家从好友处获得的碎片
    /// <summary>
    /// Holds 0-based indices of pieces placed with a special piece rather than from the piece's own
    /// stock. PuzzleUse keeps it free of duplicates.
    /// </summary>
    public List<int> specialPuzzleOnFrame = new List<int>();    //记录已使用的特殊碎片
    /// <summary>
    /// Acts as a set: MarkRedPoint holds each type at most once, and the activity shows a dot while
    /// any remain.
    /// </summary>
    List<RedPointType> markList = new List<RedPointType>();             //记录要标记的红点类型

    #endregion

    public PuzzleData()
    {
        OnInit();
    }

    void Parse(JsonData json)
    {
        JsonData reward = JsonUtils.GetJson(json, "reward");                //奖励
        JsonData pic = JsonUtils.GetJson(json, "pic");                      //拼图碎片数量
        JsonData friendSend = JsonUtils.GetJson(json, "friendSend");        //别人赠送的碎片数量
        PuzzleGuideData.Instance.ParseLoginData(json);
        // recordTimeStamp becomes nonzero after the first parse, so later parses keep the first
        // countdown.
        if (recordTimeStamp == 0)
        {
            //活动剩余时间
            remainTime = JsonUtils.GetLong(json, "picDownTime");
        }

        // fileName and the reward ranges are only updated when the response carries a nonempty
        // reward. Stamina (tili) and money are read as two-element [min, max] arrays.
        if (reward != null && reward.Count > 0)
        {
            fileName = JsonUtils.GetString(json, "picSource");
            // 奖励
            JsonData[] tiliAr = JsonUtils.GetArray(reward, "tili");     //体力
            minTili = JsonUtils.ToInt(tiliAr[0]);
            maxTili = JsonUtils.ToInt(tiliAr[1]);

            JsonData[] moneyAr = JsonUtils.GetArray(reward, "money");       //转盘币
            minMoney = JsonUtils.ToLong(moneyAr[0]);
            maxMoney = JsonUtils.ToLong(moneyAr[1]);

            //道具名称和数量
            foreach (string key in reward.Keys)
            {
                if (key == "money" || key == "tili")
                    continue;
                int itemNum = JsonUtils.GetInt(reward, key);
                propNum = itemNum;
                propName = key;
            }
        }
        isComplete = JsonUtils.GetInt(json, "isComplete") == 1 ? true : false;

        totalPuzzleList.Clear();
        friendSentPuzzleList.Clear();
        // Both lists are rebuilt with one entry per pic element, so indices line up with piece id
        // minus one. A missing friendSend yields zeros.
        for (int i = 0; i < pic.Count; i++)
        {
            totalPuzzleList.Add(JsonUtils.ToInt(pic != null ? pic[i] : 0));
            friendSentPuzzleList.Add(JsonUtils.ToInt(friendSend != null ? friendSend[i] : 0));
        }
        loginDay = JsonUtils.GetInt(json, "loginDay", 0);
    }

    void OnInit()
    {
        // This assignment also drops any existing RequestSuccess subscription before one is added
        // below.
        isDataBack = false;
        // Below the opening island, the fetch waits for a NewIsland event. Otherwise it fetches
        // now and tries again on each RequestSuccess event until data has arrived.
        if (ActivityModule.instance.GetActivityData("pic").openIslandID > Global.islandData.islandId)
        {
            //岛屿ID`不能开启活动
            EventCenter.AddListener("NewIsland", UnlockPuzzle);
        }
        else
        {
            //执行到这里，玩家还在服务器开启条件的岛屿。服务器开启条件的岛作为初始岛
            RequestDelegate();
            EventCenter.AddListener("RequestSuccess", RequestDelegate);
        }
    }

    void UnlockPuzzle(object parms)
    {
        // NewIsland can fire for islands still below the opening one, so this listener stays until
        // the threshold is met. It is then swapped for the request path.
        if (ActivityModule.instance.GetActivityData("pic").openIslandID > Global.islandData.islandId)
        {
            //岛屿ID`不能开启活动
            return;
        }
        EventCenter.RemoveListener("NewIsland", UnlockPuzzle);
        RequestDelegate();
        EventCenter.AddListener("RequestSuccess", RequestDelegate);
    }

    void RequestDelegate(object parms = null)
    {
        // Skips when a fetch is marked in flight, the island is still locked, or data is already
        // loaded.
        if (requesting || ActivityModule.instance.GetActivityData("pic").openIslandID > Global.islandData.islandId || isDataBack)
            return;
        CoroutineProxy.Start(Request());
    }
    WWWForm MakeForm()
    {
        WWWForm form = new WWWForm();
        // The pic field is only sent while no data has been loaded.
        if (!isDataBack)
        {
            form.AddField("pic", "1");
        }
        return form;
    }

    public IEnumerator Request()
	{
        requesting = true;
        HTTPOperation submit = HTTP.Submit("pic/List/", MakeForm());
        yield return submit;
        requesting = false;
        JsonData jsonData = submit.GetJsonData();
        // A nonzero result aborts without parsing; the bad-network prompt only appears while the
        // puzzle UI is visible.
        if (JsonUtils.GetRequestRet(jsonData) != 0)
        {
            if (UIPuzzle.visible)
                NetUtils.BadNetwork();
            yield break;
        }
        Parse(jsonData["data"]);

        CheckCanFillWith();

        // ReadUseData must run after Parse, because its PlayerPrefs keys include fileName. It runs
        // only once, since it appends nine entries to isOnFrame. Setting isDataBack afterwards
        // also ends the RequestSuccess retries.
        if (!isDataBack)
        {
            ReadUseData();
            isDataBack = true;
        }
        // The bundle load runs after every successful request, once Parse has set fileName.
        yield return CoroutineProxy.Start(LoadPuzzleFile(fileName));
    }


    //需要更新拼图碎片数
    public void PuzzleChange(int id, int totalNum = int.MinValue)
    {
        if (!isDataBack)
            return;
        // id is 1-based. Omitting totalNum keeps the stored count and only refreshes the UI.
        // Otherwise the count is overwritten, as ParsePiece does when adding mailed pieces.
        if (totalNum == int.MinValue) //只刷新拼图未使用数，totalNum赋值后将不更改
            totalNum = totalPuzzleList[id - 1];
        totalPuzzleList[id - 1] = totalNum;

        // UI work only happens once the puzzle list exists. A piece leaves the frame when the
        // puzzle is complete, or when its count hits zero and it wasn't placed with a special
        // piece. CountOnFrame may then send the completion request.
        if (UIPuzzle.mInstance != null && UIPuzzle.mInstance.PuzzleList.Count > 0)
        {
			if (isComplete)
			{
				isOnFrame[id - 1] = false;
			}
			else if (totalPuzzleList[id - 1] == 0 && !specialPuzzleOnFrame.Contains(id - 1))
			{
				isOnFrame[id - 1] = false;
			}

			CountOnFrame();
			var item = UIPuzzle.mInstance.PuzzleList[id - 1].GetComponent<UIPuzzleItem>();
			item.codeNum = id;
			item.puzzleNum = GetPuzzleNum(totalNum, id);
			item.ShowFriendSign(showFriendSigh(id));
            if(GetPuzzleNum(totalNum, id) < 0)
            {
                Debug.LogError("puzzleNum < 0  codeNUm:" + id + "    isOnFrame::"+ isOnFrame[id-1]+"    isComplete:" +isComplete);
            }
			UIPuzzle.mInstance.ChangePuzzleStatus(id, isOnFrame[id - 1]);
		}
    }
    //显示收到别人的碎片标识
    public bool showFriendSigh(int index)
    {
        //已收到过别人发送的碎片，已经使用的碎片数量量 小于 已经收到的碎片数量量时显示标识线
        bool fSigh = friendSentPuzzleList[index - 1] > 0 &&   //friendSentPuzzleList记录发送的碎片数量
                        totalPuzzleList[index - 1] == friendSentPuzzleList[index - 1] &&  //totalPuzzleList服务器发送的总数量
                        (totalPuzzleList[index - 1] - (isComplete ? 1 : isOnFrame[index - 1] == true ? 1 : 0)) > 0;
        // index is 1-based. Example: two copies, both from friends, one placed, gives 2 == 2 and 2
        // - 1 = 1 > 0, so the sign shows; with a single such copy placed, it hides.
        return fSigh;
    }

    /// <summary>
    /// Returns the count still available in the tray. A normally placed piece uses one copy; a
    /// special placement or a completed puzzle uses none. So totalNum 3 gives 2 when placed
    /// normally and 3 when placed with a special piece.
    /// </summary>
    int GetPuzzleNum(int totalNum, int id)
    {
		int num = 0;
		if (isComplete || specialPuzzleOnFrame.Contains(id - 1))
		{
			num = 0;
		}
        else if(isOnFrame[id - 1] == true) {
            num = -1;
        }
        else
        {
            num = 0;
        }
		return totalNum + num;
	}


    /// <summary>
    /// 玩家赠送某个碎片给一个玩家之后，调用刷新
    /// </summary>
    /// <param name="index"></param>
    /// <param name="diff"></param>
    public void friendPuzzleChange(int index, int diff)
    {
        // index is 1-based; diff is added to the friend count, with no UI refresh here.
        friendSentPuzzleList[index - 1] += diff;
    }

    //使用或卸载
    public void PuzzleUse(int id, bool useOrUnload, bool isSpecialPuzzle = false)
    {
        if (!isDataBack)
            return;

        // id is 1-based. The flag is set before SetData so the new state is what gets saved.
        isOnFrame[id - 1] = useOrUnload;

        if (isSpecialPuzzle)
        {
            if (useOrUnload)
            {
                if (!specialPuzzleOnFrame.Contains(id - 1))
                {
                    specialPuzzleOnFrame.Add(id - 1);
                }
            }
            else
            {
                specialPuzzleOnFrame.Remove(id - 1);
            }
        }
        SetData(id - 1);
        if (UIPuzzle.mInstance != null)
        {
            // Placing may fill the frame and trigger RequestComplete; unloading only updates that
            // slot's display.
            if (useOrUnload)
            {
                CountOnFrame();
            }
            else
            {
                UIPuzzle.mInstance.ChangePuzzleStatus(id, false);
            }
            if (isSpecialPuzzle)
            {
                // The special stock shown is the player's PowPic total minus the special pieces
                // currently placed.
                UIPuzzle.mInstance.specialItem.puzzleNum = Global.userData.PowPic.ValueInt - specialPuzzleOnFrame.Count;
            }
            else
            {
                var item = UIPuzzle.mInstance.PuzzleList[id - 1].GetComponent<UIPuzzleItem>();
                item.codeNum = id;
                item.puzzleNum = totalPuzzleList[id - 1] - (isComplete ? 1 : isOnFrame[id - 1] == true ? 1 : 0);
                item.ShowFriendSign(showFriendSigh(id));
            }
        }
    }

    void CountOnFrame()
    {
        int num = 0;
        for (int i =0; i<isOnFrame.Count; i++)
        {
            num += isOnFrame[i] ? 1 : 0;
        }
        // Exactly nine placed flags means the frame is full. This sends the completion request
        // with the UI completion step enabled.
        if (num == 9)
        {
            CoroutineProxy.Start(RequestComplete(true));
        }
    }
    #region 完成拼图
    public IEnumerator RequestReward(UnityAction callback)
	{
        // The loading flag is cleared on both the failure and success paths; callback is only
        // invoked on success.
        Global.loadingActive = true;        
        HTTPOperation submit = HTTP.Submit("pic/reward/");
        yield return submit;
		JsonData jsonData = submit.GetJsonData();
		if (JsonUtils.GetRequestRet(jsonData) != 0)
		{
			NetUtils.BadNetwork();
			Global.loadingActive = false;
			yield break;
		}
        // Resets completion on the shared UIPuzzle data instance, then parses the next round's
        // reward and clears the complete red point.
        if(UIPuzzle.mPuzzleData != null)
        UIPuzzle.mPuzzleData.isComplete = false;

        jsonData = JsonUtils.GetJson(jsonData, "data");
            Global.loadingActive = false;
            ParseNextReward(jsonData);
		    CheckCanFillWith();
            UIPuzzle.mPuzzleData.MarkRedPoint(PuzzleData.RedPointType.complete, false); //add 拼图完成红点
            MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue(jsonData).MultipleWithBox(string.Empty, "box3").Display();
            callback();
	}

	void ParseNextReward(JsonData json)
	{
        JsonData reward = JsonUtils.GetJson(json, "randReward");
        // Writes into the shared UIPuzzle instance rather than this one. As in Parse, the last key
        // in randReward other than money and tili becomes the item reward.
        foreach (string key in reward.Keys)
        {
            if (UIPuzzle.mPuzzleData == null)
                break;
            if (key == "money" || key == "tili")
                continue;
            {
                UIPuzzle.mPuzzleData.propName = key;
                UIPuzzle.mPuzzleData.propNum = JsonUtils.GetInt(reward, key);
            }
        }
	}
	#endregion

	#region 保存 防作弊
	/// <summary>
	/// 碎片通过邮件获得
	/// </summary>
	/// <param name="json"></param>
	public void ParsePiece(JsonData json)
	{
        JsonData[] array = JsonUtils.GetArray(json, "picArr");
        Hashtable hash = new Hashtable();
        int c = 0;
        // picArr holds objects mapping a 1-based piece id to a count. The same id across entries
        // is summed under "piece"+id for the fly-in animation, e.g. {"3":1} and {"3":2} give
        // piece3 = 3.
        foreach (JsonData arr in array)
        {
            foreach (string key in arr.Keys)
            {
                c++;
                int id = int.Parse(key);
                int num = (int)arr[id.ToString()];
                if (hash.ContainsKey("piece" + id))
                {
                    hash["piece" + id] = (int)hash["piece" + id] + num;
                }
                else
                {
                    hash.Add("piece" + id, num);
                }
                PuzzleGuideData.Instance.AddAcquirePieces(num);
                // Each entry also raises that piece's stored count right away through
                // PuzzleChange.
                PuzzleChange(id, totalPuzzleList[id - 1] + num);
            }
        }
        CoroutineProxy.Start(PieceFlyIntoActivityCenter.Init(hash));
    }
    #endregion

    /// <summary>
    /// 请求使用碎片优化过关
    /// </summary>
    /// <returns></returns>
	public IEnumerator RequestComplete(bool isUsePuzzle = false)
	{
        WWWForm form = new WWWForm();
        // picMulti lists the special placements. An empty string means none were used, and then no
        // daily task is recorded.
        string data = FormatSpecialPuzzleData;
		form.AddField("picMulti", data);
        HTTPOperation submit = HTTP.Submit("pic/take", form);
        requesting = true;
        yield return submit;
        requesting = false;
		JsonData jsonData = submit.GetJsonData();
		if (JsonUtils.GetRequestRet(jsonData) != 0)
		{
			NetUtils.BadNetwork();
			yield break;
		}

		if (!string.IsNullOrEmpty(data))
		{
			EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "usePowPic"));
		}
		jsonData = JsonUtils.GetJson(jsonData, "data");
		// isComplete defaults to false when missing; assigning true clears the saved placement
		// keys.
		isComplete = JsonUtils.GetBool(jsonData, "isComplete", false);
		// CountOnFrame passes true, so a full frame plays the UI completion when the server
		// confirms it.
		if (isUsePuzzle && isComplete && UIPuzzle.mInstance != null)
		{
			yield return UIPuzzle.mInstance.CompletePuzzle();
		}
	}



    /// <summary>
    /// 获取特殊碎片数据
    /// </summary>
    string FormatSpecialPuzzleData
    {
        get
        {
            string data = string.Empty;
            // Converts 0-based indices to 1-based ids joined by underscores and trims the trailing
            // one: [0, 4] becomes "1_5". An empty list gives an empty string.
            for (int i = 0; i < specialPuzzleOnFrame.Count; i++)
            {
                data += (specialPuzzleOnFrame[i] + 1).ToString() + "_";
            }
            if (data.Contains("_"))
            {
                data = data.Substring(0, data.Length - 1);
            }
            return data;
        }
    }


    //记录该拼图碎片的使用情况
    void SetData(int id)
    {
        // id is 0-based here. bool.ToString writes "True" or "False", the exact text ReadUseData
        // compares against; a completed puzzle always saves as not placed.
        PlayerPrefs.SetString(string.Concat(fileName, Global.userData.uid.ToString(), id.ToString()), (isComplete ? false : isOnFrame[id]).ToString());
        PlayerPrefs.SetString(string.Concat(fileName, Global.userData.uid.ToString(), id.ToString(), "_special"), specialPuzzleOnFrame.Contains(id).ToString());
    }

    IEnumerator LoadPuzzleFile(string fileName)
    {
        var assetPath = AssetBundleManager.AddAssetBundle(fileName);
        AssetBundleOperation operation = AssetBundleManager.Load(assetPath);

        // The load is waited for until it finishes, retrying by unloading and reloading when a
        // finished load reports an error; after the third error the reload is not waited for and
        // assetbundle stays null.
        var maxTryCount = 3;
        while (maxTryCount > 0)
        {
            if (operation.isDone)
            {
                if (string.IsNullOrEmpty(operation.error))
                    break;

                //上次失败，释放资源后重新加载
                AssetBundleManager.Unload(assetPath, true);
                operation = AssetBundleManager.Load(assetPath);
                --maxTryCount;
            }
            
            yield return null;
        }

        // When every retry fails, the bundle stays null and another load is attempted on the next
        // RequestSuccess event.
        assetbundle = operation.assetBundle;
        if (assetbundle == null)
		{
			EventCenter.AddListener("RequestSuccess", OnRequestSuccess);
		}
	}

	void OnRequestSuccess(object args)
	{
		// Unsubscribing first means each failure triggers only one reload per RequestSuccess;
		// another failure subscribes again.
		EventCenter.RemoveListener("RequestSuccess", OnRequestSuccess);
		CoroutineProxy.Start(LoadPuzzleFile(fileName));
	}

    void ReadUseData()
    {
        specialPuzzleOnFrame.Clear();
        // Starts with nine unplaced slots and overrides each from its saved key when present. A
        // slot whose _special key reads True is also listed as a special placement.
        for (int i = 0; i < 9; i++)
        {
            isOnFrame.Add(false);
        }
        for (int i = 0; i < 9; i++)
        {
            string key = string.Concat(fileName, Global.userData.uid.ToString(), i.ToString());
            if (PlayerPrefs.HasKey(key))
            {
                isOnFrame[i] = PlayerPrefs.GetString(key) == "True" ? true : false;
            }
            if (PlayerPrefs.HasKey(key + "_special"))
            {
                if (PlayerPrefs.GetString(key + "_special") == "True" ? true : false)
                {
                    specialPuzzleOnFrame.Add(i);
                }
            }
        }
    }

    void CheckCanFillWith()
    {
        // The fill red point is raised only when every piece has a nonzero count; an empty list
        // also raises it.
        for (int i = 0; i < totalPuzzleList.Count; i++)
        {
            if (totalPuzzleList[i] == 0)
            {
                MarkRedPoint(RedPointType.canFillWith, false);
                return;
            }
        }
        MarkRedPoint(RedPointType.canFillWith, true);
    }

    /// <summary>
    /// 标记红点，第二参数表示添加或删除
    /// </summary>
    /// <param name="type"></param>
    /// <param name="add"></param>
    public void MarkRedPoint(RedPointType type, bool add)
    {
        if (add)
        {
            if (!markList.Contains(type))
                markList.Add(type);
        }
        else
        {
            if (markList.Contains(type))
                markList.Remove(type);
        }

		// 发送红点消息
		EventCenter.Invoke("ActivitiesUpdate", Utils.Hash(
			"id", "pic",
			"notice", markList.Count > 0));
	}
}
