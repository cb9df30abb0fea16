/*
 * Runs the startup sequence once login data arrives, but only for users whose guide value is 0.
 * The steal flow, the attack flow and VIP reward handling are each wrapped in a GameTask. Each
 * task is invoked at once and marked complete by its own coroutine after the camera sequence or
 * request finishes. The remaining popups, the notice board and the message center are awaited in
 * order inside Start, which ends by activating the function-unlock guide.
 */
using System.Collections;
using LitJson;
using UnityEngine.Events;

public class GameStartTask
{
    private GameTask stealTask;
    private GameTask attackTask;
    private GameTask vipRequestTask;
    private GameTask vipRewardTask;

    public GameStartTask() { }

    /// <summary>
    /// For any other guide value, the coroutine ends at once without scheduling anything.
    /// </summary>
    public IEnumerator Start(JsonData data)
    {
        if (Global.userData.guide == 0)
        {
            if (JsonUtils.GetJson(data, "stealTarget") != null)
            {
                // The task's action starts the coroutine, and the task stays open until Steal
                // calls Complete through the stealTask field.
                stealTask = new GameTask(() =>
                {
                    CoroutineProxy.Start(Steal(data));
                }, 100);
                stealTask.Invoke();
            }
            if (JsonUtils.GetJson(data, "fireTarget") != null)
            {
                attackTask = new GameTask(() =>
                {
                    CoroutineProxy.Start(Attack(data));
                }, 100);
                attackTask.Invoke();
            }

            if (Global.userData.connectFbReward == 1)
            {
                yield return ConnectFBReward.Show(false);
            }

            var sysReward = JsonUtils.GetJson(data, "system_reward");
            if (sysReward != null)
            {
                yield return UIBackReward.Show(sysReward);
            }

            if (JsonUtils.GetInt(data, "vipReward", 0) == 1)
            {
                vipRequestTask = new GameTask(() =>
                { 
                    CoroutineProxy.Start(VIPReqeust());
                }, 100, VIPPredicate);
                vipRequestTask.Invoke();
            }

            yield return UINoticeBoard.RequestData();
            yield return UINoticeBoard.ShowNotice();
            yield return MonoSingleton<MessageCenterMgr>.Instance.ShowAuto();

            MonoSingleton<FucUnlockMgr>.Instance.GameStartActiveGuide();
        }
        yield break;
    }

    private IEnumerator Steal(JsonData data)
    {
        var stealJson = JsonUtils.GetJson(data, "stealTarget");
        // Exactly three entries of stealTarget are parsed, so the data's array has to hold at
        // least three.
        var stealTarget = new IslandData[3];
        for (var i = 0; i < 3; i++)
        {
            stealTarget[i] = new IslandData();
            stealTarget[i].Parse(stealJson[i]);
        }

        var remainStealCount = JsonUtils.GetInt(data, "remainSteal", 0);
        var maxStealCount = JsonUtils.GetInt(data, "maxSteal", 0);

        EventCenter.Invoke("StealInitialize", Utils.Hash(
            "remainStealCount", remainStealCount,
            "totalStealCount", maxStealCount
        ));

        // Waits one frame at a time until play starts, then sends the targets. It then waits for
        // the camera to reach ToSteal and return to Play before completing the task. Checking for
        // ToSteal first keeps a Play status seen before the camera moves from ending the wait
        // early.
        while (Global.gameStatus != GameStatus.Playing)
        {
            yield return 0;
        }
        EventCenter.Invoke("Steal", stealTarget);
        while (Global.camera.status != CameraStatus.ToSteal)
        {
            yield return 0;
        }
        while (Global.camera.status != CameraStatus.Play)
        {
            yield return 0;
        }
        stealTask.Complete();
    }

    private IEnumerator Attack(JsonData data)
    {
        var remainAttackCount = JsonUtils.GetInt(data, "remainFire", 0);
        var maxAttackCount = JsonUtils.GetInt(data, "maxFire", 0);

        AttackController.Instance.Initialize(data, remainAttackCount, maxAttackCount);
        while (Global.gameStatus != GameStatus.Playing)
        {
            yield return null;
        }
        AttackController.Instance.MoveToAttack();
        while (Global.camera.status != CameraStatus.ToAttack)
        {
            yield return null;
        }
        while (Global.camera.status != CameraStatus.Play)
        {
            yield return null;
        }
        attackTask.Complete();
    }

    private IEnumerator VIPReqeust()
    {
        var data = new LitJson.JsonData();
        // Makes up to three attempts and stops at the first one with ret 0 and a data field. If
        // none succeed, data holds the last attempt's field, and the reward is still scheduled
        // when that field is non-null.
        for (var i = 3; i > 0; i--)
        {
            var httpInstance = HTTP.Submit("props/reward/");
            yield return httpInstance;

            var result = httpInstance.GetJsonData();
            data = JsonUtils.GetJson(result, "data");

            if (JsonUtils.GetRequestRet(result) == 0 && data != null)
            {
                break;
            }
        }
        
        // The request task completes whether or not a reward was obtained, and this happens before
        // the separate reward task is scheduled.
        vipRequestTask.Complete();
        if (data != null)
        {
            vipRewardTask = new GameTask(() => {
                 CoroutineProxy.Start(VIPReward(data));
            }, 100, VIPPredicate);
            vipRewardTask.Invoke();
        }
    }

    private IEnumerator VIPReward(LitJson.JsonData data)
    {
        yield return MonoSingleton<RewardMgr>.Instance
            .GetDisplayParamsForTotalValue(data)
            .PlayLoginVipReward().Display().WaitForComplete();

        vipRewardTask.Complete();
    }

    private bool VIPPredicate()
    {
        return Global.camera.isPlayOrIsland && !Global.busy;
    }
}
