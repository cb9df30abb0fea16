
/// <summary>
/// NPC to Self take 0 to 7. union is pinned at 101.
/// </summary>
public enum FriendType
{
    NPC,
    FBandTencent,
    Search,
    Nearby,
    Fate,
    Special,
    Relation,
    Self,
    union = 101,
}
