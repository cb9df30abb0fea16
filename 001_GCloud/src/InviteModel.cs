/*
 * Keeps the invite activity's per-step list in a lazily created singleton that the Logout event
 * discards. RequestDatas fetches the list from the server. Parse turns each entry into an
 * InviteInfo, then UpdateNotice broadcasts whether any step is waiting to be claimed and whether
 * all steps are claimed. Every static accessor goes through the same instance, so an access after
 * logout starts a fresh, empty model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class InviteModel {
     static InviteModel mModel;

    List<InviteInfo> mDatas;

    bool mIsRequesting;

    private InviteModel() {
        mModel = this;

        this.mDatas = new List<InviteInfo>();
        this.mIsRequesting = false;

        EventCenter.AddListener("Logout", this.OnLogout);
    }

    static InviteModel model {
        get {
            if (mModel == null) {
                // The constructor stores itself in mModel, so the result of new is not needed
                // here.
                new InviteModel();
            }
            return mModel;
        }
    }

    void OnLogout(object obj) {
        EventCenter.RemoveListener("Logout", this.OnLogout);
        mModel = null;
    }

    public static List<InviteInfo> datas {
        get { return model.mDatas; }
    }

    public static int rewarded {
        get {
            if (datas == null) return 0;
            int result = 0;

            for (int i = 0, imax = datas.Count; i < imax; i++) {
                if (datas[i] != null && datas[i].isRewarded) {
                    result += 1;
                }
            }

            return result;
        }
    }

    public static bool isRequesting {
        get {
            return model.mIsRequesting;
        }
    }

    public static IEnumerator RequestDatas() {
        // The flag stops overlapping requests from clearing and refilling the list at the same
        // time; after a failed reply the list stays empty.
        if (!model.mIsRequesting) {
            model.mIsRequesting = true;
            model.mDatas.Clear();

            WWWForm fields = new WWWForm();
            fields.AddField("id", "invite");

    		HTTPOperation op = HTTP.Submit("action/detail/", fields);
            yield return op;

            JsonData json = op.GetJsonData();
            if (JsonUtils.GetRequestRet(json) == 0) {
                // A logout during the request leaves mModel null; checking the field instead of
                // the model getter avoids filling a newly created model.
                if (mModel == null) yield break;

                json = json["data"];

                model.Parse(JsonUtils.ToArray(json));
            }

            model.mIsRequesting = false;
        }
    }

    void Parse(JsonData[] json) {
        datas.Clear();
        for (int i = 0; i < json.Length; i++) {
            InviteInfo info = new InviteInfo();

            JsonData reward = JsonUtils.GetJson(json[i], "reward");
            info.reward = reward;
            JsonData props = JsonUtils.GetJson(reward, "props");
            // A "props" object inside the reward is also stored under the "buyItem" key of the
            // same reward data.
            if (props != null) info.reward["buyItem"] = props;

            // Steps are numbered by array position starting at 1, and the reward request sends
            // this number back as "step".
            info.step = i + 1;
            reward = JsonUtils.GetJson(json[i], "info");
            info.uid = JsonUtils.GetString(reward, "uid", string.Empty);
            // A status of 2 in the info object means the reward has already been claimed.
            info.isRewarded = JsonUtils.GetInt(reward, "status", 0) == 2;

            if (!string.IsNullOrEmpty(info.uid)) {
                info.friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(int.Parse(info.uid));
            }

            datas.Add(info);
        }

        UpdateNotice();
    }

    public static void UpdateNotice() {
        // An empty list reports no notice and sends no "done" key.
        if (datas == null || datas.Count <= 0) {
            EventCenter.Invoke("ActivitiesUpdate",
                               Utils.Hash("id", "invite", "notice", false));
            return;
        }

        bool notice = false;
        // done starts true and becomes false if any non-null step is unclaimed; notice needs a
        // joined, unclaimed step, the same test that CanGetReward uses.
        bool done = true;

        for (int i = 0, imax = datas.Count; i < imax; i++) {
            InviteInfo info = datas[i];
            if (info == null) continue;

            if (!notice
                && !string.IsNullOrEmpty(info.uid)
                && !info.isRewarded) {
                notice = true;
            }
            if (done && !info.isRewarded) {
                done = false;
            }
        }

        EventCenter.Invoke("ActivitiesUpdate",
                           Utils.Hash(
                               "id", "invite",
                               "done", done,
                               "notice", notice
                           ));
    }
}

public class InviteInfo {
    public JsonData reward;
    public int step;
    public string uid;
    public FriendData friendData;
    public bool isRewarded;

    public InviteInfo() {}

    public bool CanGetReward() {
        return !string.IsNullOrEmpty(uid) && !isRewarded;
    }
}
