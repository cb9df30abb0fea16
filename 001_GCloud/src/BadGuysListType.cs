/// <summary>
/// Tabs of the bad-guys list; Max counts them.
/// </summary>
public enum BadGuysListType
{
    Week = 0,
    Total = 1,
    Max = 2,
}
