/*
 * Tracks VIP membership as a remaining-seconds count read once from JSON and counted down against
 * the wall clock from construction time, instead of through the base Value. Status, LeftDays and
 * AddDay all derive from LeftSecond.
 */
using System;
using LitJson;
using UnityEngine;

public class UserPropertyData_Vip : UserPropertyData {

    long _leftSecond; //账户的VIP剩余秒数
    DateTime _backTime; //应用被切到后台的时间

    public UserPropertyData_Vip(JsonData json, string key) {
        propertyKey = key;

        SetupConfig();

        // A missing key defaults to -1, which Status treats as never having been VIP.
        _leftSecond = JsonUtils.GetLong(json, propertyKey, -1);
        _backTime = DateTime.Now;
    }

    /// <summary>
    /// VIP状态:未达到VIP等级、VIP过期、VIP状态
    /// </summary>
    public VIPStatus Status {
        get {
            if (_leftSecond == -1) {
                return VIPStatus.notVIP;
            } else if (LeftSecond == 0) {
                return VIPStatus.overdue;
            } else {
                return VIPStatus.vip;
            }
        }
    }

    /// <summary>
    /// VIP剩余天数
    /// </summary>
    public int LeftDays {
        get {
            if (Status != VIPStatus.vip)
                return 0;
            return Mathf.FloorToInt((LeftSecond - (NewDays.LocalTimeStamp - NewDays.GameStartLocalTimeStamp)) / 86400f);
        }
    }

    /// <summary>
    /// VIP剩余秒数
    /// </summary>
    public long LeftSecond {
        get {
            // Subtracts the wall time elapsed since _backTime and clamps at zero; e.g. 3600 stored
            // with 600 seconds elapsed gives 3000.
            long leftSecond = (long)(_leftSecond - (DateTime.Now - _backTime).TotalSeconds);
            if (leftSecond < 0)
                leftSecond = 0;
            return leftSecond;
        }
    }

    /// <summary>
    /// 增加VIP天数
    /// </summary>
    public void AddDay(long day) {
        if (LeftSecond > 0) {
            _leftSecond += day * 86400;
        } else {
            // An expired or absent membership restarts from NewDays.UpdateRemainTime(0) plus one
            // whole day fewer than granted.
            _leftSecond = NewDays.UpdateRemainTime(0) + (day - 1) * 86400;
        }
        if (day > 0) {
            EventCenter.Invoke("DailyTaskRecord", Utils.Hash(new object[] { "id", "vip" }));

            EventCenter.Invoke("ActivitiesUpdate", Utils.Hash(new object[] { "id", "vip", "show", true }));
        }
        VIPMgr.LoadData();
    }

}
