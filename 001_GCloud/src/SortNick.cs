/// <summary>
/// Orders search matches by where the keyword appears in the nick, earliest first, then by nick.
/// The keyword is expected in lower case.
/// </summary>
public class SortNick
{
    private string _keyWord;

    public SortNick(string keyWord)
    {
        _keyWord = keyWord;
    }

    public int Sort(FriendData a, FriendData b)
    {
        return Compare(a.name, b.name);
    }

    public int Sort(FriendsItemData a, FriendsItemData b)
    {
        return Compare(a.friendData.name, b.friendData.name);
    }

    private int Compare(string a, string b)
    {
        int diff = a.ToLower().IndexOf(_keyWord).CompareTo(b.ToLower().IndexOf(_keyWord));
        return diff != 0 ? diff : string.Compare(a, b, System.StringComparison.OrdinalIgnoreCase);
    }
}
