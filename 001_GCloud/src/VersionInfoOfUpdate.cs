/// <summary>
/// What an update check found: the newest version, whether it must or should be installed, and its
/// notes ('|' separates the lines UIUpgrade shows).
/// </summary>
public class VersionInfoOfUpdate
{
    public bool isNeedUpdate;
    public bool isForce;
    public string version = string.Empty;
    public string newVersionDesc = string.Empty;
}
