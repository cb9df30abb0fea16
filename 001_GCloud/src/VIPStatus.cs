/// <summary>
/// Membership state: vip 0, overdue 1, notVIP 2, by implicit numbering.
/// </summary>
public enum VIPStatus
{
    vip,
    overdue,
    notVIP

}
