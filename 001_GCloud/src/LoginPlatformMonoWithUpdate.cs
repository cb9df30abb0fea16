/// <summary>
/// A LoginPlatformMono driven every frame; named by the hotfix configuration only.
/// </summary>
public class LoginPlatformMonoWithUpdate : LoginPlatformMono
{
}
