
/// <summary>
/// Plain data for one ranking entry; each new instance is handed to HotfixCenter.TryStartupHotfix
/// during construction.
/// </summary>
public class BeyondFriendRankData {
    public int uid;
    public string nick;
    public string headUrl;
    public int head;
    public int starlevel;
    public int rank;
    public int oldRank;
    public bool isSelf;
    public BeyondFriendRankData() {
        HotfixCenter.TryStartupHotfix(this);
    }
}
