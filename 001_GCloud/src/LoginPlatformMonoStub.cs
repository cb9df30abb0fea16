/// <summary>
/// The LoginPlatformMono of a platform without an SDK; named by the hotfix configuration only.
/// </summary>
public class LoginPlatformMonoStub : LoginPlatformMono
{
}
