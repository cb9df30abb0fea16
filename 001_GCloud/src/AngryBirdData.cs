/*
 * Holds the state of a gift-shooting game, both for the player's own scene and for a friend's
 * scene being visited. Parse fills everything from a full JSON object, while OnShot,
 * OnUseMagicStick, OnExchange and OnEnterFriend apply partial JSON replies to the same fields. The
 * current* properties pick the own or friend values according to isSelfSecne, so that flag must be
 * set before they are read. The shot and magic-stick counts are not stored here but read and
 * written through Global.userData.
 */
using System;
using LitJson;

public class AngryBirdData
{
    int _MsgCount;
    public int msgCount { get { return _MsgCount; } set { _MsgCount = value; } }

    string _StartTime;
    public string startTime { get { return _StartTime; } set { _StartTime = value; } }

    string _FinishTime;
    public string finishTime { get { return _FinishTime; } set { _FinishTime = value; } }

    long _FinishSeconds;
    public long finishSeconds { get { return _FinishSeconds; } set { _FinishSeconds = value; } }

    long _NextRefreshSeconds;
    public long nextRefreshSeconds { get { return _NextRefreshSeconds; } set { _NextRefreshSeconds = value; } }

    int _RefreshSeconds;
    public int refreshSeconds { get { return _RefreshSeconds; } set { _RefreshSeconds = value; } }

    bool _GiftRefreshed;
    public bool giftRefreshed { get { return _GiftRefreshed; } set { _GiftRefreshed = value; } }

    int _GuideTimes;
    public int guideTimes { get { return _GuideTimes; } set { _GuideTimes = value; } }

    bool _BirdReward;
    public bool birdReward { get { return _BirdReward; } set { _BirdReward = value; } }

    bool _Dragon;
    public bool dragon { get { return _Dragon; } set { _Dragon = value; } }

    int _SuperGiftId;
    public int superGiftId { get { return _SuperGiftId; } set { _SuperGiftId = value; } }

    /// <summary>
    /// Twelve gift slots, matching the fixed size that ParseGifts returns; a true entry means the
    /// slot holds a gift.
    /// </summary>
    bool[] _Gifts = new bool[12];
    public bool[] gifts { get { return _Gifts; } set { _Gifts = value; } }

    /// <summary>
    /// Six prop counts, indexed by prop id minus one as GetPropCount expects.
    /// </summary>
    int[] _Props = new int[6];
    public int[] props { get { return _Props; } set { _Props = value; } }

    JsonData _RewardInfo;
    public JsonData rewardInfo { get { return _RewardInfo; } set { _RewardInfo = value; } }

    bool _IsSelfSecne;
    public bool isSelfSecne { get { return _IsSelfSecne; } set { _IsSelfSecne = value; } }

    bool _IsEntered;
    public bool isEntered { get { return _IsEntered; } set { _IsEntered = value; } }

    bool[] _FriendGifts = new bool[12];
    public bool[] friendGifts { get { return _FriendGifts; } set { _FriendGifts = value; } }
    public bool friendCanShot { get; set; }
    public bool friendDragon { get; set; }
    public int friendSuperGiftId { get; set; }
    public int friendUid { get; set; }
    public int friendHeadId { get; set; }
    public string friendHeadUrl { get; set; }
    public string friendNick { get; set; }

    /// <summary>
    /// This property and magicStick pass through to Global.userData, so setting them here also
    /// changes that shared object.
    /// </summary>
    public int shotBird { get { return Global.userData.ShotBird.ValueInt; } set { Global.userData.ShotBird.Value = value; } }
    public int magicStick { get { return Global.userData.MagicStick.ValueInt; } set { Global.userData.MagicStick.Value = value; } }

    public bool selfHasGift { get { foreach (var gift in gifts) { if (gift) return true; } return false; } }
    public int currentUid { get { return isSelfSecne ? Global.userData.uid : friendUid; } }
    public bool currentHasGift { get { foreach (var gift in currentGifts) { if (gift) return true; } return false; } }
    /// <summary>
    /// In the player's own scene, gifts count only after the refresh timer has run out; until then
    /// the all-false EmptyGifts is returned, so currentHasGift is false. A friend's gifts are
    /// returned with no such check.
    /// </summary>
    public bool[] currentGifts { get { if (isSelfSecne) { return giftRefreshed ? gifts : EmptyGifts; } else { return friendGifts; } } }
    public bool currentDragon { get { return isSelfSecne ? dragon : friendDragon; } }
    public int currentSuperGiftId { get { return isSelfSecne ? superGiftId : friendSuperGiftId; } }

    public readonly bool[] EmptyGifts = new bool[12];

