/*
 * Plays a numbered series of guide messages through Horn on a fixed interval. PlayHornGuide builds
 * a persistent object and fills its settings from JSON. Update polls the clock and, within the
 * configured daily minute window and island-id range, calls Play. Play shows the next of ten texts
 * and stores the date and index in UserPrefs so the series can resume the same day. A new day
 * resets the series, and logout destroys the object.
 */
using System;
using UnityEngine;

using String = System.String;

public class HornGuide : MonoBehaviour {
    public int startTime;
    public int endTime;
    public int interval;   //轮播时间
    public int minPlanetLimit;   //最小星球数
    public int maxplanetLimit;   //最大星球数

    long recordTime;
    int index;

    private void Awake() {
        EventCenter.AddListener("NewDays", Reset);
        EventCenter.AddListener("Logout", OnLogout);
    }

    private void OnDestroy() {
        EventCenter.RemoveListener("NewDays", Reset);
        EventCenter.RemoveListener("Logout", OnLogout);
    }

    void Parse(LitJson.JsonData json) {
        interval = JsonUtils.GetInt(json, "time");
        // startTime and endTime are minutes since midnight, compared by isTimeToshow.
        startTime = JsonUtils.GetInt(json["startend"], "startime");
        endTime = JsonUtils.GetInt(json["startend"], "endtime");
        var array = JsonUtils.GetArray(json, "planet");
        // With no planet entries both limits stay 0, so isIslandLimit holds only for island id 0.
        if (array.Length == 0) {
            return;
        }
        minPlanetLimit = JsonUtils.ToInt(array[0]);
        maxplanetLimit = JsonUtils.ToInt(array[1]);
    }

    void Reset(object parms = null) {
        index = 0;
        RecordTime();
    }

    void ParseStartIndexToday() {
        var value = UserPrefs.GetString("hornGuide");
        var results = value.Split('/');
        if (results.Length == 2) {
            var time = Convert.ToInt32(results[0]);
            // A stored date older than today restarts the series, a stored date from today resumes
            // from the saved index, and a missing or malformed value leaves index at 0.
            if (Convert.ToInt32(Utils.GetDate()) > time) {
                index = 0;
            }
            else {
                index = int.Parse(results[1]);
            }
        }
    }

    public static void PlayHornGuide(LitJson.JsonData json) {
        if (json == null) {
            return;
        }

        GameObject gobj = new GameObject();
        DontDestroyOnLoad(gobj);
        gobj.name = "HornGuide";
        var item = gobj.AddComponent<HornGuide>();
        item.Parse(json);
        item.RecordTime();
    }

    void RecordTime() {
        recordTime = NewDays.LocalTimeStamp;
    }

    long timeSpan { get { return NewDays.LocalTimeStamp - recordTime; } }

    private void Update() {
        // Only every tenth frame is checked, and only when the elapsed time modulo interval is 10:
        // with interval 60 this fires at 10, 70, 130 and so on.
        if (Time.frameCount % 10 == 0 && timeSpan % interval == 10 && isTimeToshow && isIslandLimit) {
            Play();
        }
    }

    void Play() {
        // Indices 0 through 9 map to ten texts, Horn.Guide0 to Horn.Guide9, and once all have
        // played nothing more is shown until Reset.
        if (index > 9) {
            return;
        }

        // The saved progress is read only at the start of a series.
        if (index == 0) {
            ParseStartIndexToday();
        }

        Horn.Show(Language.GetText("Horn.Guide" + index));
        UserPrefs.SetString("hornGuide", Utils.GetDate() + "/" + index);
        index++;
        // Moving recordTime back by one raises timeSpan by one, so the modulo is 11 and Update
        // does not fire again on later frames of the same tick.
        recordTime--;
    }

    void OnLogout(object parms) {
        Destroy(gameObject);
    }

    bool isIslandLimit {
        get {
            return Global.islandData.islandId <= maxplanetLimit && Global.islandData.islandId >= minPlanetLimit;
        }
    }

    bool isTimeToshow {
        get {
            var time = DateTime.Now;
            int hour = time.Hour;
            // Both ends are exclusive: with startTime 480 and endTime 1320, messages show from
            // 08:01 through 21:59.
            int min = hour * 60 + DateTime.Now.Minute;
            return min > startTime && min < endTime;
        }
    }
}
