/*
 * Counts energy spent and asks the server for a bird reward when the count reaches a server-given
 * target. The first qualifying call only fetches the target and the current progress; later calls
 * count locally and request the reward at the target. A reply of -23000 to the fetch shuts the
 * counter off for this instance. A successful reward reply raises the user's ShotBird value and
 * plays a gain effect for the difference.
 */
using UnityEngine;
using LitJson;

public class UseEnergyGainBird
{
    private int usedEnergy;
    private int rewardEnergy;
    private bool isClosed;
    private bool requesting;

    public UseEnergyGainBird()
    {
        // -1 marks both counters as not yet loaded; OnUsedEnergy uses usedEnergy < 0 to decide
        // whether to fetch instead of count.
        this.usedEnergy = -1;
        this.rewardEnergy = -1;
    }

    public void OnUsedEnergy()
    {
        // Calls made while a request is pending, during guide mode or after closing are dropped
        // and not counted.
        if (this.requesting || Global.userData.guide != 0 || this.isClosed)
        {
            return;
        }

        if (this.usedEnergy < 0)
        {
            // The call that starts the fetch is not counted, and a fetch that fails with any other
            // code leaves usedEnergy at -1, so the next call fetches again.
            RequestUsedEnergy();
        }
        else
        {
            this.usedEnergy++;
            if (this.usedEnergy >= this.rewardEnergy)
            {
                RequestReward();
            }
        }
    }

    private void RequestUsedEnergy()
    {
        this.requesting = true;
        HTTP.Submit("slingshot/energy/", (WWWForm)null, delegate(JsonData json)
        {
            this.requesting = false;
            int ret = JsonUtils.GetRequestRet(json);
            if (ret == 0)
            {
                this.rewardEnergy = JsonUtils.GetInt(json, "totalTimes", 0);
                // Example: totalTimes 10 and times 3 give rewardEnergy 10 and usedEnergy 7, so the
                // third later call reaches 10 and asks for the reward.
                this.usedEnergy = this.rewardEnergy - JsonUtils.GetInt(json, "times", 0);
            }
            else if (ret == -23000)
            {
                this.isClosed = true;
            }
        });
    }

    private void RequestReward()
    {
        this.requesting = true;
        HTTP.Submit("slingshot/energyReward/", (WWWForm)null, delegate(JsonData json)
        {
            this.requesting = false;
            // The counters are refreshed from any reply that carries positive values, whether or
            // not the request succeeded, and missing fields keep the old values.
            int times = JsonUtils.GetInt(json, "totalTimes", -1);
            if (times > 0)
            {
                this.rewardEnergy = times;
            }
            times = JsonUtils.GetInt(json, "times", -1);
            if (times > 0)
            {
                this.usedEnergy = this.rewardEnergy - times;
            }
            if (JsonUtils.GetRequestRet(json) == 0)
            {
                json = JsonUtils.GetJson(json, "data");
                int snowBalls = JsonUtils.GetInt(json, "snowBall", 0);
                UserPropertyData shotBird = Global.userData.ShotBird;
                // Only a snowBall total above the current value is applied, and only the
                // difference is passed to the fly-in effect.
                if (snowBalls > shotBird.Value)
                {
                    ImageFlyIntoActivityCenter.OnGainShotBird(snowBalls - shotBird.ValueInt);
                    shotBird.Value = snowBalls;
                }
            }
        });
    }
}
