/*
 * Fakes the server for tutorial requests and keeps track of the tutorial step. IsGuideRequest
 * decides whether a URL is served locally, and Respond builds the reply from GuideLocalData,
 * passes it to the callback and may advance the step. The step lives in Global.userData.guide,
 * where 0 means no tutorial and 19 is the final step. StepChanged reports each step to the server.
 * At the final step, Report sends the player state with retries until it succeeds, and GuideFinish
 * then clears the tutorial. SkipGuide moves straight to the final step.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;
using System.Collections.Generic;

public class GuideServerNew
{
    private static GuideServerNew mInstance;
    private static LitJson.JsonData[] datas;
    /// <summary>
    /// Game-relative URLs that are faked during the tutorial; left null until InitData runs, and
    /// until then IsGuideRequest returns false.
    /// </summary>
    private static string[] urls;
    /// <summary>
    /// Step the player was at when skipping, sent with the final report.
    /// </summary>
    private static int skipStep = 0;
    private static int[] initBuildingsLevel = null;
    private static bool isTest = false;
    private static Dictionary<string, int> fbv;
    public GuideServerNew()
    {
    }
    public static GuideServerNew Instance
    {
        get
        {
            if (mInstance == null)
                mInstance = new GuideServerNew();
            return mInstance;
        }
    }

    public void InitData(JsonData json, string buildings)
    {
        // With no tutorial running, nothing is set up and later requests go to the real server.
        if (guide == 0)
            return;
        skipStep = 0;
        urls = new string[]{"zhuanpan/play/", "userplanet/buy/",
            "userweapon/attack/",  "userweapon/steal/",
             "userplanet/get/" ,
            "guideNew/conn/" ,"guideLocal/freeEnergy/",
            "userplanet/repair/","handBook/light/"
            };

        GuideLocalData.Instance.InitData(json, buildings);
    }

    public static void Respond(string url, WWWForm form, HTTPCallback callback)
    {
        if (guide == 0)
            return;
        // Full URLs are reduced to the game-relative form used by the case labels.
        url = NetUtils.ConvertFullUrlToGameUrl(url);
        JsonData result = null;
        // A value of -1 means the request does not touch the step; 0 finishes the current step,
        // and a positive value reports a sub-step.
        int step = -1;
        bool save = false;
        switch (url)
        {
            case "zhuanpan/play/":
                result = new JsonData();
                result = GuideLocalData.Instance.GetWheel();
                step = (int)result["subStep"];
                break;
            case "zhuanpan/reward/":
                result = new JsonData();
                result = GuideLocalData.Instance.GetWheelReward();
                break;
            case "pet/list/":
                break;
            case "userplanet/buy/":
                result = new JsonData();
                result = GuideLocalData.Instance.GetBuyBuilding();
                step = 0;
                save = true;
                break;
            case "userweapon/attack/":
                result = GuideLocalData.Instance.GetAttackRequest(url);
                break;
            case "userweapon/steal/":
                result = GuideLocalData.Instance.GetStealRequest(url, form);
                // A faked steal also switches the wheel's cash-king value to the tutorial one and
                // broadcasts the change.
                Global.wheelData.cashKing = Global.wheelData.guideCashking;
                EventCenter.Invoke("CashKingChange", false);
                break;
            case "userplanet/get/":
                result = GuideLocalData.Instance.GetIsland(url, form);
                break;
            case "guideLocal/freeEnergy/":
                result = new JsonData();
                result = GuideLocalData.Instance.GetGuideFreeEnergy();
                break;
            case "userplanet/repair/":
                result = new JsonData();
                result = GuideLocalData.Instance.GetRepairData();
                break;
            case "handBook/light/":
                result = new JsonData();
                result = GuideLocalData.Instance.GetLightHandbook();
                step = 0;
                break;
            default:
                Debug.LogError("Invalid guide reqeust: " + url);
                break;
        }

        if (Debug.enabled)
            Debug.Log(new object[] { "guide:", guide, "---", url, ":result:", result == null ? "null" : result.ToJson() });

        // The callback gets the reply before the step moves on, so the handler still sees the step
        // that made the request; unknown URLs get null.
        callback(result);
        if (step >= 0)
            StepChanged(step);
        if (save && step != 0)
            GuideLocalData.Instance.SaveToLocal();
    }

    public static bool IsGuideRequest(string url)
    {
        if (guide == 0 || urls == null)
            return false;
        url = NetUtils.ConvertFullUrlToGameUrl(url);
        // These three URLs are faked only when local data has a matching entry, and otherwise they
        // go to the real server.
        if (url == "userweapon/attack/" || (url == "userweapon/steal/") || url == "userplanet/get/")
        {
            string name = NetUtils.GetFunctionName(url);
            return GuideLocalData.Instance.IsContains(name);
        }
        return Array.IndexOf(urls, url) >= 0;

    }

    public static IEnumerator SkipGuide()
    {
        Global.locked = true;
        // Waits until the wheel stops and the tutorial leaves step 8 before switching state;
        // Global.locked blocks input in the meantime.
        while (Wheel.playing || GuideServerNew.guide == 8)
            yield return 0;
        GuideLocalData.Instance.SetSkipGuideData();
        yield return new WaitForSeconds(1f);

        Global.locked = false;
        skipStep = GuideServerNew.guide;
        // Moves to step 19 so StepChanged starts the final report, which retries until it
        // succeeds, and then sets the step to 0 right away.
        GuideServerNew.guide = 19;
        GuideServerNew.StepChanged();
        GuideServerNew.guide = 0;
        GuideLocalData.Instance.SaveToLocal();
        GuideMgr.Instance.SkipGuide();
    }


    public static void StepChanged(int subStep = 0)
    {
        // Test mode moves the step forward locally without reporting, and finishing the final step
        // ends the tutorial.
        if (isTest)
        {
            if (Debug.enabled)
                Debug.Log(new object[] { "Guide:", guide, "/ subStep:", subStep });
            if (!isFinalStep && subStep == 0)
                guide = guide + 1;
            else if (isFinalStep && subStep == 0)
                guide = 0;
            return;
        }
        if (Debug.enabled)
            Debug.Log(new object[] { "Guide:", guide, "/ subStep:", subStep });
        if (GuideLocalData.Instance.IsGuideInfoNull())
            return;

        // Report is given guide before it is incremented, so a step finish reports the step that
        // just ended.
        CoroutineProxy.Start(Report(guide, subStep, isFinalStep));
        // Only a finished step (sub-step 0) before the final one moves forward; the final step is
        // ended by GuideFinish after its report succeeds.
        if (!isFinalStep && subStep == 0)
        {
            guide = guide + 1;
            GuideLocalData.Instance.SaveToLocal();
        }
    }
    public static void StepNoviceMainTaskChanged(int guideTemp = 0, int subStep = 0)
    {
        if (isTest)
            return;
        // Reports the given step number, not the current one, and never changes guide.
        CoroutineProxy.Start(Report(guideTemp, subStep, isFinalStep));
    }

    public static void ReportForLogin(int subStep)
    {
        if (GuideLocalData.Instance.IsGuideInfoNull())
            return;
        // Login progress is reported only while the player is on the first step.
        if (guide != 1)
            return;
        CoroutineProxy.Start(Report(guide, subStep, isFinalStep));
    }

    private static System.Collections.IEnumerator Report(int step, int subStep, bool isFinalStep)
    {
        var form = new WWWForm();
        // Sends the step argument passed by the caller.
        form.AddField("step", step);
        form.AddField("subStep", subStep);
        // Sub-step 0 is sent as a finished step.
        form.AddField("finish", subStep == 0 ? 1 : 0);
        if (isFinalStep)
        {
            form.AddField("name", Global.userData.mNick);
            form.AddField("shield", Global.islandData.shield);
            form.AddField("cur_pic", Global.userData.head);
            form.AddField("money", JsonUtils.GetString(GuideLocalData.Instance.LocalData, "money", string.Empty));
            form.AddField("tili", JsonUtils.GetString(GuideLocalData.Instance.LocalData, "tili", string.Empty));
            form.AddField("skipStep", skipStep);
            form.AddField("deviceToken", Global.userData.UserDeviceToken);
            form.AddField("deviceModel", SystemInfo.deviceModel);
            form.AddField("openudid", NativeInterface.deviceUniqueIdentifier);
            form.AddField("assetBundlesFolder", Utils.GetPlatformFolder());
            LoginPlatformManager.Instance.CurrentLoginPlatform.FulfilLoginRequestForm(form);
        }
        else
        {
            // Steps other than the final one are sent once without retry, and the reply is
            // ignored.
            yield return HTTP.Submit("guide/process/", form);
            yield break;
        }

        var initBuildings = GuideLocalData.Instance.InitBuildings;
        if (!string.IsNullOrEmpty(initBuildings))
        {
            form.AddField("guidePlanet", initBuildings);
        }

        var buildingString = string.Empty;
        var B = islandData.buildings.Length;
        for (int i = 0; i < B; i++)
        {
            if (islandData.buildings[i] > 0)
            {
                if (!string.IsNullOrEmpty(buildingString))
                    buildingString += ",";
                // Each built slot is encoded as 0_index_level with a 1-based index, so buildings
                // [2,0,3] give "0_1_2,0_3_3".
                buildingString += "0_" + (i + 1) + "_" + islandData.buildings[i];
            }
        }
        form.AddField("build", buildingString);

        Global.locked = true;
        float seconds = 1;
        int count = 0;
        // Retries until the server accepts, waiting 1, 1.25, 1.5625 seconds and so on, with the
        // wait capped at 10; a loading screen appears after the third failure, and BadNetwork is
        // called on every failure after the fifth.
        while (true)
        {
            HTTPOperation req = HTTP.Submit("guide/process/", form);

            yield return req;
            JsonData json = req.GetJsonData();
            if (JsonUtils.GetRequestRet(json) == 0)
            {
                json = JsonUtils.GetJson(json, "data");
                if (json != null)
                {
                    Global.userData.stars = JsonUtils.GetInt(json, "star", Global.userData.stars);
                    Global.islandData.ParseBuildings(JsonUtils.GetJson(json, "planet"));

                    var box = JsonUtils.GetJson(json, "boxAction");
                    OnlineBoxData.Instance.OnGuideFinish(box);
                }

                GuideFinish();
                break;
            }
            else
            {
                count++;
                if (count > 5)
                    NetUtils.BadNetwork();
                if (count == 3)
                    Global.loadingActive = true;

                yield return new WaitForSeconds(seconds);
                seconds = Mathf.Min(seconds * 1.25f, 10);
            }
        }


        // The loading screen is hidden only if this loop was the one that showed it.
        if (count >= 3)
            Global.loadingActive = false;

        Global.locked = false;
    }

    static private void GuideFinish()
    {
        // Setting the step to 0 ends the tutorial, so Respond and IsGuideRequest stop faking
        // requests.
        guide = 0;
        GuideLocalData.Instance.ResetData();

        EventCenter.Invoke("NewbieGuideFinish", null);
        DailyTaskModule.RecordMainMission("finishGuide", 1, string.Empty);
    }

    public void SelfBeAttacked()
    {
        if (guide != 8)
            return;
        // Only at step 8 is a made-up attack on the player sent to the WebSocket handler.
        WebSocketClient.OnSelfBeAttacked(GuideLocalData.Instance.GetAttackedData());
    }
    static public int guide
    {
        get
        {
            return Global.userData.guide;
        }
        set
        {
            // The setter writes to the user data and also copies the value into GuideLocalData, so
            // the two stay in step.
            Global.userData.guide = value;
            Debug.Log("Set Guide:" + value);
            GuideLocalData.Instance.Guide = GuideServerNew.guide;
        }
    }

    static IslandData islandData
    {
        get
        {
            return Global.islandData;
        }
    }


    static public bool isFinalStep
    {
        get
        {
            return guide == 19;
        }
    }
}