    public void Parse(JsonData json)
    {
        // The timestamp is taken once, so the end time and the refresh time are both offset from
        // the same moment.
        var now = NewDays.LocalTimeStamp;
        msgCount = JsonUtils.GetInt(json, "hasMsg", (0));
        startTime = JsonUtils.GetString(json, "activeStart", string.Empty);
        finishTime = JsonUtils.GetString(json, "activeEnd", string.Empty);
        // The server value is relative; adding now makes it absolute, e.g. endTime 3600 with now
        // 1000 gives 4600.
        finishSeconds = JsonUtils.GetInt(json, "endTime", 0) + now;
        var refresh = JsonUtils.GetInt(json, "magicTime", 0);
        // A magicTime of zero or less means the refresh has already happened.
        giftRefreshed = refresh <= 0;
        nextRefreshSeconds = refresh + now;
        refreshSeconds = JsonUtils.GetInt(json, "recoverTime", 0);
        rewardInfo = JsonUtils.GetJson(json, "rewardInfo");
        shotBird = JsonUtils.GetInt(json, "snowBall", 0);
        magicStick = JsonUtils.GetInt(json, "magicBottle", 0);
        dragon = JsonUtils.GetInt(json, "dragon", 0) != 0;
        superGiftId = JsonUtils.GetInt(json, "super", 0);
        guideTimes = JsonUtils.GetInt(json, "newbie", 0);
        gifts = ParseGifts(json, "box");
        props = ParseProps(json);
    }
    /// <summary>
    /// The current value is passed as the GetInt fallback for snowBall, magicBottle, dragon and
    /// super. Timer, props and gifts are replaced only when their key is present in the reply.
    /// </summary>
    public void OnShot(JsonData json)
    {
        shotBird = JsonUtils.GetInt(json, "snowBall", shotBird);
        magicStick = JsonUtils.GetInt(json, "magicBottle", magicStick);
        if (json.Keys.Contains("magicTime"))
        {
            var refresh = JsonUtils.GetInt(json, "magicTime", 0);
            giftRefreshed = refresh <= 0;
            nextRefreshSeconds = refresh + NewDays.LocalTimeStamp;
        }
        if (json.Keys.Contains("pic"))
        {
            props = ParseProps(json);
        }
        // The gift array goes to the own or the friend slots depending on which scene is active.
        var nextGifts = !json.Keys.Contains("targetBox") ? null : ParseGifts(json, "targetBox");
        if (isSelfSecne)
        {
            dragon = JsonUtils.GetInt(json, "dragon", dragon ? 1 : 0) != 0;
            superGiftId = JsonUtils.GetInt(json, "super", superGiftId);
            if (nextGifts != null)
            {
                gifts = nextGifts;
            }
        }
        else
        {
            // canShot has a fallback of 0, not the current value, so a reply without it sets
            // friendCanShot to false.
            friendCanShot = JsonUtils.GetInt(json, "canShot", 0) != 0;
            friendDragon = JsonUtils.GetInt(json, "dragon", friendDragon ? 1 : 0) != 0;
            friendSuperGiftId = JsonUtils.GetInt(json, "super", friendSuperGiftId);
            if (nextGifts != null)
            {
                friendGifts = nextGifts;
            }
        }
    }
    /// <summary>
    /// Fallback here is 0 and the box is always reparsed, unlike OnShot which keeps old values.
    /// </summary>
    public void OnUseMagicStick(JsonData json)
    {
        magicStick = JsonUtils.GetInt(json, "magicBottle", 0);
        gifts = ParseGifts(json, "box");
    }
    public void OnExchange(JsonData json)
    {
        props = ParseProps(json);
    }
    /// <summary>
    /// Replaces every friend field; missing keys become 0, false or empty, except snowBall, which
    /// keeps its current count.
    /// </summary>
    public void OnEnterFriend(JsonData json)
    {
        shotBird = JsonUtils.GetInt(json, "snowBall", shotBird);
        friendNick = JsonUtils.GetString(json, "name", string.Empty);
        friendHeadId = JsonUtils.GetInt(json, "cur_pic", 0);
        friendHeadUrl = JsonUtils.GetString(json, "fbpic", string.Empty);
        friendCanShot = JsonUtils.GetInt(json, "canShot", 0) != 0;
        friendDragon = JsonUtils.GetInt(json, "dragon", 0) != 0;
        friendSuperGiftId = JsonUtils.GetInt(json, "super", 0);
        friendGifts = ParseGifts(json, "box");
    }
    /// <summary>
    /// Always returns a fresh 12-slot array; extra entries are ignored and missing ones stay false,
    /// e.g. [1,0,2] gives true, false, true and nine false.
    /// </summary>
    public bool[] ParseGifts(JsonData json, string key = "box")
    {
        var array = JsonUtils.GetArray(json, key);
        var box = new bool[12];
        for (int i = 0; i < 12 && i < array.Length; ++i)
        {
            box[i] = JsonUtils.ToInt(array[i]) != 0;
        }
        return box;
    }
    /// <summary>
    /// Reads the "pic" object by the string keys "1" to "6"; with no "pic" object all six counts
    /// stay 0.
    /// </summary>
    public int[] ParseProps(JsonData json)
    {
        var props = new int[6];
        var pic = JsonUtils.GetJson(json, "pic");
        if (pic != null)
        {
            var index = 0;
            // The pre-increment runs index from 1 to 6, so the key is index and the slot is index
            // - 1.
            while (++index <= props.Length)
            {
                props[index - 1] = JsonUtils.GetInt(pic, index.ToString(), 0);
            }
        }
        return props;
    }
    /// <summary>
    /// Ids are one-based: id 3 reads props[2], and id 0, 7 or a null array gives 0.
    /// </summary>
    public int GetPropCount(int id)
    {
        var index = id - 1;
        var count = 0;
        if (props != null && index >= 0 && index < props.Length)
        {
            count = props[index];
        }
        return count;
    }
}
