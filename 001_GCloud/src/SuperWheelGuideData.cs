/*
 * Fetches super-wheel guide data from the server. When the reply succeeds, it parses the data,
 * initializes and shows the guide, then records the unlock mission.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

public class SuperWheelGuideData
{
    static SuperWheelGuideData          mInstance;
    public static SuperWheelGuideData   Instance
    {
        get
        {
            return mInstance;
        }
        set
        {
            mInstance   = value;
        }
    }

    public IEnumerator RequestGuide()
    {
        HTTPOperation   op  = HTTP.Submit("magicWheel/newbie/");

        // The loading flag is raised only while the request is pending.
        Global.loadingActive    = true;
        yield return op;
        Global.loadingActive    = false;

        JsonData        ret     = op.GetJsonData();
        // Any non-zero result ends the coroutine without showing the guide.
        if (JsonUtils.GetRequestRet(ret) == 0)
        {
            Global.wheelData.superWheelData.ParseGuideData(ret);

            yield return SuperWheelGuide.Init(null);

            yield return SuperWheelGuide.Instance.Show();

            DailyTaskModule.RecordMainMission("unLock", 1, "superWheel");
        }
    }
}
