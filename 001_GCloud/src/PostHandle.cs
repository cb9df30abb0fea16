/*
 * Handles promoting a member. On the local path, SetSelfInfo lowers Position by one and builds the
 * texts. SelfFinishHandle then sends an appoint request with that new value, and the response
 * handler raises "PositionChangeMember" with the position the server returned before it runs the
 * stored close callback. On the system path, SetSysInfo builds the texts, SysProcessData raises a
 * self or member position event and stamps the time, and SysFinishHandle reopens the union view
 * when the non-union panel is showing.
 */
using UnityEngine;
using UnityEngine.Events;
using LitJson;

public class PostHandle : UnionHandleBase
{
    public PostHandle(HandleData handleData)
        :base(handleData)
    {
        this._handleType = UnionHandleType.Post;
    }

    public override void SetSelfInfo()
    {
        // The shared HandleData is changed in place. For example, Position 3 becomes 2, and that
        // value is both shown and sent by SelfFinishHandle, so a second call would lower it again.
        _handleData.Position -= 1;
        _desc = string.Format(Language.GetText("UI.union.handle.post"), 
            Utils.ShortenNick(_handleData.MName, 6), UnionManager.Instance.Utils.GetUnionMemberTypeDesc(_handleData.Position));
        _topTips = Language.GetText("UI.union.handle.postSucc");
    }

    public override void SetSysInfo()
    {
        _desc = string.Format(Language.GetText("UI.union.jobchange.up"), UnionManager.Instance.Utils.GetUnionMemberTypeDesc(_handleData.Position));
        _msg = string.Format(Language.GetText("ui.union.handle.up"), 
            Utils.ShortenNick(_handleData.MName, 5), UnionManager.Instance.Utils.GetUnionMemberTypeDesc(_handleData.Position));

    }

    public override void SysProcessData()
    {
        if (_handleData.UId == Global.userData.uid)
        {
            EventCenter.Invoke("PositionChangeSelf", _handleData.Position);
            // Reaching Chief also raises "UnionAgreeJoin" for the current user.
            if (_handleData.Position == UnionMemberType.Chief)
            {
                EventCenter.Invoke("UnionAgreeJoin");
            }
        }
        else
        {
            EventCenter.Invoke("PositionChangeMember", Utils.Hash(new object[] { "id", _handleData.UId, "position", (int)_handleData.Position }));
        }
        // Unlike JoinHandle, the time is stamped at processing rather than in SetSysInfo.
        SetTime();
    }

    public override void SelfFinishHandle(UnityAction handleCallback = null)
    {
        base.SelfFinishHandle(handleCallback);
        UnionRequest.UnionAppointRequest(_handleData.UId, (int)_handleData.Position, OnRefreshInfoCallBack);
    }

    public override void SysFinishHandle(UnityAction handleCallback = null)
    {
        base.SysFinishHandle(handleCallback);
        // The union is joined and reopened only while the non-union panel exists. Otherwise the
        // base call just stores the callback.
        if (UnionUIManager.GetInstance().IsExist(UnionUIName.NonUnionPanel))
        {
            EventCenter.Invoke("UnionJoin", _handleData.UnionId);
            EventCenter.Invoke("OpenUnion");
        }
    }

    public override void OnRefreshInfoCallBack(JsonData data)
    {
        JsonData json = JsonUtils.GetJson(data, "data");
        // A response with no "position" gives enum value 0.
        UnionMemberType position = (UnionMemberType)JsonUtils.GetInt(json, "position",0);
        EventCenter.Invoke("PositionChangeMember", Utils.Hash(new object[] { "id", _handleData.UId, "position", position }));
        base.OnRefreshInfoCallBack(data);
    }
}
