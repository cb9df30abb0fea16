/*
 * Base class for union action handles. It keeps the shared HandleData and the display strings that
 * subclasses fill in SetSelfInfo for local actions or in SetSysInfo for server messages. The
 * finish methods store a close callback, and OnRefreshInfoCallBack invokes it once when a request
 * response arrives. Each getter returns null until a subclass or SetTime assigns its field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using LitJson;

public class UnionHandleBase
{
    protected UnionHandleType _handleType;
    protected string _time;
    protected string _desc;
    protected string _tips;
    protected string _topTips;
    protected string _tittle;
    protected string _msg;
    protected HandleData _handleData;
    protected UnityAction _CloseCallBack;

    public UnionHandleBase(HandleData handleData)
    {
        this._handleData = handleData;
    }

    public bool IsMySelf
    {
        // Compares the target member id with the logged-in user's id.
        get { return _handleData.UId == Global.userData.uid; }
    }

    public UnionHandleType HandleType
    {
        get { return _handleType; }
    }

    public string GetDesc()
    {
        return _desc;
    }

    public string GetTips()
    {
        return _tips;
    }

    public string GetTopTips()
    {
        return _topTips;
    }

    public string GetTime()
    {
        return _time;
    }

    public void SetTime()
    {
        // Uses local device time on a 24-hour clock, not any time carried in the message.
        _time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }

    public string GetMsg()
    {
        return _msg;
    }

    public string GetTittle()
    {
        return _tittle;
    }

    public virtual void SetSelfInfo()
    {

    }

    public virtual void SetSysInfo()
    {

    }

    public virtual void SysProcessData()
    {

    }

    public virtual void SelfFinishHandle(UnityAction handleCallback = null)
    {
        _CloseCallBack = handleCallback;
    }

    public virtual void SysFinishHandle(UnityAction handleCallback = null)
    {
        _CloseCallBack = handleCallback;
    }

    /// <summary>
    /// The callback runs at most once: it is cleared after the call, so later responses do nothing.
    /// </summary>
    public virtual void OnRefreshInfoCallBack(JsonData data)
    {
        if (_CloseCallBack != null)
        {
            _CloseCallBack();
            _CloseCallBack = null;
        }
    }
}
