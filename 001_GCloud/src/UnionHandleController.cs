/*
 * Stores the latest handle-info object and opens the member-handle panel with it. A self action is
 * wrapped with its handle type and member data, while a system message is passed on unchanged.
 */
using XLua;

public class UnionHandleController
{
    HandleInfoBase infoBase;
    public HandleInfoBase InfoBase
    {
        get { return infoBase; }
    }

    public void AddSelf(UnionHandleType handleType, UnionMemberData memberdata)
    {
        infoBase = new UnionSelfHandleInfo(handleType, memberdata);
        UnionUIManager.GetInstance().Load(UnionUIName.UnionMemberHandlePanel, infoBase);
    }

    public void AddSystem(UnionSysHandleInfo posMsg)
    {
        infoBase = posMsg;
        UnionUIManager.GetInstance().Load(UnionUIName.UnionMemberHandlePanel, infoBase);
    }
}
