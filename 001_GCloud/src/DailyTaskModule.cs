/*
 * Tracks the player's daily task list and one main mission, both fetched from the server, and
 * turns their state into a red-point notice. Daily task progress arrives through the
 * DailyTaskRecord event, which advances the matching unclaimed task. Main mission progress is
 * recorded by direct calls to RecordMainMission. LoadDatas requests task/list/, and ParseData
 * rebuilds the list and the two day flags; most changes then end in SetupRedPoint, which raises
 * ActivitiesUpdate. All public members are static and go through one lazily created instance, and
 * a Logout event drops that instance so the next access builds a fresh one with empty data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Holds the task id strings sent to and matched against the server, plus the per-session task
/// state behind the static API.
/// </summary>
public class DailyTaskModule
{
	// 任务ID
	public const string FRIEND_CALL = "friend_call";                         // 	呼叫船友
	public const string VIP = "vip";                                         // 	领取VIP探险队奖励
	public const string INVITE = "invite";                                   // 	邀请新船友
	public const string FRIEND_GIFT = "friend_gift";                         // 	收取船友赠送的福利
	public const string COLLECT_MINE = "collectMine";                        // 	收取金矿
	public const string BUY_SHELL = "buyShell";                              			// 购买贝壳
	public const string COLLECT_FISH = "collectFish";                        // 	收取1个财富馆的财富
	public const string DUNGEON = "dungeon";                                 			// 副本挑战 --->  击杀准备商店里的怪兽或参与邀战副本任务
	public const string ACT_OLTIME = "act_oltime";                           // 	进行3小时的游戏挑战
	public const string COST_MONEY = "cost_money";                           // 	冲级能量券消费
	public const string BUILDING = "building";                               // 	建筑升级次数
	public const string PET_FEED_EXP = "petFeedExp";                         // 	宠物加经验	
	public const string STEAL = "steal";                                     // 	偷取船友金币（成功偷返利成功对方金币）
	public const string ATTACK = "attack";                                   // 	攻击对手次数
	public const string HAD_PAY = "had_pay";                                 // 	有过支付

	/// <summary>
	/// These ids share the same namespace as those above: OnDailyTaskRecord matches any of them
	/// against DailyTaskData.id with an exact, case-sensitive comparison.
	/// </summary>
	public const string RANK_BEYOUND = "rankBeyondFri";                      // 任意排行榜中超越船友
	public const string BIND = "bind";                                       // 绑定Facebook帐号
	public const string FRIEND_CONMING = "friendComing";                     // 邀请好友访问
	public const string FRIEND_ATTACK = "attackFriend";                      // 攻击船友
	public const string FRIEND_VIEW = "viewFriLand";                         // 浏览好友岛屿
	public const string FRIEND_ADD = "addFriend";                                       //添加好友
	public const string DUNGEON_FINISH = "finishDun";                        // 完成船舱异变事件（击退关底怪兽，通关异变）
	public const string DUNGEON_ASSIS = "assistDun";                         // 助战船员
	public const string SHARE = "share";                                     // 分享
	public const string DESTROY = "destroyBuild";                            // 毁灭建筑
	public const string CASHKING = "cashKing";                               // 成为当前服红包王
	public const string REVENGE = "revenge";                                 // 进行复仇
	public const string SKILL_SHARK = "sharkSkill";            				 // 巡逻鲨鱼的技能
	public const string SKILL_STAR_FISH = "seaStarSkill";      				 // 海星的技能
	public const string SKILL_OCTOPUS = "octopusSkill";        				 // 章鱼的技能
	public const string SKILL_TURTLE = "turtleSkill";          				 // 海龟的技能
	public const string SKILL_EEL = "eleSkill";                				 // 电鳗的技能
	public const string SKILL_GOLD_FISH = "goldfishSkill";     				 // 金鱼的技能
	public const string STAR_UP = "starUp";                    			 	 // 巡逻电鳗升级
	public const string FROM_GAME_CENTER = "gameCenter";         			 // 从游戏中心返回（打开副本通用入口，进行各种战斗后，选择从游戏中心返回）
	public const string ATTACK_SELF_DUN = "attackSelfDun";     				 // 进攻自己设置的副本
	public const string ATTACK_SHARE = "attackShare";          				 // 打开攻击结果分享界面
	public const string CONSUME_ENERGY = "cosumeEnergy";        			 // 消耗体力 
	public const string DAILY_BOUNS = "daiyBouns";             				 // 领取每日登录奖励 
	public const string MANTA_DESTROY = "decShield";           				 // 抵消防御护盾
	public const string HANDBOOK_SHARE = "drawShare";          				 // 图鉴专门分享一次
	public const string EEL_DESTROY = "eleDestroy";            				 // 电鳗摧毁建筑
	public const string FINISH_SELF_DUN = "finishSelfiDun";            	 	 // 完成自己副本的挑战
	public const string FRIEND_BACK = "friendBack";            				 // 好友回归
	public const string GOLD_FISH_GAIN = "goldfishMoney";      			 	 // 金鱼带回金币
	public const string HELP_FINISH_FRIEND_DUN = "helpFriDun";             	 // 帮助好友通关
	public const string INVITE_FRIEND_2_DUN = "inviteAllDun";                // 邀请所有好友打副本
	public const string PUZZLE_SHARE = "picShare";                           // 完成一个碎片后在船长中心分享
	public const string BEYOND_FRIEND_SHARE = "ranKFriShare";                // 在排行榜中超越后分享
	public const string PUZZLE_SEND = "sendPic";                             // 赠送碎片
	public const string ASK_UMBRELLA = "sendUmbrella";                       // 向好友发送救生卡
	public const string SHARK_GET_MONEY_NUM = "sharkAddMoney";               // 巡逻鲨鱼抢到钱袋
	public const string STEAL_SHARE = "stealShare";                          // 偷钱封面分享一次
	public const string TAKE_PHOTO_SHARE = "takePicShare";                   // 自动拍照后分享
	public const string NEW_ISLAND_SHARE = "upIslandShare";                  // 解锁一片新岛屿再分享
	public const string USE_BET = "useBetPlay";                              // 使用3个下注券
	public const string PET_FEED = "useHeart";                               // 给宠物喂食（次）
	public const string USE_MERCY = "useMercy";                                      // 使用用不群殴
	public const string USE_MINI_SHIELD = "useMiniShield";                           // 使用小盾牌
	public const string USE_POLICE = "usePolice";                                    // 使用警察卡（次）
	public const string PUZZLE_USE_POW = "usePowPic";                        // 使用补足卡
	public const string USE_UMBRELLA = "useUmbrella";                        // 使用救生圈
	public const string USE_WANTED = "useWanted";                                    // 使用恶魔传单
	public const string WANTED_SHARE = "wantShare";                                  // 拍照通缉犯分享一次
	public const string WHEEL_PLAY_NUM = "zhuanPanPlay";                             // 转动转盘（次）
	public const string ATTACK_FRIEND_DUN_NUM = "attackFriDun";                      // 攻击好友副本（次）
	public const string BOX_REWARD = "boxReward";                                    // 领取宝箱宝箱（不是自动领取的）（次）
	public const string BUY_FISHER = "buyFisher";                                    // 雇佣渔夫（次）
	public const string SUMMON_DUN = "createDun";                                    // 创建副本（次）
	public const string DUN_SHARE = "dunShare";                                      // 副本分享（次）
	public const string WORLD_CHAT_NUM = "worldChat";                                // 世界留言（次）
	public const string FREE_ENERGY = "freeEnergy";                                  // 能量大放送（次，有女性的话是4次）

	// 技能	
	public const string OCTOPUS_GAIN = "octpusAddMoney";//章鱼拿回金币
	public const string SEND_SLINGSHOT = "sendSlingShot";//使用投石车
	/// <summary>
	/// Sent as the id to task/reward/ by GetDayReward to claim the reward for finishing all daily
	/// tasks, rather than a single task's reward.
	/// </summary>
	public const string DAY_AWARD = "all";

    /// <summary>
    /// Server return code handled separately in GetMainMissionReward: the claim failed because
    /// progress is short, and the response carries the server's real progress and target.
    /// </summary>
    const int MainMissionNotEnoughRet = -25001;

    /// <summary>
    /// Null when the server sent no mainTask or the last claimed mission had no follow-up; every
    /// main mission method checks this or depends on it.
    /// </summary>
    MainMissionData _mainMissionData;

    /// <summary>
    /// Reading this, like any static member here, creates the module and registers its event
    /// listeners if no instance exists yet.
    /// </summary>
    public static MainMissionData MainMissionData{get{return module._mainMissionData;}}

    #region data

    static DailyTaskModule taskModule;
    /// <summary>
    /// Lazy singleton: the first access after startup or after a Logout constructs a new instance,
    /// so state from the previous session is never reused.
    /// </summary>
    static DailyTaskModule module{ get {
            if (taskModule == null)
                taskModule = new DailyTaskModule();
            return taskModule;
        }
    }

    private DailyTaskModule()
    {
        // Assigning here as well as in the getter means the field is already set while the
        // constructor runs.
        taskModule = this;
        _datas = new List<DailyTaskData> ();
        // Listeners are registered once per instance and removed in OnLogout, so each session has
        // exactly one set of handlers.
        EventCenter.AddListener("Logout", OnLogout);
        EventCenter.AddListener("DailyTaskRecord", OnDailyTaskRecord);
        EventCenter.AddListener ("NewbieGuideFinish", OnNewbieGuideFinish);
    }   
    
    void OnLogout(object obj){
		EventCenter.RemoveListener("Logout", OnLogout);
		EventCenter.RemoveListener("DailyTaskRecord", OnDailyTaskRecord);
        EventCenter.RemoveListener ("NewbieGuideFinish", OnNewbieGuideFinish);
        // Clearing the field lets the next static access rebuild the module with an empty task
        // list and no main mission.
        taskModule = null;
	}

    /// <summary>
    /// 任务完成记录
    /// </summary>
    /// <param name="obj">Object.</param>
    void OnDailyTaskRecord(object obj)
    {
        // Expects a Hashtable with a string "id" and an optional int "record"; a missing or empty
        // id makes the event a no-op.
        Hashtable param = (Hashtable)obj;
        string key = null;
        if (param.ContainsKey ("id"))
        {
            key = (string)param ["id"];
        }
        if (string.IsNullOrEmpty (key)) {
            return;
        }

        // Only tasks whose reward is not yet taken are advanced, and the break stops at the first
        // match, so a duplicate id advances only one entry.
        foreach (DailyTaskData data in datas) {
            if (data.hasReward)
                continue;

            if (data.id.Equals (key)) {
                if (param.ContainsKey ("record")) {
                    // The clamp keeps progress in [0, max]: with cur 2 and max 3, a record of 5
                    // gives 3, and a record of -5 gives 0.
                    data.cur = Mathf.Clamp (data.cur + (int)param ["record"], 0, data.max);
                } else {
                    data.cur = Mathf.Clamp (data.cur + 1, 0, data.max);
                }

                // Only turns the notice on; unlike SetupRedPoint this path never turns it off.
                if (data.canClaim) {
                    EventCenter.Invoke ("ActivitiesUpdate", Utils.Hash ("id", "dailyTask", "notice", true));
                }	
				
                // Report runs for every matched task, whether or not it became claimable.
                this.Report (key);
                break;
            }
        }
    }

    void OnNewbieGuideFinish(object obj){
        // A new list instance replaces the old one, so references taken earlier through datas keep
        // the old items.
        _datas = new List<DailyTaskData> ();
        LoadDatas ();
    }

    void Report(string key){
        WWWForm param = new WWWForm();
        param.AddField("id", key);
        // Only the USE_BET key is submitted, to task/report/; for any other key the form is built
        // and nothing is sent.
        switch (key)
        {
            case USE_BET:
                HTTP.Submit("task/report/", param, (LitJson.JsonData json) => {
                });
                break;
        }
    }

    #endregion

    #region datas
    /// <summary>
    /// Filled by ParseData in server order; Sort reorders it in place.
    /// </summary>
    List<DailyTaskData> _datas;
	public static List<DailyTaskData> datas {
		get {
            return module._datas;
		}
	}

    /// <summary>
    /// Guards against overlapping task/list/ requests; it is cleared when any response arrives,
    /// before the return code is checked.
    /// </summary>
    bool loading = false;
    public static bool isLoading{ get {
            return module.loading;
        }
    }
    public static void LoadDatas(){
        if (module.loading)
            return;
        module.loading = true;
        HTTP.Submit ("task/list/", null, (LitJson.JsonData json) => {
            module.loading = false;
            // On a non-zero return code the previous list and flags stay as they were and no
            // load-finished event fires.
            if(JsonUtils.GetRequestRet(json) == 0)
            {
                module.ParseData(json);
                EventCenter.Invoke("DailyTaskDataLoadFinish", null);
            }
		});
			
	}

    // 解析任务数据 
    bool _hasFinishAllTask;
    /// <summary>
    /// True once the all-tasks reward has been taken; set from the server's fReward field.
    /// </summary>
    bool _hasGetDayAward;

    void ParseData(LitJson.JsonData json){

        // A missing field falls back to int.MinValue, which fails both comparisons, so absent data
        // reads as not finished and not claimed.
        _hasFinishAllTask = JsonUtils.GetInt(json, "finish", int.MinValue) == 1;
        _hasGetDayAward = JsonUtils.GetInt(json, "fReward", int.MinValue) == 2;

		// The list is cleared and rebuilt in place, so it is never merged with stale entries.
		_datas.Clear ();
		foreach (var data in JsonUtils.GetArray(json, "data")) {
			_datas.Add (new DailyTaskData (data));
		}
        // Without a mainTask key the earlier main mission data is kept instead of being cleared.
        if (json.Keys.Contains("mainTask"))
        {
            _mainMissionData = new MainMissionData(JsonUtils.GetJson(json, "mainTask"));
            // The tips are shown on the day's first entry or when the mission is already complete.
            if(Global.userData.dailyFirstIn || IsMainMissionDone())
            {
                CoroutineProxy.Start(MainMissionTips.Show(true));
            }
        }
        SetupRedPoint();
    }

	// 排序，按照是否领取、是否完成排序
	public static void Sort(){
		int counter = datas.Count;
		if (counter <= 0)
			return;
		
		// Bubble pass over adjacent pairs: a pair swaps when the later task is claimable and the
		// earlier one is not, or when the earlier task is already rewarded and the later one is
		// not. For [rewarded A, claimable B] the pass yields [B, A], so claimable tasks rise and
		// rewarded ones sink.
		for (int i = counter - 1; i > 0; --i) {
			for (int j = 0; j < i; ++j) {
				if (datas [j + 1].canClaim && !datas [j].canClaim || !datas[j + 1].hasReward && datas[j].hasReward) { // 能领取的要排在前面(与冒泡相反，因为一开始时数据是按顺序排好的)
					DailyTaskData dt = datas [j];
					datas [j] = datas [j + 1];
					datas [j + 1] = dt;
				}
			}
		}
	}

    public static bool HasFinishAllTask{get{return module._hasFinishAllTask;}
        set{ module._hasFinishAllTask = value; }
    }

    public static bool HasGetDayAward { get { return module._hasGetDayAward; }
        set { module._hasGetDayAward = value; }
    }

	// 已经完成任务数
	public static int GetFinishTaskCount(){
		// Counts tasks whose reward has been taken, not tasks that have merely reached max.
		int counter = 0;
		foreach (var data in datas) {
			if (data.hasReward)
				counter++;
		}
		return counter;
	}

    public static void GetDayReward()
    {
        WWWForm param = new WWWForm();
        param.AddField("id", DAY_AWARD);
        // Shows the global loading state until the response arrives; it is cleared on both success
        // and failure.
        Global.loadingActive = true;
        HTTP.Submit("task/reward/", param, (LitJson.JsonData json) => {			
            Global.loadingActive = false;
            if(JsonUtils.GetRequestRet(json) == 0){
                // The flag comes from the response instead of being set to true, so the server
                // decides whether the claim counted.
                HasGetDayAward = JsonUtils.GetInt(json, "fReward", int.MinValue) == 2;

                RewardObject ro = MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForTotalValue (JsonUtils.GetJson (json, "data"));
                ro.MultipleWithBox ("", "box3")
                    .Display();

                // Puzzle pieces in the reward are passed to PuzzleGuideData and followed by a
                // request; zero pieces skip both calls.
                int count = ro.commonRewardData.PieceCount;
                if ( count > 0)
                {
                    PuzzleGuideData.Instance.AddAcquirePieces(count);
                    PuzzleGuideData.Instance.TryRequest();
                }

                // Clears the notice outright instead of calling SetupRedPoint.
                EventCenter.Invoke ("ActivitiesUpdate", Utils.Hash ("id", "dailyTask","notice",false));
                EventCenter.Invoke("RefreshTaskPanel", null);
            }else{
				NetUtils.BadNetwork (); 
            }
        }); 
    }
    // 设置红点   
    public static void SetupRedPoint()
    {
        // Checks in priority order: a completed main mission, then a finished but unclaimed
        // all-tasks reward, then any claimable daily task. The event fires with the result every
        // time, so this also clears the red point when nothing qualifies.
        bool notice = false;
        // 任意1条主线任务
        if(null != module._mainMissionData && module._mainMissionData.IsDone()){
            notice = true;
        }

        // 全部完成，且没有领取
        else if (!DailyTaskModule.HasGetDayAward && DailyTaskModule.HasFinishAllTask)
        {
            notice = true;
        }
        // 任意一个任务达成
        else
        {
            foreach (var data in DailyTaskModule.datas)
            {
                if (data.canClaim)
                {
                    notice = true;
                    break;
                }
            }
        }        

        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id","dailyTask", "notice", notice));
    }    
    #endregion

    #region main mission

    public static bool IsMainMissionDone()
    {
        // False when there is no main mission, so callers need no separate null check.
        return null != module._mainMissionData && module._mainMissionData.IsDone();
    }

    public static void GetMainMissionReward()
    {
        Global.loadingActive = true;
        WWWForm param = new WWWForm();
        // The id is read directly, so this must only be called while main mission data exists.
        param.AddField("id", module._mainMissionData.id);
        // The form is passed by ref so the helper can work on the same form that is then
        // submitted.
        TencentRewardHelper.Report(ref param);
        HTTP.Submit("task/mainReward", param, (LitJson.JsonData json) =>
        {
            Global.loadingActive = false;
            int status = JsonUtils.GetRequestRet(json);
            if (status == 0)
            {
                // The response's task becomes the next main mission; without one the chain has
                // ended and the data becomes null.
                if (json.Keys.Contains("task"))
                {
                    module._mainMissionData = new MainMissionData(JsonUtils.GetJson(json, "task"));
                }
                else
                {
                    module._mainMissionData = null;
                }
                // The red point and tips are refreshed against the new mission before the reward
                // display starts.
                SetupRedPoint();
                ShowMainMissionTips();
                RewardObject ro = MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForIncrement(JsonUtils.GetJson(JsonUtils.GetJson(json, "data"), "reward"));
                ro.SetMaskAlpha(0.8f)
                    .SetCompleteCallback(() => 
                    {                                                
                        // Listeners get true only once the reward display completes; the failure
                        // path sends false.
                        EventCenter.Invoke("GetMainMissionRewardDone", true);
                        GuideMgr.Instance.InvokeEvent(GuideEvent.MainTaskRewadFinish);
                    })
                    .Display();
            }
            else
            {
                // BadNetwork runs for every failure code, including the not-enough-progress case.
                NetUtils.BadNetwork();
                if (MainMissionNotEnoughRet == status)
                {
                    var task = JsonUtils.GetJson(json, "task");
                    // Local progress and target are overwritten with the server's real and target
                    // values, each defaulting to 0 when absent.
                    module._mainMissionData.current = JsonUtils.GetLong(task, "real", 0L);
                    module._mainMissionData.target = JsonUtils.GetLong(task, "target", 0L);
                    EventCenter.Invoke("GetMainMissionRewardDone", false);
                }
                SetupRedPoint();
                ShowMainMissionTips();
            }
        });
    }

    public static void RecordMainMission(string type,long count = 1L,string key = "")
    {
        // With no main mission the record is dropped; it is not stored for later.
        if (null == module._mainMissionData)
            return;
        MainMissionData oldData = module._mainMissionData;
        // The progress object is changed in place, so the mission instance stays the same.
        oldData.RecordProgress(type, count, key);
        SetupRedPoint();
        ShowMainMissionTips();
    }

    private static void ShowMainMissionTips()
    {
        // Shows the tips while the mission is complete and hides them otherwise, so they follow
        // every progress change.
        if (IsMainMissionDone())
        {
            CoroutineProxy.Start(MainMissionTips.Show(false));
        }
        else
        {
            MainMissionTips.Hide();
        }
    }

    public static bool IsFinishGuideMission()
    {
        if(null == module._mainMissionData)
        {
            // With no main mission the guide mission counts as finished.
            return true;
        }
        // The guide mission counts as unfinished only while the current main mission's type is
        // exactly "finishGuide".
        return !string.Equals("finishGuide", module._mainMissionData.type);
    }

    #endregion

}
