/*
 * Wraps an action the current user starts from the member UI. The constructor builds the handle
 * from the member record and fills its texts right away. FinishHandle and ShowTopTips then forward
 * to the handle's local-path methods.
 */
using UnityEngine;
using UnityEngine.Events;

public class UnionSelfHandleInfo : HandleInfoBase
{
    public UnionSelfHandleInfo(UnionHandleType handleType, object obj)
    {
        _sourceType = HandleSourceType.Self;
        _handleBase = UnionHandleProxy.Instance.CreateUnionHandleMemberData(handleType, obj);
        // This must run only once, because PostHandle and TransferHandle lower Position each time
        // it is called.
        _handleBase.SetSelfInfo();
    }

    public override void ProcessData()
    {

    }

    public override void FinishHandle(UnityAction handleCallback = null)
    {
        _handleBase.SelfFinishHandle(handleCallback);
    }

    public override void ShowTopTips()
    {
        // Nothing is shown when the handle set no top tip.
        if (string.IsNullOrEmpty(_handleBase.GetTopTips())) return;
        TopTip.Show(_handleBase.GetTopTips(), 2.0f,null);
    }

}
