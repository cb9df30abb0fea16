/// <summary>
/// Steps of the login loading reported to the guide server (GuideServerNew.ReportForLogin).
/// </summary>
public enum LoginResourceProgressItem
{
    CheckVersionAndLogin = 1,
    ComponentsAndData = 2,
    Island = 3,
}
