/*
 * Handles a member joining a union. Only the system-message path does any work: it builds the
 * display texts, and it raises "UnionJoin" when the current user is the one who joined, or
 * "UnionMemberJoin" when someone else joined. SetSelfInfo is empty, so a locally created join
 * handle leaves its texts null.
 */
using UnityEngine;
using UnityEngine.Events;
using LitJson;

public class JoinHandle : UnionHandleBase
{
    public JoinHandle(HandleData handleData)
        : base(handleData)
    {
        this._handleType = UnionHandleType.Join;
    }


    public override void SetSelfInfo()
    {

    }

    public override void SetSysInfo()
    {
        // SetSysInfo runs inside the UnionSysHandleInfo constructor, so the union id is stored as
        // soon as the message is wrapped, before any processing step.
        if (_handleData.UId == Global.userData.uid)
        {
            UnionManager.Instance.UnionId = _handleData.UnionId;
            _desc = string.Format(Language.GetText("ui.union.handle.SysagreeJoin"), Utils.ShortenNick(_handleData.UnionName, 6));
        }
        else
        {
            _desc = string.Format(Language.GetText("UI.union.jobchange.join"), Utils.ShortenNick(_handleData.MName, 6));
        }

        // The message text shortens the name to 5 characters, while the description above uses 6.
        _msg = string.Format(Language.GetText("UI.union.jobchange.join"), Utils.ShortenNick(_handleData.MName, 5));
        SetTime();
    }

    public override void SysProcessData()
    {
        if (Global.userData.uid == _handleData.UId)
        {
            EventCenter.Invoke("UnionJoin", _handleData.UnionId);
        }
        else
        {
            EventCenter.Invoke("UnionMemberJoin",null);
        }
    }

    public override void SysFinishHandle(UnityAction handleCallback = null)
    {
        // The base call only stores the callback in _CloseCallBack.
        base.SysFinishHandle(handleCallback);
        EventCenter.Invoke("OpenUnion",_handleData.UnionId);
    }
}
