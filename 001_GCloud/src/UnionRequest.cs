/*
 * Sends the union HTTP requests to the server. Each public static method fills a WWWForm with the
 * fields its endpoint expects and passes it, with a path under family/, to the private Request.
 * Request logs the call, submits it through HTTP.Submit and uses the response code to decide
 * whether the caller's callback runs or an error tip is shown. Callbacks run only for return code
 * 0 or FAMILY_Apply_lose; on any other code the caller gets no callback and UnionRequestError
 * shows a localized tip. UnionSelectRewardRequest is the only method that writes UnionManager
 * state from the response before calling back.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Text;
using LitJson;
using System.Collections.Generic;

public class UnionRequest
{
    /// <summary>
    /// Every request in this class goes through here. url is a relative endpoint path. callBack is
    /// optional and runs only for the two codes handled below, so a failed request never reaches
    /// the caller.
    /// </summary>
    static void Request(string url, WWWForm form = null, UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
    {
        // A null form is replaced by an empty one, so the log line can read form.data and
        // HTTP.Submit always receives a form.
        if(form == null)
            form = new WWWForm();

        // Logs the endpoint and the raw form body, decoded with the platform default encoding,
        // before the request is sent.
        UnionManager.Instance.UnionLog.Message(UnionLogType.UnionRequest,string.Format("{0}--{1}",url,System.Text.Encoding.Default.GetString(form.data)));
        HTTP.Submit(url, form, (JsonData json) =>
        {
            // Return code read from the response by JsonUtils.GetRequestRet; 0 means success.
            int retCode = JsonUtils.GetRequestRet(json);

            if (retCode == 0)
            {
                if (callBack != null)
                    callBack(json);
                return;
            }
            
            // FAMILY_Apply_lose (-21036) is passed to the callback as if it were a success, and no
            // tip is raised. A caller that needs to tell the two apart must read the code from the
            // json.
            if (retCode == UnionRequestError.FAMILY_Apply_lose)
            {
                if (callBack != null)
                    callBack(json);
                return;
            }

            // For any other code, a localized tip is shown through UnionRequestError.Error, an
            // error is logged, and the callback is not called.
            UnionManager.Instance.UnionRequestError.Error(retCode);
            UnionManager.Instance.UnionLog.Error(UnionLogType.UnionRequest,string.Format("{0}-{1}",url,"UnionRequest Data is Error,Back Msg is "+retCode));
        });
    }

    // =================================== 请求开始
    /// <summary>
    /// 联盟申请加入
    /// </summary>
    /// <param name="unionId"></param>
    public static void RequestApplyJoinUnion(int unionId, UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", unionId);
        Request("family/begJoin", form, callBack);
    }

    /// <summary>
    /// 创建联盟
    /// </summary>
    public static void CreateUnionRequest(UnionInfoData _data, UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("name", _data.Name);
        form.AddField("icon", _data.Flag);
        // The approve type enum is sent as its integer value.
        form.AddField("joinOption", (int)_data.ApproveType);
        form.AddField("star", _data.NeedStar);
        form.AddField("notice", _data.Notice);
        // The form is passed by ref to TencentRewardHelper.Report before sending. Create and task
        // refresh are the two requests here that do this.
        TencentRewardHelper.Report(ref form);
        Request("family/create", form, callBack);
    }

    /// <summary>
    /// 修改联盟
    /// </summary>
    public static void ModifyUnionRequest(UnionInfoData _data, UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        // Sends the same fields as create plus familyId, and has no TencentRewardHelper step.
        form.AddField("familyId", _data.UnionId);
        form.AddField("name", _data.Name);
        form.AddField("icon", _data.Flag);
        form.AddField("joinOption", (int)_data.ApproveType);
        form.AddField("star", _data.NeedStar);
        form.AddField("notice", _data.Notice);
        Request("family/modify", form, callBack);
    }

    /// <summary>
    /// 自己联盟信息请求
    /// </summary>
    public static void GetUnionInfoRequest(int unionId, UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", unionId);
        Request("family/info", form, callBack);
    }

    /// <summary>
    /// 自己联盟成员信息请求
    /// </summary>
    public static void GetUnionMemberInfoRequest(int unionId, UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", unionId);
        // first=1 is sent on every member request; this method cannot send any other value.
        form.AddField("first", 1);
        Request("family/members", form, callBack);
    }

    /// <summary>
    /// 可申请联盟列表
    /// </summary>
    public static void GetUnionApplyListRequest(bool isFind, string unionName, int pageIndex, UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        // Without isFind the familyName field is left out, so only the page is sent. With isFind
        // the name is sent even when it is empty.
        if (isFind)
        {
            form.AddField("familyName", unionName);
        }
        form.AddField("page", pageIndex);
        Request("family/familyList", form, callBack);
    }

    /// <summary>
    /// 联盟贡献值排行榜
    /// </summary>
    public static void GetUnionCtbRankRequest(int active, UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        // active goes out as the history field. The star rank request below builds the same form
        // and differs only in endpoint.
        form.AddField("history", active);
        Request("family/ctbRank", form, callBack);
    }

    /// <summary>
    /// 联盟星排行榜
    /// </summary>
    public static void GetUnionStarRankRequest(int active, UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("history", active);
        Request("family/starRank", form, callBack);
    }

    /// <summary>
    /// 联盟任命
    /// </summary>
    public static void UnionAppointRequest(int fuid, int MemberType, UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("fuid", fuid);
        // MemberType is sent as the integer position field.
        form.AddField("position", MemberType);
        Request("family/appoint", form, callBack);
    }

    /// <summary>
    /// 联盟踢人
    /// </summary>
    public static void UnionKickingRequest(int fuid, int unionid, UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("fuid", fuid);
        form.AddField("familyId", unionid);
        Request("family/kicking", form, callBack);
    }

    /// <summary>
    /// 联盟处理列表
    /// </summary>
    /// <param name="unionid"></param>
    /// <param name="callBack"></param>
    public static void UnionMessageRequest(int unionid, UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", unionid);
        Request("family/begJoinList", form, callBack);
    }

	/// <summary>
	/// 联盟消息处理
	/// </summary>
	/// <param name="unionid"></param>
	/// <param name="uIdList"></param>
	/// <param name="callBack"></param>
	public static void UnionAgreeJoinRequest(int unionid, int uIdList, UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
	{
		WWWForm form = new WWWForm();
		form.AddField("familyId", unionid);
		// Sends a single uid as uidList, whereas UnionIgnoreJoinRequest sends the same field as a
		// comma list.
		form.AddField("uidList", uIdList);
		Request("family/agreeJoin", form, callBack);
	}

	/// <summary>
	/// Uses the same endpoint and field names as UnionIgnoreJoinRequest, but takes one uid as an
	/// int.
	/// </summary>
	public static void UnionCancelJoinRequest(int unionid, int uIdList, UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
	{
		WWWForm form = new WWWForm();
		form.AddField("familyId", unionid);
		form.AddField("uidList", uIdList);
		Request("family/ignoreJoin", form, callBack);
	}


	/// <summary>
	/// 联盟忽略加入
	/// </summary>
	public static void UnionIgnoreJoinRequest(int unionid, int[] uIdList, UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
	{
		WWWForm form = new WWWForm();
		form.AddField("familyId", unionid);
		// uidList is sent as a comma-separated string: {3, 7} becomes "3,7", and an empty array
		// sends an empty string.
		form.AddField("uidList", string.Join(",", System.Array.ConvertAll(uIdList, id => id.ToString())));
		Request("family/ignoreJoin", form, callBack);
	}

	/// <summary>
	/// 获取联盟配置
	/// </summary>
	public static void UnionDefaultConfigRequest( UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
	{
		WWWForm form = new WWWForm();
		// The form is empty; this request carries no fields of its own.
		Request("family/getConfig", form, callBack);
	}

	/// <summary>
	/// 退出
	/// </summary>
	public static void UnionQuitRequest(int unionId,UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
	{
		WWWForm form = new WWWForm();
		form.AddField("familyId",unionId);
		Request("family/quit",form,callBack);
	}

	public static void UnionUserCTBRequest(int unionId,UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
	{
		WWWForm form = new WWWForm();
		form.AddField("familyId",unionId);
		Request("family/userCtb",form,callBack);
	}

	public static void UnionGetRewardRequest(int unionId,UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
	{
		WWWForm form = new WWWForm();
		form.AddField("familyId",unionId);
		// Same endpoint as UnionGetYesterDayRewardRequest, but without the yestoday field.
		Request("family/dinnerReward",form,callBack);
	}
    public static void UnionTestTaskRequest( UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        Request("family/test", form, callBack);
    }
    /// <summary>
    /// 判断上期是否使用餐排名是否获得奖励
    /// </summary>
    public static void UnionpastRankRequest(int familyId,UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", familyId);
        Request("family/pastRank", form,callBack);
    }
    /// <summary>
    /// 请求获得昨日使用餐的信息
    /// </summary>
    /// <param name="callBack"></param>
    public static void UnionYesterDayDinnerRequest(UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        Request("family/yestodayDinner", form,callBack);
    }
    /// <summary>
    /// 领取昨日使用餐的的奖励
    /// </summary>
    public static void UnionGetYesterDayRewardRequest(int unionId, UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", unionId);
        // yestoday=1 is the only difference from UnionGetRewardRequest.
        form.AddField("yestoday", 1);
        Request("family/dinnerReward", form, callBack);
    }

    /// <summary>
    /// 联盟餐刷新任务
    /// </summary>
    /// <param name="Uid"></param>
    /// <param name="callBack"></param>
    public static void UnionUpdateTaskRequest(int Uid, UnityEngine.Events.UnityAction<LitJson.JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        // The only request here keyed by uid rather than familyId; it also runs the
        // TencentRewardHelper report step.
        form.AddField("uid", Uid);
        TencentRewardHelper.Report(ref form);
        Request("family/refresh", form, callBack);
    }
    /// <summary>
    /// 联盟餐盒领取餐排名
    /// </summary>
    /// <param name="optionalData"></param>
    /// <param name="selectedPropertyKeySet"></param>
    /// <param name="requestResultCallback"></param>
    public static void UnionSelectRewardRequest(OptionalRewardData optionalData, HashSet<string> selectedPropertyKeySet, System.Action<LitJson.JsonData> requestResultCallback)
    {
        // props carries a single key. The loop overwrites propsValue on each pass, so with several
        // keys the last one enumerated is sent, and an empty set sends an empty string.
        string propsValue = string.Empty;
        foreach (var key in selectedPropertyKeySet)
        {
            propsValue = key;
        }

        WWWForm form = new WWWForm();
        form.AddField("props", propsValue);
        // isHistoryReward true maps to yestoday 1; false maps to 0.
        form.AddField("yestoday", optionalData.isHistoryReward == false ? 0 : 1);

        // This wrapper runs for both code 0 and FAMILY_Apply_lose, since Request forwards both. A
        // missing dnLevel or level field is read as 0.
        Request("family/reward", form, (LitJson.JsonData json) =>
         {
             // Stores both reward levels on UnionManager, sets the current dinner index from
             // dnLevel, then calls SetDinnerData. The caller's requestResultCallback runs last,
             // after all of this state is updated.
             UnionManager.Instance.RewardDnLevel = JsonUtils.GetInt(json, "dnLevel", 0);
             UnionManager.Instance.RewardLevel = JsonUtils.GetInt(json, "level", 0);
             UnionManager.Instance.UnionData.SetCurrentDinnerIndex(JsonUtils.GetInt(json, "dnLevel", 0));
             UnionManager.Instance.SetDinnerData();
             requestResultCallback(json);
         });
    }
}
