/*
 * Holds the parsed mail list and mailCount, the number of mails that are unread or still have an
 * unclaimed reward. ParseData rebuilds both from a JSON array into Hashtables with a default for
 * each missing field, and UIMailItem reads those Hashtables and lowers mailCount as mails are read
 * or claimed. The constructor subscribes to the "OnlineLoss" and "Logout" events; Release must be
 * called to unsubscribe them. noticeVisible raises "UpdateNoticeNum" only when its value changes.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;

public class UIMailModel {

    /// <summary>
    /// Read by UIMailView.SetRedPoint to show the red point whenever it is above zero.
    /// </summary>
    public int mailCount;
    public List<Hashtable> datas;

    public UIMailModel() {
        mailCount = 0;
        datas = new List<Hashtable>();

        EventCenter.AddListener("OnlineLoss", OnLoss);
        EventCenter.AddListener("Logout", OnLogOut);
    }

    public void Release()
    {
        EventCenter.RemoveListener("OnlineLoss", OnLoss);
        EventCenter.RemoveListener("Logout", OnLogOut);
    }

    private void OnLoss(object obj)
    {
        // Only the first loss after a reset raises "UpdateNoticeNum", because the setter ignores
        // an unchanged value.
        noticeVisible = true;
    }
    private void OnLogOut(object obj)
    {
        mailCount = 0;
        // Clears the old list in place before replacing it, so any holder of the previous
        // reference also sees it empty.
        for (int i = datas.Count; i > 0; i--)
        {
            datas.RemoveAt(0);
        }
        datas = new List<Hashtable>();
    }

    bool mNoticeVisible = false;
    public bool noticeVisible {
        get {
            return mNoticeVisible;
        }
        set {
            if (mNoticeVisible == value) {
                return;
            }
            mNoticeVisible = value;

            EventCenter.Invoke("UpdateNoticeNum", null);
        }
    }

    public void ParseData(JsonData jsonData)
    {
        // The count and list are reset and listeners notified before parsing, so the old totals
        // never mix with the new ones.
        mailCount = 0;
        datas = new List<Hashtable>();

        EventCenter.Invoke("UpdateNoticeNum", null);

        for (int i = 0, len = jsonData.Count; i < len; i++)
        {
            Hashtable ht = new Hashtable();
            JsonData item = jsonData[i];
            ht["type"] = JsonUtils.GetInt(item, "type", 0);
            if((int)ht["type"] != 800)
            {
                Debug.LogWarning("[UIMailModel]:mail type is : " + ht["type"]);
            }
            ht["time"] = JsonUtils.GetInt(item, "time", 0);
            ht["beginDate"] = JsonUtils.GetString(item, "beginDate", string.Empty);

            ht["id"] = JsonUtils.GetInt(item, "id", 0);
            ht["status"] = JsonUtils.GetInt(item, "status", 0);
            // A missing isReward defaults to 1, which counts as already collected, while a missing
            // status defaults to 0, which is unread.
            ht["isReward"] = JsonUtils.GetInt(item, "isReward", 1);
            ht["endDate"] = JsonUtils.GetString(item, "endDate", string.Empty);
            ht["mainTitle"] = JsonUtils.GetString(item, "mainTitle", string.Empty);
            ht["subTitle"] = JsonUtils.GetString(item, "subTitle", string.Empty);
            ht["content"] = JsonUtils.GetString(item, "content", string.Empty);

            ht["expire"] = JsonUtils.GetInt(item, "expire", 0);

            // The "reward" key is set only when the JSON has one; otherwise UIMailItem.SetData
            // receives null for it.
            JsonData reward = JsonUtils.GetJson(item, "reward");
            if (reward != null)
            {
                Hashtable rewardH = new Hashtable();
                rewardH["money"] = JsonUtils.GetInt(reward, "money", 0);
                rewardH["tili"] = JsonUtils.GetInt(reward, "tili", 0);
                rewardH["heart"] = JsonUtils.GetInt(reward, "heart", 0);
                rewardH["fish"] = JsonUtils.GetInt(reward, "fish", 0);
                rewardH["vip"] = JsonUtils.GetInt(reward, "vip", 0);
                rewardH["speaker"] = JsonUtils.GetInt(reward, "speaker", 0);
                rewardH["diamond"] = JsonUtils.GetInt(reward, "diamond", 0);
                rewardH["dungeongun"] = JsonUtils.GetInt(reward, "dungeongun", 0);
                rewardH["summon"] = JsonUtils.GetInt(reward, "summon", 0);
                rewardH["tongjiling"] = JsonUtils.GetInt(reward, "tongjiling", 0);
                // "piece" is kept as raw JsonData and summed later by UIMailItem.
                rewardH["piece"] = JsonUtils.GetJson(reward, "piece");
                ht["reward"] = rewardH;
            }
            

            if (datas != null) { 
                datas.Add(ht);
            }

            // Example: status 1 with isReward 0, or status 0 with isReward 1, each add one; status
            // 1 with isReward 1 adds nothing.
            if ((int)ht["isReward"] == 0 || (int)ht["status"] == 0)
            {
                mailCount++;
            }

            // Raised after every mail, so listeners see the count grow one at a time.
            EventCenter.Invoke("UpdateNoticeNum", null);
        }
    }

}
