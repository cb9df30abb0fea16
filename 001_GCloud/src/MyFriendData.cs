/*
 * Holds one friend entry, built either from server JSON or as a built-in NPC entry. Its free-spin
 * state lives in spinStatus as bits: bit 1 is set by Send, bit 2 is read as received, and bit 4 is
 * set by Claim. The properties only read these bits, and no method here clears them.
 */
using LitJson;

public class MyFriendData
{
    public int uid;
    public string nick;
    public FriendType friendType;
    public string platformID;
    public char spinStatus;
    public bool isVIP;
    public bool hasStarInfo;
    public int star;
    public string headUrl;

    public MyFriendData(bool canClaimBoom)
    {
        uid = 0;
        nick = Language.GetText("UI.FreeSpins.Boom");
        friendType = FriendType.NPC;
        platformID = string.Empty;
        // The NPC entry starts with bits 1 and 2 (value 3), so canSend is false and received is
        // true. Without canClaimBoom, bit 4 makes it 7 and canClaim false.
        spinStatus = (char)1;
        spinStatus = (char)(spinStatus | 2);
        if (!canClaimBoom)
        {
            spinStatus = (char) (spinStatus | 4);
        }
        isVIP = false;
        headUrl = "head/30";
        hasStarInfo = false;
    }

    public MyFriendData(JsonData json)
    {
        uid = JsonUtils.GetInt(json, "uid");
        nick = JsonUtils.GetString(json, "name");
        friendType = (FriendType)JsonUtils.GetInt(json, "src");
        platformID = JsonUtils.GetString(json, "siteuid");
        // The raw status integer becomes the bit field directly.
        spinStatus = (char)JsonUtils.GetInt(json, "status");
        isVIP = JsonUtils.GetInt(json, "vip") == 1;
        int picID = JsonUtils.GetInt(json, "cur_pic");
        // A positive cur_pic selects a built-in head path like head/12; otherwise the fbpic string
        // is used as it is.
        if(picID>0)
        {
            headUrl = string.Format("head/{0}", picID);
        }
        else
        {
            headUrl = JsonUtils.GetString(json, "fbpic");
        }

        hasStarInfo = json.Keys.Contains("star");
        if(hasStarInfo)
            star = JsonUtils.GetInt(json, "star");
    }

    public bool canClaim
    {
        get
        {
            // Example: status 2 gives true, while status 6 gives false because bit 4 is set.
            return (spinStatus & 2) > 0 && (spinStatus & 4) == 0;
        }
    }

    public bool canSend
    {
        get
        {
            return (spinStatus & 1) == 0;
        }
    }

    public bool received
    {
        get
        {
            return (spinStatus & 2) > 0;
        }
    }

    public void Claim()
    {
        spinStatus = (char)(spinStatus | 4);
    }

    public void Send()
    {
        spinStatus = (char)(spinStatus | 1);
    }
}
