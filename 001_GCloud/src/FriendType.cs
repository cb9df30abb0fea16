
/// <summary>
/// NPC to Nearby take 0 to 3. union is pinned at 101.
/// </summary>
public enum FriendType
{
    NPC,
    FBandTencent,
    Search,
    Nearby,
    union = 101,
}
