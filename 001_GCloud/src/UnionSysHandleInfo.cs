/*
 * Wraps an action received as a server JSON message. The constructor fills the handle's texts, and
 * later calls run the handle's system-path processing and finishing.
 */
using UnityEngine;
using UnityEngine.Events;
using LitJson;

public class UnionSysHandleInfo : HandleInfoBase
{
    public UnionSysHandleInfo(object obj)
    {
        _sourceType = HandleSourceType.System;
        // The object must be a JsonData, or the cast throws.
        _handleBase = UnionHandleProxy.Instance.CreateUnionHandleJson((JsonData)obj);
        _handleBase.SetSysInfo();
    }

    public override void ProcessData()
    {
        _handleBase.SysProcessData();
    }

    public override void FinishHandle(UnityAction handleCallback = null)
    {
        _handleBase.SysFinishHandle(handleCallback);
    }
}
