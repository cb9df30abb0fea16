/*
 * Handles a union operation message of the demation kind, either as the acting member's own step
 * or as a system notice to the other members. SetSelfInfo and SetSysInfo fill the display texts
 * from the shared HandleData, and SysProcessData broadcasts the new position to listeners.
 * SelfFinishHandle sends the completion message and then an appoint request, whose reply comes
 * back through OnRefreshInfoCallBack. SetSelfInfo changes Position in HandleData, and the later
 * steps read that changed value.
 */
using System.Collections;
using LitJson;
using UnityEngine.Events;

/// <summary>
/// 操作消息 - 禅让
/// </summary>
public class DemationHandle : UnionHandleBase
{
    public DemationHandle(HandleData handleData) : base(handleData)
    {
        _handleType = UnionHandleType.Demation;
    }
    public override void SetSelfInfo()
    {
        //自己的职位-1
        _handleData.Position += 1;
        // The increment above writes into the shared HandleData, so both this description and the
        // later appoint request use the shifted position. Calling SetSelfInfo a second time would
        // shift it again.
        _desc = string.Format(Language.GetText("UI.union.handle.demation"), Utils.ShortenNick(_handleData.MName, 7),
             UnionManager.Instance.Utils.GetUnionMemberTypeDesc(_handleData.Position));
        _topTips = Language.GetText("UI.union.handle.demationSucc");
    }
    public override void SetSysInfo()
    {
        _desc = string.Format(Language.GetText("UI.union.jobchange.down"), UnionManager.Instance.Utils.GetUnionMemberTypeDesc(_handleData.Position));
        _msg = string.Format(Language.GetText("ui.union.handle.down"), Utils.ShortenNick(_handleData.MName, 5), UnionManager.Instance.Utils.GetUnionMemberTypeDesc(_handleData.Position));
        SetTime();
    }

    public override void SysProcessData()
    {
        if(_handleData.UId == Global.userData.uid)
        {
            EventCenter.Invoke("PositionChangeSelf", _handleData.Position);
        }
        else
        {
            // Other members get a Hashtable with the uid and the position cast to int, while the
            // local user gets the bare Position value on a separate event.
            Hashtable data = Utils.Hash("id", _handleData.UId, "position", (int)_handleData.Position);
            EventCenter.Invoke("PositionChangeMember", data);
        }
    }

    public override void SelfFinishHandle(UnityAction handleCallback = null)
    {
        //先发送 完成 消息
        base.SelfFinishHandle(handleCallback);
        //设定职位
        UnionRequest.UnionAppointRequest(_handleData.UId, (int)_handleData.Position, OnRefreshInfoCallBack);
    }

    public override void SysFinishHandle(UnityAction handleCallback = null)
    {
        base.SysFinishHandle(handleCallback);
        if (UnionUIManager.GetInstance().IsExist(UnionUIName.NonUnionPanel))
        {
            //刷新自己的公会信息
            EventCenter.Invoke("UnionJoin", _handleData.UnionId);
            //进入联盟手册
            EventCenter.Invoke("OpenUnion", null);
        }
    }

    public override void OnRefreshInfoCallBack(JsonData data)
    {
        // Only the inner "data" object is used, and that inner object, not the full reply, is what
        // the base callback receives. A missing position key reads as 0.
        JsonData json = JsonUtils.GetJson(data, "data");

        //变更成员职位
        UnionMemberType positionType = (UnionMemberType)JsonUtils.GetInt(json, "position", 0);
        Hashtable htable = Utils.Hash("id", _handleData.UId, "position", positionType);
        EventCenter.Invoke("PositionChangeMember", htable);
        base.OnRefreshInfoCallBack(json);
    }
}
