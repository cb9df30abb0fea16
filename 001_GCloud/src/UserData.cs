/*
 * Holds the logged-in user's session, profile, configuration strings and item counts, filled
 * mainly by Parse from the login JSON. Item counts live in userPropertyDict, built by
 * ParseUserProperty; the named properties look them up by key and fall back to empty objects for
 * missing keys. Star count, nickname and spent money have setters that persist to PlayerPrefs or
 * raise EventCenter events when the value changes. ParseFromNewIsland and ParseFromUpdateGame
 * apply later server replies to this object and to global island and wheel data.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class UserData
{
    public string mtkey = string.Empty;
    public string skey = string.Empty;
    public string cryptKey = string.Empty;
    public string deviceToken = string.Empty;
    public string device = string.Empty;
    public string channel = string.Empty;

    public string socketUrl = string.Empty;
    public string headUrl = string.Empty;

    public int maxIslandId;
    public int uid;

    /// <summary>
    /// Default reward of 1,000,000, kept when the login JSON has no fbReward.
    /// </summary>
    public long fbReward = 1000 * 1000;

    public string feedTag;

    public bool MapIsOpen
    {
        get
        {
            // Asks the unlock manager on each read instead of storing a value.
            return MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("fisher", false);
        }
    }

    public string platform;

    public string languageConfig;

    public string goldConfig;

    public string petConfig;

    public string skillConfig;

    public string feedConfig;

    public string magicMoneyConfig;

    public string magicAttackConfig;

    public string magicTiliConfig;

    public string functionUnlockConfig;

    public string roomChatSystemMsgSwitchConfig;

    public int head;

    public int flag;

    /// <summary>
    /// Stays at the enum default unless Parse sees qq_vip or qq_svip set to 1.
    /// </summary>
    public QQVipType privilegeType { get; private set; }

    public int privilegeEnter { get; private set; }


    public int connectFbReward;

    public bool showGiftCode = true;

    public JsonData guideReward;

    public WantedGuideDate wantedGuideData;

    /// <summary>
    /// Default kept by Parse when petLimit is absent.
    /// </summary>
    public int petUnlockIslandId = 3;

    public int guide;

    public string subscriberId = string.Empty;

    public string mapConfig = string.Empty;

    public int starPreIsland;

    public int buyNum;

    public int nextili;

    public bool payer;

    public bool isSimAvailiable;

    public bool dailyFirstIn { get; private set; }

    /// <summary>
    /// Filled by ParseUserProperty; keys are the property names, including vip, money, diamond and
    /// tili.
    /// </summary>
    public Dictionary<string, UserPropertyData> userPropertyDict = new Dictionary<string, UserPropertyData>();

    public UserPropertyData GetUserPropertyData(string propertyKey)
    {
        // A missing key yields a new empty object that is not stored, so each call returns a fresh
        // instance and changes to it are not kept here.
        if (userPropertyDict.ContainsKey(propertyKey))
        {
            return userPropertyDict[propertyKey];
        }
        // vip gets the Vip subtype so the Vip property's cast succeeds even before parsing.
        if (propertyKey.Equals("vip"))
        {
            return new UserPropertyData_Vip(new JsonData(), propertyKey);
        }
        return new UserPropertyData(new JsonData(), propertyKey);

    }

    public UserPropertyData Heart
    {
        get
        {
            return GetUserPropertyData("heart");
        }
    }

    public UserPropertyData Fish
    {
        get
        {
            return GetUserPropertyData("fish");
        }
    }

    public UserPropertyData Speaker
    {
        get
        {
            return GetUserPropertyData("speaker");
        }
    }

    public UserPropertyData_Vip Vip
    {
        get
        {
            // Both ParseUserProperty and the fallback above create vip as UserPropertyData_Vip,
            // which this cast relies on.
            return (UserPropertyData_Vip)GetUserPropertyData("vip");
        }
    }

    public UserPropertyData Wanted
    {
        get
        {
            return GetUserPropertyData("tongjiling");
        }
    }

    public UserPropertyData Money
    {
        get
        {
            return GetUserPropertyData("money");
        }
    }

    public UserPropertyData Energy
    {
        get
        {
            return GetUserPropertyData("tili");
        }
    }

    public UserPropertyData Summon
    {
        get
        {
            return GetUserPropertyData("summon");
        }
    }

    public UserPropertyData Shell
    {
        get
        {
            return GetUserPropertyData("dungeongun");
        }
    }

    public UserPropertyData Diamond
    {
        get
        {
            return GetUserPropertyData("diamond");
        }
    }

    public UserPropertyData MiniShield
    {
        get
        {
            return GetUserPropertyData("miniShield");
        }
    }

    public UserPropertyData Broken
    {
        get
        {
            return GetUserPropertyData("broken");
        }
    }

    public UserPropertyData ShotBird
    {
        get
        {
            return GetUserPropertyData("snowBall");
        }
    }

    public UserPropertyData MagicStick
    {
        get
        {
            return GetUserPropertyData("magicBottle");
        }
    }

    public UserPropertyData PowPic
    {
        get
        {
            return GetUserPropertyData("powPic");
        }
    }

    public UserPropertyData FunProp_Mercy
    {
        get
        {
            return GetUserPropertyData("mercy");
        }
    }

    public UserPropertyData FunProp_Police
    {
        get
        {
            return GetUserPropertyData("police");
        }
    }

    public UserPropertyData FunProp_Protect
    {
        get
        {
            return GetUserPropertyData("umbrella");
        }
    }

    /// <summary>
    /// Backing value returned by the stars getter; it is public, so writing it directly skips the
    /// events and persistence below.
    /// </summary>
    public int __stars;

    public int stars
    {
        get
        {
            return __stars;
        }
        set
        {
            // _stars starts at -1, so the first assignment, normally from Parse, skips the
            // daily-task record; later changes record the delta, e.g. 30 to 33 records 3.
            if (_stars == value)
                return;
            if (_stars >= 0)
            {
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "starUp", "record", value - _stars));
            }

            // Saved under a key for guest or non-guest accounts so each keeps its own count.
            string key = Global.isGuest ? "Guest.star" : "Facebook.star";
            PlayerPrefs.SetInt(key, value);
            _stars = value;
            __stars = value;
            EventCenter.Invoke("StarChanged", value);
        }
    }


    public void ResumeStars()
    {
        // If __stars was written directly it now differs from _stars, so the setter records the
        // difference, saves it and raises StarChanged.
        stars = __stars;
        // Raised again here because the setter returns early when nothing changed.
        EventCenter.Invoke("StarChanged", stars);
    }

    public string mNick = string.Empty;

    public string nick
    {
        get
        {
            return mNick;
        }
        set
        {
            // An unchanged name skips the write; otherwise the name is saved under a guest or
            // non-guest key.
            if (mNick == value)
                return;
            mNick = value;
            string key = Global.isGuest ? "Guest.nick" : "Facebook.nick";
            PlayerPrefs.SetString(key, mNick);
        }
    }

    private long _logintimeStamp;
    public long loginTimeStamp
    {
        get
        {
            return _logintimeStamp;
        }
        set
        {
            // Only takes a value while still 0, so the first non-zero timestamp is kept for the
            // session.
            if (_logintimeStamp == 0)
                _logintimeStamp = value;
        }
    }

    public long serverTime
    {
        get
        {
            // Login time from the server plus local time elapsed since the game started, e.g. 1000
            // + (1500 - 1200) = 1300. Reads Global.userData rather than this instance.
            return Global.userData.loginTimeStamp + (NewDays.LocalTimeStamp - NewDays.GameStartLocalTimeStamp);
        }
    }

    /// <summary>
    /// -1 marks that stars has never been set; see the setter.
    /// </summary>
    private int _stars = -1;

    long mMoneyHaveCost;
    public long MoneyHaveCost
    {
        get { return mMoneyHaveCost; }
        set
        {
            // Changes are only taken while guide is 0; otherwise the value is not stored. A rise
            // from 100 to 150 records a cost of 50, sent to the event as an int.
            if (Global.userData.guide == 0 && mMoneyHaveCost != value)
            {
                long cost = value - mMoneyHaveCost;
                DailyTaskModule.RecordMainMission("cost_money", cost, string.Empty);
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "cost_money", "record", (int)cost));
                mMoneyHaveCost = value;
                EventCenter.Invoke("MoneyCost", mMoneyHaveCost);
            }
        }
    }

    public void Initialize()
    {
        // Runs only when platform is still empty, deriving device and channel from the runtime
        // platform in lower case.
        if (string.IsNullOrEmpty(platform))
        {
            platform = Utils.GetPlatform(Application.platform);
            device = platform.ToLower();
            channel = platform.ToLower();
        }
    }

    public void UpdateChannelFromTencent()
    {
        // Desktop and editor builds keep the channel set by Initialize.
        if (!Application.isMobilePlatform)
        {
            return;
        }
        string subChannel = string.Empty;
        // Login types 3, 4 and 10 add a suffix; any other type leaves just the lower-case
        // platform. platform must be set first, e.g. by Initialize.
        switch (Global.loginType)
        {
            case 3:
                subChannel = "QQ";
                break;
            case 4:
                subChannel = "WX";
                break;
            case 10:
                subChannel = "YK";
                break;
        }
        channel = platform.ToLower() + subChannel;
    }

    public void ParsePayHabbit(JsonData json)
    {
        JsonData data = JsonUtils.GetJson(json, "payHabbit");
        if (data != null)
        {
            // buyNum defaults to 1 and payer is true for any non-zero value; nothing changes when
            // payHabbit is missing.
            buyNum = JsonUtils.GetInt(data, "tili", 1);
            nextili = JsonUtils.GetInt(data, "nextili", 0);
            payer = JsonUtils.GetInt(data, "payer", 0) == 0 ? false : true;
        }
    }

    public void Parse(JsonData json)
    {
        starPreIsland = JsonUtils.GetInt(json, "starPreIsland", 30);

        mtkey = JsonUtils.GetString(json, "mtkey", string.Empty);
        skey = JsonUtils.GetString(json, "skey", string.Empty);
        cryptKey = JsonUtils.GetString(json, "secret", string.Empty);
        deviceToken = JsonUtils.GetString(json, "deviceToken", string.Empty);

        uid = JsonUtils.GetInt(json, "uid", 0);
        nick = JsonUtils.GetString(json, "name", string.Empty);
        // Maps cur_pic into 1..HeadCount: with a HeadCount of 10, 12 gives 11 % 10 + 1 = 2. A
        // missing cur_pic gives -1 % n + 1 = 0, since C# remainders keep the dividend's sign.
        head = (JsonUtils.GetInt(json, "cur_pic", 0) - 1) % Config.HeadCount + 1;
        headUrl = JsonUtils.GetString(json, "fbpic", string.Empty);
        // Takes the first entry of the BRODACAST_URL array, or empty when the key is absent or the
        // array is empty.
        socketUrl = json.Keys.Contains("BRODACAST_URL") && json["BRODACAST_URL"].Count >= 1 ? (string)json["BRODACAST_URL"][0] : string.Empty;

        feedTag = JsonUtils.GetString(json, "feedTag", string.Empty);

        // Read as a float and truncated; the set-once setter ignores this on any later Parse.
        loginTimeStamp = (long)JsonUtils.GetFloat(json, "_t", 0);
        guide = JsonUtils.GetInt(json, "guide", 0);
        flag = JsonUtils.GetInt(json, "cur_flag", 0);
        maxIslandId = JsonUtils.GetInt(json, "planetCount", 0);
        if (Application.isEditor)
        {
            // Editor builds raise the limit to at least HardCode.SelfIslandId(0).
            maxIslandId = Mathf.Max(HardCode.SelfIslandId(0), maxIslandId);
        }

        goldConfig = JsonUtils.GetString(json, "goldConfig", string.Empty);

        petConfig = JsonUtils.GetString(json, "petConfig", string.Empty);

        skillConfig = JsonUtils.GetString(json, "skillConfig", string.Empty);

        feedConfig = JsonUtils.GetString(json, "propsConfig", string.Empty);

        connectFbReward = JsonUtils.GetInt(json, "connectFbReward", 0);

        // A missing isCode defaults to int.MinValue, so the gift code stays shown; only an
        // explicit 0 hides it.
        showGiftCode = JsonUtils.GetInt(json, "isCode", int.MinValue) == 0 ? false : true;

        // Goes through the stars setter, so it persists the value and raises StarChanged.
        stars = JsonUtils.GetInt(JsonUtils.GetJson(json, "planet"), "star", 0);

        dailyFirstIn = JsonUtils.GetInt(json, "dailyFirstIn", 0) > 0;

        mapConfig = JsonUtils.GetString(json, "mapConfig", string.Empty);

        languageConfig = JsonUtils.GetString(json, "upLanguage", string.Empty);

        functionUnlockConfig = JsonUtils.GetString(json, "functionUnlock", string.Empty);

        roomChatSystemMsgSwitchConfig = JsonUtils.GetString(json, "ChatPlayList", string.Empty);

        magicMoneyConfig = JsonUtils.GetString(json, "MagicMoney", string.Empty);

        magicTiliConfig = JsonUtils.GetString(json, "MagicTili", string.Empty);

        magicAttackConfig = JsonUtils.GetString(json, "MagicAttack", string.Empty);

        petUnlockIslandId = JsonUtils.GetInt(json, "petLimit", petUnlockIslandId);

        fbReward = JsonUtils.GetLong(json, "fbReward", fbReward);

        guideReward = JsonUtils.GetJson(json, "guideReward");

        wantedGuideData = new WantedGuideDate(json);

        if (JsonUtils.GetInt(json, "qq_vip", 0) == 1)
        {
            privilegeType = QQVipType.vip;
        }

        // Checked after qq_vip, so sVip wins when both are 1.
        if (JsonUtils.GetInt(json, "qq_svip", 0) == 1)
        {
            privilegeType = QQVipType.sVip;
        }

        // int.MinValue marks a missing gameCenter value.
        privilegeEnter = JsonUtils.GetInt(json, "gameCenter", int.MinValue);

        ParsePayHabbit(json);

        // ParseUserProperty uses Dictionary.Add, which throws on a key already present, so it
        // expects an empty dictionary.
        ParseUserProperty(json);

        if (!Global.isGuest)
        {
            PlayerPrefs.SetString("Facebook.nick", nick);
        }
        // The token is stored so UserDeviceToken can fall back to it later.
        if (!string.IsNullOrEmpty(deviceToken))
        {
            PlayerPrefs.SetString("deviceToken", deviceToken);
        }

        PlayerPrefs.SetString("User.uid", uid.ToString());
        PlayerPrefs.Save();

        CommunityViewHelper.SetData(json);
    }

    void ParseUserProperty(JsonData json)
    {
        JsonData propJson = JsonUtils.GetJson(json, "props");
        // Most items come from the props object, but money and diamond read the top-level JSON and
        // tili reads zhuanpan.
        string[] propNames = PropertyNames.GetPropertyNames();

        for (int i = 0; i < propNames.Length; i++)
        {
            string propName = propNames[i];
            switch (propName)
            {
                case "vip":
                    userPropertyDict.Add("vip", new UserPropertyData_Vip(propJson, "vip"));
                    break;
                case "money":
                case "diamond":
                    userPropertyDict.Add(propName, new UserPropertyData(json, propName));
                    break;
                case "tili":
                    userPropertyDict.Add("tili", new UserPropertyData(JsonUtils.GetJson(json, "zhuanpan"), "tili"));
                    break;
                default:
                    userPropertyDict.Add(propName, new UserPropertyData(propJson, propName));
                    break;
            }
        }
    }

    public string UserDeviceToken
    {
        get
        {
            // Prefers the token from this session, else the one saved by an earlier Parse.
            if (!string.IsNullOrEmpty(deviceToken))
                return deviceToken;
            return PlayerPrefs.GetString("deviceToken", string.Empty);
        }
    }

    public void ParseFromNewIsland(JsonData json)
    {
        // Uses the current stars as default, so a reply without planet.star leaves it unchanged
        // and the setter does nothing.
        stars = JsonUtils.GetInt(JsonUtils.GetJson(json, "planet"), "star", stars);
        Global.islandData.Parse(json);

        RatingController.Instance.CanShowRaing = JsonUtils.GetBool(json, "isMark", false);

    }

    public void ParseFromUpdateGame(JsonData json)
    {
        // A missing money field sets the value to 0.
        Money.Value = JsonUtils.GetLong(json, "money", 0L);
        Global.wheelData.Parse(JsonUtils.GetJson(json, "zhuanpan"), false);
        Global.islandData.ParseBuildings(JsonUtils.GetJson(json, "planet"));
    }
}
