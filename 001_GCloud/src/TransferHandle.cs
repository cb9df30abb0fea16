/*
 * Handles handing a member the top role. The local path mirrors PostHandle: it lowers Position by
 * one, sets the description, title and top tip, sends the appoint request, and reacts to the
 * server response. The system path only stamps the time, so its description and message stay null.
 */
using UnityEngine;
using UnityEngine.Events;
using LitJson;

public class TransferHandle : UnionHandleBase
{
    public TransferHandle(HandleData handleData)
        :base(handleData)
    {
        this._handleType = UnionHandleType.Transfer;
    }

    public override void SetSelfInfo()
    {
        // Changes the shared HandleData in place, so the request in SelfFinishHandle sends the
        // lowered value.
        _handleData.Position -= 1;
        _desc = string.Format(Language.GetText("UI.union.handle.transfer"), Utils.ShortenNick(_handleData.MName, 6));
        _tittle = Language.GetText("UI.union.handle.transferTittle");
        _topTips = Language.GetText("UI.union.handle.transferSucc");
    }

    public override void SetSysInfo()
    {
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
        if (UnionUIManager.GetInstance().IsExist(UnionUIName.NonUnionPanel))
        {
            EventCenter.Invoke("UnionJoin", _handleData.UnionId);
            EventCenter.Invoke("OpenUnion");
        }
    }


    public override void OnRefreshInfoCallBack(JsonData data)
    {
        JsonData json = JsonUtils.GetJson(data, "data");
        UnionMemberType position = (UnionMemberType)JsonUtils.GetInt(json, "position",0);
        // When the server reports the target as Chief, the current user's own position is also
        // changed to value 2 before the member update is raised.
        if (position == UnionMemberType.Chief)
        {
            EventCenter.Invoke("PositionChangeSelf", 2);
        }
        EventCenter.Invoke("PositionChangeMember", Utils.Hash(new object[] { "id", _handleData.UId, "position", position }));

        // Runs and then clears any close callback that SelfFinishHandle stored.
        base.OnRefreshInfoCallBack(data);
    }
}
