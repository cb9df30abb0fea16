/*
 * Tracks the send and claim state of one friend energy gift as bits in spinStatus: 1 means already
 * sent, 2 means received and 4 means claimed. canClaim needs bit 2 without bit 4. Claim and Send
 * only ever set bits.
 */
using LitJson;

public class FriendSendEnergyData
{
    public int uid;
    public FriendData friendData;
    /// <summary>
    /// 领取和登录过状态
    /// </summary>
    public char spinStatus;

    public FriendSendEnergyData(bool canClaimBoom)
    {
        uid = 0;
        friendData = FriendMgr.Instance.GetFriendByUid(0);
       
        // The placeholder entry for uid 0 starts as sent and received, which gives status 3, or 7
        // when claiming is not allowed.
        spinStatus = (char)1;

        spinStatus |= (char)2;

        if (!canClaimBoom)
            spinStatus |= (char)4;
    }

    public FriendSendEnergyData(JsonData json)
    {
        uid = JsonUtils.GetInt(json, "uid", 0);
        friendData = FriendMgr.Instance.GetFriendByUid(uid);

        if (friendData != null)
        {
            friendData.SetStar(JsonUtils.GetInt(json, "star", 0));
        }
   
        spinStatus = (char)(JsonUtils.GetInt(json, "status", 0));
    }

    public bool canClaim { get { return ((spinStatus & 2) > 0) && ((spinStatus & 4) == 0); } }
    public bool canSend { get { return (spinStatus & 1) == 0; } }

    public bool received { get { return (spinStatus & 2) > 0; } }

    public void Claim()
    {
        spinStatus |= (char)4;
    }

    public void Send()
    {
        spinStatus |= (char)1;
    }
}
