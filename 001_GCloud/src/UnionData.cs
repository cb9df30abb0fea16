/*
 * Keeps the local player's alliance state on the client: their own alliance record and position,
 * the contribution and star leaderboards, and the three-stage dinner contribution data. The Set
 * and Init methods parse JSON payloads into UnionInfoData, UnionMemberData, DinnerCfgItem and
 * UnionTaskRewardData objects. Permission and position calls pass through to the PositionBase held
 * in Position. Leaderboard code compares entries with UnionManager.Instance.UnionId and may append
 * the record returned by UnionManager.Instance.UnionData.GetMyUnionData(). InitUserCTB rebuilds
 * every dinner field before it asks IsFinishDanGao whether a reward can be claimed.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using XLua;

public class UnionData
{
    /// <summary>
    /// The player's own alliance record. It stays null until SetMyUnionInfoData is called or
    /// SetMyUnionDataByJson / SetMemberData create it, so GetMyUnionData can return null.
    /// </summary>
    UnionInfoData _myData;

    /// <summary>
    /// A null Position makes the permission checks return false and GetMemberType report Member.
    /// GetColor and GetPositionName instead assign a Member position on first use, and later checks
    /// then use that position's flags.
    /// </summary>
    public PositionBase Position;

    /// <summary>
    /// 我本周贡献天数
    /// </summary>
    public int ContributeDay;

    /// <summary>
    /// 联盟贡献榜
    /// </summary>
    List<UnionInfoData> _ctbUnionRankList;

    /// <summary>
    /// 联盟星星榜
    /// </summary>
    List<UnionInfoData> _starUnionRankList;

    /// <summary>
    /// After InitUserCTB this holds three stage targets, for indices 0 to 2, and IsFinishDanGao
    /// reads it at _currentDinnerIndex.
    /// </summary>
    public List<DinnerCfgItem> DinnerCfg; //午餐配方

    public DinnerCfgItem CurrentTatalDiner; //器皿中

    public DinnerCfgItem ConvertDinaerCfg; //换取

    public DinnerCfgItem SelfDinaerContri; //个人总贡献

    /// <summary>
    /// Sums the rewards of finished tasks while InitUserCTB runs. IsFinishDanGao resets it, so it
    /// holds that sum only until the check has run.
    /// </summary>
    public DinnerCfgItem FinishTaskDinaerContri; //任务贡献

    public Dictionary<int, DinnerCfgItem> FinishTaskDic;

    public List<UnionTaskRewardData> DinnerRewardList;

    /// <summary>
    /// Set from the star leaderboard to the own alliance's TotalStars, not its rank. int.MaxValue
    /// means the alliance was not found in the latest list.
    /// </summary>
    private int _rankStarNum = int.MaxValue;
    /// <summary>
    /// Holds the own alliance's Contribution from the contribution leaderboard. SetCtbUnionRankList
    /// never resets it, so it keeps its old value when the alliance is missing from a new list.
    /// </summary>
    private int _rankCtbNum = int.MaxValue;
    private int _currentDinnerIndex;

    public int RankStarNum
    {
        get { return _rankStarNum; }
    }

    public int RankCtbNum
    {
        get { return _rankCtbNum; }
    }

    public bool IsHaveContri
    {
        get
        {
            bool returnResult = false;
            // True only when the personal total counts more than zero, whatever the separate
            // resource amounts are.
            if (SelfDinaerContri.GetCgfCount() > 0) returnResult = true;
            return returnResult;
        }
    }

    public int CurrentDinnerIndex
    {
        get { return _currentDinnerIndex; }
    }

    public UnionData()
    {
        _ctbUnionRankList = new List<UnionInfoData>();
        _starUnionRankList = new List<UnionInfoData>();
        DinnerCfg = new List<DinnerCfgItem>();
        CurrentTatalDiner = new DinnerCfgItem();
        ConvertDinaerCfg = new DinnerCfgItem();
        SelfDinaerContri = new DinnerCfgItem();
        FinishTaskDinaerContri = new DinnerCfgItem();
        FinishTaskDic = new Dictionary<int, DinnerCfgItem>();
        DinnerRewardList = new List<UnionTaskRewardData>();
    }

    #region 是否可以操作

    /// <summary>
    /// 是否可审批成员
    /// </summary>
    public bool IsCanApprove()
    {
        if (Position == null) return false;
        return Position.IsCanApprove;
    }

    /// <summary>
    /// 是否可管理成员
    /// </summary>
    public bool IsCanModify()
    {
        if (Position == null) return false;
        return Position.IsCanModify;
    }

    public bool IsCanQuitUnion()
    {
        if (Position == null) return false;
        return Position.IsCanQuit;
    }

    public bool IsShowHandleTips()
    {
        if (Position == null) return false;
        return Position.IsShowHandleTips;
    }

    #endregion

    #region 职位

    public Color GetColor()
    {
        // Assigning here changes state, so later permission checks use the Member position's flags
        // instead of returning false.
        if (Position == null) Position = SetPosition(UnionMemberType.Member);
        return Position.Color;
    }

    public string GetPositionName()
    {
        if (Position == null) Position = SetPosition(UnionMemberType.Member);
        return Position.Name;
    }

    public UnionMemberType GetMemberType()
    {
        if (Position == null) return UnionMemberType.Member;
        return Position.Type;
    }

    public void SetMemberType(UnionMemberType type)
    {
        Position = SetPosition(type);
    }

    public bool Post(UnionMemberType operatorType)
    {
        // Unlike the checks above, these four calls use Position directly, so it must be set first
        // or a NullReferenceException follows.
        return Position.Post(operatorType);
    }

    public bool Demation(UnionMemberType operatorType)
    {
        return Position.Demation(operatorType);
    }

    public bool Fire(UnionMemberType operatorType)
    {
        return Position.Fire(operatorType);
    }

    public bool Transfer(UnionMemberType operatorType)
    {
        return Position.Transfer(operatorType);
    }

    private PositionBase SetPosition(UnionMemberType type)
    {
        return PositionProxy.Instance.SetPosition(type);
    }

    #endregion

    /// <summary>
    /// 设置我的同盟信息
    /// </summary>
    public void SetMyUnionInfoData(UnionInfoData myData)
    {
        _myData = myData;
    }

    /// <summary>
    /// 设置本周贡献
    /// </summary>
    public void SetContri(UnionMemberData _data)
    {
        ContributeDay = _data.ContributeDay;
    }

    /// <summary>
    /// 获取我的同盟信息
    /// </summary>
    public UnionInfoData GetMyUnionData()
    {
        return _myData;
    }

    /// <summary>
    /// 设置我的同盟信息
    /// </summary>
    public void SetMyUnionDataByJson(JsonData json)
    {
        if (json == null) return;
        // A null payload leaves the record untouched. Otherwise an existing record is refilled in
        // place rather than replaced.
        if (_myData == null)
        {
            _myData = new UnionInfoData();
        }
        _myData.InitDataInfo(json);
    }

    public void SetMemberData(JsonData json)
    {
        if (_myData == null)
        {
            _myData = new UnionInfoData();
        }
        _myData.SetMemberData(json);
        // Finds the local player by uid in the refreshed member list and takes their position and
        // weekly contribution days from it. If no match is found, Position and ContributeDay keep
        // their previous values.
        var tempList = GetMyUnionData().GetMemberData();
        for (int i = 0; i < tempList.Count; i++)
        {
            var memberData = tempList[i];
            if (Global.userData.uid == memberData.Uid)
            {
                SetMemberType(memberData.GetMemberType());
                SetContri(memberData);
                break;
            }
        }


    }

    public void ClearRankData()
    {
        _ctbUnionRankList.Clear();
        _starUnionRankList.Clear();
    }

    /// <summary>
    /// Returns a 1-based rank from list order, which the setters sort, so the third entry gives 3.
    /// If the own alliance is absent, the result is int.MaxValue.
    /// </summary>
    public int GetRank(bool isCTB)
    {
        int rankInt = int.MaxValue;
        if (isCTB)
        {
            for (int i = 0; i < _ctbUnionRankList.Count; i++)
            {
                if (_ctbUnionRankList[i].UnionId == UnionManager.Instance.UnionId) //UnionInfoData.UnionId(i)联盟ID
                {
                    rankInt = i + 1;
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < _starUnionRankList.Count; i++)
            {
                if (_starUnionRankList[i].UnionId == UnionManager.Instance.UnionId) //UnionInfoData.UnionId(i)联盟ID
                {
                    rankInt = i + 1;
                    break;
                }
            }
        }

        return rankInt;
    }

    public void RemoveRankList(int UnionId)
    {
        int count = 0;
        if (_starUnionRankList != null)
        {
            count = _starUnionRankList.Count;
            // Walks backwards so that removing an entry cannot shift entries not yet visited.
            // Every matching entry is dropped from both lists.
            for (int i = count - 1; i >= 0; i--)
            {
                UnionInfoData tmpUnionInfoData = _starUnionRankList[i];
                if (tmpUnionInfoData.UnionId== UnionId)
                {
                    _starUnionRankList.Remove(tmpUnionInfoData);
                }
            }
        }

        if (_ctbUnionRankList == null)
            return;
        count = _ctbUnionRankList.Count;
        for (int i = count - 1; i >= 0; i--)
        {
            UnionInfoData tmpUnionInfoData = _ctbUnionRankList[i];
            if (tmpUnionInfoData.UnionId == UnionId)
            {
                _ctbUnionRankList.Remove(tmpUnionInfoData);
            }
        }
    }

    /// <summary>
    /// 设置联盟贡献榜
    /// </summary>
    /// <returns></returns>
    public List<UnionInfoData> SetCtbUnionRankList(JsonData json)
    {
        var array = JsonUtils.GetArray(json, "list");
        // The list is rebuilt on each call, so any record added by a previous call disappears
        // unless it is added again.
        _ctbUnionRankList.Clear();
        bool hasMyUnion = false;

        for (int i = 0; i < array.Length; i++)
        {
            UnionInfoData data = new UnionInfoData();
            data.InitDataICtb(array[i]);
            _ctbUnionRankList.Add(data);
            if (data.UnionId == UnionManager.Instance.UnionId)
            {
                hasMyUnion = true;
                // There is no early exit here, so if the id appears more than once, the last match
                // sets the value.
                _rankCtbNum = data.Contribution; //UnionInfoData.Contribution(i)联盟贡献
            }
        }

        // Without an alliance, the list keeps the server's order and is not sorted.
        if (!UnionManager.Instance.IsHaveUnion)
        {
            return _ctbUnionRankList;
        }

        // Adds the player's own alliance when the server omitted it and the list has fewer than
        // 300 entries. Sorting then puts it at its place: for example, 120 server entries become
        // 121 sorted ones.
        if (!hasMyUnion && _ctbUnionRankList.Count < 300)
        {
            _ctbUnionRankList.Add(UnionManager.Instance.UnionData.GetMyUnionData());
        }

        if (_ctbUnionRankList.Count != 0)
            _ctbUnionRankList.Sort(new Comparison<UnionInfoData>(UnionManager.Instance.Utils.SortUnionContri));

        return _ctbUnionRankList;
    }

    /// <summary>
    /// 设置联盟星星榜
    /// </summary>
    /// <returns></returns>
    public List<UnionInfoData> SetStarUnionRankList(JsonData json)
    {
        var array = JsonUtils.GetArray(json, "list");
        _starUnionRankList.Clear();
        // The star total is cleared before each rebuild, unlike the contribution value.
        _rankStarNum = int.MaxValue;
        bool hasMyUnion = false;

        for (int i = 0; i < array.Length; i++)
        {
            UnionInfoData data = new UnionInfoData();
            data.InitDataICtb(array[i]);
            _starUnionRankList.Add(data);
            // The !hasMyUnion test makes the first match win if the id appears more than once.
            if (data.UnionId == UnionManager.Instance.UnionId && !hasMyUnion)
            {
                hasMyUnion = true;
                _rankStarNum = data.TotalStars; //UnionInfoData.TotalStars(i)星数
            }
        }

        if (!UnionManager.Instance.IsHaveUnion)
        {
            return _starUnionRankList;
        }


        if (!hasMyUnion && _starUnionRankList.Count < 300)
        {
            _starUnionRankList.Add(UnionManager.Instance.UnionData.GetMyUnionData());
        }

        if (_starUnionRankList.Count != 0)
            _starUnionRankList.Sort(new Comparison<UnionInfoData>(UnionManager.Instance.Utils.SortUnionStar));


        return _starUnionRankList;
    }

    /// <summary>
    /// Checks whether the current dinner stage can be completed: for each of the three resources,
    /// the container amount plus finished-task rewards must reach the stage target. With AftEnergy
    /// 40 + 15 − 50 = 5 the check passes, while 40 + 5 − 50 = −5 fails it. An index of 3 or more
    /// means all stages are done, so the method fires UnionGetRewardFinish and returns false.
    /// </summary>
    public bool IsFinishDanGao()
    {
        bool flag = true;

        if (_currentDinnerIndex >= 3)
        {
            FinishTaskDinaerContri.ResetData();
            EventCenter.Invoke("UnionGetRewardFinish", null);
            return false;
        }

        if (CurrentTatalDiner.AftEnergy + FinishTaskDinaerContri.AftEnergy - DinnerCfg[_currentDinnerIndex].AftEnergy < 0)
        {
            flag = false;
        }
        if (CurrentTatalDiner.GoodMood + FinishTaskDinaerContri.GoodMood - DinnerCfg[_currentDinnerIndex].GoodMood < 0)
        {
            flag = false;
        }
        if (CurrentTatalDiner.Seasoning + FinishTaskDinaerContri.Seasoning - DinnerCfg[_currentDinnerIndex].Seasoning < 0)
        {
            flag = false;
        }

        // Both branches reset the task sum, so a second call without a new InitUserCTB counts only
        // CurrentTatalDiner.
        FinishTaskDinaerContri.ResetData();

        // A reward is ready only when every resource is covered and the player has contributed
        // something.
        return flag && IsHaveContri;
    }

    public void InitUserCTB(JsonData userCTBData)
    {
        SetCurrentDinnerIndex(JsonUtils.GetInt(userCTBData, "dinner", 0));
        var dinnerCfg = JsonUtils.GetJson(userCTBData, "dinnerCfg");
        DinnerCfg.Clear();
        // The stages are keyed "1" to "3" in the payload and stored at indices 0 to 2.
        for (int i = 0; i < 3; i++)
        {
            var tempData = JsonUtils.GetJson(dinnerCfg, (i + 1).ToString());
            DinnerCfgItem tempItem = new DinnerCfgItem();
            tempItem.SetData(tempData);
            DinnerCfg.Add(tempItem);
        }
        // Writes the shared static refresh cost, with 0 as the fallback passed to GetInt.
        UnionDefine.UpdateTaskNeedDiamandNum = JsonUtils.GetInt(userCTBData, "refresh", 0);
        var rewardListData = JsonUtils.GetArray(userCTBData, "rewardList");
        // FinishTaskDinaerContri is not cleared here; it relies on the reset in IsFinishDanGao
        // before further rewards are added.
        FinishTaskDic.Clear();
        for (int i = 0; i < rewardListData.Length; i++)
        {
            var taskID = JsonUtils.GetInt(rewardListData[i], "taskId", 0);
            var rewardData = JsonUtils.GetJson(rewardListData[i], "reward");
            DinnerCfgItem dinnerCfg2 = new DinnerCfgItem();
            dinnerCfg2.SetData(rewardData);
            // Task ids arrive 1-based and are stored 0-based. A repeated taskId makes
            // Dictionary.Add throw an ArgumentException.
            dinnerCfg2.TaskId = taskID - 1;
            FinishTaskDic.Add(taskID - 1, dinnerCfg2);
            FinishTaskDinaerContri.Add(dinnerCfg2);
        }

        // The personal total is the amounts in the payload plus all finished-task rewards, and it
        // replaces the previous object.
        DinnerCfgItem selfContri = new DinnerCfgItem();
        selfContri.SetData(userCTBData);
        selfContri.Add(FinishTaskDinaerContri);
        SelfDinaerContri = selfContri;

        var fyDinner = JsonUtils.GetJson(userCTBData, "fyDinner");
        CurrentTatalDiner.SetData(fyDinner);
        var foodCtbData = JsonUtils.GetJson(userCTBData, "foodCtb");
        ConvertDinaerCfg.SetData(foodCtbData);
        // Runs after the stage configs, task rewards and container amounts are filled, because
        // IsFinishDanGao reads all of them and resets the task sum.
        UnionManager.Instance.SetCanReward(UnionManager.Instance.UnionData.IsFinishDanGao(), false);
        SetDinnerRewardList(JsonUtils.GetJson(userCTBData, "dinnerReward"));
    }

    /// <summary>
    /// Every change of the index is announced as UnionDinerIndexUpdate with the new value.
    /// </summary>
    public void SetCurrentDinnerIndex(int index = 0)
    {
        _currentDinnerIndex = index;
        EventCenter.Invoke("UnionDinerIndexUpdate", index);
    }

    /// <summary>
    /// Builds a new list on each call and does not touch the stored state.
    /// </summary>
    public List<UnionInfoData> GetNonUnionList(JsonData json)
    {
        List<UnionInfoData> data = new List<UnionInfoData>();
        foreach (JsonData j in JsonUtils.ToArray(JsonUtils.GetJson(json, "list")))
        {
            UnionInfoData ud=new UnionInfoData();
            ud.InitData(j);
            data.Add(ud);
        }
        return data;
    }

    public List<UnionMemberData> GetUnionMessage(JsonData json, bool isFirst = false)
    {
        List<UnionMemberData> allDatas = new List<UnionMemberData>();

        JsonData data = JsonUtils.GetJson(json, "data");

        JsonData[] barrateJson = JsonUtils.ToArray(JsonUtils.GetJson(data, "list"));
        JsonData[] haveHandleJson = JsonUtils.ToArray(JsonUtils.GetJson(data, "history"));

        // On the first load only, the application red dot is switched on when there are pending
        // requests.
        if (isFirst)
            UnionManager.Instance.RedController.AddRed(UnionRedType.ApplyMessage, barrateJson.Length > 0);

        //未处理的消息
        for (int i = 0; i < barrateJson.Length; i++)
        {
            var item = barrateJson[i];
            UnionMemberData unionMemberData = new UnionMemberData();
            unionMemberData.SetData(item);
            unionMemberData.IsNeedApprove = true;
            allDatas.Add(unionMemberData);
        }

        //已处理的消息
        for (int i = 0; i < haveHandleJson.Length; i++)
        {
            var item = haveHandleJson[i];
            UnionMemberData unionMemberData = new UnionMemberData();
            unionMemberData.SetData(item);
            unionMemberData.IsNeedApprove = false;
            allDatas.Add(unionMemberData);
        }

        return allDatas;
    }

    public void SetDinnerRewardList(JsonData json)
    {
        DinnerRewardList.Clear();
        // Always builds three reward entries, read from the keys "1" to "3".
        for (int i = 0; i < 3; i++)
        {
            UnionTaskRewardData tempData = new UnionTaskRewardData();
            tempData.ParseData(JsonUtils.GetJson(json, (i + 1).ToString()));
            DinnerRewardList.Add(tempData);
        }
    }

    public bool IsUnionMemberByUId(int uid)
    {
        // With no own record, nobody counts as a member.
        if (_myData == null) return false;
        return _myData.GetMemberItemByUId(uid) != null;
    }
}
