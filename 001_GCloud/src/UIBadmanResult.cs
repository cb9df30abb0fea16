/*
 * Shows a result popup with a player nick, damage, destroy and defense counts, head images and an
 * optional countdown. The static Show copies the JSON into one lazily created UIBadmanResultData
 * held in static state, loads and instantiates the prefab on first use, then fills the view and
 * plays the popup. Because the data is static, a later Show with null data redraws the last stored
 * result. Update reads the stored end timestamp every frame to drive the countdown. The toggle
 * decides whether closing first opens a friend share panel.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using LitJson;

public class UIBadmanResult : MonoBehaviour
{
    /// <summary>
    /// One shared instance, created by the first Show and reused by later ones.
    /// </summary>
    static UIBadmanResult s_instance;
    /// <summary>
    /// Kept so OnDestroy can unload the asset the instance was built from.
    /// </summary>
    static GameAssetRequest s_request;
    [SerializeField] Popup popup;
    [SerializeField] AssistHeadDownload headDownload;
    [SerializeField] Toggle toggle;
    [SerializeField] Text expirePrefix;
    [SerializeField] Text expire;
    [SerializeField] Text desc;
    [SerializeField] Text damageCount, destroyCount, defenseCount;

    /// <summary>
    /// Created on first access, so StoreData works before any instance exists.
    /// </summary>
    static UIBadmanResultData _data
    {
        get 
        {
            if (_mData == null)
                _mData = new UIBadmanResultData();
            return _mData;
        }
    }
    static UIBadmanResultData _mData;
    static void StoreData(JsonData data, long timeOver)
    {
        _data.StoreData(data, timeOver);
    }

    /// <summary>
    /// A timeOutStamp of 0 hides the countdown, because Update shows it only when the stored time
    /// is above 0.
    /// </summary>
    public static void Show(JsonData data, long timeOutStamp = 0)
    {
        if(data != null)
            StoreData(data, timeOutStamp);
        CoroutineProxy.Start(Show());
    }

    static IEnumerator Show()
    {
        // Only the first call waits for the prefab load; later calls go straight to ShowInternal.
        if (s_instance == null)
            yield return Instantiate();
        yield return s_instance.ShowInternal();
    }

    static IEnumerator Instantiate()
    {
        s_request = GameAssets.LoadAsync<GameObject>("BadGuys/UI_BadmanResult");
        yield return s_request;
        s_instance = Instantiate(s_request.asset as GameObject).GetComponent<UIBadmanResult>();
    }

    IEnumerator ShowInternal()
    {
        ViewUpdate();
        // The sound starts only after the popup's show finishes, plus 0.85 seconds.
        yield return popup.Show();
        yield return new WaitForSeconds(0.85f);
        AudioPlayer.Play("BadmanResultShow.mp3");
    }

    void ViewUpdate()
    {
        // A state of 21 picks the desc1 text and any other state picks desc; both pass the nick
        // through ShortenNick with 6.
        desc.text = _data.GetAttackData().type == UIBadmanResultData.ResultType.beWanted ? 
            string.Format(Language.GetText("UI.BadGuys.result.desc1"), Utils.ShortenNick(_data.GetAttackData().name, 6)) :
            string.Format(Language.GetText("UI.BadGuys.result.desc"), Utils.ShortenNick(_data.GetAttackData().name, 6));
        damageCount.text = _data.GetAttackData().damageCount.ToString();
        destroyCount.text = _data.GetAttackData().destroyCount.ToString();
        defenseCount.text = _data.GetAttackData().defenseCount.ToString();
        headDownload.ShowHead(_data.GetHeadData());
    }
    void Update()
    {
        // Any positive timestamp counts, even one already past; GetExpire then returns an empty
        // string while the prefix stays visible.
        bool isOutDate = _data.GetOverTime() > 0;
        if (isOutDate)
        {
            expire.text = GetExpire(_data.GetOverTime());
        }
        expire.enabled = expirePrefix.enabled = isOutDate;
    }

    string GetExpire(long overTime)
    {
        // Past timestamps clamp to 0. For example, 200000 seconds left gives 2 days 7:33:20, and
        // since Days is 2 the day text is shown with "2". 90000 seconds gives 1 day 1:00:00, so
        // Days is 1 and the result is "25:00:00".
        var timeSpan = new TimeSpan(0, 0, (int)Math.Max(0L, overTime - NewDays.LocalTimeStamp));
        if (timeSpan.TotalSeconds == 0) return string.Empty;
        if (timeSpan.Days > 1) return Utils.Format(Language.GetText("UI.BadGuys.result.day"), timeSpan.Days.ToString());
        return (timeSpan.Hours + timeSpan.Days * 24) + ":" +
               timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" +
               timeSpan.Seconds.ToString().PadLeft(2, '0');
    }
    void OnDestroy()
    {
        s_request.Unload();
    }
    /// <summary>
    /// With the toggle on, the popup stays open until the share callback hides it.
    /// </summary>
    public void Hide()
    {
        if (toggle.isOn)
        {
            FriendsController.GetInstance().ShareFriendPanel(TencentShareType.WantedOrder, OnShareTencentCallBack, Global.currentFriendsHeadData);
        }
        else
            StartCoroutine(popup.Hide());
    }

    void OnShareTencentCallBack(FriendShareResult result)
    {
        StartCoroutine(popup.Hide());
    }
}

public class UIBadmanResultData
{
    public class AttackData
    {
        public string uid;
        public string name;
        public int damageCount;
        public int destroyCount;
        public int defenseCount;
        public ResultType type;

        public AttackData(string _uid, string _name, int _damageCount, int _destroyCount, int _defenseCount, ResultType _type)
        {
            uid = _uid;
            damageCount = _damageCount;
            destroyCount = _destroyCount;
            defenseCount = _defenseCount;
            name = _name;
            type = _type;
        }
    }

    public class HeadData
    {
        public int star;
        public int headId;
        public string headUrl;

        public HeadData(int _star, int _headId, string _headUrl)
        {
            headId = _headId;
            headUrl = _headUrl;
            star = _star;
        }
    }

    public enum ResultType
    {
        beWanted = 21,
        WantedOther = 11,
    }

    AttackData attackData;
    HeadData[] headData;
    long overTime = 0;

    void StoreAttackData(JsonData json)
    {
        // Missing keys fall back to an empty string or 0. Only a state of exactly 21 maps to
        // beWanted; every other value, 0 included, maps to WantedOther.
        attackData = new AttackData(
            JsonUtils.GetString(json, "uid", string.Empty),
            JsonUtils.GetString(json, "name", string.Empty),
            JsonUtils.GetInt(json, "damage", 0),
            JsonUtils.GetInt(json, "destroy", 0),
            JsonUtils.GetInt(json, "defense", 0),
            JsonUtils.GetInt(json, "state", 0) == 21 ? ResultType.beWanted : ResultType.WantedOther);
    }

    public AttackData GetAttackData()
    {
        if (attackData == null)
            Debug.LogError("AttackData is null");
        return attackData;
    }

    public HeadData[] GetHeadData()
    {
        return headData;
    }

    void StoreOverTime(long overTime)
    {
        this.overTime = overTime;
    }

    void StoreHeadData(JsonData json)
    {
        // A missing "attackList" gives an empty array, not null.
        JsonData[] arrayJson = JsonUtils.GetArray(json, "attackList");
        headData = new HeadData[arrayJson != null ? arrayJson.Length : 0];
        for (int i = 0; i < headData.Length; i++)
        {
            // Each list entry maps "cur_pic" to headId and "fbpic" to headUrl.
            headData[i] = new HeadData(
                JsonUtils.GetInt(arrayJson[i], "star", 0),
                JsonUtils.GetInt(arrayJson[i], "cur_pic", 0),
                JsonUtils.GetString(arrayJson[i], "fbpic", string.Empty));
        }
    }

    /// <summary>
    /// Each call replaces all three stored parts.
    /// </summary>
    public void StoreData(JsonData json, long overTime)
    {
        StoreAttackData(json);
        StoreHeadData(json);
        StoreOverTime(overTime);
    }

    public long GetOverTime()
    {
        return overTime;
    }
}
