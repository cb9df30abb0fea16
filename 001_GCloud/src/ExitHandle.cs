/*
 * Handles a union operation message for leaving the union. On the acting side, SetSelfInfo builds
 * the confirm texts, and SelfFinishHandle sends the completion message and then a quit request
 * whose reply raises UnionQuit. On the system side, SysProcessData only announces which member
 * left.
 */
using LitJson;
using UnityEngine.Events;

/// <summary>
/// 操作消息 - 退出公会
/// </summary>
public class ExitHandle : UnionHandleBase
{
    public ExitHandle(HandleData handleData) : base(handleData)
    {
        _handleType = UnionHandleType.Exit;
    }

    public override void SetSelfInfo()
    {
        // MName is overwritten with the union's name, so the texts below name the union rather
        // than a member.
        _handleData.MName = UnionManager.Instance.UnionData.GetMyUnionData().Name;

        // Exactly one member selects the break texts, and any other count, zero included, takes
        // the normal exit texts.
        if (UnionManager.Instance.UnionData.GetMyUnionData().GetMemberData().Count != 1)
        {
            _desc = string.Format(Language.GetText("UI.union.handle.exit"), Utils.ShortenNick(_handleData.MName, 6));
            _tittle = Language.GetText("UI.union.handle.exitTittle");
        }
        else
        {
            _desc = string.Format(Language.GetText("UI.union.handle.exitBreak"), Utils.ShortenNick(_handleData.MName, 6));
            _tittle = Language.GetText("UI.union.handle.exitBreakTittle");
        }

        _tips = string.Format(Language.GetText("UI.union.handle.exitTip"));
        _topTips = Language.GetText("UI.union.handle.exitSucc");
    }

    public override void SetSysInfo()
    {
        _msg = string.Format(Language.GetText("ui.union.handle.exitSys"), Utils.ShortenNick(_handleData.MName, 5));
        SetTime();
    }

    public override void SysProcessData()
    {
        EventCenter.Invoke("UnionMemberExit", _handleData.UId);
    }

    public override void SelfFinishHandle(UnityAction handleCallback = null)
    {
        //先发送 完成 消息
        base.SelfFinishHandle(handleCallback);
        //退出工会
        UnionRequest.UnionQuitRequest(UnionManager.Instance.UnionId, OnRefreshInfoCallBack);
    }

    public override void SysFinishHandle(UnityAction handleCallback = null)
    {
        base.SysFinishHandle(handleCallback);
    }

    public override void OnRefreshInfoCallBack(JsonData data)
    {
        // Unlike the other handles, the whole reply is passed on to the base callback.
        EventCenter.Invoke("UnionQuit", true);
        base.OnRefreshInfoCallBack(data);
    }

}
