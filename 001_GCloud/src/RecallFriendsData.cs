/*
 * Fetches the friend-recall state from the server and sends recall and stage-reward claims.
 * GetFriendsData starts _RequestData, which parses the getcallBackList response into the static
 * data field and passes it to the stored callback. ReCall and ReCallReward are coroutines the
 * caller must run; both read and update that same static data, so they expect a completed fetch
 * first. notInvitedList keeps raw friend JSON entries, which UpdateData moves into data.friendList
 * by id, and SetRecallStatus turns box statuses into red-point flags for RecallMgr.
 */
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class RecallFriendsData
{
	/// <summary>
	/// Set only while a request runs and cleared right after its single invocation.
	/// </summary>
	private UnityAction<RecallData> getDataCallback; 
	private ArrayList notInvitedList;
	/// <summary>
	/// Shared by every instance and replaced with a fresh RecallData at the start of each
	/// GetFriendsData call, so any older reference keeps stale values.
	/// </summary>
	public static RecallData data;

	public static bool isNoTiliTrigger = false;

    public RecallFriendsData() {
        notInvitedList = new ArrayList();
    }
	
	/// <summary>
	/// While true, further GetFriendsData calls return at once without invoking their callback. It
	/// is reset when _RequestData finishes or when the immediate path returns.
	/// </summary>
	private bool requesting = false;

    private static bool _hasOpened = false;
    public static bool HasOpened 
    {
        get { return _hasOpened; }
        set { _hasOpened = value; }
    }
	
	public void GetFriendsData(UnityAction<RecallData> callback)
	{
		if(requesting)
			return;
		requesting = true;
		// data is reset before the branch, so even the immediate path leaves the static field
		// empty.
		data = new RecallData();
		if (HardCode.Editor_RecallOnUnity(!Global.isGuest)) {
			getDataCallback = callback;
            notInvitedList = new ArrayList();
			CoroutineProxy.Start(_RequestData());
            Debug.Log("[CallBackFriendsData] RequestData");
		}
		else
		{
			// When the HardCode check fails, no request is made and the callback gets a separate
			// empty RecallData at once.
			callback.Invoke(new RecallData());
			requesting = false;
		}
    }
	
    /// <summary>
    /// Parses only when the request result is 0. On any other result it logs the code, and the
    /// callback is neither invoked nor cleared; requesting is reset on both paths.
    /// </summary>
    IEnumerator _RequestData()
	{
        var operation = HTTP.Submit("callBackAction/getcallBackList");
        yield return operation;
        var json = operation.GetJsonData();
        JsonData jsonTemp = null;
        if (JsonUtils.GetRequestRet(json) == 0)
        {
            //isCall "isCall": 0 没召回任何人，未领取召回奖励 ，1 已经召回
            int isCallJS = JsonUtils.GetInt(json, "isCall", 0);
            if (isCallJS == 1)
            {
                data.isCall = true;
            }
            else
            {
                data.isCall = false;
            }
            JsonData friendsJS = JsonUtils.GetJson(json, "friend");
            JsonData[] friendsArray = JsonUtils.ToArray(friendsJS);
                data.friendList.Clear();
                if (friendsArray != null && friendsArray.Length > 0)
                {

                    // Walks the array backwards, so both lists end up in reverse server order: [A,
                    // B, C] yields C, B, A. Whatever GetFriendByUid returns is added, with uid 0
                    // used when the key is missing.
                    for (int i = friendsArray.Length; i > 0; i--)
                    {
                        jsonTemp = friendsArray[i - 1];
                        int uid = JsonUtils.GetInt(jsonTemp, "uid", 0);
                        data.friendList.Add(FriendMgr.Instance.GetFriendByUid(uid));
                        notInvitedList.Add(jsonTemp);
                }
            }

			JsonData rewardJS = JsonUtils.GetJson(json,"reward");
			if(rewardJS != null)
			{
				//邀请好友奖励
				jsonTemp = JsonUtils.GetJson(rewardJS,"callR");
				// Reset to 0 so a missing callR block leaves 0; a callR without tili gives
				// int.MinValue.
				data.callReward =0;
				if(jsonTemp != null)
				{
					data.callReward = JsonUtils.GetInt(jsonTemp,"tili",int.MinValue);
				}
				//被召回好友奖励
				jsonTemp = JsonUtils.GetJson(rewardJS,"backR");
				data.backReward = 0;
				if(jsonTemp != null)
				{
					data.backReward = JsonUtils.GetInt(jsonTemp,"tili",int.MinValue);
				}
            }

            JsonData callRewardJS = JsonUtils.GetJson(json, "callReward");
            if (callRewardJS != null)
            {
                data.succCallCount = JsonUtils.GetInt(callRewardJS, "succCallCount", int.MinValue);
                data.round = JsonUtils.GetInt(callRewardJS, "round", 0);//回馈轮次
                // Three boxes are created whenever callReward exists, with canReward taken from
                // step1 to step3 and defaulting to 0.
                data.recallStageRewards = new RecallStageReward[3];
                data.recallStageRewards[0] = new RecallStageReward();
                data.recallStageRewards[1] = new RecallStageReward();
                data.recallStageRewards[2] = new RecallStageReward();
                data.recallStageRewards[0].canReward = JsonUtils.GetInt(callRewardJS, "step1", 0);//能否领取阶梯奖励1
                data.recallStageRewards[1].canReward = JsonUtils.GetInt(callRewardJS, "step2", 0);//能否领取阶梯奖励2
                data.recallStageRewards[2].canReward = JsonUtils.GetInt(callRewardJS, "step3", 0);//能否领取阶梯奖励3
                JsonData rewards = JsonUtils.GetJson(callRewardJS, "rewards");
                JsonData[] rewardArray = JsonUtils.ToArray(rewards);

                // Items are built only when exactly three reward entries arrive; otherwise each
                // box's objects stays null.
                if (rewardArray != null && rewardArray.Length == 3)
                {
                    for (int i = 0; i < 3; i++)// i = 0,1,2
                    {
                        data.recallStageRewards[i].objects = new ArrayList();
                        int tili = JsonUtils.GetInt(rewardArray[i], "tili", int.MinValue);
                        int fish = JsonUtils.GetInt(rewardArray[i], "fish", int.MinValue);
                        int heart = JsonUtils.GetInt(rewardArray[i], "heart", int.MinValue);
                        int vip = JsonUtils.GetInt(rewardArray[i], "vip", int.MinValue);
                        int money = JsonUtils.GetInt(rewardArray[i], "money", int.MinValue);
                        int tongjiling = JsonUtils.GetInt(rewardArray[i], "tongjiling", int.MinValue);
                        int speaker = JsonUtils.GetInt(rewardArray[i], "speaker", int.MinValue);

                        // Each positive count becomes one item, in the fixed order tili, fish,
                        // heart, vip, money, tongjiling, speaker. Missing keys default to
                        // int.MinValue and are skipped like zero, so {tili:5, money:100} yields
                        // tili 5 then money 100.
                        if (tili > 0)
                        {
                            var type = new RecallRewardItem();
                            type.type = "tili";
                            type.number = tili;
                            data.recallStageRewards[i].objects.Add(type);
                        }
						
                        if (fish > 0)
                        {
                            var type = new RecallRewardItem();
                            type.type = "fish";
                            type.number = fish;
                            data.recallStageRewards[i].objects.Add(type);
                        }
                        if (heart > 0)
                        {
                            var type = new RecallRewardItem();
                            type.type = "heart";
                            type.number = heart;
                            data.recallStageRewards[i].objects.Add(type);
                        }
                        if (vip > 0)
                        {
                            var type = new RecallRewardItem();
                            type.type = "vip";
                            type.number = vip;
                            data.recallStageRewards[i].objects.Add(type);
                        }
                        if (money > 0)
                        {
                            var type = new RecallRewardItem();
                            type.type = "money";
                            type.number = money;
                            data.recallStageRewards[i].objects.Add(type);
                        }
                        if (tongjiling > 0)
                        {
                            var type = new RecallRewardItem();
                            type.type = "tongjiling";
                            type.number = tongjiling;
                            data.recallStageRewards[i].objects.Add(type);
                        }
                        if (speaker > 0)
                        {
                            var type = new RecallRewardItem();
                            type.type = "speaker";
                            type.number = speaker;
                            data.recallStageRewards[i].objects.Add(type);
                        }
                    }
                }

                JsonData callReward = JsonUtils.GetJson(callRewardJS, "callReward");
                JsonData[] callRewardArray = JsonUtils.ToArray(callReward);
                // Always created, possibly empty, whenever the callReward block exists; every
                // field defaults to an empty string.
                data.recallRewardsList = new System.Collections.Generic.List<RecallReward>();
                if (callRewardArray != null && callRewardArray.Length > 0)
                {
                    for (int i = 0; i < callRewardArray.Length; i++)
                    {
                        RecallReward recallReward = new RecallReward();
                        recallReward.uid = JsonUtils.GetString(callRewardArray[i], "uid", string.Empty);
                        recallReward.userName = JsonUtils.GetString(callRewardArray[i], "name", string.Empty);
                        recallReward.cur_pic = JsonUtils.GetString(callRewardArray[i], "cur_pic", string.Empty);
                        recallReward.cur_flag = JsonUtils.GetString(callRewardArray[i], "cur_flag", string.Empty);
                        recallReward.fbpic = JsonUtils.GetString(callRewardArray[i], "fbpic", string.Empty);
                        recallReward.vip = JsonUtils.GetString(callRewardArray[i], "vip", string.Empty);
                        recallReward.id = JsonUtils.GetString(callRewardArray[i], "id", string.Empty);
                        data.recallRewardsList.Add(recallReward);
                    }
                }
            }

			// Without a limit block these fields keep their defaults; missing keys inside it give
			// 0.
			JsonData js_limite = JsonUtils.GetJson(json,"limit");
			if(js_limite != null)
			{
				data.day = JsonUtils.GetInt(js_limite,"day",0);
				data.len = JsonUtils.GetInt(js_limite,"len",0);
				data.max = JsonUtils.GetInt(js_limite,"max",0);
				data.build = JsonUtils.GetInt(js_limite,"build",0);
			}

            if (getDataCallback != null)
            {
                // Cleared after use so the callback fires once per fetch.
                getDataCallback.Invoke(data);
                getDataCallback = null;
            }
        }
        else
        {
            int ret = JsonUtils.GetRequestRet(json);
            Debug.LogError("获取可召回好友数据失败:" + JsonUtils.GetRequestRet(json));
        }
		requesting = false;
    }



    /// <summary>
    /// Posts fuid and isSendAll while the loading flag is set, and clears the flag on every path.
    /// On success, recallBack receives (isSendAll == 1, str_uids). Any error code, including -2,
    /// logs the code and calls NetUtils.BadNetwork, and recallBack is not called.
    /// </summary>
    public IEnumerator ReCall(string str_uids, int isSendAll, System.Action<bool,string> recallBack, UnityAction _closeCallBack = null)
    {
        Global.loadingActive = true;
        WWWForm form = new WWWForm();
        form.AddField("fuid", str_uids);
        form.AddField("isSendAll", isSendAll);
        var operation = HTTP.Submit("callBackAction/callBack", form);
        yield return operation;
        var json = operation.GetJsonData();
        if (JsonUtils.GetRequestRet(json) == 0)
        {
            if (isSendAll == 1)
            {
                JsonData js_data = JsonUtils.GetJson(json, "data");
                if (js_data != null)
                {
                    // Reward display and state changes happen only for a send-all recall whose
                    // response carries data; the daily-task event fires for any successful
                    // send-all.
                    RewardMgr.Instance.ShowRewardForTotalValue(js_data);
                    data.clickedRecallBtn = true;
                    // clickedRecallBtn is set just before, so SetRecallStatus always gets true
                    // here.
                    SetRecallStatus(data.clickedRecallBtn);
                    data.isCall = true;
                }
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "friend_call"));
            }
            else
            {
                Debug.Log("[RecallFriendsData] CallBack :不是一键召回");
            }
            recallBack(isSendAll == 1 ? true : false,str_uids);
        }
        else
        {
            int ret = JsonUtils.GetRequestRet(json);
            switch (ret)
            {
                case -2:
                    Debug.LogError("召回好友失败: 今天已经领取过了" + JsonUtils.GetRequestRet(json));
                    NetUtils.BadNetwork();
                    break;
                default:
                    Debug.LogError("召回好友失败:" + JsonUtils.GetRequestRet(json));
                    NetUtils.BadNetwork();
                    break;
            }
        }
        Global.loadingActive = false;
        yield return 0;
    }

	/// <summary>
	/// num is the box index 0..2. It indexes recallStageRewards and names the box, so num 1 gives
	/// "box2". The form is passed by ref to TencentRewardHelper.Report before it is submitted.
	/// </summary>
	public IEnumerator ReCallReward(int num,UnityAction<int,int> SetRewardStatus,UnityAction Back)
	{
		WWWForm form = new WWWForm();
        form.AddField("num", num);
        TencentRewardHelper.Report(ref form);
		var operation = HTTP.Submit("callBackAction/callReward", form);
        yield return operation;
        var json = operation.GetJsonData();
        if (0 == JsonUtils.GetRequestRet(json))
        {
            // With result 0 but success false, no state changes, though Back is still called.
            bool success = JsonUtils.GetBool(json, "success", false);
            if (success)
            {
                //领取成功
                JsonData js_result = JsonUtils.GetJson(json, "result");
				RewardMgr.Instance.GetDisplayParamsForTotalValue(js_result)
					.MultipleWithBox(string.Empty,("box" + (num+1)))
						.Display();
				// Writes the claimed status 2 directly and reports it through SetRewardStatus.
				data.recallStageRewards[num].canReward = 2;
				if(SetRewardStatus != null)
					SetRewardStatus(num,2);
                // Only when no box remains CanGet are the next statuses read from "step". If step
                // is missing, all three are set to CannotGet and reported to the callback as 0.
                if (data.recallStageRewards[0].canReward != (int) RecallGiftBoxStatus.CanGet && data.recallStageRewards[1].canReward != (int) RecallGiftBoxStatus.CanGet && data.recallStageRewards[2].canReward != (int) RecallGiftBoxStatus.CanGet)
                {
                    JsonData js_step = JsonUtils.GetJson(json, "step");
                    if (js_step != null)
                    {
                        data.recallStageRewards[0].canReward = JsonUtils.GetInt(js_step, "step1", 0);
						// As above, these calls are skipped when SetRewardStatus is null.
						if(SetRewardStatus != null) SetRewardStatus(0,data.recallStageRewards[0].canReward);

                        data.recallStageRewards[1].canReward = JsonUtils.GetInt(js_step, "step2", 0);
						if(SetRewardStatus != null) SetRewardStatus(1,data.recallStageRewards[1].canReward);
                        data.recallStageRewards[2].canReward = JsonUtils.GetInt(js_step, "step3", 0);
						if(SetRewardStatus != null) SetRewardStatus(2,data.recallStageRewards[2].canReward);
                        SetRecallStatus(data.clickedRecallBtn);
                    }
                    else // 这一轮全部领完了
                    {
                        data.recallStageRewards[0].canReward = (int) RecallGiftBoxStatus.CannotGet;
                        if(SetRewardStatus != null) SetRewardStatus(0,0);

                        data.recallStageRewards[1].canReward = (int) RecallGiftBoxStatus.CannotGet;
                        if(SetRewardStatus != null) SetRewardStatus(1,0);
                        data.recallStageRewards[2].canReward = (int) RecallGiftBoxStatus.CannotGet;
                        if(SetRewardStatus != null) SetRewardStatus(2,0);
                        SetRecallStatus(data.clickedRecallBtn);
                    }
                    //更新轮次显示
					int js_round = JsonUtils.GetInt(json,"round",0);
                    data.round = js_round;
                }
            }
        }
		else
		{
			int ret = JsonUtils.GetRequestRet(json);
			Debug.LogError("获取可召回好友数据失败:" + JsonUtils.GetRequestRet(json));
			NetUtils.BadNetwork();
		}
		// Runs on every path, after both success and failure.
		if(Back != null)
			Back();
        yield return 0;
	}

    /// <summary>
    /// For each id, scans notInvitedList by the entry's "id" string. A match is removed and its
    /// friend appended to data.friendList. The index is not advanced after a removal because the
    /// next element shifts into slot i. Each element of ids is cast to string, and int.Parse runs
    /// only for matched ids.
    /// </summary>
    public void UpdateData(ArrayList ids)
    {
        foreach (string id in ids)
        {
            int i = 0;
            while (i < notInvitedList.Count)
            {
                var json = (JsonData)notInvitedList[i];
                if (JsonUtils.GetString(json, "id", string.Empty) == id)
                {
                    notInvitedList.Remove(json);
                    data.friendList.Add(FriendMgr.Instance.GetFriendByUid(int.Parse(id)));
                }
                else
                {
                    i++;
                }
            }
        }

	}

    public int recalledCount
    {
        // Successes within the current round, assuming ten per round: 23 successes in round 2 give
        // 3.
        get { return data.succCallCount - data.round * 10; }
    }

    /// <summary>
    /// Returns early when data or its boxes are null or empty, and otherwise reads indexes 0 to 2,
    /// so it needs the three boxes _RequestData builds. fGotAll is true when any box is CanGet or
    /// getRecallReward is false.
    /// </summary>
    private void SetRecallStatus(bool getRecallReward = false)
    {
        if (data == null || data.recallStageRewards == null || data.recallStageRewards.Length == 0)
        {
            return;
        }
        bool fGotAll = false, hasRecall = false;

        if (data.recallStageRewards[0].canReward == (int) RecallGiftBoxStatus.CanGet 
            ||data.recallStageRewards[1].canReward == (int) RecallGiftBoxStatus.CanGet 
            ||data.recallStageRewards[2].canReward == (int) RecallGiftBoxStatus.CanGet 
             || !getRecallReward)
        {
            fGotAll = true;
        }
		else
		{
			fGotAll = false;
		}
        // Both branches of this test assign false, so SetRedPoint always receives false as its
        // second argument.
        if (data.recallStageRewards[0].canReward != (int) RecallGiftBoxStatus.CanGet 
            && data.recallStageRewards[1].canReward != (int) RecallGiftBoxStatus.CanGet
            && data.recallStageRewards[2].canReward != (int) RecallGiftBoxStatus.CanGet 
            && getRecallReward != false)
        {
            hasRecall = false;
        }
        else
		{
			hasRecall = false;
		}

        MonoSingleton<RecallMgr>.Instance.SetRedPoint(fGotAll, hasRecall);
        
    }


	public int notRecallCount
    {
        // Returns 0 when the list is null.
        get { return notInvitedList != null ? notInvitedList.Count : 0; }
    }
}
