/*
 * Runs the steps that follow login as a single coroutine, and only when Global.userData.guide is
 * 0. In order, it runs the steal and attack sequences when the login data has their targets, the
 * notice board, a linked-account reward, a system reward, a VIP reward and a message check. Each
 * step is awaited before the next starts, so their popups and camera moves happen one after
 * another. running is true while the sequence runs. Steal and Attack keep the wheel visible, wait
 * for the game to reach Playing, raise their event, and then wait for the camera to go through its
 * target state and back to Play.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Holoville.HOTween;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using XLua;

/// <summary>
/// 用于封装登录流程
/// </summary>
[Hotfix]
public static class LoginTaskQueue 
{
    /// <summary>
    /// 正在运行任务队列
    /// </summary>
    public static bool running = false;

    /// <summary>
    /// 跑任务队列
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static IEnumerator Run(JsonData data)
    {
        //如果没有开启新手引导的话
        if(Global.userData.guide == 0)
        {
            // Set only in this branch, so while a guide is active the flag keeps its earlier
            // value.
            running = true;

            //检查有没有被偷到土地
            if (data.Keys.Contains("stealTarget"))
            {
                // Steal reads three entries from stealTarget, so the array must hold at least
                // three.
                yield return Steal(data);
            }
            //检查有没被攻击
            if (data.Keys.Contains("fireTarget"))
            {
                yield return Attack(data);
            }
            //检查公告
            yield return UINoticeBoard.RequestData();
            
            if (Global.userData.connectFbReward == 1)
            {
                yield return FBReward();
            }

            //处理主系统奖品
            if (JsonUtils.GetJson(JsonUtils.GetJson(data, "system_reward"), "reward") != null)
            {
                yield return UIPushReward.Show(JsonUtils.GetJson(JsonUtils.GetJson(data, "system_reward"), "reward"));
            }

            //检查VIP礼包
            if (JsonUtils.GetInt(data, "vipReward", 0) == 1)
            {
                yield return VIPReward();
            }
            
            yield return MessageController.LoginCheck();

            //完成任务队列
            running = false;
        }
    }

    /// <summary>
    /// 处理被偷登录
    /// </summary>
    /// <param name="data"></param>
    static IEnumerator Steal(JsonData data)
    {

        IslandData[] data_s = new IslandData[3];

        for (int i = 0; i < 3; i++)
        {
            data_s[i] = new IslandData();
            data_s[i].Parse(data["stealTarget"][i]);
        }

        //轮盘继续可见
        Wheel.playing = true;

        EventCenter.Invoke("StealInitialize", null);

        //等待游戏状态
        while (true)
        {
            // Polled once per frame until the game reaches Playing; the Steal event is then raised
            // only once before the loop breaks.
            if (Global.gameStatus == GameStatus.Playing)
            {
                EventCenter.Invoke("Steal", data_s);

                //将点击状态变为ToSteal
                while (Global.camera.status != CameraStatus.ToSteal)
                {
                    yield return 0;
                }

                //将点击状态变为Play
                while (Global.camera.status != CameraStatus.Play)
                {
                    yield return 0;
                }

                //轮盘继续可见
                Wheel.playing = false;

                //停止循环
                break;
            }
            yield return 0;
        }

       
        
    }


    /// <summary>
    /// 被攻击登录
    /// </summary>
    /// <param name="data"></param>
    static IEnumerator Attack(JsonData data)
    {
        JsonData data_s = new JsonData();
        // Only fireTarget is copied into a new object, so listeners of the Attack event receive
        // only that key.
        data_s["fireTarget"] = data["fireTarget"];

        //轮盘继续可见
        Wheel.playing = true;

        EventCenter.Invoke("AttackInitialize", null);

        //如果游戏处于加载完毕状态
        while (true)
        {
            if (Global.gameStatus == GameStatus.Playing)
            {
                EventCenter.Invoke("Attack", data_s);

                //将点击状态变为ToAttack
                while (Global.camera.status != CameraStatus.ToAttack)
                {
                    yield return 0;
                }

                //将点击状态变为Play
                while (Global.camera.status != CameraStatus.Play)
                {
                    yield return 0;
                }

                //轮盘继续可见
                Wheel.playing = false;

                //停止任务循环
                break;
            }
            yield return 0;
        }
        
    }

    /// <summary>
    /// 设备平台登录奖励
    /// </summary>
    /// <returns></returns>
    static IEnumerator FBReward()
    {
        yield return ConnectFBReward.Initialize(false);
        // The popup is shown only once nothing is busy and the camera is in its normal Play state,
        // so it does not overlap other animations.
        while (Global.busy || Global.camera.status != CameraStatus.Play)
        {
            yield return 0;
        }
        GameObject instance = ConnectFBReward.Show();
        // This ends when the popup object is destroyed, because Unity's overloaded null check
        // reports destroyed objects as null.
        while (instance != null)
            yield return 0;
        // After the popup closes, the queue waits another four seconds before moving on.
        yield return new WaitForSeconds(4f);
    }

    /// <summary>
    /// 领取VIP礼包
    /// </summary> 
    /// <returns></returns>
    static IEnumerator VIPReward()
    {
        JsonData data = null;
        // Allows five attempts: timeout is checked at 5, 4, 3, 2 and 1, and each failed attempt
        // waits three seconds, including the fifth before the loop ends.
        int timeout = 5;     //超时时间
        while (timeout-- > 0)
        {
            // Each attempt sends a new request, and data is replaced by the result of that latest
            // response.
            HTTPOperation operation = HTTP.Submit("props/reward/");
            yield return operation;

            JsonData jd = operation.GetJsonData();

            data = JsonUtils.GetJson(jd, "data");
            if (JsonUtils.GetInt(jd, "ret", int.MinValue) == 0 && data != null)
                break;
            yield return new WaitForSeconds(3f);
        }

        if (data != null)
        {
            //等待其他动画完成
            while (Global.busy || Global.camera.status != CameraStatus.Play)
            {
                yield return 0;
            }
            // The VIP effect plays and other animations finish first, so the property change is
            // applied only after they end.
            yield return UserProperty.PlayVIPEffect();
            yield return UserProperty.WaitForOtherAnimation();
            yield return UserProperty.Update(data).WaitForCompletion();
        }
    }

}
