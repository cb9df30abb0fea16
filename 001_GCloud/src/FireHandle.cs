/*
 * Handles a union operation message for removing a member. The acting side shows the kick texts
 * and, when tips are on, the used-versus-allowed kick count, then checks that count before sending
 * the kick request. The reply updates the stored count and drops the member. The system side makes
 * the local user leave when they are the one removed, otherwise removes the named member, and then
 * closes the union view.
 */
using LitJson;
using UnityEngine.Events;

/// <summary>
/// 操作消息 - 踢人
/// </summary>
public class FireHandle : UnionHandleBase
{
    public FireHandle(HandleData handleData) : base(handleData)
    {
        _handleType = UnionHandleType.Fire;
    }
    public override void SetSelfInfo()
    {
        _desc = string.Format(Language.GetText("UI.union.handle.fire"), Utils.ShortenNick(_handleData.MName, 6));
        _tittle = Language.GetText("UI.union.handle.fireTittle");
        if(UnionManager.Instance.ShowHandleTips)
        {
            UnionMemberType positionType = UnionManager.Instance.UnionData.GetMemberType();
            // The limit starts at ElderFireNum and switches to DeptyFireNum for a deputy. The tip
            // shows kicking over that limit, for example 2/5 when two of five are used.
            int fireNum = UnionDefine.ElderFireNum;
            if (UnionManager.Instance.UnionData.GetMemberType() == UnionMemberType.Deputy) fireNum = UnionDefine.DeptyFireNum;
            string description = string.Format("{0}/{1}", UnionManager.Instance.UnionData.GetMyUnionData().kicking, fireNum);
            _tips = string.Format(Language.GetText("UI.union.handle.fireTips"), UnionManager.Instance.Utils.GetUnionMemberTypeDesc(positionType), description);
            _topTips = Language.GetText("UI.union.handle.fireSucc");
        }
    }

    public override void SetSysInfo()
    {
        _desc = string.Format(Language.GetText("UI.union.jobchange.kicking"), UnionManager.Instance.UnionData.GetMyUnionData().Name);
        _msg = string.Format(Language.GetText("ui.union.handle.fireSys"), Utils.ShortenNick(_handleData.MName, 5));
        SetTime();
    }

    public override void SysProcessData()
    {
        if (_handleData.UId == Global.userData.uid)
        {
            EventCenter.Invoke("UnionQuit", null);
        }
        else
        {
            EventCenter.Invoke("UnionMemberExit", _handleData.UId);
        }
    }

    public override void SelfFinishHandle(UnityAction handleCallback = null)
    {
        // The base completion message goes out before the limit check, so it is sent even when the
        // kick is refused below.
        base.SelfFinishHandle(handleCallback);
        //解雇人员
        int fireNum = UnionDefine.ElderFireNum;
        if (UnionManager.Instance.UnionData.GetMemberType() == UnionMemberType.Deputy) fireNum = UnionDefine.DeptyFireNum;
        //解雇人数已满
        if (fireNum <= UnionManager.Instance.UnionData.GetMyUnionData().kicking && UnionManager.Instance.UnionData.GetMemberType() != UnionMemberType.Chief)
        {
            TopTip.Show(Language.GetText("ui.union.handle.noFireNum"));
            return;
        }
        UnionRequest.UnionKickingRequest(_handleData.UId, UnionManager.Instance.UnionData.GetMyUnionData().UnionId, OnRefreshInfoCallBack);
    }

    public override void SysFinishHandle(UnityAction handleCallback = null)
    {
        base.SysFinishHandle(handleCallback);
        EventCenter.Invoke("CloseUnion", null);
    }

    public override void OnRefreshInfoCallBack(JsonData data)
    {
        JsonData json = JsonUtils.GetJson(data, "data");
        // Missing keys read as 0, so a reply without fuid raises UnionMemberExit for id 0, and one
        // without kickCount stores 0.
        int fid = JsonUtils.GetInt(json, "fuid", 0);
        //更新剩余踢人次数
        UnionManager.Instance.UnionData.GetMyUnionData().SetKicking(JsonUtils.GetInt(json, "kickCount", 0));
        //删除成员
        EventCenter.Invoke("UnionMemberExit", fid);
        base.OnRefreshInfoCallBack(json);
    }
}
