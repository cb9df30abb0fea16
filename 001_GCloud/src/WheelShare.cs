/*
 * Decides whether a wheel win can be multiplied through a share and reports the outcome to a
 * caller's callback. MiniGoldShare checks the share config, the energy ceiling and a once-per-day
 * mark, then opens a confirm window. A yes leads to the share panel, whose result may be posted to
 * the server before RequestDataCallBack answers the caller and clears the callback.
 * InitMinGoldShareInfo must have supplied a config, or sharing never starts.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.Events;

public class WheelShare
{

    /// <summary>
    /// Sharing is offered only while energy is below this ceiling. The server's "limit" overwrites
    /// the default of 10.
    /// </summary>
    private int _minLowerShareTili = 10;
    private bool _isMinLowerShare; //是否开启份享降低体力
    private int _minLowerShareNum; //份享次数
    private int _minLowerShareGoldMul; //份享奖励倍数
    public int MinLowerShareGoldMul
    {
        get { return _minLowerShareGoldMul; }
    }

    private long _currentWheelMoney; //当前转盘获得的钱
    private UnityAction<bool, int, long> _miniShareCallBack;

    private bool IsCanWheelShare()
    {
        //未解锁循环赛,不可以分享
        if (Global.islandData.islandId <= 1)
        {
            return false;
        }

        //今天是否已份享
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        string dayInfo = PlayerPrefs.GetString("WheelShare");
        if (dayInfo.Equals(today))
        {
            return false;
        }
        // Today's date is saved as soon as the check passes, so the check passes at most once per
        // local day, even if the player then declines or the share fails.
        PlayerPrefs.SetString("WheelShare", today);
        return true;//可以份享
    }
    public void MiniGoldShare(long gold,UnityAction<bool,int,long> miniShareCallBack)
    {
        _currentWheelMoney = gold;
        _miniShareCallBack = miniShareCallBack;

        // Each early exit goes through MinShareCallBack(null), so the caller still gets a no-bonus
        // answer.
        if (!_isMinLowerShare || _minLowerShareNum == 0)
        {
            // 无开启迷你份享
            MinShareCallBack(null);
            return;
        }
        if (Global.userData.Energy.realValue >= _minLowerShareTili)
        {
            MinShareCallBack(null);
            return;
        }
        if (!IsCanWheelShare())
        {
            MinShareCallBack(null);
            return;
        }

        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIWheelShare, ToShareCallBack, null));
    }

    private void ToShareCallBack(object obj)
    {
        if (obj == null)
        {
            MinShareCallBack(null);
            return;
        }
        bool doShare = (bool) obj;

        if (!doShare)
        {
            MinShareCallBack(null);
            return;
        }
        FriendsController.GetInstance().ShareFriendPanel(TencentShareType.WheelShare, MinShareCallBack, null);
    }

    private void MinShareCallBack(FriendShareResult result)
    {
        if (result == null)
        {
            // 无此次迷你份享
            RequestDataCallBack(false);
            return;
        }
        if (!result.IsSucc)//无迷你份享
        {
            // A cancel reports no bonus without contacting the server. Any other failure shows a
            // tip and still posts share=0.
            if (result.Flag == ShareResultFlag.Cancel)
            {
                RequestDataCallBack(false);
                return;
            }
            TopTip.Show(Language.GetText("Feed." + "false"), 2f, null);
            CoroutineProxy.Start(RequestMinShareData(false));
            return;
        }
        if (_minLowerShareNum == 0)//可迷你份享，但无次数
        {
            RequestDataCallBack(false);   
            return;
        }
        CoroutineProxy.Start(RequestMinShareData(result.IsSucc));
    }

    private IEnumerator RequestMinShareData(bool isSuccShare=false)
    {
        WWWForm wWWForm = new WWWForm();
        wWWForm.AddField("share", isSuccShare ? 1 : 0);
        HTTPOperation m_Operation = HTTP.Submit("zhuanpan/share", wWWForm);
        yield return m_Operation;
        JsonData data = m_Operation.GetJsonData();
        int ret = JsonUtils.GetRequestRet(data);
        if (ret == 0)
        {
            RequestDataCallBack(isSuccShare);
            SetMinGoldShareInfo(data);
        }
        else
        {
            RequestDataCallBack(false);
            NetUtils.BadNetwork();
        }
    }

    private void RequestDataCallBack(bool isSuccShare)
    {
        if (isSuccShare)
        {
            // Example: with 1,000 held, a 200 win and a multiple of 3, the reported total is 1,000
            // + 200 × 2 = 1,400.
            _miniShareCallBack.Invoke(true,_minLowerShareGoldMul,Global.userData.Money.realValue + _currentWheelMoney * (_minLowerShareGoldMul-1));
        }
        else
        {
            _miniShareCallBack.Invoke(false,0,Global.userData.Money.realValue);
        }
        _miniShareCallBack = null;
    }
    public void InitMinGoldShareInfo(JsonData minJson)
    {
        // A null config turns sharing off, so MiniGoldShare answers no bonus at once.
        if (minJson == null) {
            _isMinLowerShare = false;
            return;
        }
        
        _isMinLowerShare = true;
        _minLowerShareNum = JsonUtils.GetInt(minJson, "times", 0);
        _minLowerShareTili = JsonUtils.GetInt(minJson, "limit", 0);
        _minLowerShareGoldMul = JsonUtils.GetInt(minJson, "multiple", 0);
    }
    /// <summary>
    /// Unlike InitMinGoldShareInfo, this keeps the current energy ceiling and updates only the
    /// count and the multiplier.
    /// </summary>
    public void SetMinGoldShareInfo(JsonData minJson)
    {
        if (minJson == null) {
            _isMinLowerShare = false;
            return;
        }
        _isMinLowerShare = true;
        _minLowerShareNum = JsonUtils.GetInt(minJson, "times", 0);
        _minLowerShareGoldMul = JsonUtils.GetInt(minJson, "multiple", 0);
    } 

}
