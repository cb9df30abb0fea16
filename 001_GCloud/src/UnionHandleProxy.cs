/*
 * Builds the right UnionHandleBase subclass for an action, either from a local member record
 * together with a chosen action type, or from a server JSON message. Both entry points first fill
 * a new HandleData and then share CreateUnionHandle, which picks the subclass from
 * HandleData.HandleType. The proxy holds no state of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class UnionHandleProxy
{
    private static UnionHandleProxy _instance;

    public static UnionHandleProxy Instance
    {
        get
        {
            // Every access creates a new proxy. Since the class keeps no fields, each instance
            // behaves the same.
            _instance = new UnionHandleProxy();
            return _instance;
        }
    }

    public UnionHandleBase CreateUnionHandleMemberData(UnionHandleType handleType, object obj)
    {
        // An object that is not a UnionMemberData throws an InvalidCastException. A null passes
        // through, and PareMemberData then leaves the member fields at their defaults.
        UnionMemberData memberData = (UnionMemberData)obj;
        HandleData data = new HandleData();
        data.HandleType = handleType;
        data.PareMemberData(memberData);
        return CreateUnionHandle(data);
    }

    public UnionHandleBase CreateUnionHandleJson(JsonData json)
    {
        HandleData data = new HandleData();
        data.PareJsonData(json);
        return CreateUnionHandle(data);
    }

    public UnionHandleBase CreateUnionHandle(HandleData handleData)
    {
        UnionHandleBase handleBase = null;
        // Any type without a case returns null. The JSON path never produces Transfer, because
        // SysHandType has no mapping for it.
        switch (handleData.HandleType)
        {
            case UnionHandleType.Join:
                handleBase = new JoinHandle(handleData);
                break;
            case UnionHandleType.Post:
                handleBase = new PostHandle(handleData);
                break;
            case UnionHandleType.Demation:
                handleBase = new DemationHandle(handleData);
                break;
            case UnionHandleType.Exit:
                handleBase = new ExitHandle(handleData);
                break;
            case UnionHandleType.Transfer:
                handleBase = new TransferHandle(handleData);
                break;
            case UnionHandleType.Fire:
                handleBase = new FireHandle(handleData);
                break;
        }
        return handleBase;
    }
}
